/*
 * Gives the Sercos III editor static access to host services and optional extensions, all read
 * from one DependencyBag. The bag is built lazily on the first access to any member, and its
 * constructor has the component model fill the bag's provider properties. Members whose provider
 * is marked Shared return that provider's Value. The description builder, the external converters
 * and the interface extension come from Create on each call. The converter and extension providers
 * are optional and may stay null, so their accessors fall back to an empty sequence or to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.DeviceEditorSercos3.ExternalConverter;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// The part's access to the host's services and to its own system instances; the host fills
    /// the bag through dependency injection on first use.
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the bag, and so runs the injection, once, even
        /// when several threads ask for it at the same time.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }

        public static ILanguageModelManager LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }

        public static IEngine3 Engine { get { return s_bag.Value.EngineProvider.Value; } }

        public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }

        public static IMessageStorage MessageStorage { get { return s_bag.Value.MessageStorageProvider.Value; } }

        public static IDeviceManager DeviceMgr { get { return s_bag.Value.DeviceMgrProvider.Value; } }

        public static IOnlineManager OnlineMgr { get { return s_bag.Value.OnlineMgrProvider.Value; } }

        public static ISercosServices SercosServices { get { return s_bag.Value.SercosServicesProvider.Value; } }

        /// <summary>
        /// Each call creates a new builder through Create instead of reading one shared Value.
        /// </summary>
        public static IBuilder2 CreateDeviceDescriptionBuilder() { return s_bag.Value.DeviceDescriptionBuilderProvider.Create(); }

        /// <summary>
        /// The provider is optional and stays null when no converter is injected. The ?. and ??
        /// turn that case, or a null result from Create, into an empty sequence, so callers can
        /// always enumerate.
        /// </summary>
        public static IEnumerable<IExternalConverter> CreateExternalConverters() { return s_bag.Value.ExternalConvertersProvider?.Create() ?? Enumerable.Empty<IExternalConverter>(); }

        /// <summary>
        /// Any stops at the first converter, but answering still goes through Create on the
        /// provider.
        /// </summary>
        public static bool ExistsAnyExternalConverter() { return CreateExternalConverters().Any(); }

        /// <summary>
        /// Gives null when no implementation is present, so every caller must check the result.
        /// </summary>
        public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl() { return s_bag.Value.GenericInterfaceExtensionProviderImplProvider?.Create(); }
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // The injection fills the attributed properties before the constructor returns, so the
            // Lazy never hands out a half-filled bag.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// IDependencyInjectable requires this method, and the bag has no work to do after
        /// injection.
        /// </summary>
        public void InjectionComplete() { }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISercosServices> SercosServicesProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IBuilder2> DeviceDescriptionBuilderProvider { get; private set; }

        /// <summary>
        /// Optional, so this property may remain null, which CreateExternalConverters handles.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IExternalConverter> ExternalConvertersProvider { get; private set; }

        /// <summary>
        /// Optional, so this property may remain null, which
        /// TryCreateGenericInterfaceExtensionProviderImpl passes on to its caller.
        /// </summary>
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }
    }
}
