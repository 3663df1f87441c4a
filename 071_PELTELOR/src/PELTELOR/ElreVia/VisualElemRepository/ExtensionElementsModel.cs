/*
 * Builds a read-only, two-level tree for a tree table with name and library columns. Each
 * extension passed in becomes a root row. When the properties name a source, the elements
 * installed there for that extension become its child rows. AvailableElementNode is the row type
 * and derives the shown texts from the extension or the element it holds.
 */
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// The extensions that fit a profile, each with the elements installed for it in the source
	/// of the profile's properties below it.
	/// </summary>
	internal class ExtensionElementsModel : AbstractTreeTableModel
	{
		public ExtensionElementsModel(IVisualizationProfile[] extensions, ProfileProperties properties)
		{
			UnderlyingModel.AddColumn(Strings.Column_Name, HorizontalAlignment.Left, null, null, true);
			UnderlyingModel.AddColumn(Strings.Column_Library, HorizontalAlignment.Left, null, null, true);
			foreach (IVisualizationExtension extension in extensions)
			{
				var node = new AvailableElementNode(null, extension, null);
				// Without properties or a source, the extension rows get no children, so only the
				// extensions are listed.
				if (properties?.Source != null)
				{
					// Elements are looked up by the extension's display name, the same name its
					// row shows.
					foreach (IVisualElementIdentification element in VisualElementRepository.InstalledElements(properties.Source, extension.DisplayName))
						node.Children.Add(new AvailableElementNode(node, extension, element));
				}
				UnderlyingModel.AddRootNode(node);
			}
		}
	}

	/// <summary>A row of the extensions page: an extension, or (below it) one of its elements.</summary>
	internal class AvailableElementNode : ITreeTableNode
	{
		private readonly IVisualizationExtension _extension;

		public AvailableElementNode(AvailableElementNode parent, IVisualizationExtension extension, IVisualElementIdentification element)
		{
			Parent = parent;
			_extension = extension;
			Element = element;
		}

		/// <summary>
		/// Only the model's constructor adds children, so element rows stay leaves and the tree has
		/// two levels.
		/// </summary>
		internal System.Collections.Generic.List<ITreeTableNode> Children { get; } = new System.Collections.Generic.List<ITreeTableNode>();

		/// <summary>The row is an element's (not the extension's).</summary>
		public bool ElementNode => Element != null;

		public IVisualElementIdentification Element { get; }

		public int ChildCount => Children.Count;

		public bool HasChildren => Children.Count > 0;

		public ITreeTableNode Parent { get; }

		public ITreeTableNode GetChild(int nIndex) => Children[nIndex];

		public int GetIndex(ITreeTableNode node) => Children.IndexOf(node);

		public object GetValue(int nColumnIndex)
		{
			// For element rows, any column index other than 0 gives the installation library.
			if (ElementNode)
				return nColumnIndex == 0 ? Element.Name : Element.InstallationLibrary;
			// An active extension "X" shows as "X (" + Extension_Active + ")". The second column
			// of an extension row stays empty.
			return nColumnIndex == 0 ? (_extension.Active ? _extension.DisplayName + " (" + Strings.Extension_Active + ")" : _extension.DisplayName) : string.Empty;
		}

		public void SetValue(int nColumnIndex, object value)
		{
		}

		public bool IsEditable(int nColumnIndex) => false;

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}
	}
}
