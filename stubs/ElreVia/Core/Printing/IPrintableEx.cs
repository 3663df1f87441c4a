// Stand-in for the host platform: a view that can be printed.
namespace _3S.ElreVia.Core.Printing
{
    public interface IPrintableEx
    {
        IPrintPainterEx CreatePrintPainter(long nPosition, int nLength);
    }
}
