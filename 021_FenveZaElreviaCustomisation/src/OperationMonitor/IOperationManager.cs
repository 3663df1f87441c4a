using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Device;

namespace FenveZa.Elrevia.Customisation.OperationMonitor
{
    public interface IOperationManager
    {
        /// <summary>
        /// Raised without data, so subscribers learn only that a download stopped.
        /// </summary>
        event EventHandler DownloadCancelled;
        /// <summary>
        /// The arguments carry the tree object Id and the device handle of the added device.
        /// </summary>
        event EventHandler<UserDeviceAddedEventArgs> UserDeviceAdded;

        /// <summary>
        /// A list of object Ids for any commands currently executing
        /// </summary>
        List<Guid> ExecutingCommands { get; }
        /// <summary>
        /// A dictionary of object Ids and command Ids for any batch commands currently executing
        /// </summary>
        /// <remarks>Executing batch command can clobber the 'Executing Commands' Dictionary by
        /// selecting a different device/axis, so we use a different object to track them separately.
        /// If we don't cancel a batch command on disconnection from one device and connection to another,
        /// it will wait for the exec command to return...which won't arrive as we're comnected to a different
        /// device and will 'Time out' after 30+s</remarks>
        Dictionary<Guid, string[]> ExecutingBatchCommands { get; }
        /// <summary>
        /// The Id that should be monitored for ElreVia standard library commands in the Operation Monitor
        /// </summary>
        Guid ActiveMonitoredStdCmd { get; }
        /// <summary>
        /// Tells the Operation Manager Comms Error Thread to pause while we're performing a download.
        /// Stops the attempt to double lock the MessageStorage object which occurs because the download operation
        /// updates the Messages TreeView with the output of its build operations and the online monitoring continues
        /// to write to that too.
        /// </summary>
        bool IsImportingPLCopenXML { get; }

        /// <summary>
        /// The only settable member, so callers outside the manager can replace the device
        /// identification used for a source upload.
        /// </summary>
        IDeviceIdentification SourceUploadDeviceId { get; set; }

        /// <summary>
        /// Kills a HW End Position that's still running (that would prevent other MC Commands from running),
        /// and any monitored HW end pos commands
        /// </summary>
        /// <param name="clearMonitoredCommands">whether to remove currently monitored commands, at
        /// the same time as killing the LenOpCtrl command. This can be useful for failing LenOpCtrl
        /// commands triggered from online mode which didn't call AddMonitoredCommand.</param>
        void KillLenOpCtrl(bool clearMonitoredCommands = false);

        /// <summary>
        /// Comoms error detected by the overall application. Will send a 'Comms error' notification.
        /// </summary>
        /// <param name="hasCommError">indicates whether there is a comms error</param>
        void CommsError(bool hasCommError);
    }
}
