using System;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The image pool editor of a property that may also take the style's image: its IntelliSense list
	/// offers the default entry ("&lt;default&gt;") beside the images.
	/// </summary>
	public class InputAssistantImagePoolDefaultValueTreeTableViewEditor : InputAssistantImagePoolTreeTableViewEditor
	{
		private readonly IntelliSenseItemDefault _defaultListItem;

		public InputAssistantImagePoolDefaultValueTreeTableViewEditor(int nProjectHandle, Guid objectGuid, IntelliSenseItemDefault defaultListItem, ITypeNodeTree descriptionTree)
			: base(nProjectHandle, objectGuid)
		{
			_defaultListItem = defaultListItem;
		}

		protected override bool AdditionalDefaultEntry()
		{
			return _defaultListItem != null;
		}

		protected override IntelliSenseItem GetDefaultIntelliSenseItem()
		{
			return _defaultListItem;
		}
	}
}
