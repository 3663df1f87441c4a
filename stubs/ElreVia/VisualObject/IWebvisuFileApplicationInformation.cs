// Stand-in for the host platform: the web visualization files of an application: the files of one application.
namespace _3S.ElreVia.VisualObject
{
    public interface IWebvisuFileApplicationInformation
    {
        IWebvisuFile GetWebvisuMainHtmFile(IWebvisuMainHtmArguments arguments);

        /// <summary>The file of that name, or null.</summary>
        IWebvisuFile GetWebvisuFile(string stFileName);
    }
}
