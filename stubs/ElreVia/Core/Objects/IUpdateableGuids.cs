// Stand-in for the host platform: an object whose generated guids are renewed when it is pasted.
namespace _3S.ElreVia.Core.Objects
{
    public interface IUpdateableGuids
    {
        void UpdateGuids();
    }
}
