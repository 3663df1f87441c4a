using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.ImagePool;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>The host's services this part uses, injected on first use.</summary>
    internal static partial class APEnvironment
    {
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IObjectManager22 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static IEngine3 Engine => s_bag.Value.EngineProvider.Value;

        public static ILanguageModelManager LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        public static _3S.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities ObjectManagerUtilities => s_bag.Value.ObjectManagerUtilitiesProvider.Value;

        /// <summary>A new usage check of the host, for one check run; null where no plug-in has one.</summary>
        public static IVisuUsageCheckerCached CreateVisuUsageCheckerCached() => s_bag.Value.VisuUsageCheckerCachedProvider.Create();

        public static ILibraryLoader6 LibraryLoader => s_bag.Value.LibraryLoaderProvider.Value;

        public static ICompilerVersionManager CompilerVersionMgr => s_bag.Value.CompilerVersionMgrProvider.Value;

        public static ITargetSettingsManager TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;

        /// <summary>The placeholder resolution of the type; null where no plug-in has it.</summary>
        public static ILibraryPlaceholderResolution TryCreateLibraryPlaceholderResolution(Guid resolverType) =>
            ComponentManager.Singleton.TryCreateInstance<ILibraryPlaceholderResolution>(resolverType);

        /// <summary>A new image pool search of the host.</summary>
        public static IImagePoolSearcher2 CreateImagePoolSearcher() => s_bag.Value.ImagePoolSearcherProvider.Create();

        /// <summary>The host's packing of trace editor positions.</summary>
        public static ITraceEditorPositionCalculator EditorPositionCalculator => s_bag.Value.EditorPositionCalculatorProvider.Value;

        /// <summary>A new reader of an alarm table's settings; null where no plug-in has one.</summary>
        public static IAlarmTableComplexElementDelegate2 TryCreateAlarmTableComplexElementDelegate() => s_bag.Value.AlarmTableComplexElementDelegateProvider.Create();

        /// <summary>A new reader of a table's columns; null where no plug-in has one.</summary>
        public static ITableComplexElementDelegate5 TryCreateTableComplexElementDelegate() => s_bag.Value.TableComplexElementDelegateProvider.Create();

        /// <summary>A new reader of a visualization's interface; null where no plug-in has one.</summary>
        public static IVisualInterfaceService TryCreateVisualInterfaceService() => s_bag.Value.VisualInterfaceServiceProvider.Create();

        /// <summary>The visual element repository (071).</summary>
        public static PELTELOR.ElreVia.VisualElemRepository.IVisualElementRepository VisualElementRepository => s_bag.Value.VisualElementRepositoryProvider.Value;

        /// <summary>The host's XY chart configurator (positions in a chart's configuration, the types of its variables).</summary>
        public static _3S.ElreVia.VisualElem.XYChart.IXYChartConfigurator XYChartConfigurator => s_bag.Value.XYChartConfiguratorProvider.Value;

        /// <summary>A new position in a visualization, addressing no element yet.</summary>
        public static VisualSourcePosition CreateVisualSourcePosition() => new VisualSourcePosition();

        /// <summary>A new toolkit of the alarm configuration (002); null where no plug-in has one.</summary>
        public static PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarmManagerToolkit TryCreateAlarmManagerToolkit() => s_bag.Value.AlarmManagerToolkitProvider.Create();

        /// <summary>New builders of the host: a GVL, a function block, a program, and the builder's short forms.</summary>
        public static _3S.ElreVia.LanguageModelUtilities.IGVLBuilder CreateGVLBuilder() => s_bag.Value.GVLBuilderProvider.Create();

        public static _3S.ElreVia.LanguageModelUtilities.IFunctionBlockBuilder CreateFunctionBlockBuilder() => s_bag.Value.FunctionBlockBuilderProvider.Create();

        public static _3S.ElreVia.LanguageModelUtilities.IProgramBuilder CreateProgramBuilder() => s_bag.Value.ProgramBuilderProvider.Create();

        public static _3S.ElreVia.LanguageModelUtilities.ILanguageModelBuilderHelper CreateLanguageModelBuilderHelper() => s_bag.Value.LanguageModelBuilderHelperProvider.Create();

        /// <summary>The host's search of visualizations by name.</summary>
        public static IVisualObjectSearchAlgorithms2 CreateVisualObjectSearchAlgorithms() => s_bag.Value.VisualObjectSearchAlgorithmsProvider.Create();

        /// <summary>The host's messages to the user (the message window, by key).</summary>
        public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;

        /// <summary>A new additional check of elements: the class with that type guid (an element names it in an attribute).</summary>
        public static IVisualElemAdditionalCheck CreateVisualElemAdditionalCheck(Guid typeGuid) =>
            (IVisualElemAdditionalCheck)ComponentManager.Singleton.CreateInstance(typeGuid);

        /// <summary>A new offline painter of the host (the static elements' paint commands).</summary>
        public static _3S.ElreVia.VisualElem.IGeneratedAssemblyBasedOfflinePainter CreateGeneratedAssemblyBasedOfflinePainter() => s_bag.Value.GeneratedAssemblyBasedOfflinePainterProvider.Create();

        /// <summary>The host's replacer of whole tokens in texts.</summary>
        public static _3S.ElreVia.Utilities.ITokenBasedReplacer TokenBasedReplacer => s_bag.Value.TokenBasedReplacerProvider.Value;

        /// <summary>The host's message storage (the messages view).</summary>
        public static IMessageStorage MessageStorage => s_bag.Value.MessageStorageProvider.Value;

        /// <summary>The category of the visualization's messages (the download's among them).</summary>
        public static IMessageCategory VisualMessageCategory { get; } = new VisualMessageCategory();

        /// <summary>The host's language-model services (the compile options among them).</summary>
        public static ILMServiceProvider LMServiceProvider => s_bag.Value.LMServiceProviderProvider.Value;
    }

    internal partial class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager22> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<_3S.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities> ObjectManagerUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IVisuUsageCheckerCached> VisuUsageCheckerCachedProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader6> LibraryLoaderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IImagePoolSearcher2> ImagePoolSearcherProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITraceEditorPositionCalculator> EditorPositionCalculatorProvider { get; private set; }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IAlarmTableComplexElementDelegate2> AlarmTableComplexElementDelegateProvider { get; private set; }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<ITableComplexElementDelegate5> TableComplexElementDelegateProvider { get; private set; }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IVisualInterfaceService> VisualInterfaceServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.VisualElemRepository.IVisualElementRepository> VisualElementRepositoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<_3S.ElreVia.VisualElem.XYChart.IXYChartConfigurator> XYChartConfiguratorProvider { get; private set; }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarmManagerToolkit> AlarmManagerToolkitProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<_3S.ElreVia.LanguageModelUtilities.IGVLBuilder> GVLBuilderProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<_3S.ElreVia.LanguageModelUtilities.IFunctionBlockBuilder> FunctionBlockBuilderProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<_3S.ElreVia.LanguageModelUtilities.IProgramBuilder> ProgramBuilderProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<_3S.ElreVia.LanguageModelUtilities.ILanguageModelBuilderHelper> LanguageModelBuilderHelperProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IVisualObjectSearchAlgorithms4> VisualObjectSearchAlgorithmsProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<_3S.ElreVia.VisualElem.IGeneratedAssemblyBasedOfflinePainter> GeneratedAssemblyBasedOfflinePainterProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<_3S.ElreVia.Utilities.ITokenBasedReplacer> TokenBasedReplacerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }
    }
}
