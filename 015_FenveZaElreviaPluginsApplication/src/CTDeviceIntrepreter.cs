using _3S.ElreVia.Core.Device;
using _3S.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// Type of device programming
    /// </summary>
    public enum CTProgramImageType
    {
        /// <summary>
        /// Explicit values; keep them stable, since the numbers may be stored or compared as
        /// integers elsewhere.
        /// </summary>
        NotCTProgramImage = 0,
        DriveUserProgram = 1,
        NextGenApplicationsModule = 2,
        IsisTarget=3,
        NonProgammableHost = 4,
        OtherCTDevice = 5,
        HiddenApplication = 6,
        CommsModule = 7,
        // Portions and forms of a composed program image (039's image and menu composers).
        Object = 8,
        Source = 9,
        DrivePortion = 10,
        ControlPortion = 11,
        // Device kinds that 016's commands and monitors ask for (NMv2 and NMv2RAM hide the soft
        // motion and IO mapping commands, NC shows the external library command, URHC renames
        // slot devices).
        NMv2 = 12,
        NMv2RAM = 13,
        NC = 14,
        URHC = 15,
        // The names 045's online rules use: a drive, an option module on a drive, another CT device.
        Drive = DriveUserProgram,
        Module = NextGenApplicationsModule,
        Generic = OtherCTDevice,
        CT_NGA_DS401 = 16,
        // The name 056's immediate window uses for it: the application whose online application
        // gives the drive parameters itself (as in 045's parameter helper).
        PIC_DEVELOPMENT = CT_NGA_DS401,
        // The names 046's project builder uses: no CT image, a drive user program, an applications
        // module, a runtime (controller) device.
        Undefined = NotCTProgramImage,
        Dup = DriveUserProgram,
        // The names 024's DUP online services use: a drive's compact user program image; the user program
        // image ids of an executable and of a relocatable image (a relocatable one needs a drive that runs
        // executable images).
        Compact = DriveUserProgram,
        EXEC = 17,
        RELATIVE = 18,
        Nga = NextGenApplicationsModule,
        Runtime = OtherCTDevice,
        // 047's controller wizard: the controllers (product codes 1000 to 1999).
        Controller = OtherCTDevice,
        // The names 029's custom menus use: a drive's own program image and an option module's
        // (its menus are reached through the module's slot); a control-word image of its own.
        ApplicationProgram = DriveUserProgram, Current = DriveUserProgram,
        MapleProgram = NextGenApplicationsModule, Compatibility = NextGenApplicationsModule,
        Option_slot = NextGenApplicationsModule, DurApp = NextGenApplicationsModule,
        ControlWord = 17,
        // The names 035's device support uses: the drives that take option modules (with a user
        // program, or a host without one), the option module's application (MCi) and its motion
        // task, and a PLCopen application.
        Tostandard = DriveUserProgram,
        Toboot = NonProgammableHost,
        Toapplication = NextGenApplicationsModule,
        MotionTask = NextGenApplicationsModule,
        PLCopen = 18,
        // The name 031's device check uses: both devices compared as application images.
        Application = DriveUserProgram,
        // The names 055's test helper uses: a drive user program (tasks by AddTaskDup) and an
        // applications module (tasks by AddTaskNga).
        CTUP = DriveUserProgram, NXT = NextGenApplicationsModule,
        // The names 024's firmware rules use: a high-speed image (axis count check), and the CT
        // application image of an applications module (PLCopen axes).
        HighSpeed = 19,
        CTApplicationImage = NextGenApplicationsModule,
        // The name 024's gateway uses: the applications (of an applications module) below a drive,
        // each reached at its own address.
        ApplicationObject = NextGenApplicationsModule,
        // The names 024's commands and auto addressing use: no CT image; an applications module's
        // application (it can be reinitialised); a drive's memory program and an online program;
        // the motion task image of the second generation; the device categories of auto addressing (a
        // top-level controller, a non-programmable module, an axis node in a drive's slot), which no
        // description here gives.
        CTPIT_UNKNOWN = NotCTProgramImage,
        CTPIT_APPLICATION = NextGenApplicationsModule,
        CTMemoryProg = DriveUserProgram,
        CTOnlineProg = NextGenApplicationsModule,
        MotionTaskV2 = 20,
        // The name 024's custom-menu downloads use: the application of an MCi option module.
        MCIImage = NextGenApplicationsModule,
        T_TOP_DEVICE = 21,
        T_NON_PROGRAMMABLE = 22,
        T_AXIS_NODE = 23,
    }

    /// <summary>
    /// Type of supplemental CT device information
    /// These match the flags supplied in the device description
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// Parsed by name or number from the description Type element; Unknown is the default when
        /// that element is absent.
        /// </summary>
        Unknown = 0,
        Drive,
        CommsOption,
        ProgrammableOption,
        Coupler,
        CouplerModule,
        DevDevice
    }

    public interface ICTDeviceInterpreter
    {

        /// <summary>
        /// True if the device is part of the "CT Device" family - this includes any device
        /// that may be of interest to us when working with CT projects.
        /// </summary>
        /// <param name="deviceObject"></param>
        /// <returns>True if the object is a CT device</returns>
        bool DeviceIsCTDevice(_3S.ElreVia.DeviceObject.IDeviceObject deviceObject);

        /// <summary>
        /// True if the device is part of the "CT Device" family - this includes any device
        /// that may be of interest to us when working with CT projects.
        /// </summary>
        /// <param name="devdesc"></param>
        /// <returns>True if the object is a CT device</returns>
        bool DeviceIsCTDevice(_3S.ElreVia.DeviceObject.IDeviceDescription devdesc);

        /// <summary>
        /// Used to get the Image Type
        /// </summary>
        /// <param name="deviceObject"></param>
        /// <returns></returns>
        CTProgramImageType GetCTProgramImageType(_3S.ElreVia.DeviceObject.IDeviceObject deviceObject);

        /// <summary>
        /// Used to determine image type
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        CTProgramImageType GetCTProgramImageType(_3S.ElreVia.Core.Device.IDeviceIdentification deviceId);

        /// <summary>
        /// Tells whether an image type counts as an active application type for this interpreter.
        /// </summary>
        bool IsActiveApplicationType(CTProgramImageType type);

        /// <summary>
        /// Gets a map between internal function names and the base address of where they sit in the device description.
        /// </summary>
        /// <returns></returns>
        Dictionary<string, int> ExternalFunctionMap(_3S.ElreVia.DeviceObject.IDeviceObject deviceObject);

        /// <summary>
        /// Gets a read only collection of tasks that this device supports
        /// </summary>
        /// <returns></returns>
        ReadOnlyCollection<ICTTaskDefinition> SupportedTasks(_3S.ElreVia.DeviceObject.IDeviceObject deviceObject);

        /// <summary>
        /// Gets the address in flash where the device's runtime starts to live
        /// </summary>
        /// <param name="deviceObject"></param>
        /// <returns></returns>
        int CodeBaseAddress(_3S.ElreVia.DeviceObject.IDeviceObject deviceObject);

        /// <summary>
        /// Gets the maximum number of characters that the device can support in the program information
        /// (sourcecode/defines/drawings etc.)
        /// </summary>
        /// <param name="deviceObject"></param>
        /// <returns></returns>
        int ProgramInfoStringMaxLength(_3S.ElreVia.DeviceObject.IDeviceObject deviceObject);

        /// <summary>
        /// Gets the localized string for the localized node
        /// </summary>
        /// <param name="parentElement"></param>
        /// <returns></returns>
        string GetLocalizedString(XmlElement parentElement);

        /// <summary>
        /// Gets the image ID for this device given the current locale.
        /// </summary>
        /// <param name="deviceObject"></param>
        /// <returns></returns>
        int UserProgramImageID(_3S.ElreVia.DeviceObject.IDeviceObject deviceObject);

        /// <summary>
        /// Used to determine whether the device is a motorola or little endian
        /// </summary>
        /// <param name="deviceObject"></param>
        /// <returns></returns>
        bool IsMotorolaByteOrderDevice(_3S.ElreVia.DeviceObject.IDeviceObject deviceObject);

        /// <summary>
        /// Used to determine whether the device is a motorola or little endian
        /// </summary>
        /// <param name="deviceObject"></param>
        /// <returns></returns>
        bool IsMotorolaByteOrderDevice(Guid deviceObjectGuid);

        /// <summary>
        /// Gets the device identification information for the device info.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        CTDeviceIdentification GetCTDeviceIdentifcationInfo(_3S.ElreVia.DeviceObject.IDeviceInfo info);

        /// <summary>
        /// Gets a number of optional features that can be found on newer drives.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        CTDeviceExtendedFeatures GetCTDeviceExtendedFeatures(_3S.ElreVia.DeviceObject.IDeviceInfo info);

        /// <summary>
        /// Gets ProgramID from the device description 
        /// </summary>
        /// <param name="deviceObject"></param>
        /// <returns></returns>
        uint ProgramID(_3S.ElreVia.DeviceObject.IDeviceObject deviceObject);

        /// <summary>
        /// Get custom custom device data element
        /// </summary>
        /// <param name="deviceObject"></param>
        /// <param name="xmlDocument">If this is non-null then this document needs to be safely
        /// disposed of (C# using() - or legacy Dipose()) once the results have been used</param>
        /// <returns></returns>
        XmlElement GetCustomDeviceDataElement(_3S.ElreVia.DeviceObject.IDeviceObject deviceObject, out XmlDocument xmlDocument);

        /// <summary>
        /// Get custom custom device data element
        /// </summary>
        /// <param name="deviceInfo"></param>
        /// <param name="xmlDocument">If this is non-null then this document needs to be safely
        /// disposed of (C# using() - or legacy Dipose()) once the results have been used</param>
        /// <returns></returns>
        XmlElement GetCustomDeviceDataElement(_3S.ElreVia.DeviceObject.IDeviceInfo deviceInfo, out XmlDocument xmlDocument);
    }
}
