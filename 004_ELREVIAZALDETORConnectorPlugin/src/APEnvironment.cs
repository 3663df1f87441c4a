/*
 * Gives the plugin one static class through which it reaches the host's object manager, engine,
 * message and option storage, online and target-settings managers, the connection, REST, commit,
 * blob and workflow services, and the remaining host services. Every member first reads
 * s_bag.Value, which builds a single DependencyBag the first time any member is used. Properties
 * then return a provider's Value. The Create and TryCreate methods call that provider's Create or
 * TryCreate. Nothing here keeps the returned objects, so each call goes back to the bag's
 * provider.
 */
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.DeviceObject;
// using _3S.ElreVia.FileCommands; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.Git.GitIntegration;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.ProjectArchive;
using _3S.ElreVia.ProjectInfoObject;
using _3S.ElreVia.ScriptEngine;
using _3S.ElreVia.VersionCompatibilityManager;
using _3S.ElreVia.Core; // the host's environment services (a namespace named Environment would hide System.Environment)
using ELREVIA.ZALDETOR.Connector.Plugin.Base;
using ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using ELREVIA.InstallerIntegration;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ELREVIA.ZALDETOR.Connector.Plugin
{
    /// <summary>
    /// Coverage tools skip this class, since its members only forward to the dependency bag.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal static class APEnvironment
    {
        public static IWinFormWrapperProxy FrameFormProxy
        {
            // FrameFormProxy is read straight off the bag, whereas most members here go through a
            // provider's Value.
            get { return s_bag.Value.FrameFormProxy; }
        }

        public static IMessageServiceWithKeys MessageService
        {
            // The first access to this or any other member builds the DependencyBag. If that
            // constructor throws, Lazy keeps the exception and rethrows it on every later access,
            // so after that no member here works.
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        public static IObjectManager16 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IEngine10 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        /// <summary>
        /// The engine's command manager.
        /// </summary>
        public static ICommandManager CommandManager
        {
            // Reading this resolves the engine provider's Value first, so the command manager is
            // only reached through the engine.
            get { return Engine.CommandManager; }
        }

        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        public static IMessageStorage3 MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }

        public static ICASBootAppService ZALDETORBootAppService
        {
            get { return s_bag.Value.ZALDETORBootAppServiceProvider.Value; }
        }

        public static IEnumerable<ICASAuthService> ZALDETORAuthService
        {
            // Returns a sequence of auth services rather than one instance; HiddenObjectAdorners
            // and ZALDETORProxyProviderService do the same.
            get { return s_bag.Value.ZALDETORAuthServiceProvider.Value; }
        }

        public static ICASBaseService ZALDETORBaseService
        {
            get { return s_bag.Value.ZALDETORBaseServiceProvider.Value; }
        }

        public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners
        {
            get { return s_bag.Value.HiddenObjectAdornersProvider.Value; }
        }

        public static ILanguageModelManager17 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static IOnlineManager13 OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        public static ITargetSettingsManager TargetSettingsMgr
        {
            get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
        }

        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
        }

        /// <summary>
        /// No member here checks the provider's Value, so whatever the provider holds, null
        /// included, goes straight to the caller; test this one before use.
        /// </summary>
        public static ISyncOnlineFileManager SyncOnlineFileManagerOrNull
        {
            get { return s_bag.Value.SyncOnlineFileManagerProvider.Value; }
        }

        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }

        public static IZaldetorConnectionService ZaldetorConnectionService
        {
            get { return s_bag.Value.ZaldetorConnectionServiceProvider.Value; }
        }

        public static IZaldetorRestApiService ZaldetorRestApiService
        {
            get { return s_bag.Value.ZaldetorRestApiServiceProvider.Value; }
        }

        public static IZaldetorCommitService ZaldetorCommitService
        {
            get { return s_bag.Value.ZaldetorCommitServiceProvider.Value; }
        }

        public static IZaldetorBlobService ZaldetorBlobService
        {
            get { return s_bag.Value.ZaldetorBlobServiceProvider.Value; }
        }

        public static IZaldetorWorkflowService ZaldetorWorkflowService
        {
            get { return s_bag.Value.ZaldetorWorkflowServiceProvider.Value; }
        }

        /// <summary>
        /// Unlike the properties, the factory methods call Create on every use, so callers get
        /// whatever the provider's Create returns each time rather than a value held here.
        /// </summary>
        public static IProjectArchiveService5 CreateFirstProjectArchiveService()
        {
            // Calls CreateFirst on the archive services provider on each use, giving one
            // IProjectArchiveService5 rather than a sequence.
            return s_bag.Value.ProjectArchiveServicesProvider.CreateFirst();
        }

        public static IVersionCompatibilityManager2 VersionCompatibilityMgrOrNull
        {
            get { return s_bag.Value.VersionCompatibilityMgrProvider.Value; }
        }

        public static IZaldetorWorkflowUIService ZaldetorWorkflowUIService
        {
            get { return s_bag.Value.ZaldetorWorkflowUIServiceProvider.Value; }
        }

        public static IDeviceCatalogueFilter TryCreatePlcFilter()
        {
            return s_bag.Value.PlcFilterProvider.Create();
        }

        public static IApplicationInfoObjectProperty TryCreateApplicationInfoObjectProperty()
        {
            return s_bag.Value.ApplicationInfoObjectPropertyProvider.Create();
        }

        public static IProjectInfoObject TryCreateProjectInfoObject()
        {
            return s_bag.Value.ProjectInfoObjectProvider.Create();
        }

        public static IDeviceRepository DeviceRepository
        {
            get { return s_bag.Value.DeviceRepositoryProvider.Value; }
        }

        public static ICASEdgeGatewayService EdgeGatewayService
        {
            get { return s_bag.Value.EdgeGatewayServiceProvider.Value; }
        }

        public static ICASEdgeGatewayServiceUI EdgeGatewayServiceUI
        {
            get { return s_bag.Value.EdgeGatewayServiceUIProvider.Value; }
        }

        public static IEnumerable<ICASProxyProviderService> ZALDETORProxyProviderService
        {
            get { return s_bag.Value.ZALDETORProxyProviderServiceProvider.Value; }
        }

        public static string ProfileName
        {
            // The profile name comes from the bag's ProfileInformation object, not from a
            // provider, and is read from that object on each call.
            get { return s_bag.Value.ProfileInformation.ProfileName; }
        }

        /// <summary>
        /// Returns the whole sequence the provider creates; CreateProjectArchiveCategory below
        /// instead creates a single category for a given type Guid.
        /// </summary>
        public static IEnumerable<IProjectArchiveCategory> CreateProjectArchiveCategories()
        {
            return s_bag.Value.ProjectArchiveCategoriesProvider.Create();
        }

        public static IEnumerable<IZaldetorBootApplicationSuppressor> CreateZaldetorBootApplicationSuppressors()
        {
            return s_bag.Value.ZaldetorBootApplicationSuppressorsProvider.Create();
        }

        public static IProjectArchiveCategory CreateProjectArchiveCategory(Guid typeGuid)
        {
            // The type Guid chooses which archive category the provider creates and is passed
            // through unchanged.
            return s_bag.Value.AnyProjectArchiveCategoryProvider.Create(typeGuid);
        }

        public static IVersion CreateVersionImpl()
        {
            return s_bag.Value.VersionImplProvider.Create();
        }

        public static IExtractProjectArchiveNotifyHandler2 TryCreateExtractProjectArchiveNotifyHandler()
        {
            return s_bag.Value.ExtractProjectArchiveNotifyHandlerProvider.Create();
        }

        public static IDeviceAddress CreateDeviceAddress()
        {
            return s_bag.Value.DeviceAddressProvider.Create();
        }

        public static IZaldetorGatewaySyncService ZaldetorGatewaySyncService
        {
            get { return s_bag.Value.ZaldetorGatewaySyncServiceProvider.Value; }
        }

        public static IServerWebSocketConnectionPool ServerWebSocketConnectionPool
        {
            get { return s_bag.Value.ServerWebSocketConnectionPoolProvider.Value; }
        }

        public static IEnvironmentForExecutionContext EnvironmentForExecutionContextOrNull
        {
            get { return s_bag.Value.EnvironmentForExecutionContextProvider.Value; }
        }

        public static IEnvironmentForCustomization EnvironmentForCustomizationOrNull
        {
            get { return s_bag.Value.EnvironmentForCustomizationProvider.Value; }
        }

        public static IOnlineHelpService CreateOnlineHelpService()
        {
            return s_bag.Value.OnlineHelpServiceProvider.Create();
        }

        public static IManagedLibraryManager ManagedLibraryMgr
        {
            get { return s_bag.Value.ManagedLibraryMgrProvider.Value; }
        }

        public static IGitIntegration GitIntegrationOrNull
        {
            get { return s_bag.Value.GitIntegrationProvider.Value; }
        }

        public static object TryCreateInstance(Guid typeGuid)
        {
            // Returns object, so callers must cast the result themselves; whatever the provider's
            // TryCreate yields for the Guid is returned as is.
            return s_bag.Value.AnyInstanceProvider.TryCreate(typeGuid);
        }

        public static IInstallerService InstallerServiceOrNull
        {
            get { return s_bag.Value.InstallerServiceProvider.Value; }
        }

        public static IZaldetorCommandLineHandler ZaldetorCommandLineHandler
        {
            get { return s_bag.Value.ZaldetorCommandLineHandlerProvider.Value; }
        }

        public static IProjectInspectionHelper ProjectInspectionHelper
        {
            get { return s_bag.Value.ProjectInspectionHelperProvider.Value; }
        }

        public static IOptionsHelper OptionsHelper
        {
            get { return s_bag.Value.OptionsHelperProvider.Value; }
        }

        public static IPickListService PickListServiceOrNull
        {
            get { return s_bag.Value.PickListServiceProvider.Value; }
        }

        public static IScriptDriverProjects ScriptDriverProjectsOrNull
        {
            get { return s_bag.Value.ScriptDriverProjectsProvider.Value; }
        }

        public static IScriptEngine ScriptEngineOrNull
        {
            get { return s_bag.Value.ScriptEngineProvider.Value; }
        }

        /// <summary>
        /// Holds all dependencies for the members above. Lazy built with this constructor is
        /// thread-safe, so concurrent first accesses still build only one DependencyBag. Code run
        /// inside that constructor must not read any APEnvironment member, because re-entering
        /// Value throws InvalidOperationException.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
