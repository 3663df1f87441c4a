namespace FenveZa.OfflineCyclicData.Python.Devices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using FenveZa.CommsServer;
    using FenveZa.MachineControlStudio.NetworkScanner;
    using FenveZa.MachineControlStudio.Common;
    using FenveZa.MachineControlStudio.Common.Guids;
    using FenveZa.MachineControlStudio.Common.Helpers;
    using FenveZa.OfflineCyclicData.Devices;
    using FenveZa.OfflineCyclicData.Utils;
    using FenveZa.OfflineCyclicDataInterfaces.Python.Devices;
    using _3S.ElreVia.DeviceObject;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.ScriptEngine;

    /// <summary>
    /// Class for script access for coupler
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("077d0b23-2e94-4e9a-9cb4-35d3c8a17975")]
    public class ScriptIoCoupler : ScriptBaseDevice, IScriptIoCoupler
    {
        /// <summary>
        /// The io modules that we control
        /// </summary>
        /// <remarks>the internal list of IO modules</remarks>
        private List<IScriptIoModule> _ioModules;

        /// <summary>
        /// Handles the collected scanned modules
        /// </summary>
        private List<Tuple<int, string, IDeviceDescription>> _ioModulesFromScan;

        /// <summary>
        /// remote scan timeout indicator.
        /// </summary>
        private bool _moduleScannerTimeout;

        /// <summary>
        /// The object factory to create any Io devices that are needed
        /// </summary>
        private IObjectFactory _objFactory;

        /// <summary>
        /// The executor used to create the script io modules
        /// </summary>
        private IScriptExecutor4 _executor;

        /// <summary>
        /// Gets the ObjMrg
        /// </summary>
        /// <value>ObjMrg.</value>
        private IObjectManager ObjMrg
        {
            get { return APEnvironment.ObjectMgr; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptIoCoupler"/> class.
        /// </summary>
        /// <param name="executor">The executor.</param>
        /// <param name="device">The device</param>
        public ScriptIoCoupler(IScriptExecutor4 executor, ILinkDevice device)
            : base(executor, device)
        {
            this._objFactory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(ObjectGuids.Elrevia.DeviceObjectFactory);
            this._executor = executor;
            this._ioModules = new List<IScriptIoModule>();
            this._ioModulesFromScan = new List<Tuple<int, string, IDeviceDescription>>();
            // Modules are read from the ELREVIA device above the link device, and not from the
            // link device itself.
            var elreviaDevice = FrameworkObjectHelper.GetParentToRead<IDeviceObject>((IObject)device);

            // Add current Io modules to the list
            int cnt = 1;
            // Type 68 picks out I/O module devices. The scan calls and PopulateCouplerModules use
            // the same value.
            foreach (IDeviceObject childDevice in ProjectHelper.FindAllObjectsBelow<IDeviceObject>(elreviaDevice).Where(d => d.DeviceIdentification.Type == 68))
            {
                ScriptIoModule module = new ScriptIoModule(executor, childDevice, cnt);
                // Modules with no channels are left out and do not use up a number, so the numbers
                // from cnt stay without gaps.
                if (module.Channels > 0)
                {
                    this._ioModules.Add(module);
                    ++cnt;
                }
            }
        }

        /// <summary>
        /// Gets the current io modules.
        /// </summary>
        /// <returns>the collection</returns>
        public List<IScriptIoModule> GetCurrentIoModules()
        {
            return this._ioModules;
        }

        /// <summary>
        /// Gets the scanned module count.
        /// </summary>
        public int ScannedModuleCount { get { return this._ioModulesFromScan.Count; } }

        /// <summary>
        /// Scan the coupler with the given IP address to determine its fitted I/O modules.
        /// </summary>
        /// <param name="couplerIpAddress">The IPv4 address of the target coupler.</param>
        public void ScanForModulesAsync(string couplerIpAddress)
        {
            var idProtocol = Protocol.EthernetProtocol();
            var idAddress = CommsAddress.CreateIPAddress(couplerIpAddress);
            var scanner = ComponentManager.Singleton.CreateInstance<INetworkCouplerScanner>(new Guid("{CDF02AF1-9D7C-4C29-9594-C66713904620}"));

            // The handler takes itself off when it runs, so one completed scan fills the list only
            // once.
            scanner.CouplerScannerComplete += Scanner_CouplerScannerComplete;
            // The list is cleared before Go, so results from an earlier scan never mix with this
            // one.
            this._ioModulesFromScan.Clear();
            //start scanning
            if (scanner.Go(42007, 68, idProtocol, idAddress))
            {
                this._moduleScannerTimeout = false;
            }
        }
        
        /// <summary>
        /// Scan the coupler at the address of the link device to determine its fitted I/O modules.
        /// (utilised IN/OUT IO Coupler only)
        /// </summary>
        /// <param name="timeout">The timeout in seconds.</param>
        /// <param name="populate">true to populate the coupler devices with the fitted modules found in the scan.</param>
        /// <returns>An array of objects where each entry is a sub-array with the actual i/o module index and device name for each module fitted to the coupler.</returns>
        public object[] ScanForModulesSync(int timeout, bool populate)
        {
            var idProtocol = Protocol.EthernetProtocol();
            var idAddress = GetLinkDevice().Address;
            
            this._ioModulesFromScan.Clear();
            INetworkCoupler networkCoupler = null;
            var runTask = new System.Threading.Tasks.Task(() =>
            {
                networkCoupler = ComponentManager.Singleton.CreateInstance<INetworkCoupler>(new Guid("{33DABE92-6D7C-4277-B3EA-54A424350E45}"));
                networkCoupler.PopulateCoupler(42007, 68, idProtocol, idAddress);
                return;
            });

            runTask.Start();
            // The wait is given in seconds and converted to milliseconds here. After a timeout the
            // task keeps running, but the status check below ignores its result.
            runTask.Wait(timeout * 1000);

            // networkCoupler is null when the task has not yet created it by the time the wait
            // ends.
            if (networkCoupler != null && networkCoupler.ScanStatus == CouplerScanStatus.Ok)
            {
                // Modules are numbered from 1 in the order the coupler reports them.
                int count = 1;
                foreach (var module in networkCoupler.FittedModules)
                {
                    this._ioModulesFromScan.Add(new Tuple<int, string, IDeviceDescription>(count, module.ModuleDescription.DeviceInfo.Name, module.ModuleDescription));
                    count++;
                }

                if (populate)
                {
                    PopulateCouplerModules();
                }
            }

            // populate is false here because the tree was already rebuilt above, when it was asked
            // for.
            return this.GetScannedModules(false);
        }

        /// <summary>
        /// Gets the modules found in the last scan.
        /// </summary>
        /// <param name="populate">true to populate the coupler with the modules found in scan.</param>
        /// <returns>An array of objects where each entry is a sub-array with the actual i/o module index and device name for each module fitted to the coupler.</returns>
        public object[] GetScannedModules(bool populate)
        {
            List<object[]> couplers = new List<object[]>();
            foreach (Tuple<int, string, IDeviceDescription> module in this._ioModulesFromScan)
            {
                couplers.Add(new object[] { module.Item1, module.Item2 });
            }

            // Populating from an empty scan list still removes every existing module.
            if (populate)
            {
                PopulateCouplerModules();
            }

            return couplers.ToArray();
        }

        /// <summary>
        /// Gets a value indicating whether this instance is coupler.
        /// </summary>
        public override bool IsCoupler { get { return true; } }

        /// <summary>
        /// Network Coupler Scanner Complete Event handler.
        /// This event is only valid for script executions where the scanner was started Async.
        /// This method removes the event handler, and collects the scanned modules from the i/o coupler.
        /// </summary>
        /// <param name="sender">Object that raised this event.</param>
        /// <param name="e">CouplerScannerComplete args.</param>
        private void Scanner_CouplerScannerComplete(object sender, CouplerScannerCompleteArgs e)
        {
            var couplerScanner = sender as INetworkCouplerScanner;
            if (couplerScanner != null)
            {
                couplerScanner.CouplerScannerComplete -= Scanner_CouplerScannerComplete;
            }

            // On a timeout the list stays empty, since it was cleared when the scan started.
            this._moduleScannerTimeout = e.NetworkCoupler.ScanStatus == CouplerScanStatus.Timeout;
            
            if (!this._moduleScannerTimeout)
            {
                int count = 1;
                foreach (var module in e.NetworkCoupler.FittedModules)
                {
                    this._ioModulesFromScan.Add(new Tuple<int, string, IDeviceDescription>(count, module.ModuleDescription.DeviceInfo.Name, module.ModuleDescription));
                    count++;
                }
            }
        }
        
        /// <summary>
        /// Populate collected scanned modules to the current i/o coupler device tree.
        /// </summary>
        private void PopulateCouplerModules()
        {
            // set the module order (importance of having the coupler as the parent, before Add and MoveDevice operations)
            var meta = ProjectHelper.FindObjectAbove<IDeviceObject>((IObject)GetLinkDevice())?.MetaObject;
            if (meta != null)
            {
                Guid parentId = meta.ObjectGuid;
                int handle = meta.ProjectHandle;
                // remove existing modules
                foreach (IDeviceObject currentModule in ProjectHelper.FindAllObjectsBelow<IDeviceObject>(parentId).Where(d => d.DeviceIdentification.Type == 68))
                {
                    this.ObjMrg.RemoveObject(currentModule.MetaObject.ProjectHandle, currentModule.MetaObject.ObjectGuid);
                }

                // add the modules
                foreach (var m in this._ioModulesFromScan)
                {
                    // Modules are added in scan order with index -1.
                    this.AddDevice(handle, parentId, m.Item3);
                }

                // rebuild the current io module list from the new device tree
                this._ioModules.Clear();
                int cnt = 1;
                foreach (IDeviceObject childDevice in ProjectHelper.FindAllObjectsBelow<IDeviceObject>(parentId).Where(d => d.DeviceIdentification.Type == 68))
                {
                    ScriptIoModule module = new ScriptIoModule(this._executor, childDevice, cnt);
                    if (module.Channels > 0)
                    {
                        this._ioModules.Add(module);
                        ++cnt;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the device.
        /// </summary>
        /// <param name="handle">The handle.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="devdesc">The devdesc.</param>
        /// <param name="index">The index.</param>
        private void AddDevice(int handle, Guid parent, IDeviceDescription devdesc, int index = -1)
        {
            var device = (IDeviceObject)this._objFactory.Create(new string[] { devdesc.DeviceIdentification.Type.ToString(), devdesc.DeviceIdentification.Id, devdesc.DeviceIdentification.Version });
            string defaultname = device.DeviceInfo.Name;
            var info = device.DeviceInfo as IDeviceInfo4;

            if (info != null)
            {
                defaultname = info.DefaultInstanceName;
            }

            int cnt = 1;
            Guid devguid = Guid.NewGuid();
            string name = defaultname;
            // On a name clash this tries name_1, name_2 and so on until a free name is found. Any
            // other exception ends the loop.
            while (true)
            {
                try
                {
                    this.ObjMrg.AddObject(handle, parent, devguid, device, name, index);
                    break;
                }
                catch (ObjectNameNotUniqueException)
                {
                    name = defaultname + "_" + cnt;
                    ++cnt;
                }
            }

            // The factory is told about the new object only after AddObject has succeeded.
            this._objFactory.ObjectCreated(handle, devguid);
        }
    }
}
