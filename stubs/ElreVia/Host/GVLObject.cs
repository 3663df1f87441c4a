// Stand-in for the host platform: a global variable list; its declaration is plain text, and its
// language model is that declaration.
using System;
using System.Xml.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.GVLObject;
using _3S.ElreVia.VarDeclObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{FFBFA93A-B94D-45fc-A329-229860183B1D}")]
    public class GVLObject : PlainObject, IGVLObject3
    {
        [DefaultSerialization("Declaration")]
        private string _declaration;

        public IVarDeclObject Interface => new TextDeclaration(() => _declaration, value => _declaration = value);

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => _declaration ?? string.Empty;

        public void HandleRenamed()
        {
        }

        public string GetLanguageModel() =>
            new XElement("language-model", new XAttribute("object-id", MetaObject?.ObjectGuid ?? Guid.Empty),
                new XElement("gvl", new XAttribute("name", MetaObject?.Name ?? string.Empty), new XElement("interface", _declaration ?? string.Empty))).ToString();

        /// <summary>The stand-in's GVLs are no network variable lists.</summary>
        public INetVarProperties NetVarProperties { get; set; }

        public INetVarProperties CreateNetVarProperties() => throw new NotSupportedException("The stand-in's GVLs are no network variable lists.");

        public bool ParameterList { get; set; }

        /// <summary>The stand-in's GVLs are linked to no file.</summary>
        public void UpdateFileLink()
        {
        }
    }
}
