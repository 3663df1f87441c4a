/*
 * Every service here comes from one DependencyBag, built lazily the first time any member reads
 * s_bag.Value. The bag's constructor has ComponentModel fill its provider properties as their
 * Inject attributes say. Properties over shared providers return the provider's Value. Create
 * methods ask a provider for an instance on each call. Providers marked Optional may stay null, so
 * their accessors use ?. and give null or an empty sequence. A few members bypass the bag: the
 * profile manager, the generic element, the frame-element categories and the source position come
 * from singletons, constructors or ComponentManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.ObjectManagerUtilities;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>The host's services this part uses, injected on first use.</summary>
	internal static class APEnvironment
	{
		/// <summary>
		/// Lazy&lt;T&gt; made with only a factory uses full thread safety, so the bag is built at
		/// most once even if two threads touch a service first at the same time. If the injection
		/// in its constructor throws, Lazy keeps that exception and throws it again on every later
		/// access.
		/// </summary>
		private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		/// <summary>
		/// Engine and the other properties up to DpiAdapter read the Value of a provider the bag
		/// marks Shared. Their providers are not marked Optional, so Value is read with no null
		/// check.
		/// </summary>
		public static IEngine Engine => s_bag.Value.EngineProvider.Value;

		public static IObjectManager ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

		public static IObjectManagerUtilities ObjectMgrUtilities => s_bag.Value.ObjectMgrUtilitiesProvider.Value;

		public static ILanguageModelManager LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

		public static ILanguageModelUtilities LanguageModelUtilities => s_bag.Value.LanguageModelUtilitiesProvider.Value;

		/// <summary>
		/// Its provider comes from the same injection pass as Engine's, so the first read of any
		/// service injects them all.
		/// </summary>
		public static ICompilerVersionManager CompilerVersionMgr => s_bag.Value.CompilerVersionMgrProvider.Value;

		public static IMessageService MessageService => s_bag.Value.MessageServiceProvider.Value;

		public static ITargetSettingsManager TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;

		public static ITargetSettingsProvider TargetSettingsProvider => s_bag.Value.TargetSettingsProviderProvider.Value;

		public static IApplicationConfigurationEvaluator ApplicationConfigurationEvaluator => s_bag.Value.ApplicationConfigurationEvaluatorProvider.Value;

		public static IDpiAdapter DpiAdapter => s_bag.Value.DpiAdapterProvider.Value;

		/// <summary>
		/// The element repository interface of 071. This part reaches it through the bag, while the
		/// profile manager further down comes from that part's own singleton.
		/// </summary>
		public static PELTELOR.ElreVia.VisualElemRepository.IVisualElementRepository VisualElementRepository => s_bag.Value.VisualElementRepositoryProvider.Value;

		/// <summary>The reduced target visualization's checker; null where no plug-in gives one.</summary>
		public static ITargetVisuLight TryCreateTargetVisuLight() => s_bag.Value.TargetVisuLightProvider?.Create();

		/// <summary>
		/// A non-shared provider, named by a specific instance guid in the bag. Create is called
		/// each time, with no null check, because the attribute is not marked Optional.
		/// </summary>
		public static _3S.ElreVia.ProjectCompare.IDiffGenericModificationsTable CreateDiffModificationsTable() => s_bag.Value.DiffModificationsTableProvider.Create();

		/// <summary>
		/// Its provider is injected as Optional but Create is called without ?. here.
		/// GetElementListFlatIfPossible in the editor catches any exception from this call and
		/// returns the unflattened element list instead.
		/// </summary>
		public static IFlatVisualElementList CreateFlatVisualElementWrapper() => s_bag.Value.FlatVisualElementListProvider.Create();

		public static _3S.ElreVia.PropertyView.IPropertyViewNodeItemFactory CreatePropertyViewNodeItemFactory() => s_bag.Value.PropertyViewNodeItemFactoryProvider.Create();

		public static _3S.ElreVia.IECTextEditor.ISingleLineIECTextEditor CreateSingleLineIECTextEditor() => s_bag.Value.SingleLineIECTextEditorProvider.Create();

		public static PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarmManagerToolkit CreateAlarmManagerToolkit() => s_bag.Value.AlarmManagerToolkitProvider.Create();

		public static _3S.ElreVia.InputAssistant.IInputAssistantService CreateInputAssistantService() => s_bag.Value.InputAssistantServiceProvider.Create();

		/// <summary>The visualization profiles of the element repository (071).</summary>
		public static PELTELOR.ElreVia.VisualElemRepository.Profiles.VisualProfileManager VisualProfileMgr => PELTELOR.ElreVia.VisualElemRepository.Profiles.VisualProfileManager.Singleton;

		/// <summary>
		/// A shared provider, read like the services above but declared further down in the bag.
		/// </summary>
		public static _3S.ElreVia.LibManObject.ILibraryLoader6 LibraryLoader => s_bag.Value.LibraryLoaderProvider.Value;

		/// <summary>A new element, of no type until it is initialized.</summary>
		public static IVisualElem CreateGenericVisualElem() => new GenericVisualElem();

		/// <summary>The input assistant's category of the project's frame elements by their names.</summary>
		public static _3S.ElreVia.InputAssistant.IInputAssistantCategory CreateAvailableFrameElementsByElementInputAssistantCategory() => new AvailableFrameElementsInputAssistantCategory(false);

		/// <summary>The input assistant's category of the project's frame elements by their access paths.</summary>
		public static _3S.ElreVia.InputAssistant.IInputAssistantCategory CreateAvailableFrameElementsByAccessPathInputAssistantCategory() => new AvailableFrameElementsInputAssistantCategory(true);

		/// <summary>A position in a visualization (the visualization object's, 072).</summary>
		public static _3S.ElreVia.VisualObject.IVisualSourcePosition6 CreateVisualSourcePosition() =>
			_3S.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<_3S.ElreVia.VisualObject.IVisualSourcePosition6>(new Guid("{7A3E5C19-2B84-4D6F-9E01-C85B4A2D3F67}"));

		/// <summary>The interface service of a visualization; null where no plug-in gives one.</summary>
		public static _3S.ElreVia.VisualObject.IVisualInterfaceService2 CreateVisualInterfaceService() => s_bag.Value.VisualInterfaceServiceProvider?.Create();

		/// <summary>
		/// Not marked Optional, unlike the interface service just above it, so Create is called
		/// without ?..
		/// </summary>
		public static _3S.ElreVia.VisualObject.IVisualObjectSearchAlgorithms2 CreateVisualizationAlgorithmHelper() => s_bag.Value.VisualizationAlgorithmHelperProvider.Create();

		/// <summary>
		/// With no factory installed the optional provider stays null, and an empty sequence is
		/// returned instead. Callers can then enumerate the result without a null check;
		/// CreateElementVersionUpdaters below follows the same rule.
		/// </summary>
		public static IEnumerable<IInputActionFactory> CreateInputActionFactories() => s_bag.Value.InputActionFactoriesProvider?.Create() ?? Enumerable.Empty<IInputActionFactory>();

		/// <summary>The installed updaters of elements stored by an older version.</summary>
		public static IEnumerable<ElementVersion.IElementVersionUpdater> CreateElementVersionUpdaters() => s_bag.Value.ElementVersionUpdatersProvider?.Create() ?? Enumerable.Empty<ElementVersion.IElementVersionUpdater>();

		/// <summary>
		/// Shared and not optional, read through Value like the services at the top.
		/// </summary>
		public static _3S.ElreVia.VisualStyles.IStyleUtilities StyleUtilities => s_bag.Value.StyleUtilitiesProvider.Value;

		/// <summary>
		/// A new searcher is asked for on each call, from a provider that is neither shared nor
		/// optional.
		/// </summary>
		public static _3S.ElreVia.ImagePool.IImagePoolSearcher2 CreateImagePoolSearcher() => s_bag.Value.ImagePoolSearcherProvider.Create();

		/// <summary>
		/// Like CreateImagePoolSearcher, a fresh Create call with no null check.
		/// </summary>
		public static _3S.ElreVia.VisualObject.IReferencedLibrariesSearcher CreateReferencedLibrariesHelper() => s_bag.Value.ReferencedLibrariesHelperProvider.Create();

		/// <summary>The input assistant's category of the ActiveX controls that can be used.</summary>
		public static _3S.ElreVia.InputAssistant.IInputAssistantCategory CreateAvailableActiveXInputAssistantCategory() => s_bag.Value.AvailableActiveXCategoryProvider.Create();

		/// <summary>The input assistant's category of the project's traces (an item: "name|guid").</summary>
		public static _3S.ElreVia.InputAssistant.IInputAssistantCategory CreateAvailableTracesInProjectInputAssistantCategory() => s_bag.Value.AvailableTracesCategoryProvider.Create();

		/// <summary>
		/// A shared service, read through Value.
		/// </summary>
		public static _3S.ElreVia.VisualElem.Trace.Common.ITraceConfigurationUtilities TraceConfigurationUtilities => s_bag.Value.TraceConfigurationUtilitiesProvider.Value;

		/// <summary>The trend storage limits (068's classes, by their type guids).</summary>
		public static _3S.ElreVia.RuntimeStorage.IFileLimit CreateNoLimit() => s_bag.Value.NoLimitProvider.Create();

		/// <summary>
		/// Like CreateNoLimit, the provider is picked by a specific instance guid in the bag, and
		/// Create is called each time.
		/// </summary>
		public static _3S.ElreVia.RuntimeStorage.ICountRecordsLimit CreateCountRecordsLimit() => s_bag.Value.CountRecordsLimitProvider.Create();

		/// <summary>
		/// The third storage limit, taken in the same way as the two above.
		/// </summary>
		public static _3S.ElreVia.RuntimeStorage.IStorageSizeLimit CreateStorageSizeLimit() => s_bag.Value.StorageSizeLimitProvider.Create();

		/// <summary>
		/// A provider that is neither shared nor optional; Create is called each time.
		/// </summary>
		public static ITraceMgrVariable CreateTraceMgrVariable() => s_bag.Value.TraceMgrVariableProvider.Create();
	}

	/// <summary>
	/// Holds only provider properties with private setters. The injection in its constructor sets
	/// them, and nothing else in this part writes them.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		/// <summary>
		/// Runs only inside the Lazy factory of APEnvironment, so one bag exists for the whole
		/// part.
		/// </summary>
		public DependencyBag()
		{
			// The bag passes its own runtime type, so injection sees the attributed properties
			// declared below. It must finish before the bag is used; otherwise the providers would
			// still be null.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// The IDependencyInjectable callback after injection. Nothing is checked or derived here,
		/// so a missing non-optional provider is not caught at this point.
		/// </summary>
		public void InjectionComplete()
		{
		}

		/// <summary>
		/// Shared = true requests a provider of a shared single instance, which the accessors read
		/// through Value. The next ten properties use the same attribute.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectMgrUtilitiesProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager> CompilerVersionMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageService> MessageServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IApplicationConfigurationEvaluator> ApplicationConfigurationEvaluatorProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IDpiAdapter> DpiAdapterProvider { get; private set; }

		/// <summary>
		/// InjectMultipleInstances collects every installed factory. Optional allows none, in which
		/// case the property may stay null.
		/// </summary>
		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<IInputActionFactory> InputActionFactoriesProvider { get; private set; }

		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<ElementVersion.IElementVersionUpdater> ElementVersionUpdatersProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<_3S.ElreVia.LibManObject.ILibraryLoader6> LibraryLoaderProvider { get; private set; }

		/// <summary>
		/// Without Shared, the provider hands out an instance on each Create.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.VisualObject.IVisualObjectSearchAlgorithms2> VisualizationAlgorithmHelperProvider { get; private set; }

		/// <summary>
		/// Optional: where no plug-in gives the service, this stays null and
		/// CreateVisualInterfaceService returns null.
		/// </summary>
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<_3S.ElreVia.VisualObject.IVisualInterfaceService2> VisualInterfaceServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.VisualElemRepository.IVisualElementRepository> VisualElementRepositoryProvider { get; private set; }

		/// <summary>
		/// Optional, so TryCreateTargetVisuLight may return null.
		/// </summary>
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<ITargetVisuLight> TargetVisuLightProvider { get; private set; }

		/// <summary>
		/// InjectSpecificInstance picks one implementation by the guid given, not just any
		/// implementation of the interface.
		/// </summary>
		[InjectSpecificInstance("{4f50d56b-3093-4c7b-840b-5a0f4c5ac66e}")]
		public ISingleInstanceProvider<_3S.ElreVia.ProjectCompare.IDiffGenericModificationsTable> DiffModificationsTableProvider { get; private set; }

		/// <summary>
		/// Optional like the interface service, yet read without ?. in
		/// CreateFlatVisualElementWrapper.
		/// </summary>
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<IFlatVisualElementList> FlatVisualElementListProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.IECTextEditor.ISingleLineIECTextEditor> SingleLineIECTextEditorProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarmManagerToolkit> AlarmManagerToolkitProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.InputAssistant.IInputAssistantService> InputAssistantServiceProvider { get; private set; }

		[InjectSpecificInstance("{2464f36c-faa7-4680-ab6d-44da67ca9035}")]
		public ISingleInstanceProvider<_3S.ElreVia.PropertyView.IPropertyViewNodeItemFactory> PropertyViewNodeItemFactoryProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<_3S.ElreVia.VisualStyles.IStyleUtilities> StyleUtilitiesProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.ImagePool.IImagePoolSearcher2> ImagePoolSearcherProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.VisualObject.IReferencedLibrariesSearcher> ReferencedLibrariesHelperProvider { get; private set; }

		/// <summary>
		/// This property and the next share one interface. Their specific instance guids alone
		/// decide which input assistant category each one supplies.
		/// </summary>
		[InjectSpecificInstance("{B7D35C16-8E2A-4F49-9C01-6A4E2F8D7B35}")]
		public ISingleInstanceProvider<_3S.ElreVia.InputAssistant.IInputAssistantCategory> AvailableActiveXCategoryProvider { get; private set; }

		[InjectSpecificInstance("{4E1F7A92-3C5B-4D08-A6E2-9B7C1D3F5E24}")]
		public ISingleInstanceProvider<_3S.ElreVia.InputAssistant.IInputAssistantCategory> AvailableTracesCategoryProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<_3S.ElreVia.VisualElem.Trace.Common.ITraceConfigurationUtilities> TraceConfigurationUtilitiesProvider { get; private set; }

		/// <summary>
		/// The three storage limit providers are each bound to their own implementation guid,
		/// because the interfaces alone would not select a class.
		/// </summary>
		[InjectSpecificInstance("{AE2496D7-9F83-4F98-820E-9A5FA48827B8}")]
		public ISingleInstanceProvider<_3S.ElreVia.RuntimeStorage.IFileLimit> NoLimitProvider { get; private set; }

		[InjectSpecificInstance("{C8240798-5E24-4ECB-BB4F-B7C7A766C414}")]
		public ISingleInstanceProvider<_3S.ElreVia.RuntimeStorage.ICountRecordsLimit> CountRecordsLimitProvider { get; private set; }

		[InjectSpecificInstance("{852D9F11-9705-4F18-A8B2-2505AFBD9BF1}")]
		public ISingleInstanceProvider<_3S.ElreVia.RuntimeStorage.IStorageSizeLimit> StorageSizeLimitProvider { get; private set; }

		/// <summary>
		/// A non-shared, non-optional provider used by CreateTraceMgrVariable.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<ITraceMgrVariable> TraceMgrVariableProvider { get; private set; }
	}
}
