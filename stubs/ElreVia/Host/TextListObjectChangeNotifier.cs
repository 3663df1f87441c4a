// Stand-in for the host platform: tells of changed cells of text lists.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.TextList;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{6C5B4A39-2817-4F60-9E8D-7C6B5A493827}")]
    [SystemInterface("_3S.ElreVia.TextList.ITextListObjectChangeNotifier")]
    public class TextListObjectChangeNotifier : ITextListObjectChangeNotifier
    {
        public TextListObjectChangeNotifier()
        {
            Instance = this;
        }

        internal static TextListObjectChangeNotifier Instance { get; private set; }

        public event TextListRowEventHandler TextListRowChanged;

        internal void Raise(TextListRowChangedEventArgs e) => TextListRowChanged?.Invoke(this, e);
    }
}
