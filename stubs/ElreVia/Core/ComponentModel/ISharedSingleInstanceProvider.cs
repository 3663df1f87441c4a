// Stand-in for the host platform: gives the one shared instance of a service.
namespace _3S.ElreVia.Core.ComponentModel
{
    public interface ISharedSingleInstanceProvider<out T>
    {
        T Value { get; }
    }
}
