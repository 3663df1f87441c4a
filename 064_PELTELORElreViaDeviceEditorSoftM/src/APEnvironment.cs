/*
 * Gives the SoftMotion editor code static access to environment services: each property reads the
 * one DependencyBag held by s_bag and returns the Value of the matching provider property. The
 * first read of any property creates that bag, and its constructor runs
 * ComponentModel.Singleton.InjectDependencies on it, which fills the attributed provider
 * properties. So no service is looked up before the first property read, and every later read goes
 * through the same bag. The properties keep no state of their own. Two services are marked
 * optional, and their properties are named or documented so.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.DeviceEditorEthercat;
using System.Collections.Generic;
using System;
using _3S.ElreVia.SoftMotion;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    /// <summary>
    /// Static access point for environment services; every property resolves through one lazily
    /// created bag, so injection runs on first use.
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy with the default mode is thread-safe, so concurrent first calls still create only
        /// one bag.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IMessageServiceWithKeys MessageService
        {
            // This reads s_bag.Value first, so whichever property is read first pays for creating
            // the bag and running injection.
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        /// <summary>
        /// AppStateWatcher subscribes to and unsubscribes from the login and logout events of this
        /// manager through this property, once per read.
        /// </summary>
        public static IOnlineManager5 OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        /// <summary>
        /// Returns the device manager.
        /// </summary>
        public static IDeviceManager DeviceMgr
        {
            get { return s_bag.Value.DeviceMgrProvider.Value; }
        }

        public static IDeviceController DeviceController
        {
            get { return s_bag.Value.DeviceControllerProvider.Value; }
        }

        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static StaticSoftMotionEditor StaticSoftMotionEditor
        {
            get { return s_bag.Value.StaticSoftMotionEditorProvider.Value; }
        }

        public static IEngine Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static ILanguageModelManager LanguageModelMgr
        {
            // ParamAccessor gets its IEC converters through this service, so every numeric,
            // boolean or real read and every boolean write of a parameter depends on it.
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }

        public static ILanguageModelUtilities LanguageModelUtilities
        {
            get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; }
        }

        /// <summary>
        /// The service is optional, so this may return null when no provider is installed.
        /// </summary>
        public static IETCNotification4 ETCNotificationOrNull
        {
            // The provider itself is still read through the bag here, as for the required
            // services.
            get { return s_bag.Value.ETCNotificationProvider.Value; }
        }

        public static ISoftMotionPLCSettings SoftMotionPLCSettings
        {
            get { return s_bag.Value.SoftMotionPLCSettingsProvider.Value; }
        }

        /// <summary>
        /// Optional multi-instance provider; callers should expect an empty set or null when none
        /// are installed.
        /// </summary>
        public static IEnumerable<IEtherCATProcessDataProvider> EtherCATProcessDataProvider
        {
            get
            {
                // This returns the Value of the multi-instance provider, not a single service.
                return s_bag.Value.EtherCATProcessDataProviderProvider.Value;
            }
        }

        public static ISoftMotionProfileMgr SoftMotionProfileMgr
        {
            get { return s_bag.Value.SoftMotionProfileMgrProvider.Value; }
        }
    }

    /// <summary>
    /// Holds one provider property per service of APEnvironment and is filled only by injection,
    /// since every setter is private.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Injection runs here, so constructing a bag resolves all providers at once, not one per
        /// property read.
        /// </summary>
        public DependencyBag()
        {
            // Fills the attributed provider properties of this instance; the properties are
            // therefore set only through injection.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// Nothing runs after injection; the providers stay as injection set them.
        /// </summary>
        public void InjectionComplete() {}

        /// <summary>
        /// Every provider below is requested with Shared = true. Each one except
        /// ETCNotificationProvider and EtherCATProcessDataProviderProvider is requested without
        /// Optional.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager5> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceController> DeviceControllerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<StaticSoftMotionEditor> StaticSoftMotionEditorProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

        /// <summary>
        /// Optional makes injection succeed even when no implementation is installed.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IETCNotification4> ETCNotificationProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISoftMotionPLCSettings> SoftMotionPLCSettingsProvider { get; private set; }

        /// <summary>
        /// This is the only property that uses InjectMultipleInstances.
        /// APEnvironment.EtherCATProcessDataProvider hands its Value on as an IEnumerable.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IEtherCATProcessDataProvider> EtherCATProcessDataProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISoftMotionProfileMgr> SoftMotionProfileMgrProvider { get; private set; }
    }
}
