// Stand-in for the host platform: a text list: rows of an ID and its texts.
using System.IO;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.TextList
{
    public interface ITextListObject : IObject
    {
        /// <summary>Writes the rows, one a line, tab-separated.</summary>
        void Dump(StreamWriter writer);

        /// <summary>The number of rows.</summary>
        int Count { get; }

        ITextListRow GetTextListRowAt(int nIndex);
    }
}
