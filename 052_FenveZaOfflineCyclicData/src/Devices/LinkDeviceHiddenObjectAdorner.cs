/*
 * Hides link device objects when they sit below a device that DeviceHelper identifies as an
 * Ethernet device. The guid-based overloads load the object read-only and defer to the object
 * overload. These are the same devices for which LinkDevice.Enabled also depends on the Ethernet
 * sibling state.
 */
#region Usings

using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;

#endregion

namespace FenveZa.OfflineCyclicData.Devices
{
    [TypeGuid("{81ADC26B-00F2-4183-AB02-72FABEF631FE}")]
    public class LinkDeviceHiddenObjectAdorner : IHiddenObjectAdorner
    {
        public bool ShouldBeHidden(IMetaObjectStub mos)
        {
            return ShouldBeHidden(APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object);
        }

        public bool ShouldBeHidden(IObject obj)
        {
            return obj.IsObjectOfType<ILinkDevice>() && DeviceHelper.IsEthernetDevice(obj.FindObjectAbove<IDeviceObject>());
        }

        public bool ShouldBeHidden(int projectHandle, Guid objectGuid)
        {
            return ShouldBeHidden(APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid).Object);
        }
    }
}
