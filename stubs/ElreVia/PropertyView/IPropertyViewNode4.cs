// Stand-in for the host platform: a property node with additional flags.
namespace _3S.ElreVia.PropertyView
{
    public interface IPropertyViewNode4 : IPropertyViewNode3
    {
        int AdditionalFlag { get; set; }
    }
}
