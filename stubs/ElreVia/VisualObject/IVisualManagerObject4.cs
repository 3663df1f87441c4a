// Stand-in for the host platform: the visualisation manager of an application.

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualManagerObject4 : IVisualManagerObject
    {
        /// <summary>Writes the visualisation's files to the folder; false if it did not.</summary>
        bool CreateVisualizationFiles(string stFolder, bool bForDownload);
    }
}
