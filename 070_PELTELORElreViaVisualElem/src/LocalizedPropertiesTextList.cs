using _3S.ElreVia.Core;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Provide the localization of the Name and Description using text lists
    /// </summary>
    public class LocalizedPropertiesTextList : LocalizedPropertiesBase
    {
        /// <summary>
        /// Retrieves the element description, e.g. to appear as tooltip
        /// </summary>
        /// <param name="tn">the type node to retrieve the information for</param>
        /// <returns>the localized description for the type node</returns>
        public override string GetDescription(ITypeNode tn)
        {
            string stDescription = "";
            // Type nodes that do not implement INodeWithDescription have no description text id
            // and get an empty description.
            INodeWithDescription descriptionTypeNode = tn as INodeWithDescription;

            if (descriptionTypeNode != null)
            {
                stDescription = GetTextListEntry(tn, descriptionTypeNode.DescriptionTextId);
            }

            // A missing or empty text list entry gives an empty string, never null. There is no
            // fallback text.
            if (!string.IsNullOrEmpty(stDescription))
            {
                return stDescription;
            }

            return string.Empty;
        }

        /// <summary>
        /// Retrieves the element name to appear e.g. in the toolbox
        /// </summary>
        /// <param name="tn">the type node to retrieve the information for</param>
        /// <returns>the localized name for the type node</returns>
        public override string GetName(ITypeNode tn)
        {
            string stName = "";
            // Only ITypeNode3 nodes have a display text id.
            ITypeNode3 displayTextTypeNode = tn as ITypeNode3;
            
            if (displayTextTypeNode != null)
            {
                stName = GetTextListEntry(tn, displayTextTypeNode.DisplayTextId);
            }

            // If there is no text list entry, or the entry is empty, the type node's own Name is
            // used. The toolbox always has a label.
            if (!string.IsNullOrEmpty(stName))
            {
                return stName;
            }

            return tn.Name;
        }

        private string GetTextListEntry(ITypeNode tn, string stTextlistEntry)
        {
            TextListHelper textListHelper = new TextListHelper();
            // The primary project's text lists are used unless the node names another project.
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            if (tn.Attributes.HasAttribute("UseTextListLocalizationProjectHandle"))
            {
                // The attribute value must be an integer project handle. Anything else makes
                // int.Parse throw FormatException, and that exception reaches GetName or
                // GetDescription.
                nProjectHandle = int.Parse(tn.Attributes.GetAttributeValue("UseTextListLocalizationProjectHandle"));
            }
            string stText ;
            // The text list helper is created fresh on every lookup.
            return ((ITextListHelper)textListHelper).LoadTextFromTextList(nProjectHandle, stTextlistEntry, out stText);
        }
    }
}
