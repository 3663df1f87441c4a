// Stand-in for the host platform: the text list options a text list carries as a property of its meta object.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.TextList
{
    public interface ITextListObjectProperty : IObjectProperty
    {
        /// <summary>The list is downloaded for the visualizations.</summary>
        bool DownloadForVisu { get; }
    }
}
