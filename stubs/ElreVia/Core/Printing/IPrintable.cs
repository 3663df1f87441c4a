// Stand-in for the host platform: a view that can be printed (older form).
namespace _3S.ElreVia.Core.Printing
{
    public interface IPrintable
    {
        IPrintPainter CreatePrintPainter(long nPosition, int nLength);
    }
}
