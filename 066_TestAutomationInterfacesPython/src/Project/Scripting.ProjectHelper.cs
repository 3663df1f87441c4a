using System;
using System.Collections.Generic;
using FenveZa.ElreVia.Plugins.Common;

namespace TestAutomationInterfaces.Python.Project
{
    /// <summary>
    /// Defines an interface for an iec task interval data for IDataDriver driver type
    /// </summary>
    public interface ITestPOUTimeInterval
    {
        /// <summary>
        /// Gets the name of POU declared with TASK or PROGRAM object
        /// </summary>
        string POUName { get; }
        /// <summary>
        /// Gets POU task <see cref="IecTimeInterval"/> measured in time units.
        /// </summary>
        IecTimeInterval TimeInterval { get; }
    }

    /// <summary>
    /// Declares a interface for ProjectHelperScriptingDriver methods
    /// </summary>
    public interface ITestProjectHelperScriptDriver
    {
        /// <summary>
        /// Gets whether the storage format of the project was updated.
        /// </summary>
        bool IsStorageFormatUpdated { get; }

        /// <summary>
        ///     Adds a new child to the given parent. Returns the guid of the child. If version is not given,
        ///     the latest version is used.
        /// </summary>
        Guid add_child(Guid parent, int type, string deviceId, string version = VersionHelper.LATEST_VERSION);

        /// <summary>
        ///     Adds a new device to the <see cref="IProject" /> that represents the given configuration using the Device
        ///     parameter. The ID of the device will correspond to the device ID, computed for the associated configuration.
        /// </summary>
        Guid add_configuration_device(string server, string project, int configuration);

        /// <summary>
        /// Gets a time interval for the POU with the given name from the given interval value and time unit.
        /// </summary>
        ITestPOUTimeInterval GetTestPOUTimeInterval(string pouName, int timeInterval, string timeUnit);

        /// <summary>
        /// Adds tasks for the POUs to the given application of the given device, using the given interval value and
        /// time unit.
        /// </summary>
        bool add_tasks_from_pous(Guid deviceGuid, Guid applicationGuid, int interval, string timeUnit);

        /// <summary>
        /// Adds tasks for the POUs to the given application of the given device, using the given POU time intervals.
        /// </summary>
        bool add_tasks_from_pous(Guid deviceGuid, Guid applicationGuid, IEnumerable<ITestPOUTimeInterval> iecTimeIntervals);

        /// <summary>
        ///     Adds tasks for the POUs to the given application of the given device, using the given iec time interval
        ///     and/or the given POU time intervals.
        /// </summary>
        bool add_tasks_from_pous(Guid deviceGuid, Guid applicationGuid, IecTimeInterval iecTimeInterval = null,
            IEnumerable<TestAutomationInterfaces.Python.Project.ITestPOUTimeInterval> iecTimeIntervals = null);

        /// <summary>
        /// Marks the object with the given GUID as disabled.
        /// </summary>
        bool disable_object(Guid objectId);

        /// <summary>
        /// Marks the object with the given GUID as enabled.
        /// </summary>
        bool enable_object(Guid objectId);

        /// <summary>
        ///     Gets the name of the owner device which contains the object with the given GUID.
        /// </summary>
        string get_owner_device_name(Guid objectId);

        /// <summary>
        ///     Gets the object body of the POU (<see cref="IPOU" />) with the given GUID based on the "ST" implementation
        ///     language. If the POU does not have an implementation in the "ST" language the method fails.
        /// </summary>
        string get_pou_body(Guid objectId);

        /// <summary>
        ///     Sets the object body of the POU (<see cref="IPOU" />) with the given GUID based on the given "ST" implementation
        ///     language. If the POU does not have an implementation in the "ST" language the method fails.
        /// </summary>
        bool set_pou_body(Guid pouId, string stImplementation);

        /// <summary>
        ///     Gets the object declaration of the POU (<see cref="IPOU" />) with the given GUID.
        /// </summary>
        string get_pou_declaration(Guid objectId);

        /// <summary>
        /// Reports whether the primary project has unsaved changes. The result depends only on
        /// project state, so scripts can check it before operations that need a saved project.
        /// </summary>
        bool is_primary_project_dirty();

        /// <summary>
        /// Moves every global object under the application with the given GUID. Returns whether the
        /// move succeeded, so callers should check the result before relying on the new object
        /// layout.
        /// </summary>
        bool move_all_global_objects_to_application(Guid applicationGuid);

        /// <summary>
        /// Moves the object with the given GUID under the parent object with the given GUID.
        /// </summary>
        bool move_object(Guid objectId, Guid newParentObjectId);

        /// <summary>
        /// Moves the object with the given GUID to the root of the project.
        /// </summary>
        bool move_object_to_root(Guid objectId);

        /// <summary>
        /// Moves all objects from the device with the given name to the application with the given GUID.
        /// </summary>
        bool move_all_objects_from_named_device(string sourceDeviceName, Guid targetApplicationGuid, bool skipIfExists);


        /// <summary>
        ///     Determines if the POU (<see cref="IPOU" />) with the given GUID has an object body or not.
        /// </summary>
        bool pou_has_body(Guid objectId);

        /// <summary>
        ///     Removes the object with the given GUID from the project using IProjectObject.RemoveObject();
        /// </summary>
        bool remove_object(Guid objectId);

        /// <summary>
        /// Sets the connector parameter with the given ID.
        /// </summary>
        bool set_connector_parameter_value(Guid deviceGuid, int connectorId, long parameterid, string value);

        /// <summary>
        /// Updates ALL of the devices to the connected device. USE WITH CAUTION!
        /// </summary>
        bool update_all_devices_to_latest();

        /// <summary>
        /// Redundant method to update all devices to the connected device. USE WITH CAUTION!
        /// </summary>
        bool update_all_devices_to_latest2();

        /// <summary>
        ///     Updates the device object with the given guid to the connected version of the device
        ///     using IProjectObject.UpdateDevice(). This method will cause the ELREVIA IDE to raise
        ///     a dialog window to confirm the update which appears after the main part of the script
        ///     script is finished. Therefore, it cannot be used in conjunction with the execution of
        ///     ELREVIA commands nor with the download_all() method.
        /// </summary>
        bool update_device_to_latest(Guid deviceGuid);

        /// <summary>
        /// Updates the DRIVE device with the given DeviceId.
        /// </summary>
        Guid update_drive_to_different(string deviceId);

        /// <summary>
        /// Updates the device of the given GUID with the Newly provided Device. It also renames it to the NewId.
        /// </summary>
        /// <param name="deviceGuid">Guid of old device in project</param>
        /// <param name="newDeviceId">Id of new device</param>
        bool UpdateDeviceToDifferent(Guid deviceGuid, string newDeviceId);
        /// <summary>
        /// Overload taking the device GUID as a string, for script callers that keep GUIDs as text.
        /// The string form must hold a parsable GUID for the same device the Guid overload would
        /// take.
        /// </summary>
        bool UpdateDeviceToDifferent(string deviceGuidStr, string newDeviceId);

        /// <summary>
        /// Finds all the devices in the project that are the same type and Updates the devices of the given ID with the Newly provided Device. It also renames it to the NewId.
        /// </summary>
        /// <param name="existingDeviceId">Id of the existing device.</param>
        /// <param name="newDeviceId">Id of the device to update the existing one to.</param>
        Guid[] UpdateDevicesToDifferent(string existingDeviceId, string newDeviceId);

        /// <summary>
        /// Updates the DRIVE device with the given DeviceId to the given address as a string.
        /// </summary>
        bool update_drive_address(Guid deviceId, string address);

        /// <summary>
        /// This function performs a download of all configured devices, including those that do not
        /// have an application, that belong to the current configuration.
        /// </summary>
        void download_all();

        /// <summary>
        /// Gets the memory location of the device with the given GUID.
        /// </summary>
        int getMemoryLocation(Guid deviceObject);

        /// <summary>
        /// Gets the memory location of the device with the given GUID string.
        /// </summary>
        int getMemoryLocation(string deviceObject);

        /// <summary>
        /// Lists programmable devices with their application objects. Each tuple pairs a name with
        /// two GUIDs, in the order given by the tuple type. A device with more than one application
        /// may appear once per application.
        /// </summary>
        IEnumerable<Tuple<string, Guid, Guid>> GetProgDeviceAndAppObjectsInProject();

        /// <summary>
        /// Gets the first instance of the device with the given id, regardless of position in the project.
        /// </summary>
        Guid GetFirstDeviceById(string deviceId);

        /// <summary>
        /// Gets the Guid of the first instance of the device with the given id, regardless of position in the project,
        /// as a string.
        /// </summary>
        string GetFirstDeviceStrById(string deviceId);

        /// <summary>
        /// Downloads the application to the device object with the given GUID. The start flag
        /// selects whether the application runs after the download, and logoutAfterDownload selects
        /// whether the session is closed afterwards. Unlike download_all, this targets a single
        /// device and reports success as a boolean.
        /// </summary>
        bool DownloadApp(Guid deviceObject, bool start, bool logoutAfterDownload);
    }
}
