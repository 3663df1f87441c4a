/*
 * Shows every device in the repository in a list, by name and version, and returns the one the
 * user picks. The descriptions are fetched once in the constructor, in the same order as the list
 * items, so a list index maps straight back to its description. A given identification preselects
 * the device whose type, id and version all match.
 */
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.DeviceSelection
{
	/// <summary>Lets the user choose one of the installed devices (the one given is selected first).</summary>
	internal class DeviceSelectionDialog : Form
	{
		private readonly ListBox _devices = new ListBox { Name = "_devices", Dock = DockStyle.Fill };
		private readonly IDeviceDescription[] _descriptions;

		public DeviceSelectionDialog(IDeviceIdentification deviceId)
		{
			Text = "Select Device";
			_descriptions = APEnvironment.DeviceRepository.GetAllDevices();
			_devices.Items.AddRange(_descriptions.Select(d => (object)(d.DeviceInfo.Name + " " + d.DeviceIdentification.Version)).ToArray());
			if (deviceId != null)
				_devices.SelectedIndex = System.Array.FindIndex(_descriptions, d => d.DeviceIdentification.Type == deviceId.Type && d.DeviceIdentification.Id == deviceId.Id && d.DeviceIdentification.Version == deviceId.Version);
			var ok = new Button { Name = "_ok", Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			var cancel = new Button { Name = "_cancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
			Controls.Add(_devices);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>
		/// Null when nothing is selected, for example when OK is pressed after no match and no
		/// click.
		/// </summary>
		public IDeviceDescription SelectedDevice => _devices.SelectedIndex < 0 ? null : _descriptions[_devices.SelectedIndex];

		public IDeviceIdentification SelectedDeviceId => SelectedDevice?.DeviceIdentification;
	}
}
