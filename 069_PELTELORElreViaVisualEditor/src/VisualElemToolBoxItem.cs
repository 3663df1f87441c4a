using System.Drawing;
using System.Linq;
using _3S.ElreVia.ToolBox;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>The tool box's item of an element type installed in the repository (written from the editor's calls).</summary>
	public class VisualElemToolBoxItem : IToolBoxItem
	{
		public VisualElemToolBoxItem(IVisualElementIdentification elementIdentification)
		{
			ElementIdentification = elementIdentification;
		}

		/// <summary>The installed element the item creates.</summary>
		public IVisualElementIdentification ElementIdentification { get; }

		public string Name => ElementIdentification.Name;

		public string Description => ElementIdentification.TypeName;

		public Icon SmallIcon => ElementIdentification.SmallIcons?.FirstOrDefault();

		public Icon LargeIcon => SmallIcon;

		public bool Draggable => true;

		public bool Enabled => true;

		public IToolBoxCategory Category => null;
	}
}
