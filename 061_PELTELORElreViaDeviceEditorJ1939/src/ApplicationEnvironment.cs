/*
 * Gives the editor's code one static place to reach platform services. APEnvironment forwards each
 * property to a DependencyBag that is built lazily on first access. The bag's constructor asks the
 * component model to fill its attributed provider properties. Each APEnvironment getter then reads
 * a provider's Value, or calls Create for the device object factory. Nothing is resolved until
 * some member is first read, and every lookup goes through the one shared bag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// The ApplicationEnvironment class provides access to application wide available services and variables.
    /// </summary>
    internal static class APEnvironment
    {
        #region Constructors

        /// <summary>
        /// A Lazy built from a factory delegate uses its default thread-safe mode, so the bag, and
        /// with it the injection pass, is created once even if several threads reach the first
        /// property together.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(()=>new DependencyBag());

        #endregion

        #region Properties

        /// <summary>
        /// Provides a reference to the FrameForm object.
        /// </summary>
        public static IWinFormWrapper FrameForm
        {
            get
            {
                // Goes through the injected proxy on every read instead of holding the form
                // itself.
                return s_bag.Value.FrameFormProxy.FrameForm;
            }
        }
        /// <summary>
        /// Creates an <see cref="IObjectFactory"/> for the data object in the <see cref="IDeviceObject"/>. Use it to copy the data object of a device object.
        /// </summary>
        public static IObjectFactory CreateDeviceObjectFactory()
        {
            // The other members read a shared provider's Value; this one calls Create on the
            // non-shared single-instance provider each time it is called.
            return s_bag.Value.DeviceObjectFactoryProvider.Create();
        }

        /// <summary>
        /// The central point to send messages to the user.
        /// </summary>
        public static IMessageStorage MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }

        /// <summary>
        /// The central point to send messages, which should not been shown by ELREVIA
        /// </summary>
        public static IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        /// <summary>
        /// The name of the active <see cref="Profile">profile</see>.
        /// </summary>
        public static string ProfileName
        {
            // Read from the injected profile object itself, which is not wrapped in a provider
            // like the other services.
            get { return s_bag.Value.ProfileInformation.ProfileName; }
        }

        /// <summary>
        /// The central point for all online actions.
        /// </summary>
        public static IOnlineManager OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        /// <summary>
        /// The central repository for device descriptions, protocol descriptors.
        /// </summary>
        public static IDeviceManager9 DeviceMgr
        {
            get { return s_bag.Value.DeviceMgrProvider.Value; }
        }

        /// <summary>
        /// The central manager to access objects from every object container.
        /// </summary>
        public static IObjectManager12 ObjectMgr
        {
            get
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        public static IEngine8 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static ILanguageModelManager LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static J1939Singleton J1939Singleton
        {
            get { return s_bag.Value.J1939SingletonProvider.Value; }
        }

        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }
        /// <summary>
        /// The Hidden Device Object Adorners
        /// </summary>
        public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners
        {
            get
            {
                // Its provider is injected with Optional set to true, unlike every single-instance
                // provider in the bag.
                return s_bag.Value.HiddenObjectAdornersProvider.Value;
            }
        }

        public static IDeviceRepository3 DeviceRepository
        {
            get { return s_bag.Value.DeviceRepositoryProvider.Value; }
        }

        public static ILibraryLoader10 LibraryLoader
        {
            get { return s_bag.Value.LibraryLoaderProvider.Value; }
        }

        public static IManagedLibraryManager ManagedLibraryMgr
        {
            get { return s_bag.Value.ManagedLibraryMgrProvider.Value; }
        }
        #endregion
    }
    /// <summary>
    /// Holds the injected providers. The attributes on its properties tell the component model what
    /// to supply, and the private setters leave assignment to the injection pass.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        #region Constructors

        public DependencyBag()
        {
            // Passes its own runtime type so injection follows the attributes declared on this
            // class; the properties stay null until this call fills them.
            _3S.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }



        #endregion

        #region IDependencyInjectable Members

        /// <summary>
        /// Required by IDependencyInjectable; nothing needs to run after injection here.
        /// </summary>
        public void InjectionComplete()
        {
        }

        #endregion


        #region Properties
        /// <summary>
        /// Gets a instance of <see cref="IMessageStorage"/></summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        /// <summary>
        /// Not marked Shared, which is why CreateDeviceObjectFactory calls Create on it instead of
        /// reading a Value.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IObjectFactory> DeviceObjectFactoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager9> DeviceMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager12> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine8> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<J1939Singleton> J1939SingletonProvider { get; private set; }

        /// <summary>
        /// Receives the active profile directly rather than through a provider.
        /// </summary>
        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }

        /// <summary>
        /// The only multiple-instance provider and the only Optional one; it backs
        /// HiddenObjectAdorners.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository3> DeviceRepositoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader10> LibraryLoaderProvider { get; private set; }
        
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }
        #endregion
    }
}
