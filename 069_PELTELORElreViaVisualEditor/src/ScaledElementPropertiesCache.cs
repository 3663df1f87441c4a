using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The scaled painting properties of the elements of one visualization, read once an element and kept until the
	/// element changes or the visualization's style does.
	/// </summary>
	internal class ScaledElementPropertiesCache
	{
		private readonly Dictionary<Guid, ScaledElementProperties> _properties = new Dictionary<Guid, ScaledElementProperties>();

		private int _projectHandle = -1;

		private Guid _objectGuid = Guid.Empty;

		public ScaledElementProperties this[IVisualElem elem]
		{
			get
			{
				if (!_properties.TryGetValue(elem.Identification, out ScaledElementProperties prop))
				{
					prop = new ScaledElementProperties(elem);
					_properties[elem.Identification] = prop;
				}
				return prop;
			}
		}

		/// <summary>The visualization whose style the properties follow; another one drops what is kept.</summary>
		public void SetStyleContext(int projectHandle, Guid objectGuid)
		{
			if (projectHandle != _projectHandle || objectGuid != _objectGuid)
				_properties.Clear();
			_projectHandle = projectHandle;
			_objectGuid = objectGuid;
		}

		public void InvalidateStyle()
		{
			_properties.Clear();
		}

		public void InvalidateElement(IVisualElem elem)
		{
			if (elem != null)
				_properties.Remove(elem.Identification);
		}

		/// <summary>An element whose members carry a scaling type is a standard scaled frame.</summary>
		public static ScaleType DetermineFrameType(ITypeNodeTree descriptionTree)
		{
			return ScaledElementProperties.HasAttribute(descriptionTree, "ScaleType") ? ScaleType.StdScaledFrame : ScaleType.NoScaledFrame;
		}
	}
}
