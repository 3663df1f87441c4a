// Stand-in for the host platform: the files of one application's web visualization.
namespace _3S.ElreVia.VisualObject
{
    public interface IWebvisuFileApplicationInformation
    {
        /// <summary>The main page, made for the arguments.</summary>
        IWebvisuFile GetWebvisuMainHtmFile(IWebvisuMainHtmArguments2 arguments);

        /// <summary>The file of the name; null where there is none.</summary>
        IWebvisuFile GetWebvisuFile(string stFileName);
    }
}
