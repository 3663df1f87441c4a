// Stand-in for the host platform: the property view's texts, in English only.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{6A1E3C52-94B7-4F0D-8E21-5C7B9A3D1F64}")]
    public class LocalizedPropertiesHelper : ILocalizedPropertiesHelper
    {
        public string Configure => "Configure...";

        /// <summary>The node's name: the stand-in has English names only.</summary>
        public string GetNameFromVisibleNode(ITypeNode typeNode) => typeNode?.Name;

        public string InputConfiguration => "Input configuration";
    }
}
