// Stand-in for the host platform: lets the user pick items from a list.

namespace _3S.ElreVia.Core
{
    public interface IPickListService
    {
    }
}
