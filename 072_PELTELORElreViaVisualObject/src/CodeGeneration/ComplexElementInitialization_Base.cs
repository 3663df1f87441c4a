using System;
using System.Collections.Generic;
using System.Diagnostics;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// The complex elements of one visualization (tables, charts, alarm tables...): each type node of an element
    /// that names an initialization provider (attribute ComplexElementInitProvider: the provider's type guid)
    /// gets that provider, created by the component manager, and an init function block of its own. A provider
    /// that cannot be created is an error at the element.
    /// </summary>
    internal abstract class ComplexElementInitialization_Base
    {
        internal const string ATTRIBUTE_PROVIDER = "ComplexElementInitProvider";

        /// <summary>A provider of an element with its init function block.</summary>
        protected class ProviderEntry
        {
            private bool _bInitialized;

            internal ProviderEntry(IComplexElementInitializationProvider provider, IVisualElem visuElem, VisualElemIndexOrID elementIndexOrID,
                object initData, string stFbName, ILanguageModelBuilder3 lmBuilder)
            {
                Provider = provider;
                VisuElem = visuElem;
                ElementIndexOrID = elementIndexOrID;
                InitData = initData;
                FbName = stFbName;
                LmBuilder = lmBuilder;
            }

            internal IComplexElementInitializationProvider Provider { get; }

            internal IVisualElem VisuElem { get; }

            internal VisualElemIndexOrID ElementIndexOrID { get; }

            /// <summary>The value of the element's type node that names the provider: what the provider initializes from.</summary>
            internal object InitData { get; }

            internal string FbName { get; }

            internal ILanguageModelBuilder3 LmBuilder { get; }

            /// <summary>Hands the provider its element once (the builder first where it takes one, the element's position last).</summary>
            internal void AssureInitialized(IMetaObject moVisu, bool bImplicit)
            {
                if (_bInitialized)
                    return;
                var provider3 = Provider as IComplexElementInitializationProvider3;
                if (provider3 != null && LmBuilder != null)
                {
                    provider3.SetLmBuilder(LmBuilder);
                }
                Provider.Initialize(moVisu, VisuElem, InitData, FbName, bImplicit);
                // The position comes after the element: the table's provider builds its statements when it gets it.
                var provider2 = Provider as IComplexElementInitializationProvider2;
                if (provider2 != null)
                {
                    provider2.SetSourcePosition(VisualSourcePosition.GetCompilePositionForElement(ElementIndexOrID).Position);
                }
                _bInitialized = true;
            }

            /// <summary>The language-model ids of the init function block and its method: the same for the same element and provider in every build.</summary>
            internal void GetLMGuids(int iWhichProviderWithinElement, out Guid guidFb, out Guid guidMethod)
            {
                guidFb = GuidHelper.CreateNameBasedGuid(Guids.PluginGuid, VisuElem.Identification,
                    "ComplexElementInitFb" + iWhichProviderWithinElement, GuidHelper.UUIDVersion.FifthVersion);
                guidMethod = GuidHelper.CreateNameBasedGuid(Guids.PluginGuid, VisuElem.Identification,
                    "ComplexElementInitMethod" + iWhichProviderWithinElement, GuidHelper.UUIDVersion.FifthVersion);
            }
        }

        /// <summary>The providers of one element, in the order of its type nodes.</summary>
        protected class VisuElemProviders
        {
            private readonly List<ProviderEntry> _entries = new List<ProviderEntry>();

            internal void Add(ProviderEntry entry)
            {
                _entries.Add(entry);
            }

            internal IEnumerable<ProviderEntry> GetAllProviderEntries() => _entries;

            internal int Count => _entries.Count;
        }

        /// <summary>Element identification to its providers, in the order of the elements.</summary>
        protected readonly Dictionary<Guid, VisuElemProviders> _elemGuid2Providers = new Dictionary<Guid, VisuElemProviders>();

        /// <summary>The errors found: the message and its position.</summary>
        protected readonly List<KeyValuePair<string, long>> _errors = new List<KeyValuePair<string, long>>();

        private bool _bFilled;

        internal bool HasErrors => _errors.Count > 0;

        /// <summary>Finds the providers of all elements of the visualization.</summary>
        internal void Fill(CodeGenContext context)
        {
            Debug.Assert(context != null, "context != null");
            _elemGuid2Providers.Clear();
            _errors.Clear();
            string stVisuName = context.VisualObject.MetaObject.Name;
            foreach (FlatVisualElementEntry entry in context.AllElementsFlat)
            {
                ITypeNodeTree tree = context.DescriptionTrees.GetTypeNodeTree(entry.Element.Identification);
                if (tree == null)
                    continue;
                var providers = new VisuElemProviders();
                foreach (ITypeNode node in tree.TypeNodes)
                {
                    AddProviders(node, entry, stVisuName, context.LMHelp.Builder, providers);
                }
                if (providers.Count > 0)
                {
                    _elemGuid2Providers[entry.Element.Identification] = providers;
                }
            }
            _bFilled = true;
        }

        /// <summary>The names of the init function blocks of the element, or null where it has none.</summary>
        internal IEnumerable<string> GetInitFbNames(IVisualElem elem)
        {
            CheckFilled();
            VisuElemProviders providers;
            if (elem == null || !_elemGuid2Providers.TryGetValue(elem.Identification, out providers))
                return null;
            var names = new List<string>();
            foreach (ProviderEntry entry in providers.GetAllProviderEntries())
            {
                names.Add(entry.FbName);
            }
            return names;
        }

        protected void CheckFilled()
        {
            if (!_bFilled)
                throw new InvalidOperationException("The complex element initialization has not been filled.");
        }

        // The topmost node that names a provider stands for the element's whole complex part: the nodes below it
        // belong to that provider.
        private void AddProviders(ITypeNode node, FlatVisualElementEntry entry, string stVisuName, ILanguageModelBuilder3 lmBuilder, VisuElemProviders providers)
        {
            if (node.Attributes != null && node.Attributes.HasAttribute(ATTRIBUTE_PROVIDER))
            {
                string stProviderType = node.Attributes.GetAttributeValue(ATTRIBUTE_PROVIDER);
                Guid providerType;
                IComplexElementInitializationProvider provider = Guid.TryParse(stProviderType, out providerType)
                    ? ComponentManager.Singleton.TryCreateInstance<IComplexElementInitializationProvider>(providerType)
                    : null;
                if (provider == null)
                {
                    _errors.Add(new KeyValuePair<string, long>(
                        string.Format(Strings.ComplexElementInitProviderMissing_Error_Pattern, stProviderType, entry.Element.InstanceName),
                        VisualSourcePosition.GetCompilePositionForElement(entry.ElementIndexOrID).Position));
                    return;
                }
                string stFbName = string.Format("{0}_{1}_Init{2}", Common.GetVisuTypename(stVisuName), entry.Element.InstanceName, providers.Count);
                object initData = (node as IBasicTypeNode)?.Value;
                providers.Add(new ProviderEntry(provider, entry.Element, entry.ElementIndexOrID, initData, stFbName, lmBuilder));
                return;
            }
            for (int i = 0; i < node.ChildCount; i++)
            {
                AddProviders(node.GetChild(i), entry, stVisuName, lmBuilder, providers);
            }
        }
    }
}
