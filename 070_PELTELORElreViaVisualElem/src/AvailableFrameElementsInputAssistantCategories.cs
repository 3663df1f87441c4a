using System;
using System.Collections.Generic;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The frame elements of the project's visualizations, for a global frame selection to name the visualization by:
	/// by element (the frame's instance name) or by access path (visualization and frame, "Visu.Frame").
	/// </summary>
	internal class AvailableFrameElementsInputAssistantCategory : IInputAssistantCategory
	{
		private readonly bool _bByAccessPath;

		internal AvailableFrameElementsInputAssistantCategory(bool bByAccessPath)
		{
			_bByAccessPath = bByAccessPath;
		}

		public string Name => _bByAccessPath ? "Frame elements by access path" : "Frame elements";

		public bool EnableStructuredView => false;

		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			var items = new List<IInputAssistantItem>();
			foreach (_3S.ElreVia.Core.Objects.IMetaObjectStub visu in Utilities.GetAllVisualizationStubs())
			{
				var visualObject = APEnvironment.ObjectMgr.GetObjectToRead(visu.ProjectHandle, visu.ObjectGuid).Object as IVisualObject;
				if (visualObject?.VisualElemList == null)
					continue;
				foreach (IVisualElem elem in visualObject.VisualElemList)
				{
					if (elem.IsFrame)
						items.Add(new SingleNameInputAssistentItem(_bByAccessPath ? visu.Name + "." + elem.InstanceName : elem.InstanceName, null));
				}
			}
			return items.ToArray();
		}
	}
}
