// Stand-in for the host platform: the web visualization files of an application: how the main page is made.
namespace _3S.ElreVia.VisualObject
{
    public interface IWebvisuMainHtmArguments
    {
        string FileName { get; }

        int Width { get; }

        int Height { get; }
    }
}
