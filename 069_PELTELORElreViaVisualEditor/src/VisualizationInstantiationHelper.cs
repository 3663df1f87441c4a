using System;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Whether a visualization runs on a controller: it lies in an application (or in the project's pool, from where an
	/// application takes it), and an application runs it where it has a visualization manager.
	/// </summary>
	internal class VisualizationInstantiationHelper
	{
		private readonly IMetaObject _metaObject;

		public VisualizationInstantiationHelper(IMetaObject metaObject)
		{
			_metaObject = metaObject;
		}

		public bool IsInstantiatable()
		{
			if (_metaObject == null || !(_metaObject.Object is IVisualObject))
				return false;
			return _metaObject.ParentObjectGuid == Guid.Empty
				|| Utilities.GetApplicationGuid(_metaObject.ProjectHandle, _metaObject.ObjectGuid) != Guid.Empty;
		}

		public bool IsVisualizationInstantiatedOnTarget(Guid gdApplication)
		{
			return IsInstantiatable() && Utilities.FindVisualManager(_metaObject.ProjectHandle, gdApplication) != Guid.Empty;
		}
	}
}
