using System.Diagnostics;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>What the code generation of one visualization works with: the visualization, the language-model helper and the identifiers handed out.</summary>
    internal class CodeGenContext
    {
        internal CodeGenContext(VisualObject visualObject, UniqueIdentifierGenerator identifierGenerator, LanguageModelHelper lmHelp)
        {
            Debug.Assert(visualObject != null, "visualObject != null");
            VisualObject = visualObject;
            IdentifierGenerator = identifierGenerator;
            LMHelp = lmHelp;
        }

        internal VisualObject VisualObject { get; }

        internal UniqueIdentifierGenerator IdentifierGenerator { get; }

        internal LanguageModelHelper LMHelp { get; }

        /// <summary>Whether the generated blocks are built again whether or not they changed.</summary>
        internal bool OmitUpToDateCheck { get; set; }

        /// <summary>
        /// A checksum of the visualization as the code generation sees it (its name, each element's type, instance and
        /// identification in order): it changes when the visualization does.
        /// </summary>
        internal long VisualObjectVersion
        {
            get
            {
                uint hash = 2166136261;
                var text = new System.Text.StringBuilder(VisualObject.MetaObject.Name);
                foreach (IVisualElem elem in VisualObject.VisualElemList)
                {
                    text.Append('|').Append(elem.TypeName).Append('|').Append(elem.InstanceName).Append('|').Append(elem.Identification);
                }
                foreach (char c in text.ToString())
                {
                    hash = (hash ^ c) * 16777619;
                }
                return hash;
            }
        }
    }
}
