// Stand-in for the host platform: the page being printed.
using System.Drawing;

namespace _3S.ElreVia.Core.Printing
{
    public interface IPrintContext
    {
        Graphics Graphics { get; }

        Rectangle ThisPageRect { get; }
    }
}
