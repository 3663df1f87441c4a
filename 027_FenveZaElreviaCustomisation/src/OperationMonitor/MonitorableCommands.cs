/*
 * Holds lookup tables keyed by command name: one maps names to status-text fragments, the other
 * maps names to command GUIDs.
 */
using System;
using System.Collections.Generic;

namespace FenveZa.Elrevia.Customisation.OperationMonitor
{
    public class MonitorableCommands
    {
        /// <summary>
        /// Each read builds a new dictionary, so a caller's edits are not kept between reads.
        /// </summary>
        public static Dictionary<String, string> StatusStrings => new Dictionary<string, string>
        {
            {"FileTransferDownload", ": Downloading"},
            {"FileTransferUpload", ": Uploading..."},
            {"FileDeleting", "Deleting...:"}
        };

        public static Dictionary<String, Guid> CommandGuids => new Dictionary<string, Guid>
        {
            {"SourceUpload", new Guid("{5637cd44-cb3d-4f7c-ba9a-80e81482cd7b}")},
            {"SourceDownload", new Guid("{9904594c-7a74-4da7-9efb-1918cad98b3f}")},
            {"UpdateAllDevices", MachineControlStudio.Common.Guids.CommandGuids.Mcs.UpdateAllDevicesCommand }
        };
    }

}
