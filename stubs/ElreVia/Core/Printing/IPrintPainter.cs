// Stand-in for the host platform: prints a view page by page (older form).
using System.Drawing;

namespace _3S.ElreVia.Core.Printing
{
    public interface IPrintPainter
    {
        bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight);
    }
}
