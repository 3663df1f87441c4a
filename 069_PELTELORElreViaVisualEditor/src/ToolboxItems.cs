using System.Collections;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.ToolBox;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>The tool box items offered to one editor (written from the editor's calls).</summary>
	public class ToolboxItems : IEnumerable
	{
		public ToolboxItems(IToolBoxItem[] items)
		{
			Items = items;
		}

		public IToolBoxItem[] Items { get; }

		public IEnumerator GetEnumerator() => Items.GetEnumerator();

		/// <summary>The element item the tool box has selected; null for the pointer tool or another owner's item.</summary>
		public VisualElemToolBoxItem SelectedItem(IToolBoxView view) =>
			view?.SelectedItem is VisualElemToolBoxItem item && Items.Contains(item) ? item : null;

		/// <summary>Back to the pointer tool (no item selected) once the current item has been used.</summary>
		public void SelectPointerTool(IToolBoxView view, IToolBoxItem currentItem)
		{
			if (view != null && view.SelectedItem == currentItem)
				view.SelectedItem = null;
		}

		/// <summary>The item of these that a drag carries, or null.</summary>
		public IToolBoxItem ItemFromDataObject(IDataObject dataObject) =>
			dataObject.GetFormats().Select(f => dataObject.GetData(f) as IToolBoxItem).FirstOrDefault(i => i != null && Items.Contains(i));
	}
}
