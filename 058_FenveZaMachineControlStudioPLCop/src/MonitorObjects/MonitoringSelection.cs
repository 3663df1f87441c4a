/*
 * Builds a monitoring selection under an MCi controller, either as a list of its axis controller,
 * local axis and remote axis sub-devices or as one chosen device, and compares two selections by
 * device IDs. The collection constructor walks the controller's sub-devices and gives each
 * recognised one a menu number. The single constructor looks the chosen ID up in the controller's
 * project and wraps it with the controller as parent. Matches uses IsCollection to decide which
 * property carries the selection, since the collection constructor leaves SelectedAxisDevice null
 * and the single constructor leaves MonitoredPLCopenDevices null.
 */
namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor.MonitorObjects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using _3S.ElreVia.DeviceObject;
    using FenveZa.MachineControlStudio.Common;
    using FenveZa.MachineControlStudio.PLCopenAxisMonitoring;

    /// <summary>
    /// Defines Selection as either a single monitored device or all monitored devices.
    /// </summary>
    public partial class MonitoringSelection : IMonitoringSelection
    {
        /// <summary>Gets the MCI parent.</summary>
        /// <value>The MCI parent.</value>
        public IDeviceObject MCiParent { get; }

        /// <summary>Gets the monitored PLCopen devices.</summary>
        /// <value>The monitored PLCopen devices.</value>
        public List<IMonitoredPLCopenDevice> MonitoredPLCopenDevices { get; }

        /// <summary>Gets the selected axis device.</summary>
        /// <value>The selected axis device.</value>
        public IMonitoredAxisDevice SelectedAxisDevice { get; }

        /// <summary>Gets a value indicating whether this instance is a collection.</summary>
        /// <value>True if collection, otherwise singular.</value>
        public bool IsCollection { get; }

        /// <summary>Initializes a new instance of the <see cref="MonitoringSelection"/> class.</summary>
        public MonitoringSelection() 
        {
        }

        /// <summary>Initializes a new instance of the <see cref="MonitoringSelection"/> class.</summary>
        /// <param name="mci">The MCi controller parent.</param>
        public MonitoringSelection(IDeviceObject mci)
        {
            this.MCiParent = mci;
            this.IsCollection = true;
            this.MonitoredPLCopenDevices = new List<IMonitoredPLCopenDevice>();
            // index trails the child's position by one, so a remote axis gets
            // StartRemoteAxisMenuNo plus its position minus one; with children [controller,
            // remote, remote] the two remotes get StartRemoteAxisMenuNo + 0 and + 1.
            int index = -1;
            foreach (IDeviceObject child in MonitoringHelper.GetMonitorableSubDevices(this.MCiParent, includeMCi: false))
            {
                // The checks run in this order, so a device matching more than one category takes
                // the first, and children matching none are left out of the list.
                if (MonitoringHelper.IsAxisController(child.DeviceIdentification))
                {
                    this.MonitoredPLCopenDevices.Add(new MonitoredPLCopenDevice(MonitoredPLCopenDeviceType.AxisController, child.MetaObject.ObjectGuid, MonitoringHelper.AxisControllerMenuNumber, child.MetaObject.Name, GetPLCopenUserValues(child)));
                }
                else if (MonitoringHelper.IsLocalAxisDevice(child.DeviceIdentification))
                {
                    this.MonitoredPLCopenDevices.Add(new MonitoredPLCopenDevice(MonitoredPLCopenDeviceType.LocalAxis, child.MetaObject.ObjectGuid, MonitoringHelper.LocalAxisMenuNumber, child.MetaObject.Name, GetPLCopenUserValues(child)));
                }
                else if (MonitoringHelper.IsRemoteAxisDevice(child.DeviceIdentification))
                {
                    this.MonitoredPLCopenDevices.Add(new MonitoredPLCopenDevice(MonitoredPLCopenDeviceType.RemoteAxis, child.MetaObject.ObjectGuid, MonitoringHelper.StartRemoteAxisMenuNo + index, child.MetaObject.Name, GetPLCopenUserValues(child)));
                }

                // This runs for every child, including skipped ones, so an unrecognised device
                // still shifts the menu numbers of later remote axes.
                index++;
            }
        }

        /// <summary>Initializes a new instance of the <see cref="MonitoringSelection" /> class.</summary>
        /// <param name="mci">The MCi multi-task application controller.</param>
        /// <param name="selectedAxisOrControllerId">The selected axis ot controller unique identifier.</param>
        public MonitoringSelection(IDeviceObject mci, Guid selectedAxisOrControllerId)
        {
            this.MCiParent = mci;
            this.IsCollection = false;
            // The lookup uses the controller's project handle; if nothing is returned or the
            // object is not a device, SelectedAxisDevice stays null.
            if (APEnvironment.ObjectMgr.GetObjectToRead(this.MCiParent.MetaObject.ProjectHandle, selectedAxisOrControllerId)?.Object is IDeviceObject device)
            {
                var metaObject = device.MetaObject;
                if (MonitoringHelper.IsAxisController(device.DeviceIdentification))
                {
                    // The recorded parent is the controller's Guid, while the project handle comes
                    // from the device's own metadata.
                    this.SelectedAxisDevice = new MonitoredAxisDevice(
                        MonitoredPLCopenDeviceType.AxisController,
                        metaObject.ObjectGuid,
                        metaObject.Name, 
                        this.MCiParent.MetaObject.ObjectGuid,
                        GetPLCopenUserValues(device),
                        metaObject.ProjectHandle)
                        {
                            MenuNumber = MonitoringHelper.AxisControllerMenuNumber
                        };
                }
                else if (MonitoringHelper.IsLocalAxisDevice(device.DeviceIdentification))
                {
                    this.SelectedAxisDevice = new MonitoredAxisDevice(
                        MonitoredPLCopenDeviceType.LocalAxis,
                        metaObject.ObjectGuid,
                        metaObject.Name,
                        this.MCiParent.MetaObject.ObjectGuid,
                        GetPLCopenUserValues(device),
                        metaObject.ProjectHandle)
                        {
                            MenuNumber = MonitoringHelper.LocalAxisMenuNumber
                        };
                }
                else if (MonitoringHelper.IsRemoteAxisDevice(device.DeviceIdentification))
                {
                    // Remote axes take their menu number from the helper rather than a fixed
                    // constant.
                    int menuNumber = MonitoringHelper.GetRemoteAxisMenuNumber(this.MCiParent, selectedAxisOrControllerId);
                    // A result below zero leaves SelectedAxisDevice null, so this selection then
                    // matches only another single selection with no device.
                    if (menuNumber > -1)
                    {
                        this.SelectedAxisDevice = new MonitoredAxisDevice(
                            MonitoredPLCopenDeviceType.RemoteAxis,
                            metaObject.ObjectGuid, 
                            metaObject.Name, 
                            this.MCiParent.MetaObject.ObjectGuid,
                            GetPLCopenUserValues(device),
                            metaObject.ProjectHandle)
                            {
                                MenuNumber = menuNumber
                            };
                    }
                }
            }
        }

        /// <summary>
        /// Determine if selected devices id's match.
        /// </summary>
        /// <param name="comparison">The comparison to see if matches selection.</param>
        /// <returns>True if equal, otherwise false.</returns>
        public bool Matches(IMonitoringSelection comparison)
        {
            // A null comparison fails this pattern match and falls through to the false at the
            // end.
            if (comparison is IMonitoringSelection selection)
            {
                // A collection selection never matches a single-device selection.
                if (this.IsCollection != selection.IsCollection)
                {
                    return false;
                }

                if (this.IsCollection)
                {
                    if (this.MonitoredPLCopenDevices != null)
                    {
                        int count = this.MonitoredPLCopenDevices.Count();
                        // When the other list is null or has a different size, this comparison is
                        // false and control drops to the false at the end.
                        if (count == selection.MonitoredPLCopenDevices?.Count())
                        {
                            // Every ID in this list must appear somewhere in the other list, and
                            // order is ignored, so [A, B] matches [B, A].
                            foreach (var mDevice in this.MonitoredPLCopenDevices)
                            {
                                if (!selection.MonitoredPLCopenDevices.Any(md => md.DeviceId == mDevice.DeviceId))
                                {
                                    return false;
                                }
                            }

                            return true;
                        }
                    }
                    else
                    {
                       // A null list matches only another null list.
                       return selection.MonitoredPLCopenDevices == null;
                    }
                }
                else
                {
                    if (this.SelectedAxisDevice is IMonitoredAxisDevice converted)
                    {
                        // If the other selection has no device, the right side is null and the
                        // Guid comparison gives false.
                        return converted.DeviceId == (selection.SelectedAxisDevice as IMonitoredAxisDevice)?.DeviceId;
                    }
                    else
                    {
                        // Two single selections without a device match, for example two built with
                        // the parameterless constructor.
                        return selection.SelectedAxisDevice == null;
                    }
                }
            }

            // Reached for a null comparison and for collection lists of different sizes.
            return false;
        }
    }
}
