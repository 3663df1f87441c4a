/*
 * Gives code anywhere in the Profibus device editor access to platform services through static
 * members, all backed by one DependencyBag. The bag is created lazily on the first access to any
 * member, and its constructor has the component model fill its attributed provider properties.
 * Service properties return the provider's Value, while each Create method calls the provider's
 * Create on every call rather than reading a cached Value. Nothing is resolved before that first
 * access, so whichever member is used first triggers injection of every provider at once.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditorProfibus.Config;
using PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using _3S.ElreVia.DeviceScan;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorProfibus {
	/// <summary>
	/// Dependency provider for usage from arbitrary code, i.e. without needing a specific ObjectType or similar
	/// component.
	/// </summary>
	internal static class APEnvironment {

		/// <summary>
		/// Lazy built with only a factory is thread-safe, so concurrent first accesses still build
		/// and inject just one bag; an exception thrown while building it is cached and rethrown on
		/// later accesses.
		/// </summary>
		private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }
		/// <summary>
		/// Reads FrameForm from the injected proxy on each access instead of caching it, so the
		/// proxy's current wrapper is returned.
		/// </summary>
		public static IWinFormWrapper FrameForm { get { return s_bag.Value.FrameFormProxy.FrameForm; } }
		public static IOnlineManager8 OnlineMgr { get { return s_bag.Value.OnlineMgrProvider.Value; } }
		public static IDeviceManager2 DeviceMgr { get { return s_bag.Value.DeviceMgrProvider.Value; } }
		public static ITargetSettingsManager TargetSettingsMgr { get { return s_bag.Value.TargetSettingsMgrProvider.Value; } }
		public static ITargetSettingsProvider TargetSettingsProvider { get { return s_bag.Value.TargetSettingsProviderProvider.Value; } }
		public static IObjectManager8 ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
		/// <summary>
		/// Goes through the non-shared provider's Create each time, unlike the properties, which
		/// read a provider's Value.
		/// </summary>
		public static ILibraryPlaceholderResolution CreatePlaceholderResolution() { return s_bag.Value.PlaceholderResolutionProvider.Create(); }
		public static IManagedLibraryManager ManagedLibraryMgr { get { return s_bag.Value.ManagedLibraryMgrProvider.Value; } }
		public static IMessageStorage MessageStorage { get { return s_bag.Value.MessageStorageProvider.Value; } }
		public static ProfibusConfigController ProfibusConfigController { get { return s_bag.Value.ProfibusConfigControllerProvider.Value; } }
		/// <summary>
		/// Read from the controller provider's TypeGuid rather than from a controller instance
		/// obtained through Value.
		/// </summary>
		public static Guid ProfibusConfigControllerTypeGuid { get { return s_bag.Value.ProfibusConfigControllerProvider.TypeGuid; } }
		public static IHasDynamicIcons CreateDeviceEditorFactoryAsIHasDynamicIcons() { return s_bag.Value.DeviceEditorFactoryAsIHasDynamicIconsProvider.Create(); }
		public static ICustomScanService CustomScanService { get { return s_bag.Value.CustomScanServiceProvider.Value; } }
		public static IEngine3 Engine { get { return s_bag.Value.EngineProvider.Value; } }
		public static ILanguageModelManager10 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }
		public static ICompilerVersionManager6 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }
		public static IBuilder4 CreateDeviceDescriptionBuilder() { return s_bag.Value.DeviceDescriptionBuilderProvider.Create(); }
		public static IDeviceRepository DeviceRepository { get { return s_bag.Value.DeviceRepositoryProvider.Value; } }
		/// <summary>
		/// The converter provider is injected with Optional set, so implementations of
		/// IExternalConverter need not be present; each call asks the provider to create the set
		/// again.
		/// </summary>
		public static System.Collections.Generic.IEnumerable<IExternalConverter> CreateExternalConverters() { return s_bag.Value.ExternalConvertersProvider.Create(); }

	}

	/// <summary>
	/// Holds the injected providers; all provider properties have private setters and are filled
	/// only by the component model while the constructor runs.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable {
		public DependencyBag() {
			// Passing GetType() lets the component model scan this class's attributed properties;
			// every provider property is null until this call returns.
			_3S.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}
		/// <summary>
		/// Required by IDependencyInjectable; the bag has no work to do once injection is done.
		/// </summary>
		public void InjectionComplete() { }

		/// <summary>
		/// Shared providers hand out one common instance through Value, while the providers without
		/// Shared are used through Create in APEnvironment.
		/// </summary>
		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<IOnlineManager8> OnlineMgrProvider { get; private set; }

		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<IDeviceManager2> DeviceMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }
		
		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<ILibraryPlaceholderResolution> PlaceholderResolutionProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }

		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<ProfibusConfigController> ProfibusConfigControllerProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IHasDynamicIcons> DeviceEditorFactoryAsIHasDynamicIconsProvider { get; private set; }

		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<ICustomScanService> CustomScanServiceProvider { get; private set; }

		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager10> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IBuilder4> DeviceDescriptionBuilderProvider { get; private set; }

		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

		/// <summary>
		/// Injected as a proxy rather than the form itself; APEnvironment.FrameForm dereferences it
		/// on each access.
		/// </summary>
		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }

		[InjectMultipleInstances(Optional=true)]
		public IMultipleInstancesProvider<IExternalConverter> ExternalConvertersProvider { get; private set; }

	}
}
