using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>How the editor reaches the visualization of the object it holds: the object itself is the visualization.</summary>
	internal class VisualObjectAccess
	{
		private readonly VisualEditor _editor;

		public VisualObjectAccess(VisualEditor editor)
		{
			_editor = editor;
		}

		public IVisualObject GetObject(IMetaObject metaObject)
		{
			return metaObject?.Object as IVisualObject;
		}
	}
}
