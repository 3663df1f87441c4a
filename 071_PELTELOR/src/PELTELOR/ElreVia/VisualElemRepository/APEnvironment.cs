/*
 * Gives the rest of the code static access to the host's services. On first access, `s_bag`
 * creates a `DependencyBag`, whose constructor has the component model fill its attributed
 * provider properties; each static property then reads its service from that bag on every call.
 * Components that have no provider are instead created anew on each call through
 * `ComponentManager`, by a type guid held in a private field. `MessageService` has no provider of
 * its own: it is read from the engine and cast.
 */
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
		/// <summary>
		/// `Lazy&lt;T&gt;` built from a factory alone uses the thread-safe
		/// `ExecutionAndPublication` mode, so the bag is built and injected only once, even when
		/// several threads ask at the same time.
		/// </summary>
		private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		/// <summary>
		/// Nothing but the bag is cached here: each call goes through the bag to the provider's
		/// `Value`.
		/// </summary>
		public static IEngine Engine => s_bag.Value.EngineProvider.Value;

		public static IObjectManager ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

		public static ILanguageModelManager LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

		public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;

		public static IManagedLibraryManager ManagedLibraryMgr => s_bag.Value.ManagedLibraryMgrProvider.Value;

		public static ITargetSettingsManager TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;

		public static IDeviceRepository DeviceRepository => s_bag.Value.DeviceRepositoryProvider.Value;

		public static IVisualElementRepository VisualElementRepository => s_bag.Value.VisualElementRepositoryProvider.Value;

		/// <summary>
		/// The explicit cast throws an `InvalidCastException` when the engine's message service
		/// does not implement `IMessageService3`.
		/// </summary>
		public static IMessageService3 MessageService => (IMessageService3)s_bag.Value.EngineProvider.Value.MessageService;

		public static IMessageStorage MessageStorage => s_bag.Value.MessageStorageProvider.Value;

		public static ILibraryLoader6 LibraryLoader => s_bag.Value.LibraryLoaderProvider.Value;

		/// <summary>
		/// `LanguageModelUtilities` follows the same route as the other properties: bag, provider,
		/// then `Value`.
		/// </summary>
		public static _3S.ElreVia.LanguageModelUtilities.ILanguageModelUtilities LanguageModelUtilities => s_bag.Value.LanguageModelUtilitiesProvider.Value;

		/// <summary>The host's factory of library manager objects.</summary>
		public static ILibManObjectFactory CreateLibManObjectFactory() =>
			ComponentManager.Singleton.CreateInstance<ILibManObjectFactory>(LibManObjectFactoryType);

		/// <summary>
		/// This is the type guid that `CreateLibManObjectFactory` passes to `CreateInstance`, which
		/// builds a new factory on every call.
		/// </summary>
		private static readonly Guid LibManObjectFactoryType = new Guid("{4C1E8A37-6B92-4D05-9F3A-2E7D1C8B5A64}");

		/// <summary>The host's archive writer and reader (a newer reader for what the first cannot read).</summary>
		public static _3S.ElreVia.Core.Objects.IArchiveWriter CreateBinaryArchiveWriter() =>
			ComponentManager.Singleton.CreateInstance<_3S.ElreVia.Core.Objects.IArchiveWriter>(ArchiveWriterType);

		public static _3S.ElreVia.Core.Objects.IArchiveReader CreateBinaryArchiveReader() =>
			ComponentManager.Singleton.CreateInstance<_3S.ElreVia.Core.Objects.IArchiveReader>(ArchiveReaderType);

		public static _3S.ElreVia.Core.Objects.IArchiveReader CreateNewBinaryArchiveReader() =>
			ComponentManager.Singleton.CreateInstance<_3S.ElreVia.Core.Objects.IArchiveReader>(ArchiveReaderType);

		/// <summary>
		/// `CreateBinaryArchiveWriter` uses this guid, and each call returns a new writer.
		/// </summary>
		private static readonly Guid ArchiveWriterType = new Guid("{E25B7A09-3C4D-4F61-8B2E-9D0A6C1F7E35}");

		/// <summary>
		/// Both reader factory methods above pass this guid.
		/// </summary>
		private static readonly Guid ArchiveReaderType = new Guid("{1B8F4E26-7D03-4A9C-A5E1-2C6D9B3F0A78}");

		/// <summary>The main window, owner of the part's dialogs.</summary>
		public static IWinFormWrapper FrameForm => s_bag.Value.FrameFormProxy.FrameForm;

		/// <summary>The host's placeholder resolution.</summary>
		public static ILibraryPlaceholderResolution CreatePlaceholderResolution() =>
			ComponentManager.Singleton.TryCreateInstance<ILibraryPlaceholderResolution>(PlaceholderResolutionType);

		/// <summary>The placeholder resolution of the type; null when no such component is found.</summary>
		public static ILibraryPlaceholderResolution TryCreatePlaceholderResolution(Guid resolverType) =>
			ComponentManager.Singleton.TryCreateInstance<ILibraryPlaceholderResolution>(resolverType);

		/// <summary>
		/// Only `CreatePlaceholderResolution` uses this guid; `TryCreatePlaceholderResolution`
		/// takes its guid from the caller.
		/// </summary>
		private static readonly Guid PlaceholderResolutionType = new Guid("{B303F5CE-75FF-4668-A777-7DA8DEBB449C}");
	}

	/// <summary>
	/// Holds the providers behind `APEnvironment`. Because building one starts injection, it is
	/// only built through `s_bag`.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Injection fills the attributed properties below, which code outside the class cannot
			// set because their setters are private. The instance's runtime type is passed so that
			// the attributes of that type are the ones read.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// `IDependencyInjectable` requires this member, and nothing here needs to run once
		/// injection is done.
		/// </summary>
		public void InjectionComplete()
		{
		}

		/// <summary>
		/// Each service provider below carries the same shared single-instance attribute; only its
		/// service type differs.
		/// </summary>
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

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILibraryLoader6> LibraryLoaderProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<_3S.ElreVia.LanguageModelUtilities.ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

		/// <summary>
		/// The frame form comes through a proxy, so `APEnvironment.FrameForm` reads the proxy's
		/// `FrameForm` on every access instead of holding the window.
		/// </summary>
		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }
	}
}
