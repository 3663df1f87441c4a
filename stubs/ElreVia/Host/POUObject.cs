// Stand-in for the host platform: a POU of an application: its declaration as plain text, its
// implementation (structured text), and a language model of the two.
using System;
using System.Xml.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ImplementationObject;
using _3S.ElreVia.POUObject;
using _3S.ElreVia.STObject;
using _3S.ElreVia.VarDeclObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{6F9DAC99-8DE1-4EFC-8465-68AC443B7D08}")]
    public class POUObject : PlainObject, IPOUObject
    {
        [DefaultSerialization("Declaration")]
        private string _declaration;

        [DefaultSerialization("Implementation")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private IImplementationObject _implementation;

        public IVarDeclObject Interface => new TextDeclaration(() => _declaration, value => _declaration = value);

        public IImplementationObject Implementation
        {
            get => _implementation;
            set => _implementation = value;
        }

        public POULevel Level { get; set; }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => _declaration ?? string.Empty;

        public void HandleRenamed()
        {
        }

        public string GetLanguageModel() =>
            new XElement("language-model", new XAttribute("object-id", MetaObject?.ObjectGuid ?? Guid.Empty),
                new XElement("pou", new XAttribute("name", MetaObject?.Name ?? string.Empty),
                    new XElement("interface", _declaration ?? string.Empty),
                    new XElement("body", (_implementation as ISTImplementationObject)?.TextDocument.Text ?? string.Empty))).ToString();
    }
}
