// Stand-in for the host platform: creates a new instance of one component.
namespace _3S.ElreVia.Core.ComponentModel
{
    public interface ISingleInstanceProvider<out T>
    {
        T Create();
    }
}
