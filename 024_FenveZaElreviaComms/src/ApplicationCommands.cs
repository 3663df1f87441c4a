namespace FenveZa.Elrevia.Comms
{
    /// <summary>
    /// The different application commands.
    /// </summary>
    internal enum ApplicationCommands : ushort
    {
        /// <summary>
        /// This command is sent by a client to log in on a CAA device running the application.
        /// </summary>
        Login = 1,
        
        /// <summary>
        /// This command is sent by the client to log out from a CAA device running the application.
        /// </summary>
        Logout = 2,
        
        /// <summary>
        /// This command is used through the Gateway services and will not be sent to a CAA device.
        /// </summary>
        CreateApp = 3,
        
        /// <summary>
        /// This command is used through the Gateway services and will not be sent to a CAA device.
        /// </summary>
        DeleteApp = 4,
        
        /// <summary>
        /// This command is sent by the client to download a binary file to a CAA device.
        /// </summary>
        Download = 5,
        
        /// <summary>
        /// This command is sent by the client to replace a boot project with a online changed binary file.
        /// </summary>
        OnlineChange = 6,

        /// <summary>
        /// This command is sent by the client to download a binary file to a device of device description devices.
        /// </summary>
        DeviceDownload = 7,

        /// <summary>
        /// This command is sent by the client to create an application in a CAA device. This command is used by the gateway services but may be used by a client.
        /// </summary>
        CreateAppDevice = 8,
        
        /// <summary>
        /// This command is sent by a client to start a CAA device.
        /// </summary>
        Start = 16,
        
        /// <summary>
        /// This command is sent by a client to stop a CAA device.
        /// </summary>
        Stop = 17,
        
        /// <summary>
        /// This command is sent by a client to reset a CAA device.
        /// </summary>
        Reset = 18,
        
        /// <summary>
        /// This command is sent by a client to set a breakpoint in a CAA device.
        /// </summary>
        SetBP = 19,
        
        /// <summary>
        /// This command is sent by a client to read the status of a CAA device. 
        /// </summary>
        ReadStatus = 20,
        
        /// <summary>
        /// This command is sent by a client to delete a breakpoint in a CAA device.
        /// </summary>
        DeleteBP = 21,
        
        /// <summary>
        /// This command is sent by a client to read the execution stack of a CAA device.
        /// </summary>
        ReadCallStack = 22,

        /// <summary>
        /// This command is sent by a client to read the current offsets of a POU.
        /// </summary>
        GetAreaOffset = 23,

        /// <summary>
        /// Read the application loaded to the device
        /// </summary>
        ReadApplicationList = 24,

        /// <summary>
        /// Set the next statement to be executed
        /// </summary>
        SetNextStatement = 25,

        /// <summary>
        /// Releases all written forced fields in a global POU.
        /// </summary>
        ReleaseForceList = 32,
        
        /// <summary>
        /// Sends all written forced fields to the client.
        /// </summary>
        UploadForceList = 33,

        /// <summary>
        /// This command is sent by a client to start a CAA device for a single interpreter cycle.
        /// </summary>
        SingleCycle = 34,

        /// <summary>
        /// This command is sent by a client to create a boot project on a device.
        /// </summary>
        CreateBootProject = 35,

        /// <summary>
        /// This command is sent by a client to restart the application with the downloaded program/libraries.
        /// </summary>
        ReinitApp = 36,

        /// <summary>
        /// Read the application loaded to the device, and set the application status for each application.
        /// </summary>
        ReadApplicationListWithStates = 37,

        /// <summary>
        /// This command is sent by a client to start the boot project. 
        /// Performed on reboot. Only for use by the IDE internally.
        /// </summary>
        LoadBootApplication = 38,

        /// <summary>
        /// This command is sent by a client to load the boot application (if any) names.
        /// </summary>
        RegisterBootApplication = 39,

        /// <summary>
        /// This command is sent by a client to check the consistency of the files on a device.
        /// </summary>
        CheckFileConsistency = 40,

        /// <summary>
        /// This command is sent by a client to read application info
        /// </summary>
        ReadApplicationInfo = 41,

        /// <summary>
        /// This command is sent by the client to download a compacted binary file to a CAA device.
        /// </summary>
        DownloadCompact = 48
    }
}
