/*
 * Dialog that lists each device once with its monitoring interval so the user can edit it, and
 * reports the results through DeviceIntervals. The constructor copies the device and application
 * pairs, and `InitializeComponent` wires Load, OK and Cancel. Load builds one
 * `MonitoringIntervalDevice` row per device whose settings expose an interval, records the
 * starting value, and disables the rows whose application is logged in. OK copies each row's
 * Interval into the matching item's NewInterval. DeviceIntervals is only filled once the form
 * loads, so callers read it after the dialog closes.
 */
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.ApplicationObject;

namespace FenveZa.Application.TraceWatchlist.Controls
{
    public partial class MonitoringIntervalWindow : Form
    {
        private List<IDeviceObject> _traceWatchDevices;
        private List<Tuple<IDeviceObject, Guid>> _devicesWithApps;
        private Dictionary<Guid, int> _deviceIntervals;
        public List<DeviceModIntervalItem> DeviceIntervals;

        public MonitoringIntervalWindow(IEnumerable<Tuple<IDeviceObject, Guid>> devicesWithApps)
        {
            _devicesWithApps = new List<Tuple<IDeviceObject, Guid>>();
            _devicesWithApps.AddRange(devicesWithApps);
            _deviceIntervals = new Dictionary<Guid, int>();
            DeviceIntervals = new List<DeviceModIntervalItem>();  
            InitializeComponent();
        }

        private void MonitoringIntervalWindow_Load(object sender, EventArgs e)
        {
            foreach (Tuple<IDeviceObject, Guid> device in _devicesWithApps)
            {
                // Devices are matched by object GUID, so a device paired with several applications
                // gets one row. Only the first pair's application decides whether that row is
                // disabled.
                if (!DeviceIntervals.Any(di => di.DeviceID == device.Item1.MetaObject.ObjectGuid))
                {
                    // Settings that do not implement `ICommunicationSettings7` give null here, so
                    // the device gets neither a row nor an item.
                    int? monitoringIntervalMsec = (device.Item1.CommunicationSettings as ICommunicationSettings7)?.MonitoringIntervalMsec;
                    if (monitoringIntervalMsec.HasValue)
                    {
                        DeviceIntervals.Add(new DeviceModIntervalItem(device.Item1.MetaObject.ObjectGuid, monitoringIntervalMsec.Value));
                        MonitoringIntervalDevice monIntDevice = new MonitoringIntervalDevice(device.Item1.MetaObject.Name, device.Item1.MetaObject.ObjectGuid, monitoringIntervalMsec.Value)
                        {
                            Dock = DockStyle.Top
                        };
                        this.devicesMonIntPanel.Controls.Add(monIntDevice);
                        // Item2 is the application GUID supplied with the device. It is looked up
                        // directly rather than searched for below the device.
                        if (IsLoggedIn(device.Item2))
                        {
                            SetDeviceLoggedIn(monIntDevice);
                        }
                    }
                }
                
            }
            // The form width follows the first row plus 25 pixels: a 300-pixel row gives a
            // 325-pixel form. With no rows the width is left as it is.
            int rightBorder = this.devicesMonIntPanel.Controls.Count > 0 ? this.devicesMonIntPanel.Controls[0].Width + 25 : this.Width;
            this.Width = rightBorder;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            foreach (object ctrl in this.devicesMonIntPanel.Controls)
            {
                if (ctrl is MonitoringIntervalDevice monIntCtrl)
                {
                    // A row whose id has no item is skipped. Disabled rows are still copied, so
                    // their item also gets NewInterval.
                    DeviceModIntervalItem deviceIntf = DeviceIntervals.FirstOrDefault(di => di.DeviceID == monIntCtrl.DeviceId);
                    if (deviceIntf != null)
                    {
                        deviceIntf.NewInterval = monIntCtrl.Interval;
                    }
                }
            }
            // Setting DialogResult on a modal form closes it. Cancel leaves every NewInterval as
            // it was.
            this.DialogResult = DialogResult.OK;
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Find if device is logged in  
        /// </summary>
        private bool IsLoggedIn(IDeviceObject device)
        {
            // An empty GUID means no application object was found below the device, which counts
            // as not logged in.
            Guid appId = ProjectHelper.FindObjectIdBelow<IApplicationObject>(device);
            if (appId != Guid.Empty)
            {
                IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(appId);
                // An application the online manager does not know also counts as not logged in.
                return app?.IsLoggedIn ?? false;
            }
            return false;
        }

        /// <summary>
        /// Find if device is logged in  
        /// </summary>
        private bool IsLoggedIn(Guid deviceApp)
        {
            IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(deviceApp);
            return app?.IsLoggedIn ?? false;
        }

        private void SetDeviceLoggedIn(MonitoringIntervalDevice monIntDeviceCtrl)
        {
            monIntDeviceCtrl.SetLoggedInLabel();
            // A disabled row keeps its value but cannot be edited while the application is online.
            monIntDeviceCtrl.Enabled = false;           
        }
    }
}
