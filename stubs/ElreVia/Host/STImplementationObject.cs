// Stand-in for the host platform: the structured-text implementation of a POU, plain text.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.STObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{3E2F4A6B-8C1D-4E5F-9A0B-1C2D3E4F5A6B}")]
    public class STImplementationObject : GenericObject2, ISTImplementationObject
    {
        [DefaultSerialization("Text")]
        private string _text;

        public _3S.ElreVia.TextDocument.ITextDocument TextDocument => new TextDeclaration(() => _text, value => _text = value);
    }
}
