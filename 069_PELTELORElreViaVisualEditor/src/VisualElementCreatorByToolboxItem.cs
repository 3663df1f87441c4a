using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>Makes the element of a tool box item that is dropped on the editor (written from the editor's calls).</summary>
	internal class VisualElementCreatorByToolboxItem : IVisualElementCreator
	{
		private readonly VisualElemToolBoxItem _item;

		internal VisualElementCreatorByToolboxItem(VisualElemToolBoxItem item)
		{
			_item = item;
		}

		public IVisualElem Create(string stInstanceName, int nId, IVisualElemEditiorContext context, bool bInitialize, IAvailableHotkeysProvider hotkeysProvider, IHotkeysConfiguration hotkeys)
		{
			IVisualElem elem = VisualObjectManager.Singleton.CreateElementFromToolbox(_item, null, nId, context, bInitialize, hotkeysProvider, hotkeys);
			elem.InstanceName = stInstanceName;
			if (elem is IVisualElem6 elem6)
				elem6.Id = nId;
			return elem;
		}
	}
}
