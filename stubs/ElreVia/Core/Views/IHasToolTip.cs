// Stand-in for the host platform: something with a tool tip.

namespace _3S.ElreVia.Core.Views
{
    public interface IHasToolTip
    {
    }
}
