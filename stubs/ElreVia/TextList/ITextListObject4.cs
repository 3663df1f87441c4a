// Stand-in for the host platform: a text list that dumps with a chosen separator.
using System.IO;

namespace _3S.ElreVia.TextList
{
    public interface ITextListObject4 : ITextListObject
    {
        void Dump(StreamWriter writer, char separator);
    }
}
