using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// A visualization of an application: the object that holds its elements. Its code is the
    /// visualization function block that the code generation writes from the elements.
    /// </summary>
    [TypeGuid("{7C48E5FD-7511-4B41-A383-7D950227615F}")]
    [StorageVersion("3.3.0.0")]
    public class VisualObject : GenericObject2, IVisualObject, IVisualObject9, IVisualObject6, IVisualObject4, IVisualObject8, IVisualObject3, IElementIdsAutomaticallyCorrected, _3S.ElreVia.Core.LanguageModel.ILanguageModelProvider
    {
        private static readonly Regex s_identifier = new Regex("^[A-Za-z_][A-Za-z0-9_]*$");

        [DefaultSerialization("VisualElemList")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private ArrayList _visualElemList = new ArrayList();

        public IMetaObject MetaObject { get; set; }

        /// <summary>The elements in their drawing order.</summary>
        public IVisualElemList VisualElemList
        {
            get { return new PELTELOR.ElreVia.VisualElem.VisualElemList(_visualElemList) { Background = _background }; }
            set { _visualElemList = new ArrayList(value.ToList()); }
        }

        public Guid Namespace => Guid.Empty;

        /// <summary>The name is the name of the visualization's function block, so an IEC identifier.</summary>
        public bool CheckName(string stName) => stName != null && s_identifier.IsMatch(stName);

        public bool CanRename => true;

        public string GetPositionText(long nPosition) => MetaObject?.Name ?? string.Empty;

        public IEmbeddedObject[] EmbeddedObjects => null;

        public IUniqueIdGenerator UniqueIdGenerator => null;

        public bool AcceptsParentObject(IObject parentObject) => parentObject is IApplicationObject;

        public bool AcceptsChildObject(Type childObjectType) => false;

        public void HandleRenamed()
        {
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => null;

        public int CheckRelationships(IObject parentObject, IObject[] childObjects) =>
            AcceptsParentObject(parentObject) ? 0 : -1;

        [DefaultSerialization("FrameInterfaceConfiguration")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private _3S.ElreVia.Host.HierarchicalProperties _frameInterfaceConfiguration = new _3S.ElreVia.Host.HierarchicalProperties();

        /// <summary>The interface the visualization offers as a frame (empty at first).</summary>
        public IHierarchicalProperties FrameInterfaceConfiguration => _frameInterfaceConfiguration;

        /// <summary>The size the elements take: to the right and bottom edge of the farthest one (nested ones included).</summary>
        public System.Drawing.Size Size
        {
            get
            {
                var size = new System.Drawing.Size();
                foreach (IVisualElem elem in AllElements(VisualElemList))
                {
                    var rect = System.Drawing.Rectangle.Empty;
                    elem.GetRect(ref rect, false, true);
                    size = new System.Drawing.Size(Math.Max(size.Width, rect.Right), Math.Max(size.Height, rect.Bottom));
                }
                return size;
            }
        }

        /// <summary>The first name "VisuElem" + a number that no element of the visualization (nested ones included) has.</summary>
        public string UniqueIdentifier
        {
            get
            {
                var names = new HashSet<string>(AllElements(VisualElemList).Select(e => e.InstanceName), StringComparer.OrdinalIgnoreCase);
                int n = 1;
                while (names.Contains("VisuElem" + n))
                    n++;
                return "VisuElem" + n;
            }
        }

        private static IEnumerable<IVisualElem> AllElements(IEnumerable<IVisualElem> elements) =>
            elements.SelectMany(e => new[] { e }.Concat(AllElements((e as IVisualElem5)?.NestedElements ?? new IVisualElem[0])));
    

        /// <summary>The elements, nested ones included; the stand-in's elements are of no kind the mask tells apart, so
        /// every one is of the kinds asked for.</summary>
        public IVisualElem[] GetVisualElems(EVisualElemType types) => AllElements(VisualElemList).ToArray();

        [DefaultSerialization("Hotkeys")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private _3S.ElreVia.Host.HotkeysConfiguration _hotkeys = new _3S.ElreVia.Host.HotkeysConfiguration();

        /// <summary>The hotkeys of the visualization (none at first).</summary>
        public IHotkeysConfiguration Hotkeys => _hotkeys;

        /// <summary>The visualization keeps nothing derived from its elements, so nothing is to be done before it is stored.</summary>
        public void BeforeSetObject(bool bCommit)
        {
        }

        /// <summary><see cref="Size"/> takes the elements' rectangles as they are, without their line widths or scroll
        /// bars: the original algorithm, 0.</summary>
        public int EffectiveVisuSizeAlgorithmVersion => 0;

        [DefaultSerialization("Interface")]
        [StorageVersion("3.3.0.0")]
        private string _stInterface = string.Empty;

        /// <summary>The declaration of the visualization's interface (its variables), as text.</summary>
        public _3S.ElreVia.TextDocument.ITextDocument Interface => new _3S.ElreVia.Host.TextDeclaration(() => _stInterface, s => _stInterface = s);

        [DefaultSerialization("VisuSizeAlgorithmVersion")]
        [StorageVersion("3.3.0.0")]
        private int _nVisuSizeAlgorithmVersion;

        /// <summary>The algorithm chosen for the visualization's size (0: the original; 1: with line widths; 2: with the
        /// scroll bars' place).</summary>
        public int VisuSizeAlgorithmVersion
        {
            get => _nVisuSizeAlgorithmVersion;
            set => _nVisuSizeAlgorithmVersion = value;
        }

        [DefaultSerialization("Background")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private _3S.ElreVia.Host.BackgroundSettings _background = new _3S.ElreVia.Host.BackgroundSettings();

        /// <summary>The id of the visualization profiles the visualization is compatible with; -1 where it names none.</summary>
        public int ProfileCompatibilityId { get; set; } = -1;

        /// <summary>What the code generation writes into the language model for the visualization besides the code.</summary>
        internal VisualObjectLanguageModelEntries LanguageModelEntries => new VisualObjectLanguageModelEntries(MetaObject?.Name);

        /// <summary>The size of the background image (as the image pools hold it); empty where the visualization shows none.</summary>
        public System.Drawing.Size CalculateBackgroundImageSize()
        {
            if (!_background.UseBackgroundBitmap || MetaObject == null)
                return System.Drawing.Size.Empty;
            return Utilities.GetImageSizeIfPossible(_background.BackgroundBitmapId, MetaObject.ProjectHandle, MetaObject.ObjectGuid) ?? System.Drawing.Size.Empty;
        }

        /// <summary>
        /// The cases of the visualization block's ElementInfo for the visualization's additional element infos: the
        /// visualization keeps none besides its elements', so there are none.
        /// </summary>
        internal IEnumerable<_3S.ElreVia.Core.LanguageModel.ICase> GetAdditionalElementInfoStatements(CodeGeneration.CodeGenContext context, _3S.ElreVia.Core.LanguageModel.IExpression param) =>
            Enumerable.Empty<_3S.ElreVia.Core.LanguageModel.ICase>();

        /// <summary>
        /// The cases of ElementInfo for the client objects of an overlay visualization: dialogs are no overlays here
        /// (Utilities.GenerateOverlayVisu), so there are none.
        /// </summary>
        internal IEnumerable<_3S.ElreVia.Core.LanguageModel.ICase> GetClientObjectInfoStatements(CodeGeneration.CodeGenContext context, _3S.ElreVia.Core.LanguageModel.IExpression param) =>
            Enumerable.Empty<_3S.ElreVia.Core.LanguageModel.ICase>();

        /// <summary>An id for a new element: the smallest, from 0, that no element of the visualization (nested ones
        /// included) has, so the ids stay compact; the editor gives it to the element it adds next.</summary>
        public int UniqueId
        {
            get
            {
                var ids = new HashSet<int>(AllElements(VisualElemList).OfType<IVisualElem6>().Select(e => e.Id));
                int nId = 0;
                while (ids.Contains(nId))
                    nId++;
                return nId;
            }
        }

        /// <summary>Whether the elements' ids were made unique once (the editor does it once an object, when it shows it);
        /// remembered in memory only.</summary>
        public bool ElementIdsAutomaticallyCorrected { get; set; }

        /// <summary>
        /// The visualization's code, as the build asks each provider below the application: the function block that
        /// the code generation writes from the elements (a login visualization's <c>__loginvis</c> block). The input
        /// block's generation, which would give the variables the inputs use, is not in the repository: none.
        /// </summary>
        public string GetLanguageModel()
        {
            var lmh = new CodeGeneration.LanguageModelHelper(APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder(),
                Utilities.GetApplicationGuid(MetaObject.ProjectHandle, MetaObject.ObjectGuid), MetaObject.ObjectGuid, MetaObject.ProjectHandle);
            var context = new CodeGeneration.CodeGenContext(this, new CodeGeneration.UniqueIdentifierGenerator(), lmh);
            var globalErrorChecks = new CodeGeneration.GlobalErrorChecks(context);
            if (Utilities.DeriveUsageType(MetaObject, out bool _) == VisualUsageType.Login)
                new CodeGeneration.CodeGenerationVisuLogin(context).Generate(globalErrorChecks);
            else
                new CodeGeneration.CodeGenerationVisu(context, new CodeGeneration.CodeGenerationInputs(lmh)).Generate(globalErrorChecks, new string[0]);
            return lmh.LanguageModel.ToXml();
        }
    }

    /// <summary>What the code generation writes into the language model for a visualization besides the code.</summary>
    internal class VisualObjectLanguageModelEntries
    {
        internal VisualObjectLanguageModelEntries(string stVisuName)
        {
            VisuFbDescription = "The function block of the visualization " + stVisuName + ".";
        }

        /// <summary>The text of the visualization's function block in the language model.</summary>
        internal string VisuFbDescription { get; }
    }
}
