using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>The host's services this part uses, injected on first use.</summary>
	internal static class APEnvironment
	{
		private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		public static IEngine Engine => s_bag.Value.EngineProvider.Value;

		public static IObjectManager ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

		public static ILanguageModelManager LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

		public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;

		public static IManagedLibraryManager ManagedLibraryMgr => s_bag.Value.ManagedLibraryMgrProvider.Value;

		public static ITargetSettingsManager TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;

		public static IDeviceRepository DeviceRepository => s_bag.Value.DeviceRepositoryProvider.Value;

		public static IVisualElementRepository VisualElementRepository => s_bag.Value.VisualElementRepositoryProvider.Value;

		public static IMessageService3 MessageService => (IMessageService3)s_bag.Value.EngineProvider.Value.MessageService;

		public static IMessageStorage MessageStorage => s_bag.Value.MessageStorageProvider.Value;

		/// <summary>The main window, owner of the part's dialogs.</summary>
		public static IWinFormWrapper FrameForm => s_bag.Value.FrameFormProxy.FrameForm;

		/// <summary>The host's placeholder resolution.</summary>
		public static ILibraryPlaceholderResolution CreatePlaceholderResolution() =>
			ComponentManager.Singleton.TryCreateInstance<ILibraryPlaceholderResolution>(PlaceholderResolutionType);

		/// <summary>The placeholder resolution of the type; null when no such component is found.</summary>
		public static ILibraryPlaceholderResolution TryCreatePlaceholderResolution(Guid resolverType) =>
			ComponentManager.Singleton.TryCreateInstance<ILibraryPlaceholderResolution>(resolverType);

		private static readonly Guid PlaceholderResolutionType = new Guid("{B303F5CE-75FF-4668-A777-7DA8DEBB449C}");
	}

	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		public void InjectionComplete()
		{
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IVisualElementRepository> VisualElementRepositoryProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }
	}
}
