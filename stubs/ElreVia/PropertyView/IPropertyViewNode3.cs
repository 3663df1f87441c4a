// Stand-in for the host platform: a property node with a sort position and an id.
namespace _3S.ElreVia.PropertyView
{
    public interface IPropertyViewNode3 : IPropertyViewNode2
    {
        int SortFlag { get; set; }

        void SetId(string stId);

        string GetId();
    }
}
