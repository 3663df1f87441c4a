/*
 * Host services reach the visualization editor through static members of a partial class, and the
 * other APEnvironment parts add more. Most members go through one lazily built DependencyBag.
 * Shared providers are read through Value for host-wide singletons, and the others through Create
 * for objects made per call. MessageService, CreateVisualSourcePosition and CreateTextListHelper
 * take other routes: a cast on the engine's service, a type guid resolved by the component
 * manager, and direct construction.
 */
using System;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>The host's services the visualization editor uses, injected on first use.</summary>
	internal static partial class APEnvironment
	{
		/// <summary>
		/// Lazy uses its default thread-safe mode, so the first access of any member in any part
		/// builds the bag and runs injection only once.
		/// </summary>
		private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		public static IMessageStorage MessageStorage => s_bag.Value.MessageStorageProvider.Value;

		/// <summary>
		/// Reading Engine here also triggers the bag. The cast to IMessageService3 throws
		/// InvalidCastException if the engine's service does not implement it.
		/// </summary>
		public static _3S.ElreVia.Core.IMessageService3 MessageService => (_3S.ElreVia.Core.IMessageService3)Engine.MessageService;

		/// <summary>
		/// FrameForm is read from the proxy on each access and never stored, so callers get
		/// whatever the proxy holds at that moment.
		/// </summary>
		public static _3S.ElreVia.Core.ComponentModel.IWinFormWrapper FrameForm => s_bag.Value.FrameFormProxy.FrameForm;

		public static _3S.ElreVia.VisualElem.ILocalizedPropertiesHelper CreateLocalizedPropertiesHelper() => s_bag.Value.LocalizedPropertiesHelperProvider.Create();

		/// <summary>
		/// The cast runs on every access and throws InvalidCastException when the injected engine
		/// does not implement IEngine10.
		/// </summary>
		public static _3S.ElreVia.Core.IEngine10 Engine => (_3S.ElreVia.Core.IEngine10)s_bag.Value.EngineProvider.Value;

		public static _3S.ElreVia.Core.Objects.IObjectManager ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

		public static _3S.ElreVia.Core.LanguageModel.ILanguageModelManager LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

		public static _3S.ElreVia.Core.LanguageModel.ICompilerVersionManager CompilerVersionMgr => s_bag.Value.CompilerVersionMgrProvider.Value;

		public static _3S.ElreVia.DeviceObject.IDeviceRepository3 DeviceRepository => s_bag.Value.DeviceRepositoryProvider.Value;

		public static _3S.ElreVia.VisualObject.IAvailableSymbolLibrariesControl CreateAvailableSymbolLibrariesControl() => s_bag.Value.AvailableSymbolLibrariesControlProvider.Create();

		public static _3S.ElreVia.VisualObject.IVisualProjectSettingsProvider CreateVisualProjectSettings() => s_bag.Value.VisualProjectSettingsProvider.Create();

		/// <summary>The second property view's node factory, or null when that view is not installed.</summary>
		public static _3S.ElreVia.PropertyView2.IPropertyViewNodeItemFactory TryCreatePropertyView2NodeItemFactory() => s_bag.Value.PropertyView2NodeItemFactoryProvider.Create();

		/// <summary>
		/// The three input assistant categories are separate providers; each call creates a fresh
		/// category through Create.
		/// </summary>
		public static _3S.ElreVia.InputAssistant.IVariablesInputAssistantCategory CreateVariablesInputAssistantCategory() => s_bag.Value.VariablesInputAssistantCategoryProvider.Create();

		public static _3S.ElreVia.InputAssistant.IStructuredTypesInputAssistantCategory CreateStructuredTypesInputAssistantCategory() => s_bag.Value.StructuredTypesInputAssistantCategoryProvider.Create();

		public static _3S.ElreVia.InputAssistant.IStandardTypesInputAssistantCategory CreateStandardTypesInputAssistantCategory() => s_bag.Value.StandardTypesInputAssistantCategoryProvider.Create();

		public static _3S.ElreVia.VisualObject.IVisualInterfaceService CreateVisualInterfaceService() => s_bag.Value.VisualInterfaceServiceProvider.Create();

		/// <summary>The host's archive writer and reader (the clipboard's form).</summary>
		public static _3S.ElreVia.Core.Objects.IArchiveWriter CreateBinaryArchiveWriter() => s_bag.Value.ArchiveWriterProvider.Create();

		/// <summary>
		/// Pairs with CreateBinaryArchiveWriter above; the two are created independently, one
		/// object per call.
		/// </summary>
		public static _3S.ElreVia.Core.Objects.IArchiveReader CreateBinaryArchiveReader() => s_bag.Value.ArchiveReaderProvider.Create();

		/// <summary>A position in a visualization (the host's, created by its type).</summary>
		public static _3S.ElreVia.VisualObject.IVisualSourcePosition11 CreateVisualSourcePosition() =>
			(_3S.ElreVia.VisualObject.IVisualSourcePosition11)_3S.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance(VisualSourcePositionType);

		/// <summary>
		/// The component manager resolves this type guid in CreateVisualSourcePosition. The bag is
		/// bypassed, so no injected property is involved.
		/// </summary>
		private static readonly Guid VisualSourcePositionType = new Guid("{7A3E5C19-2B84-4D6F-9E01-C85B4A2D3F67}");

		/// <summary>
		/// Built with new instead of through the component model, so this helper needs neither the
		/// bag nor a registered host component.
		/// </summary>
		public static _3S.ElreVia.VisualElem.ITextListHelper CreateTextListHelper() => new _3S.ElreVia.VisualElem.TextListHelper();

		/// <summary>The host's one-line IEC editor, input assistant and completion list items (the interface editor's cells).</summary>
		public static _3S.ElreVia.IECTextEditor.ISingleLineIECTextEditor CreateSingleLineIECTextEditor() => s_bag.Value.SingleLineIECTextEditorProvider.Create();

		/// <summary>
		/// The input assistant service and the IntelliSense builder are non-shared providers,
		/// created anew by each call.
		/// </summary>
		public static _3S.ElreVia.InputAssistant.IInputAssistantService CreateInputAssistantService() => s_bag.Value.InputAssistantServiceProvider.Create();

		public static _3S.ElreVia.InputAssistant.IIntelliSenseBuilder CreateIntelliSenseBuilder() => s_bag.Value.IntelliSenseBuilderProvider.Create();

		/// <summary>The project compare's table of accepted differences and its list modification.</summary>
		public static _3S.ElreVia.ProjectCompare.IDiffGenericModificationsTable CreateDiffModificationsTable() => s_bag.Value.DiffModificationsTableProvider.Create();

		/// <summary>
		/// Comes from its own provider, independent of the modifications table created above.
		/// </summary>
		public static _3S.ElreVia.ProjectCompare.IDiffGenericListModificationAlgorithm CreateDiffGenericListModification() => s_bag.Value.DiffGenericListModificationProvider.Create();
	}

	internal partial class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Partial declarations compile into one type, so GetType() lets the injection see and
			// fill the provider properties declared in the other APEnvironment.*.cs parts too.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// Required by IDependencyInjectable; no work is needed once the properties are set.
		/// </summary>
		public void InjectionComplete()
		{
		}

		/// <summary>
		/// The Shared providers below are read through Value, so every caller gets the one instance
		/// the host shares.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<_3S.ElreVia.Core.IEngine> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<_3S.ElreVia.Core.LanguageModel.ICompilerVersionManager> CompilerVersionMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<_3S.ElreVia.Core.Objects.IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<_3S.ElreVia.Core.LanguageModel.ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<_3S.ElreVia.DeviceObject.IDeviceRepository3> DeviceRepositoryProvider { get; private set; }

		/// <summary>
		/// The providers without Shared are read through Create by the factory methods of
		/// APEnvironment.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.VisualObject.IAvailableSymbolLibrariesControl> AvailableSymbolLibrariesControlProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.VisualObject.IVisualProjectSettingsProvider> VisualProjectSettingsProvider { get; private set; }

		/// <summary>
		/// Optional, because the second property view may not be installed;
		/// TryCreatePropertyView2NodeItemFactory passes on what Create returns, null included.
		/// </summary>
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<_3S.ElreVia.PropertyView2.IPropertyViewNodeItemFactory> PropertyView2NodeItemFactoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.InputAssistant.IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.InputAssistant.IStructuredTypesInputAssistantCategory> StructuredTypesInputAssistantCategoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.InputAssistant.IStandardTypesInputAssistantCategory> StandardTypesInputAssistantCategoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.VisualObject.IVisualInterfaceService> VisualInterfaceServiceProvider { get; private set; }

		/// <summary>
		/// The bag holds a proxy instead of the form itself, and FrameForm is read from it on every
		/// access.
		/// </summary>
		[InjectFrameForm]
		public _3S.ElreVia.Core.ComponentModel.IWinFormWrapperProxy FrameFormProxy { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.VisualElem.ILocalizedPropertiesHelper> LocalizedPropertiesHelperProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.Core.Objects.IArchiveWriter> ArchiveWriterProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.Core.Objects.IArchiveReader> ArchiveReaderProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.IECTextEditor.ISingleLineIECTextEditor> SingleLineIECTextEditorProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.InputAssistant.IInputAssistantService> InputAssistantServiceProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.InputAssistant.IIntelliSenseBuilder> IntelliSenseBuilderProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.ProjectCompare.IDiffGenericModificationsTable> DiffModificationsTableProvider { get; private set; }

		/// <summary>
		/// Used by CreateDiffGenericListModification, one object per call.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.ProjectCompare.IDiffGenericListModificationAlgorithm> DiffGenericListModificationProvider { get; private set; }
	}
}
