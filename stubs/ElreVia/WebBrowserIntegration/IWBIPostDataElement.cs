// Stand-in for the host platform: the embedded web browser (Chromium) integration: one element of posted data.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIPostDataElement
    {
        WBIPostDataElementType Type { get; }

        byte[] Bytes { get; }
    }
}
