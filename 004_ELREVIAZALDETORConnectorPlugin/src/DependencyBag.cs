/*
 * Gathers the host services this plugin depends on into one object, each exposed as a property
 * whose attribute tells the host's component model what to put there. The public constructor
 * passes this instance and its runtime type to ComponentModel.Singleton.InjectDependencies, which
 * fills the attributed properties. The internal constructor skips that call, so a unit test starts
 * with every property null and assigns the ones it needs. Almost every property holds a provider
 * object rather than the service itself, and InjectionComplete has an empty body, so no further
 * setup runs in this class.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.ProjectArchive;
using _3S.ElreVia.ProjectInfoObject;
using _3S.ElreVia.VersionCompatibilityManager;
using _3S.ElreVia.Core; // the host's environment services (a namespace named Environment would hide System.Environment)
using _3S.ElreVia.Git.GitIntegration;
using ELREVIA.InstallerIntegration;
// using _3S.ElreVia.FileCommands; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.ScriptEngine;

namespace ELREVIA.ZALDETOR.Connector.Plugin {
    /// <summary>
    /// Excluded from coverage measurement; apart from the injection call and the test assertion,
    /// the class is only attribute-marked properties with no logic of their own.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class DependencyBag : IDependencyInjectable {
        public DependencyBag() {
            // Passes GetType() rather than typeof(DependencyBag), so for a subclass the injector
            // receives the subclass type.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }
        /// <summary>
        /// Test-only constructor: no injection runs, so each property stays null until a test
        /// assigns it. Properties with private setters cannot be assigned by test code through
        /// normal property access and remain null here.
        /// </summary>
        internal DependencyBag(bool forUnitTestsOnly) {
            // Trace.Assert is compiled in whenever TRACE is defined, not only in debug builds, so
            // a false argument is reported outside debug builds too.
            Trace.Assert(forUnitTestsOnly);
        }

        /// <summary>
        /// Empty body; any follow-up work after the properties are filled would go here.
        /// </summary>
        public void InjectionComplete() {
        }

        /// <summary>
        /// Filled by its own attribute and typed as the wrapper itself, so it holds the object
        /// directly rather than a provider.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; internal set; }

        /// <summary>
        /// Throughout the class the provider type follows the Shared flag: every attribute with
        /// Shared = true pairs with an ISharedSingleInstanceProvider or
        /// ISharedMultipleInstancesProvider, and every one without it pairs with a non-shared
        /// provider interface.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; internal set; }

        /// <summary>
        /// Public setter, unlike the internal setters elsewhere, which limit replacement to code
        /// inside this assembly or assemblies it grants access to.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager16> ObjectMgrProvider { get; set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine10> EngineProvider { get; set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage3> MessageStorageProvider { get; set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Services.ICASBootAppService> ZALDETORBootAppServiceProvider { get; set; }

        /// <summary>
        /// Multiple-instances form: the provider stands for a set of implementations rather than a
        /// single one, and the attribute also sets Optional.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<Base.ICASAuthService> ZALDETORAuthServiceProvider { get; set;  }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Base.ICASBaseService> ZALDETORBaseServiceProvider { get; set; }

        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager17> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager13> OnlineMgrProvider { get; internal set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ISyncOnlineFileManager> SyncOnlineFileManagerProvider { get; private set; }

        /// <summary>
        /// Like FrameFormProxy, holds the injected value directly instead of a provider.
        /// </summary>
        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Services.IZaldetorConnectionService> ZaldetorConnectionServiceProvider { get; internal set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Services.IZaldetorRestApiService> ZaldetorRestApiServiceProvider { get; internal set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Services.IZaldetorCommitService> ZaldetorCommitServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Services.IZaldetorBlobService> ZaldetorBlobServiceProvider { get; private set; }

        /// <summary>
        /// No Shared flag, so the plain IMultipleInstancesProvider is used instead of the shared
        /// variant.
        /// </summary>
        [InjectMultipleInstances]
        public IMultipleInstancesProvider<IProjectArchiveService5> ProjectArchiveServicesProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IVersionCompatibilityManager2> VersionCompatibilityMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Services.IZaldetorWorkflowService> ZaldetorWorkflowServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Services.IZaldetorWorkflowUIService> ZaldetorWorkflowUIServiceProvider { get; internal set; }

        /// <summary>
        /// Specific-instance form: the fixed identifier string picks one implementation, so it must
        /// be kept exactly as written; changing it selects a different implementation or none.
        /// </summary>
        [InjectSpecificInstance("{03C2B5AE-3177-4457-8F3F-24B86BB94F8B}", Optional = true)]
        public ISingleInstanceProvider<IDeviceCatalogueFilter> PlcFilterProvider { get; private set; }

        [InjectSpecificInstance("{86B3EDF4-9DCC-4f07-85B0-CCB2D559C8B0}", Optional = true)]
        public ISingleInstanceProvider<IApplicationInfoObjectProperty> ApplicationInfoObjectPropertyProvider { get; private set; }

        [InjectSpecificInstance("{085AFE48-C5D8-4ea5-AB0D-B35701FA6009}", Optional = true)]
        public ISingleInstanceProvider<IProjectInfoObject> ProjectInfoObjectProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Services.ICASEdgeGatewayService> EdgeGatewayServiceProvider { get; internal set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Services.ICASEdgeGatewayServiceUI> EdgeGatewayServiceUIProvider { get; internal set; }

        /// <summary>
        /// Same interface as AnyProjectArchiveCategoryProvider, but requested as a set of instances
        /// with Optional set, rather than through the any-instance form.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IProjectArchiveCategory> ProjectArchiveCategoriesProvider { get; private set; }

        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<Services.IZaldetorBootApplicationSuppressor> ZaldetorBootApplicationSuppressorsProvider { get; private set; }

        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<Services.ICASProxyProviderService> ZALDETORProxyProviderServiceProvider { get; internal set; }

        /// <summary>
        /// Any-instance form over IProjectArchiveCategory, sitting next to the multiple-instances
        /// provider for the same interface.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<IProjectArchiveCategory> AnyProjectArchiveCategoryProvider { get; private set; }

        /// <summary>
        /// Neither Shared nor Optional is set, so it uses the plain ISingleInstanceProvider.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IVersion> VersionImplProvider { get; private set; }

        [InjectSpecificInstance("{AC8E64ED-237D-4FAB-9780-34FD89BBDC7E}", Optional = true)]
        public ISingleInstanceProvider<IExtractProjectArchiveNotifyHandler2> ExtractProjectArchiveNotifyHandlerProvider { get; private set; }

        /// <summary>
        /// The only specific-instance property in the class that does not set Optional.
        /// </summary>
        [InjectSpecificInstance("{06BEE84E-FB7B-460d-BDBC-36D334CB5380}")]
        public ISingleInstanceProvider<IDeviceAddress> DeviceAddressProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<RemoteGateway.IZaldetorGatewaySyncService> ZaldetorGatewaySyncServiceProvider { get; internal set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<RemoteGateway.IServerWebSocketConnectionPool> ServerWebSocketConnectionPoolProvider { get; set; }


        /// <summary>
        /// The interface is taken from the host namespace imported as _3S.ElreVia.Core, so no
        /// namespace named Environment is involved.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IEnvironmentForExecutionContext> EnvironmentForExecutionContextProvider { get; internal set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IEnvironmentForCustomization> EnvironmentForCustomizationProvider { get; private set; }

        /// <summary>
        /// Not shared, like VersionImplProvider, and therefore typed with the plain
        /// ISingleInstanceProvider.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IOnlineHelpService> OnlineHelpServiceProvider { get; internal set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IGitIntegration> GitIntegrationProvider { get; internal set; }

        /// <summary>
        /// Typed over object, so the declaration itself does not narrow which kind of instance this
        /// provider supplies.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<object> AnyInstanceProvider { get; internal set; }

        /// <summary>
        /// Optional and shared; the interface comes from the ELREVIA.InstallerIntegration namespace
        /// rather than from the host's own namespaces.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IInstallerService> InstallerServiceProvider { get; internal set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Services.IZaldetorCommandLineHandler> ZaldetorCommandLineHandlerProvider { get; set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Utilities.IProjectInspectionHelper> ProjectInspectionHelperProvider { get; set; }

        /// <summary>
        /// Helper types from this plugin's Utilities namespace are obtained through the same shared
        /// single-instance form as the host services.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Utilities.IOptionsHelper> OptionsHelperProvider { get; internal set; }

        [InjectSingleInstance(Optional = true, Shared = true)]
        public ISharedSingleInstanceProvider<IPickListService> PickListServiceProvider { get; internal set; }

        /// <summary>
        /// The only specific-instance property that also sets Shared, and so the only one typed
        /// with ISharedSingleInstanceProvider.
        /// </summary>
        [InjectSpecificInstance("{95F453E2-5021-47f5-9D35-2DABA2439B66}", Optional = true, Shared = true)]
        public ISharedSingleInstanceProvider<IScriptDriverProjects> ScriptDriverProjectsProvider { get; internal set; }

        /// <summary>
        /// Optional and shared; the interface comes from the _3S.ElreVia.ScriptEngine namespace,
        /// the same namespace as the type behind ScriptDriverProjectsProvider above.
        /// </summary>
        [InjectSingleInstance(Optional = true, Shared = true)]
        public ISharedSingleInstanceProvider<IScriptEngine> ScriptEngineProvider { get; internal set; }
    }
}
