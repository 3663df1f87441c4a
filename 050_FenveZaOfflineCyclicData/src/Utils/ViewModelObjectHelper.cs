using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using _3S.ElreVia.Core.Objects;
using static _3S.ElreVia.Core.SystemInstances;
using _3S.ElreVia.DeviceObject;

using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.OfflineCyclicData.ViewModel;
using FenveZa.OfflineCyclicData.Objects;
using System;

namespace FenveZa.OfflineCyclicData.Utils
{
    /// <summary>
    /// Helper class used to provide additional functionality when creating
    /// underlying ViewModel objects from META objects.
    /// </summary>
    public static class ViewModelObjectHelper
    {
        /// <summary>
        /// Tries to get parent object and constructs viewmodel
        /// </summary>
        /// <typeparam name="TParent"></typeparam>
        /// <param name="meta"></param>
        /// <returns></returns>
        public static TParent GetReadOnlyParent<TParent>(this IMetaObject meta)
        {
            // A null meta gives default(TParent), which is null for reference types.
            if (meta != null)
            {
                // The cast throws InvalidCastException if the parent object is not a TParent.
                return (TParent)ObjectMgr.GetObjectToRead(meta.ProjectHandle, meta.ParentObjectGuid).Object;
            }

            return default;
        }

        /// <summary>
        /// Used to build a list of available DeviceObjects (KAS_ETH/ etc...) in the project.
        /// </summary>
        /// <returns>A collection of relevant <see cref="DeviceObjectWrapper"/> classes that represent the device objects in the project. </returns>
        public static ObservableCollection<DeviceObjectWrapper> BuildProjectDeviceList(NetworkViewModel network)
        {
            List<DeviceObjectWrapper> projectDevices = new List<DeviceObjectWrapper>();
            // Finds all device objects in the project; only top-level ones are kept below.
            IEnumerable<Guid> projectObjects = ProjectHelper.FindAllObjectIds<IDeviceObject>();
            int projectHandle = Engine.Projects.PrimaryProject.Handle;
            foreach (var id in projectObjects)
            {
                var stub = ObjectMgr.GetMetaObjectStub(projectHandle, id);
                // Devices with a parent object are nested and are skipped.
                if (stub.ParentObjectGuid == Guid.Empty)
                {
                    var d = new DeviceObjectWrapper(stub.ProjectHandle, stub.ObjectGuid);
                    // Only devices with a fitted Ethernet module or at least one option are
                    // listed.
                    if ((d.FittedEthernet != null) || (d.Options.Any()))
                    {
                        projectDevices.Add(d);
                    }

                }
            }

            // Returns an observable collection with the list of devices ordered by it's name.
            return new ObservableCollection<DeviceObjectWrapper>(projectDevices.OrderBy(d => d.MetaObject.Name));
        }
    }
}
