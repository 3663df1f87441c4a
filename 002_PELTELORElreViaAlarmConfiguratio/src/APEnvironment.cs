/*
 * Gives the plug-in static access to host services. The service properties and the first four
 * Create methods go through one Lazy<DependencyBag>. The first such access builds the bag, and its
 * constructor asks the component model to fill the provider properties. Shared providers are read
 * through Value, and the others are asked through Create on every call. The four table-column
 * properties and the last two Create methods never touch the bag: the column objects are built
 * once when the class is initialized, and the two Create methods call new each time.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.ObjectManagerUtilities;
using _3S.ElreVia.Refactoring;
using _3S.ElreVia.TaskConfigUtilities;
using _3S.ElreVia.TextList;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Static access point for the host's services; every property resolves through one lazily
    /// created bag, so injection runs on first use.
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode runs the factory at most once, even if several threads
        /// arrive together, so injection happens once per process. If the DependencyBag constructor
        /// throws, that exception is cached and rethrown on every later access to any bag-backed
        /// member.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// Nothing is cached in this class. Each read goes through s_bag.Value and then the
        /// provider's Value, so callers get whatever the provider holds at that moment.
        /// </summary>
        public static IObjectManager22 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static IObjectManagerUtilities ObjectMgrUtilities => s_bag.Value.ObjectMgrUtilitiesProvider.Value;

        public static IEngine Engine => s_bag.Value.EngineProvider.Value;

        public static ICompilerVersionManager7 CompilerVersionMgr => s_bag.Value.CompilerVersionMgrProvider.Value;

        public static ILanguageModelManager LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        public static ITargetSettingsProvider TargetSettingsProvider => s_bag.Value.TargetSettingsProviderProvider.Value;

        public static ITargetSettingsManager TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;

        public static IMessageService3 MessageService => s_bag.Value.MessageServiceProvider.Value;

        public static IMessageStorage MessageStorage => s_bag.Value.MessageStorageProvider.Value;

        public static IOnlineManager OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

        public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;

        public static IRefactoringService RefactoringService => s_bag.Value.RefactoringServiceProvider.Value;

        public static ITextListObjectChangeNotifier TextListObjectChangeNotifier => s_bag.Value.TextListObjectChangeNotifierProvider.Value;

        public static EventListener EventListener => s_bag.Value.EventListenerProvider.Value;

        /// <summary>
        /// Created during type initialization, not through the bag, so reading it never triggers
        /// dependency injection. Every caller shares this one instance.
        /// </summary>
        public static AlarmTableColumns AlarmTableColumns { get; } = new AlarmTableColumns();

        public static AlarmNotificationTableColumns AlarmNotificationTableColumns { get; } = new AlarmNotificationTableColumns();

        public static DisplayOptionsTableColumns DisplayOptionsTableColumns { get; } = new DisplayOptionsTableColumns();

        public static AdditionalParameterStructureTableColumns AdditionalParameterStructureTableColumns { get; } = new AdditionalParameterStructureTableColumns();

        /// <summary>
        /// Unlike the properties above, these call the provider's Create on each call, so two calls
        /// are separate requests to the provider.
        /// </summary>
        public static ITaskConfigUtilities3 CreateTaskConfigUtilities() => s_bag.Value.TaskConfigUtilitiesProvider.Create();

        public static ITextListObject CreateTextListObject() => s_bag.Value.TextListObjectProvider.Create();

        public static IExpressionFinder CreateExpressionFinder() => s_bag.Value.ExpressionFinderProvider.Create();

        public static IAlarmTableComplexElementDelegate CreateAlarmTableComplexElementDelegate() => s_bag.Value.AlarmTableComplexElementDelegateProvider.Create();

        /// <summary>
        /// Built directly with new, outside the bag, so each call returns a new object and needs no
        /// injected provider.
        /// </summary>
        public static IDatabaseFileAlarmStorageObject CreateDatabaseFileAlarmStorageObject() => new DatabaseFileAlarmStorageObject();

        public static IAlarmClassObject CreateAlarmClassObject() => new AlarmClassObject();
    }

    /// <summary>
    /// Holds the providers that the component model fills from the attributes on its properties.
    /// The private setters leave that injection as the only writer.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // GetType() passes the runtime type so the injection finds the attributed properties
            // below. This runs inside the Lazy factory, on the first use of a bag-backed
            // APEnvironment member.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Shared = true is set on every provider that APEnvironment reads through Value.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager22> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectMgrUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager7> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageService3> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITextListObjectChangeNotifier> TextListObjectChangeNotifierProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<EventListener> EventListenerProvider { get; private set; }

        /// <summary>
        /// Without Shared; the four providers of this kind are the ones APEnvironment asks through
        /// Create.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ITaskConfigUtilities3> TaskConfigUtilitiesProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ITextListObject> TextListObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IExpressionFinder> ExpressionFinderProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IAlarmTableComplexElementDelegate> AlarmTableComplexElementDelegateProvider { get; private set; }
    }
}
