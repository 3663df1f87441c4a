// Stand-in for the host platform: attributes of a type node that can be added.
namespace _3S.ElreVia.VisualElem
{
    public interface ITypeNodeAttributes4 : ITypeNodeAttributes
    {
        void AddAttribute(string stName, string stValue);
    }
}
