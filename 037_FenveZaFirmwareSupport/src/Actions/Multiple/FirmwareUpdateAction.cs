/*
 * Top-level firmware update action that holds the chosen firmware file and the device it is meant
 * for. As an ISourceFileProvider it supplies SourceFilePath to Transfer children, which read it
 * through their Parent. SetDeviceObject loads the last file stored in the options for that device,
 * and Save writes the current path back. The action is non-blocking and is built with no parent.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _3S.ElreVia.DeviceObject;
using FenveZa.CommsServer;
using FenveZa.FirmwareSupport.Options;
using System.Xml;

namespace FenveZa.FirmwareSupport.Actions.Multiple
{
    public interface ISourceFileProvider
    {
        string SourceFilePath { get; }
    }
    public class FirmwareUpdateAction : BaseAction, ISourceFileProvider
    {
        public IDeviceObject Device { get; private set; }
        public string SourceFilePath
        {
            get { return _sourceFilePath; }
            set
            {
                if (value == _sourceFilePath) return;
                _sourceFilePath = value;
                OnPropertyChanged("SourceFilePath");
            }
        }

        public override string Name
        {
            get { return "Update Firmware"; }
        }

        string _sourceFilePath;
        public FirmwareUpdateAction(XmlNode node)
            : base(node, false)
        {
        }

        /// <summary>
        /// This override does not ask the children as the base check does. An action that is
        /// already Active is refused, and a null or missing file fails the File.Exists test.
        /// </summary>
        public override bool CanPerform(Protocol protocol, CommsAddress address)
        {
            return protocol != null && address != null && Status != ActionStatus.Active
                   && SourceFilePath != string.Empty && File.Exists(SourceFilePath);
        }

        /// <summary>
        /// Sets the device object
        /// </summary>
        /// <param name="device">The device to update firmware for.</param>
        public void SetDeviceObject(IDeviceObject device)
        {
            Device = device;
            SourceFilePath = FirmwareSupportOptionsManager.GetLastFirmwareFile(Device);
        }

        /// <summary>
        /// Retrieves a collection of errors for a given firmware update action.
        /// </summary>
        public IEnumerable<string> GetErrors()
        {
            var errors = new List<string>();

            if (string.IsNullOrEmpty(SourceFilePath))
            {
               errors.Add("No source file selected.");
            }
            else if (!File.Exists(SourceFilePath))
            {
               errors.Add(string.Format("{0} does not exist", SourceFilePath));
            }

            // Returns null rather than an empty list when there are no errors, so callers test for
            // null.
            return errors.Any() ? errors : null;
        }

        public void Save()
        {
           FirmwareSupportOptionsManager.SetLastFirmwareFile(Device, SourceFilePath);
        } 



    }


}
