// Stand-in for the host platform: a status-bar field that shows an icon.

namespace _3S.ElreVia.Core.Views
{
    public interface IIconStatusField
    {
    }
}
