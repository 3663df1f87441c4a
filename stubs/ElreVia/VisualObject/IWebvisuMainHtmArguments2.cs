// Stand-in for the host platform: how the main page of a web visualization is made.
namespace _3S.ElreVia.VisualObject
{
    public interface IWebvisuMainHtmArguments2
    {
        string FileName { get; }

        int Width { get; }

        int Height { get; }

        bool ScaleToDisplay { get; }

        bool Clip { get; }
    }
}
