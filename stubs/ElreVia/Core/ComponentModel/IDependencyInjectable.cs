// Stand-in for the host platform: a class whose properties ComponentModel fills.
namespace _3S.ElreVia.Core.ComponentModel
{
    public interface IDependencyInjectable
    {
        void InjectionComplete();
    }
}
