// Stand-in for the host platform: attributes of a type node that can be added.
namespace _3S.ElreVia.VisualElem
{
    public interface ITypeNodeAttributes4 : ITypeNodeAttributes
    {
        void AddAttribute(string stName, string stValue);

        /// <summary>Whether the attribute holds for the language model of the version (major * 65536 + minor);
        /// bHasAttribute: whether the node has it at all.</summary>
        bool HasAttribute(string stName, int nLanguageModelVersion, out bool bHasAttribute);
    }
}
