using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The names and descriptions of an element's members as the property tree shows them: the
	/// attributes 'DisplayName' and 'Description' of a member where it has them, else its name and
	/// no description.
	/// </summary>
	internal sealed class LocalizedProperties : LocalizedPropertiesBase
	{
		internal static readonly LocalizedProperties Singleton = new LocalizedProperties();

		private LocalizedProperties()
		{
		}

		public override string GetName(ITypeNode tn)
		{
			string stName = tn.Attributes != null && tn.Attributes.HasAttribute("DisplayName") ? tn.Attributes.GetAttributeValue("DisplayName") : null;
			return string.IsNullOrEmpty(stName) ? tn.Name : stName;
		}

		public override string GetDescription(ITypeNode tn)
		{
			return tn.Attributes != null && tn.Attributes.HasAttribute("Description") ? tn.Attributes.GetAttributeValue("Description") ?? string.Empty : string.Empty;
		}

		/// <summary>
		/// The text of the id in the library's text lists: those of the open library project that the
		/// library id ("Title, Version (Company)", or the title alone) names; null where none has the id.
		/// </summary>
		internal string GetLocalizedName(string stLibraryId, string stTextId)
		{
			if (string.IsNullOrEmpty(stLibraryId))
				return null;
			string stTitle = stLibraryId.Split(',')[0].Trim();
			foreach (_3S.ElreVia.Core.IProject project in APEnvironment.Engine.Projects.Projects)
			{
				if (!project.Library || !string.Equals(project.Name, stTitle, System.StringComparison.OrdinalIgnoreCase))
					continue;
				foreach (System.Guid gd in APEnvironment.ObjectMgr.GetAllObjects(project.Handle))
				{
					if (APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, gd).Object is _3S.ElreVia.TextList.ITextListObject textList)
					{
						for (int i = 0; i < textList.Count; i++)
						{
							if (textList.GetTextListRowAt(i).ID == stTextId)
								return textList.GetTextListRowAt(i).Default;
						}
					}
				}
			}
			return null;
		}
	}

	/// <summary>The category the property tree shows an element's members under: the element's type.</summary>
	internal static class LocalizedStandardCategory
	{
		internal static string GetStandardCategory(ITypeNodeTree tree)
		{
			ITypeNode[] nodes = tree?.TypeNodes;
			return nodes != null && nodes.Length == 1 && nodes[0].Type != null ? nodes[0].Type.Name : string.Empty;
		}
	}

	/// <summary>Makes the nodes and items of the element's property tree through the host's factory.</summary>
	internal static class PropertyViewFactoryHelp
	{
		internal static void CreateNodeAndItem(out _3S.ElreVia.PropertyView.IPropertyViewNode node, out _3S.ElreVia.PropertyView.IPropertyViewItem item)
		{
			var factory = APEnvironment.CreatePropertyViewNodeItemFactory();
			node = factory.CreatePropertyViewNode();
			item = factory.CreatePropertyViewItem();
			node.Item = item;
		}
	}
}
