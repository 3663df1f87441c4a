/*
 * Gives the CAM editor code one static access point to host services: object manager, option
 * storage, engine, language model manager, main frame form, and factories for diff viewers and
 * property view items. Every accessor goes through one DependencyBag, created on first use, whose
 * constructor has the component model inject its attributed provider properties. Shared services
 * are read through a provider's Value, while the Create methods ask a specific-instance provider
 * selected by the GUID in its attribute.
 */
using System;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.ProjectCompare;
using _3S.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.CAMEditor
{
    internal static class APEnvironment
    {

        public static IWinFormWrapper FrameForm
        {
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }
        public static IObjectManager ObjectMgr
        {
            get {return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }
        public static IEngine3 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }
        public static IDiffGenericViewer CreateGenericDiffView()
        {
            return s_bag.Value.GenericDiffViewProvider.Create();
        }
        public static IDiffGenericModificationsTable CreateDiffModificationsTable()
        {
            return s_bag.Value.DiffModificationsTableProvider.Create();
        }
        public static IDiffGenericListModificationAlgorithm CreateDiffGenericListModification()
        {
            return s_bag.Value.DiffGenericListModificationProvider.Create();
        }
        public static ILanguageModelManager LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static IPropertyViewNodeItemFactory CreatePropertyViewNodeItemFactory()
        {
            return s_bag.Value.PropertyViewNodeItemFactoryProvider.Create();
        }
        /// <summary>
        /// Lazy&lt;T&gt; built from a factory delegate runs that factory at most once, even under
        /// concurrent access, so injection happens once per process and the first accessor call
        /// pays its cost.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });
    }

    /// <summary>
    /// Interface to all needed Dependencies of this Assembly
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// InjectDependencies fills the attributed properties below from the runtime type; only
        /// after this can the APEnvironment accessors dereference them.
        /// </summary>
        public DependencyBag()
        {
            _3S.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// Callback of IDependencyInjectable; nothing has to run after injection here.
        /// </summary>
        public void InjectionComplete()
        { }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        /// <summary>
        /// Specific-instance providers are chosen by the GUID in the attribute and used through
        /// Create rather than Value.
        /// </summary>
        [InjectSpecificInstance ("{4ab31b8f-5888-43b3-ae11-04940adfb1aa}")]
        public ISingleInstanceProvider<IDiffGenericViewer> GenericDiffViewProvider{ get; private set; }

        [InjectSpecificInstance("{4f50d56b-3093-4c7b-840b-5a0f4c5ac66e}")]
        public ISingleInstanceProvider<IDiffGenericModificationsTable> DiffModificationsTableProvider { get; private set; }

        [InjectSpecificInstance("{86434326-e182-4aca-9153-be6473404a00}")]
        public ISingleInstanceProvider<IDiffGenericListModificationAlgorithm> DiffGenericListModificationProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSpecificInstance("{2464f36c-faa7-4680-ab6d-44da67ca9035}")]
        public ISingleInstanceProvider<IPropertyViewNodeItemFactory> PropertyViewNodeItemFactoryProvider { get; private set; }
    }
}
