using System;
using System.Drawing;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.NavigatorControl;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Slots;
using FenveZa.MachineControlStudio.Common.Guids;

namespace FenveZa.Elrevia.Plugins.DeviceSupport
{
    [TypeGuid("{C470B2F5-C4E2-4181-B25F-B362E705789C}")]
    [StorageVersion("1.0.9.0")]
    public class NavigatorExtension : INavigatorControlExtension
    {
        /// <summary>
        /// Replaces the label of option cards with "Slot N".
        /// </summary>
        private void DoSomeRendering(INavigatorControl control, IMetaObjectStub metaObject, object data, ref string stText, ref Color foreColor, ref Color backColor, ref FontStyle fontStyle, ref Icon[] decoratingIcons)
        {
            if (typeof(ISlotDeviceObject).IsAssignableFrom(metaObject.ObjectType) == false) { return; }
            if (!(metaObject.GetProperty(ObjectGuids.Elrevia.DeviceProperty) is IDeviceProperty deviceProp)) { return; }
            if (deviceProp.DeviceIdentification == null) { return; }
            IDeviceIdentification deviceID = deviceProp.DeviceIdentification;
            // Type 0 entries pass, and so does any other type whose Id contains "1060"; everything
            // else keeps its default text.
            if (deviceID.Type != 0 && deviceID.Id.Contains("1060") == false) { return; }//only want to handle cards and MCi/MCWi
            //Get object as slot
            IObject objectAsSlot = SystemInstances.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ObjectGuid).Object;
            if (objectAsSlot == null) { return; }
            //If in slot, need to show slot, otherwise show model
            if (objectAsSlot is ISlotDeviceObject card)
            {
                // An occupied slot keeps the child device's own label.
                if (card.GetDeviceObject() != null)//if there is a device inside show the device
                { return; }
            }
            // Empty slots and non-slot objects show their slot number instead.
            stText = $"Slot {SlotNumberHelperEx.SlotNumber(objectAsSlot.MetaObject)}";
        }

        public NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control)
        {
            return DoSomeFiltering;
        }

        /// <summary>
        /// Returning false hides the node; only ICTApplication nodes can be hidden.
        /// </summary>
        private bool DoSomeFiltering(INavigatorControl control, IMetaObjectStub metaobject, object data)
        {
            // We should always have an ICTApplication with a type. However, the
            // navigator seems to sometimes call multiple versions of this extension
            // from different plugins, not all of which have a type. So, if we don't
            // have a type, then don't do the filtering
            if (typeof(ICTApplication).IsAssignableFrom(metaobject.ObjectType) == false)
                return true;
            var obj = SystemInstances.ObjectMgr.GetObjectToRead(metaobject.ProjectHandle, metaobject.ObjectGuid).Object as ICTApplication;
            // Hides applications whose image type is PLCopen.
            return obj.ApplicationType != CTProgramImageType.PLCopen;//don't want to show any PLCopen device (as it itself is just a PLCopen device)
        }

        public NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control)
        {
            return DoSomeRendering;
        }
    }
}
