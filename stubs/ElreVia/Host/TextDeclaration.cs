// Stand-in for the host platform: the text of a declaration or implementation, kept in a field of
// the object it belongs to (read and written through the two delegates); its lines' ids are their indexes.
using System;
using System.Linq;
using _3S.ElreVia.TextDocument;
using _3S.ElreVia.VarDeclObject;

namespace _3S.ElreVia.Host
{
    public class TextDeclaration : ITextVarDeclObject, ITextDocument
    {
        private readonly Func<string> _get;
        private readonly Action<string> _set;

        public TextDeclaration(Func<string> get, Action<string> set)
        {
            _get = get;
            _set = set;
        }

        public ITextDocument TextDocument => this;

        public string Text
        {
            get => _get() ?? string.Empty;
            set => _set(value);
        }

        /// <summary>A line's id is its index.</summary>
        public int FindLineById(long nLineId) => nLineId >= 0 && nLineId < Text.Split('\n').Length ? (int)nLineId : -1;

        public int LineCount => Text.Split('\n').Length;

        public string GetLineText(int nLine) => Text.Split('\n')[nLine];

        public int GetLineStartOffset(int nLine) => Text.Split('\n').Take(nLine).Sum(l => l.Length + 1);

        public int GetLineEndOffset(int nLine) => GetLineStartOffset(nLine) + GetLineText(nLine).Length;

        public string GetText(int nOffset, int nLength) => Text.Substring(nOffset, Math.Min(nLength, Text.Length - nOffset));

        public void Insert(int nOffset, string stText) => Text = Text.Insert(nOffset, stText);

        public void Remove(int nOffset, int nLength) => Text = Text.Remove(nOffset, nLength);
    }
}
