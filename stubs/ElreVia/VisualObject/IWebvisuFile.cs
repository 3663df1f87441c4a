// Stand-in for the host platform: the web visualization files of an application: one file.
namespace _3S.ElreVia.VisualObject
{
    public interface IWebvisuFile
    {
        string FileName { get; }

        /// <summary>The content: a Task&lt;Stream&gt;.</summary>
        object GetContent();
    }
}
