// Stand-in for the host platform: the text of a declaration or implementation, kept in a field of
// the object it belongs to (read and written through the two delegates).
using System;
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
    }
}
