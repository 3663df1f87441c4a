/*
 * Gives the visual editor typed access to host services through the DependencyBag held in s_bag.
 * Services with a shared provider are read through Value. The others are obtained through Create
 * on every call, so a caller that wants to keep one object has to hold the returned reference.
 * Providers marked optional may be absent, and only their accessors use the null-conditional
 * operator, returning null instead of throwing; the rest dereference their provider directly.
 * TryCreateInitialValueProvider asks the component manager by type id instead of the bag.
 */
using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>The host's services that the editor's view, its renderers and its online mode use.</summary>
	internal static partial class APEnvironment
	{
		/// <summary>The type of the objects' build property.</summary>
		public static readonly Guid BuildPropertyTypeGuid = new Guid("{24568A24-C491-472C-A21F-EE5D33859FAB}");

		/// <summary>
		/// The bag holds an IOnlineManager; the cast to IOnlineManager2 throws InvalidCastException
		/// if the installed manager does not implement it.
		/// </summary>
		public static _3S.ElreVia.Core.Online.IOnlineManager2 OnlineMgr => (_3S.ElreVia.Core.Online.IOnlineManager2)s_bag.Value.OnlineMgrProvider.Value;

		/// <summary>
		/// Reads the shared provider's Value on each access, and the bag itself is reached through
		/// s_bag.Value every time.
		/// </summary>
		public static _3S.ElreVia.Core.Options.IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;

		public static _3S.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities ObjectMgrUtilities => s_bag.Value.ObjectMgrUtilitiesProvider.Value;

		public static PELTELOR.ElreVia.VisualElemRepository.IVisualElementRepository VisualElementRepository => s_bag.Value.VisualElementRepositoryProvider.Value;

		/// <summary>
		/// Not taken from the bag: this is the repository's own singleton.
		/// </summary>
		public static PELTELOR.ElreVia.VisualElemRepository.Profiles.VisualProfileManager VisualProfileMgr => PELTELOR.ElreVia.VisualElemRepository.Profiles.VisualProfileManager.Singleton;

		/// <summary>
		/// The provider's type is already IVisualInformationService2, so no cast is needed here,
		/// unlike OnlineMgr.
		/// </summary>
		public static _3S.ElreVia.VisualObject.IVisualInformationService2 CreateVisualizationInformationService() => s_bag.Value.VisualizationInformationServiceProvider.Create();

		public static _3S.ElreVia.VisualElem.ITargetVisuLight CreateTargetVisuLight() => s_bag.Value.TargetVisuLightProvider.Create();

		/// <summary>The embedded web browser; null where the host has none installed.</summary>
		public static _3S.ElreVia.WebBrowserIntegration.IWebBrowserIntegration WebBrowserIntegration => s_bag.Value.WebBrowserIntegrationProvider?.Create();

		public static _3S.ElreVia.VisualObject.IWebvisuFileProvider WebvisuFileProvider => s_bag.Value.WebvisuFileProviderProvider.Value;

		public static _3S.ElreVia.Core.TargetSettings.ITargetSettingsManager TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;

		public static _3S.ElreVia.Core.TargetSettings.ITargetSettingsProvider TargetSettingsProvider => s_bag.Value.TargetSettingsProviderProvider.Value;

		public static _3S.ElreVia.VisualStyles.IVisualizationStylesRepository VisualizationStylesRepository => s_bag.Value.VisualizationStylesRepositoryProvider.Value;

		/// <summary>The first paint command factory installed; null where none is.</summary>
		public static _3S.ElreVia.VisualEditor.IVisualPaintCommandFactoryEx2 CreateFirstVisualPaintCommandFactory() => s_bag.Value.VisualPaintCommandFactoriesProvider?.CreateFirst();

		/// <summary>
		/// Each of these factory methods calls Create on its provider every time; none of them
		/// caches the result in this class.
		/// </summary>
		public static _3S.ElreVia.VisualElem.IFontDescription CreateFontDescription() => s_bag.Value.FontDescriptionProvider.Create();

		public static _3S.ElreVia.ImagePool.IImagePoolSearcher2 CreateImagePoolSearcher() => s_bag.Value.ImagePoolSearcherProvider.Create();

		/// <summary>
		/// The fourth search-algorithm interface, from its own provider.
		/// </summary>
		public static _3S.ElreVia.VisualObject.IVisualObjectSearchAlgorithms4 CreateVisualizationAlgorithmHelper() => s_bag.Value.VisualizationAlgorithmHelperProvider.Create();

		/// <summary>
		/// A separate provider from the one above, yielding the older
		/// IVisualObjectSearchAlgorithms3 interface.
		/// </summary>
		public static _3S.ElreVia.VisualObject.IVisualObjectSearchAlgorithms3 CreateCachingVisualizationAlgorithmHelper() => s_bag.Value.CachingVisualizationAlgorithmHelperProvider.Create();

		public static _3S.ElreVia.VisualElem.IGeneratedAssemblyBasedOfflinePainter CreateGeneratedAssemblyBasedOfflinePainter() => s_bag.Value.GeneratedAssemblyBasedOfflinePainterProvider.Create();

		public static _3S.ElreVia.TrendRecordingObjects.ITrendStorageConfigurator2 CreateStandaloneTrendStorageConfigurator() => s_bag.Value.StandaloneTrendStorageConfiguratorProvider.Create();

		public static _3S.ElreVia.VisualElem.ITraceConfigDialog4 CreateTraceConfigDialog() => s_bag.Value.TraceConfigDialogProvider.Create();

		public static _3S.ElreVia.VisualStyles.IStyleUtilities2 CreateStyleUtilities() => s_bag.Value.StyleUtilitiesProvider.Create();

		/// <summary>The token replacer, or null where none is installed.</summary>
		public static _3S.ElreVia.Utilities.ITokenBasedReplacer CreateTokenBasedReplacer() => s_bag.Value.TokenBasedReplacerProvider?.Create();

		public static _3S.ElreVia.VisualEditor.IVisualElemListNodeItemFactory CreateVisualElemListNodeItemFactory() => s_bag.Value.VisualElemListNodeItemFactoryProvider.Create();

		/// <summary>A new element, of no type until it is initialized (the element plug-in's).</summary>
		public static _3S.ElreVia.VisualElem.IVisualElem CreateGenericVisualElem() => s_bag.Value.GenericVisualElemProvider.Create();

		public static _3S.ElreVia.VisualElem.IFlatVisualElementList CreateFlatVisualElementWrapper() => s_bag.Value.FlatVisualElementListProvider.Create();

		/// <summary>The initial value provider of the type; null where no such type is installed.</summary>
		public static _3S.ElreVia.VisualElem.IInitialValueProvider TryCreateInitialValueProvider(Guid typeGuid) => ComponentManager.Singleton.TryCreateInstance<_3S.ElreVia.VisualElem.IInitialValueProvider>(typeGuid);
	}

	internal partial class DependencyBag
	{
		/// <summary>
		/// Shared = true pairs with an ISharedSingleInstanceProvider, which is read through Value;
		/// its type here is IOnlineManager, which the OnlineMgr accessor casts.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<_3S.ElreVia.Core.Online.IOnlineManager> OnlineMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<_3S.ElreVia.Core.Options.IOptionStorage> OptionStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<_3S.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities> ObjectMgrUtilitiesProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.VisualElemRepository.IVisualElementRepository> VisualElementRepositoryProvider { get; private set; }

		/// <summary>
		/// Non-optional shared providers such as this one are dereferenced without a null check by
		/// their accessors, so the accessor throws if the bag did not fill the property.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<_3S.ElreVia.VisualStyles.IVisualizationStylesRepository> VisualizationStylesRepositoryProvider { get; private set; }

		/// <summary>
		/// Optional, so the property may stay null; CreateFirstVisualPaintCommandFactory guards it
		/// with ?. and then returns null.
		/// </summary>
		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<_3S.ElreVia.VisualEditor.IVisualPaintCommandFactoryEx2> VisualPaintCommandFactoriesProvider { get; private set; }

		/// <summary>
		/// Without Shared or Optional, the provider is an ISingleInstanceProvider used only through
		/// Create.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.VisualElem.IFontDescription> FontDescriptionProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.ImagePool.IImagePoolSearcher2> ImagePoolSearcherProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.VisualObject.IVisualObjectSearchAlgorithms4> VisualizationAlgorithmHelperProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.VisualObject.IVisualObjectSearchAlgorithms3> CachingVisualizationAlgorithmHelperProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.VisualElem.IGeneratedAssemblyBasedOfflinePainter> GeneratedAssemblyBasedOfflinePainterProvider { get; private set; }

		/// <summary>
		/// Typed by an interface from the trend recording plug-in;
		/// CreateStandaloneTrendStorageConfigurator calls its Create.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.TrendRecordingObjects.ITrendStorageConfigurator2> StandaloneTrendStorageConfiguratorProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.VisualElem.ITraceConfigDialog4> TraceConfigDialogProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.VisualStyles.IStyleUtilities2> StyleUtilitiesProvider { get; private set; }

		/// <summary>
		/// Optional; CreateTokenBasedReplacer returns null when it is absent.
		/// </summary>
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<_3S.ElreVia.Utilities.ITokenBasedReplacer> TokenBasedReplacerProvider { get; private set; }

		/// <summary>
		/// Non-optional and not shared; CreateVisualElemListNodeItemFactory calls Create on it
		/// every time.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.VisualEditor.IVisualElemListNodeItemFactory> VisualElemListNodeItemFactoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.VisualElem.IFlatVisualElementList> FlatVisualElementListProvider { get; private set; }

		/// <summary>
		/// Optional; WebBrowserIntegration returns null when it is absent and otherwise calls
		/// Create on each property read.
		/// </summary>
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<_3S.ElreVia.WebBrowserIntegration.IWebBrowserIntegration> WebBrowserIntegrationProvider { get; private set; }

		/// <summary>
		/// Its Value is what the WebvisuFileProvider property returns.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<_3S.ElreVia.VisualObject.IWebvisuFileProvider> WebvisuFileProviderProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<_3S.ElreVia.Core.TargetSettings.ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

		/// <summary>
		/// Separate from the target settings manager above; each has its own shared provider.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<_3S.ElreVia.Core.TargetSettings.ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.VisualObject.IVisualInformationService2> VisualizationInformationServiceProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.VisualElem.ITargetVisuLight> TargetVisuLightProvider { get; private set; }

		/// <summary>
		/// Yields IVisualElem24, which CreateGenericVisualElem hands out as IVisualElem.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.VisualElem.IVisualElem24> GenericVisualElemProvider { get; private set; }
	}
}
