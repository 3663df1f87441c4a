/*
 * Base for handlers whose setup must wait until both the device repository and the engine system
 * instances exist. If both are already available, the constructor runs the readiness check at
 * once. Otherwise it subscribes to the instance factory's SystemInstanceCreated event and repeats
 * the check each time a new instance appears. The first check that passes calls Init, unsubscribes
 * the handler and sets Initialized, so Init runs at most once.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.Common.Helpers;
using System;

namespace FenveZa.Elrevia.Customisation.SystemEventHandlers
{
    internal abstract class BaseSystemEventHandler
    {
        #region fields
        protected bool Initialized = false;
        #endregion fields

        #region internal Methods
        internal abstract void Init();
        #endregion internal Methods

        #region properties
        protected static IDeviceRepository5 DeviceRepository => CoreHelper.GetSystemInstance<IDeviceRepository5>();
        #endregion properties

        #region constructors
        internal BaseSystemEventHandler()
        {
            if (SystemInstancesReady)
            {
                // The handler is called directly with this object as sender, so the same guard
                // runs. Removing a handler that was never added has no effect on a C# event.
                OnSystemInstanceCreated(this, EventArgs.Empty);
            }
            else
            {
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated += OnSystemInstanceCreated;
            }
        }

        private void OnSystemInstanceCreated(object sender, EventArgs e)
        {
            if (SystemInstancesReady && !Initialized)
            {
                Init();
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated -= OnSystemInstanceCreated;
                Initialized = true;
            }
        }
        #endregion constructors

        #region properties
        protected static bool SystemInstancesReady => ComponentManager.Singleton.IsSystemInstanceAvailable<IDeviceRepository>() &&
                    ComponentManager.Singleton.IsSystemInstanceAvailable<_3S.ElreVia.Core.IEngine>();
        #endregion properties
    }
}
