using System;
using System.Collections.Generic;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.MonitoringProviders.Generic;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.MonitoringProviders
{
    /// <summary>
    /// Keeps per-device storage capacities under a current-user option key, one subkey per device
    /// id with a value per mount point, and on language model clear drops both those options and
    /// any project property still holding capacities.
    /// </summary>
    [TypeGuid("{F578CE3D-C569-4AC7-ABB0-29BE9552CFA4}")]
    [SystemInterface("FenveZa.MachineControlStudio.MonitoringProviders.MonitoringPropertyManager")]
    public class MonitoringPropertyManager : SystemInstanceEventHandlerBase
    {
        private const string _storageCapacitySubKeyName = "DeviceStorageCapacity";
        private const OptionRoot _defaultRoot = OptionRoot.CurrentUser;

        /// <summary>
        /// Updates the stored storage capacities for a given device id if the new
        /// value is different to the old value.
        /// </summary>
        /// <param name="deviceId">The device for which to get the storage capacities.</param>
        /// <param name="capacityByMountPoint">The capacities of each storage volume by that volume's mount point</param>
        public static void UpdateDeviceStorageCapacity(Guid deviceId,
            Dictionary<string, long> capacityByMountPoint)
        {
            bool capacitiesDifferent = false;
            // CreateSubKey is used so the key exists for the later write; if option storage is
            // unavailable this is null and GetStorageCapacities will throw on it.
            var editForCurrentUser = SystemInstances.OptionStorage?.GetRootKey(_defaultRoot)
                ?.CreateSubKey(_storageCapacitySubKeyName);
            var oldCapacityByMountPoint = GetStorageCapacities(editForCurrentUser, deviceId);
            // Null means this device has no stored options yet, so the capacities kept on the
            // device's project property are taken as the old values.
            if (oldCapacityByMountPoint == null)
            {
                // We should still check the project as we have not been yet to this device since DevEnv was restarted.
                int projectHandle = APEnvironment.PrimaryProjectHandle;
                if (projectHandle != -1)
                {
                    var deviceInfo = APEnvironment.ObjectMgrOrNull?.GetMetaObjectStub(
                        projectHandle, deviceId);
                    StorageCapacityProperty storageCapacityProperty;
                    if ((storageCapacityProperty = deviceInfo
                            ?.GetProperty(StorageCapacityProperty.TypeGuid) as StorageCapacityProperty) != null)
                    {
                        oldCapacityByMountPoint = storageCapacityProperty.CapacityByStorageVolumeName;
                        // A project property always forces a write, so the first update after
                        // startup copies the capacities into user options even when they match.
                        capacitiesDifferent = true;
                    }
                }
            }

            // With no stored options and no project property there is nothing to compare: the
            // capacities of a device seen for the first time are written below.
            if (!capacitiesDifferent && oldCapacityByMountPoint != null)
            {
                // Equal counts plus every new key present with the same value means the maps are
                // equal; a renamed mount point fails the TryGetValue.
                capacitiesDifferent = capacityByMountPoint.Count != oldCapacityByMountPoint.Count;
                if (!capacitiesDifferent)
                {
                    // Compare old and new capacities
                    foreach (var kvp in capacityByMountPoint)
                    {
                        if (!oldCapacityByMountPoint.TryGetValue(kvp.Key, out long volumeCapacity)
                            || kvp.Value != volumeCapacity)
                        {
                            // Capacities are different, update them
                            capacitiesDifferent = true;
                            break;
                        }
                    }
                }
            }

            if (capacitiesDifferent || oldCapacityByMountPoint == null)
            {
                // The whole set for the device is replaced, not merged.
                SetStorageCapacities(editForCurrentUser, deviceId, capacityByMountPoint);
            }
        }

        /// <summary>
        /// Tries to load the storage capacity properties for the specified device.
        /// </summary>
        /// <param name="deviceId">The GUID id of the device</param>
        /// <param name="capacityByMountPoint">The storage capacity of each volume by that volume's mount point</param>
        /// <returns>whether the storage capacities were successfully loaded</returns>
        public static bool TryGetDeviceStorageCapacity(Guid deviceId, out Dictionary<string, long> capacityByMountPoint)
        {
            var capacitiesRoot = SystemInstances.OptionStorage?.GetRootKey(_defaultRoot)
                ?.OpenSubKey(_storageCapacitySubKeyName);
            // OpenSubKey does not create the key, so reading never adds option entries; a missing
            // key falls back to the project property.
            capacityByMountPoint = capacitiesRoot == null ? null : GetStorageCapacities(capacitiesRoot, deviceId);
            if (capacityByMountPoint == null)
            {
                int projectHandle = APEnvironment.PrimaryProjectHandle;
                if (projectHandle != -1)
                {
                    var deviceInfo =
                        APEnvironment.ObjectMgrOrNull?.GetObjectToRead(projectHandle, deviceId);
                    StorageCapacityProperty storageCapacityProperty;
                    if ((storageCapacityProperty =
                            deviceInfo?.GetProperty(StorageCapacityProperty.TypeGuid) as StorageCapacityProperty) != null)
                    {
                        // Copied so the caller cannot change the property's own dictionary.
                        capacityByMountPoint =
                            new Dictionary<string, long>(storageCapacityProperty.CapacityByStorageVolumeName);
                        return true;
                    }
                }

                // Reset because the out value is null here anyway; callers get null whenever the
                // result is false.
                capacityByMountPoint = null;
                return false;
            }

            return true;
        }

        protected override SystemInstanceFlags WaitFor
        {
            get
            {
                // Initialization waits for both managers, since the clear handler reads project
                // objects through them.
                return SystemInstanceFlags.WaitForEngine | SystemInstanceFlags.WaitForObjectManager;
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            SystemInstances.LanguageModelMgr.BeforeClearAll += OnLanguageModelMgr_BeforeClearAll;
        }

        private void OnLanguageModelMgr_BeforeClearAll(object sender, EventArgs e)
        {
            // Every device's project capacity property is removed before the stored options are
            // deleted, so neither source survives a clear.
            foreach (var deviceId in ProjectHelper.FindAllObjectIds<IDeviceObject>())
            {
                RemoveLegacyProperty(deviceId);
            }

            var userKey = SystemInstances.OptionStorage.GetRootKey(_defaultRoot);
            userKey.DeleteSubKey(_storageCapacitySubKeyName);
        }

        private static Dictionary<string, long> GetStorageCapacities(IOptionKey root, Guid deviceId)
        {
            string deviceIdString = deviceId.ToString();
            var subKey = root.OpenSubKey(deviceIdString);
            if (subKey == null)
            {
                return null;
            }

            var capacities = new Dictionary<string, long>();
            foreach (string volumeName in subKey.ValueNames)
            {
                // Each value is cast straight to long; a stored value of another type throws here.
                long freeSpace = (long) subKey[volumeName];
                capacities.Add(volumeName, freeSpace);
            }

            return capacities;
        }

        private static void SetStorageCapacities(IOptionKey root, Guid deviceId,
            Dictionary<string, long> capacities)
        {
            string deviceIdString = deviceId.ToString();
            var subKey = root.CreateSubKey(deviceIdString);

            // Clear all stored values as these will not contain them if volume(s) removed
            foreach (string valueName in subKey.ValueNames)
            {
                subKey.DeleteValue(valueName);
            }

            foreach (var kvp in capacities)
            {
                subKey[kvp.Key] = kvp.Value;
            }
        }

        private static void RemoveLegacyProperty(Guid deviceId)
        {
            // Assumes a primary project is open; unlike the public methods there is no -1 handle
            // check.
            var projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            var stub = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, deviceId);

            // Not all devices will be NGA, those who do not support the StorageCapacityProperty will return null.
            if (stub?.GetProperty(StorageCapacityProperty.TypeGuid) != null)
            {
                // The property is removed only through a modify call and only when the read-only
                // stub shows it is present.
                CoreHelper.TryModifyObject(deviceId, deviceInfo =>
                {
                    deviceInfo.RemoveProperty(StorageCapacityProperty.TypeGuid);
                });
            }
        }
    }
}
