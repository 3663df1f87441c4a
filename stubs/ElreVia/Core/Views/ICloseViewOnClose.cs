// Stand-in for the host platform: a view that closes when its object closes.

namespace _3S.ElreVia.Core.Views
{
    public interface ICloseViewOnClose
    {
    }
}
