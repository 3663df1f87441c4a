// Stand-in for the host platform: a file of a web visualization.
namespace _3S.ElreVia.VisualObject
{
    public interface IWebvisuFile
    {
        string FileName { get; }

        /// <summary>The file's content, read as a task of a stream.</summary>
        object GetContent();
    }
}
