/*
 * Holds the state shared by the resolvers: the two device descriptions, the project device guid
 * and the derived resolution action. It also provides a routine that inserts a new device into the
 * project. Each description setter calls the overridable UpdateProjectResolutionAction, so the
 * action follows the latest assignment. This base version yields Out_of_Scope and resolves
 * nothing.
 */
using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using static _3S.ElreVia.Core.SystemInstances;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.Common.Guids;

namespace FenveZa.MachineControlStudio.ProjectBuilder.Resolvers
{
    public class DeviceResolver : IDeviceResolver
    {
        /// <summary>
        /// Created once per resolver. AddDevice uses it to build the device object and to report
        /// the device as created.
        /// </summary>
        protected IObjectFactory DeviceObjectFactory { get; private set; }

        protected IObjectManager ObjMrg => ObjectMgr;

        private IDeviceDescription _projectDeviceDescription;

        public IDeviceDescription ProjectDeviceDescription
        {
            get { return _projectDeviceDescription; }
            set
            {
                _projectDeviceDescription = value;
                UpdateProjectResolutionAction();
            }
        }

        public Guid ProjectDeviceGuid { get; set; }

        private IDeviceDescription _onlineDeviceDescription;

        public IDeviceDescription OnlineDeviceDescription
        {
            get { return _onlineDeviceDescription; }
            set
            {
                _onlineDeviceDescription = value;
                UpdateProjectResolutionAction();
            }
        }

        public ProjectResolutionAction ProjectResolutionAction { get; protected set; }

        public bool OnlineOfflineMatch
        {
            get
            {
                // Match requires both descriptions and compares the type, id and version of the
                // identifications, not equality of the description objects.
                if (OnlineDeviceDescription != null &&
                    ProjectDeviceDescription != null &&
                    Equals(OnlineDeviceDescription.DeviceIdentification.Type, ProjectDeviceDescription.DeviceIdentification.Type) &&
                    Equals(OnlineDeviceDescription.DeviceIdentification.Id, ProjectDeviceDescription.DeviceIdentification.Id) &&
                    Equals(OnlineDeviceDescription.DeviceIdentification.Version, ProjectDeviceDescription.DeviceIdentification.Version))
                    return true;
                return false;
            }
        }

        public DeviceResolver()
        {
            DeviceObjectFactory =
                ComponentManager.Singleton.CreateInstance<IObjectFactory>(ObjectGuids.Elrevia
                    .DeviceObjectFactory);
        }
        /// <summary>
        /// The base has nothing to apply and reports failure.
        /// </summary>
        public virtual bool Resolve()
        {
            return false;
        }

        public virtual bool CanResolve()
        {
            return ProjectResolutionAction != ProjectResolutionAction.Out_of_Scope;
        }

        protected virtual void UpdateProjectResolutionAction()
        {
            ProjectResolutionAction = ProjectResolutionAction.Out_of_Scope;
        }

        /// <summary>
        /// index is forwarded unchanged to AddObject, -1 when no position is given.
        /// </summary>
        protected void AddDevice(int handle, Guid parent, IDeviceDescription devdesc, int index = -1)
        {
            // Add device
            IDeviceObject deviceObject =
                        (IDeviceObject)DeviceObjectFactory.Create(new[]
                        {
                            devdesc.DeviceIdentification.Type.ToString(),
                            devdesc.DeviceIdentification.Id,
                            devdesc.DeviceIdentification.Version
                        });
            // The name starts from the device info name and is replaced by the default instance
            // name when the info implements IDeviceInfo4.
            string deviceName = deviceObject.DeviceInfo.Name;
            if (deviceObject.DeviceInfo is IDeviceInfo4 deviceInfo4)
            {
                deviceName = deviceInfo4.DefaultInstanceName;
            }
            // Name collisions are retried with a numbered suffix: if Module and Module_1 exist,
            // the third attempt succeeds as Module_2. The same guid and device object are reused
            // on every attempt, and any other exception leaves the loop.
            int i = 1;
            Guid deviceGuid = Guid.NewGuid();
            string uniqueDeviceName = deviceName;
            while (true)
            {
                try
                {
                    ObjMrg.AddObject(handle, parent, deviceGuid, deviceObject, uniqueDeviceName, index);
                }
                catch (ObjectNameNotUniqueException)
                {
                    uniqueDeviceName = deviceName + "_" + i;
                    i++;
                    continue;
                }
                break;
            }
            // Reached only after AddObject succeeded, with the guid the device was stored under.
            DeviceObjectFactory.ObjectCreated(handle, deviceGuid);
        }
    }
}
