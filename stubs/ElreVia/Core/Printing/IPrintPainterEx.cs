// Stand-in for the host platform: prints a view page by page.
namespace _3S.ElreVia.Core.Printing
{
    public interface IPrintPainterEx
    {
        /// <summary>Prints one page; true while more pages follow.</summary>
        bool PrintPage(IPrintContext ctx, out int nConsumedHeight);
    }
}
