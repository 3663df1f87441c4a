// Stand-in for the host platform: one version of the LibManObject interface: items made and added by the library's display name.
namespace _3S.ElreVia.LibManObject
{
    public interface ILibManObject2 : ILibManObject
    {
        ILibManItem CreateManagedLibManItem(string stDisplayName, int nIndex);

        void Add(ILibManItem item);
    }
}
