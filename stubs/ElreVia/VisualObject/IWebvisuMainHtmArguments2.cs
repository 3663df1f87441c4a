// Stand-in for the host platform: the web visualization files of an application: how the main page is made, scaled or clipped.
namespace _3S.ElreVia.VisualObject
{
    public interface IWebvisuMainHtmArguments2 : IWebvisuMainHtmArguments
    {
        bool ScaleToDisplay { get; }

        bool Clip { get; }
    }
}
