// Stand-in for the host platform: marks hidden objects.

namespace _3S.ElreVia.Core.Objects
{
    public interface IHiddenObjectAdorner
    {
    }
}
