using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>What the code generation of one visualization works with: the visualization, the language-model helper and the identifiers handed out.</summary>
    internal partial class CodeGenContext
    {
        internal CodeGenContext(VisualObject visualObject, UniqueIdentifierGenerator identifierGenerator, LanguageModelHelper lmHelp)
        {
            Debug.Assert(visualObject != null, "visualObject != null");
            VisualObject = visualObject;
            IdentifierGenerator = identifierGenerator;
            LMHelp = lmHelp;
            Identifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers(visualObject.MetaObject);
            VisualElemList = visualObject.VisualElemList;
            InterfaceInfo = VisualizationInterfaceInfo.CreateIfNeeded(visualObject, Utilities.IsDialogVisualization(visualObject.MetaObject), false);
        }

        /// <summary>A context for the elements given (null: the visualization's), with the identifiers and types map given.</summary>
        internal CodeGenContext(VisualObject visualObject, IVisualElemList visualElemList, UniqueIdentifierGenerator identifierGenerator,
            ILibraryIdentifiers identifiers, ILocalCodegenTypesMap optionalTypesMap, LanguageModelHelper lmHelp)
            : this(visualObject, identifierGenerator, lmHelp)
        {
            Identifiers = identifiers;
            OptionalTypesMap = optionalTypesMap;
            if (visualElemList != null)
                VisualElemList = visualElemList;
        }

        /// <summary>The names of the library's types and functions the generated code refers to.</summary>
        internal ILibraryIdentifiers Identifiers { get; set; }

        /// <summary>The elements the code is generated for: the visualization's (a table's cells for a table).</summary>
        internal IVisualElemList VisualElemList { get; set; }

        private DescriptionTreeCache _descriptionTrees;

        /// <summary>The description trees of the elements (those nested in groups too).</summary>
        internal DescriptionTreeCache DescriptionTrees
        {
            get { return _descriptionTrees ?? (_descriptionTrees = new DescriptionTreeCache(AllElements(VisualElemList))); }
            set { _descriptionTrees = value; }
        }

        private static IEnumerable<IVisualElem> AllElements(IEnumerable<IVisualElem> elements)
        {
            foreach (IVisualElem elem in elements)
            {
                yield return elem;
                if (elem is IVisualElem5 nested && nested.NestedElements != null)
                {
                    foreach (IVisualElem child in AllElements(nested.NestedElements))
                        yield return child;
                }
            }
        }

        /// <summary>The visualization's interface; null where it declares none.</summary>
        internal VisualizationInterfaceInfo InterfaceInfo { get; set; }

        /// <summary>The types the generated code may use where the libraries define them.</summary>
        internal ILocalCodegenTypesMap OptionalTypesMap { get; set; } = LocalCodegenTypesMap.Singleton;

        /// <summary>The major version of the language model the visualization profile's libraries give (0: the first).</summary>
        internal int MajorLanguageModelVersion { get; set; }

        /// <summary>The version of that language model, major and minor in one number (major * 65536 + minor).</summary>
        internal int LanguageModelVersionCombined { get; set; }

        /// <summary>The size of the visualization as the block's GetSize reports it (set while the block is declared).</summary>
        internal Size VisuSize { get; set; }

        /// <summary>Whether an element switches antialiasing off (the block then has _axGenAntialisingInactive).</summary>
        internal bool InactiveAntialiasing { get; set; }

        /// <summary>The groups with an element that switches antialiasing off, each with its element index (the suffix of its flag array).</summary>
        internal List<System.Tuple<IVisualElem5, int>> GroupsWithInactiveAntialiasing { get; set; }

        /// <summary>Switches the code that follows in the sequence to implicit (compiler-generated) code or back.</summary>
        internal void SetImplicitStatement(ISequenceStatement2 sequence, bool bImplicit)
        {
            sequence.AddStatement(LMHelp.Builder.ParseSTSnippet(bImplicit ? "{implicit on}" : "{implicit off}", true));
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
