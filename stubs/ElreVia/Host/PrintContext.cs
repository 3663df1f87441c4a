// Stand-in for the host platform: a page to print on.
using System.Drawing;
using _3S.ElreVia.Core.Printing;

namespace _3S.ElreVia.Host
{
    public class PrintContext : IPrintContext
    {
        public PrintContext(Graphics graphics, Rectangle thisPageRect)
        {
            Graphics = graphics;
            ThisPageRect = thisPageRect;
        }

        public Graphics Graphics { get; }

        public Rectangle ThisPageRect { get; }
    }
}
