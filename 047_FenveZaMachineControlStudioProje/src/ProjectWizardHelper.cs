/*
 * Static helpers used by the project wizards. They give repeated module names a numeric suffix,
 * ask the user for a communication address in a modal dialog and write it to a device, add
 * WinForms tab pages, fill a language combo box with the available implementation factories, and
 * read task intervals from ClockTaskItem controls. CreateAddress returns a title together with an
 * address/protocol pair, and AddDeviceCommsAddress takes that pair and stores it on a device.
 * Whenever a project object is fetched with GetObjectToModify, it is passed back to SetObject in a
 * finally block, so the edit is stored even if an exception occurs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using FenveZa.MachineControlStudio.Common;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.CommsServer;
using FenveZa.Connection;
using FenveZa.Common.WPFUserControls.Views;
using FenveZa.Common.WPFUserControls.ViewModels;
using FenveZa.MachineControlStudio.Common.Helpers;
using Guids = FenveZa.MachineControlStudio.Common.Guids.ObjectGuids;
using CommsAddress = FenveZa.CommsServer.CommsAddress;
using ConnectionCommsAddress = FenveZa.Connection.CommsAddress;
using FenveZa.ElreVia.DralaTia.WpfHelpers;
using System.Windows;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.ElreVia.Comms.Address;
using FenveZa.ElreVia.DralaTia.WinForms;
using _3S.ElreVia.ImplementationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using FenveZa.ElreVia.Plugins.Common;

namespace FenveZa.MachineControlStudio.ProjectWizards
{
    internal static class ProjectWizardHelper
    {
        /// <summary>
        /// Counts how often the module name already appears in addedMods. The current entry is
        /// expected to be in the list, so a count of 0 or 1 keeps the name unchanged. Otherwise the
        /// suffix is count minus one: with ["IO","IO","IO"] and "IO", the count is 3 and the result
        /// is "IO_2". addedMods must not be null.
        /// </summary>
        internal static string GetUniqueSliceName(List<string> addedMods, string module)
        {
            int i = addedMods.FindAll((string addedMod) => { return addedMod == module; }).Count;
            if (i <= 1) { return module; }
            return module + "_" + (i - 1).ToString();
        }

        /// <summary>
        /// Writes a communication address to a device of the primary project. For Ethernet it also
        /// writes the IP address to the first ILinkDevice found below that device.
        /// </summary>
        internal static void AddDeviceCommsAddress(Guid deviceId, Tuple<CommsAddress, Protocol> commsAddress)
        {
            IMetaObject metaObject = null;
            try
            {
                metaObject = SystemInstances.ObjectMgr.GetObjectToModify(APEnvironment.PrimaryProjectHandle, deviceId); 
                if (metaObject != null)
                {
                    var deviceObject = metaObject.Object as IDeviceObject;
                    if (deviceObject != null)
                    {
                        // The auto-address helper supplies a fresh address object for the device,
                        // and it is then filled with the address and protocol from the tuple.
                        var ctaddress = AddressHelper.GetNextAddress((IDeviceObject)deviceObject);
                        if (ctaddress != null)
                        {
                            ctaddress.SetCTAddress(commsAddress.Item1, commsAddress.Item2);   
                        }
                        // This assignment happens even when the helper returned null, so the
                        // device can end up with no address.
                        deviceObject.CommunicationSettings.Address = ctaddress;
                    }
                }
            }
            finally
            {
                if (metaObject != null)
                {
                    SystemInstances.ObjectMgr.SetObject(metaObject, metaObject.IsToModify, null);
                }
            }

            // Only Ethernet addresses are copied to the link device. commsAddress.Item2 must
            // therefore be non-null even for RTU.
            if (commsAddress.Item2.Value == Protocol.T_PROTOCOL.T_ETHERNET)
            {
                var element = ProjectHelper.FindObjectBelow<ILinkDevice>(deviceId);
                if (element != null)
                {
                    IMetaObject metaObject2 = element.MetaObject;
                    try
                    {
                        // The element's meta object is replaced by the editable one, so the
                        // finally block stores the edited copy.
                        metaObject2 = SystemInstances.ObjectMgr.GetObjectToModify(metaObject2);
                        var linkDevice = metaObject2.Object as ILinkDevice;
                        if (linkDevice != null)
                        {
                            linkDevice.RtInterfaceAddress = commsAddress.Item1.IpAddress;
                        }
                    }
                    finally
                    {
                        if (metaObject2 != null)
                        {
                            SystemInstances.ObjectMgr.SetObject(metaObject2, metaObject2.IsToModify, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chooses a starting protocol and address, shows the communication settings dialog, and
        /// returns a display title with the chosen address and protocol. It returns null when the
        /// dialog is cancelled or building the result throws.
        /// </summary>
        internal static Tuple<string, Tuple<CommsAddress, Protocol>> CreateAddress(bool isEthernetOnly, IDeviceDescription deviceDescription = null, string presetAddress = null, Protocol presetProtocol = null, bool isElevator = false)
        {
            Protocol protocol;
            if (presetAddress != null)
            {
                int test;
                if (int.TryParse(presetAddress, out test))
                {
                    protocol = presetProtocol != null ? Protocol.RTUProtocol(presetProtocol.ComPort, presetProtocol.BaudRate) : Protocol.DefaultRTUProtocol();
                }                  
                else
                {
                    protocol = Protocol.EthernetProtocol();
                }
            }
            else if (isElevator)
            {
                protocol = Protocol.EthernetProtocol();
            }
            else
            {
                // With no preset and no elevator flag, Ethernet is used if the project is
                // Ethernet-only or the device description marks an Ethernet device. Otherwise the
                // default RTU protocol is used.
                protocol = isEthernetOnly ? Protocol.EthernetProtocol() : DeviceHelper.IsEthernetDevice(deviceDescription) ? Protocol.EthernetProtocol() : Protocol.DefaultRTUProtocol();
            }

            ConnectionCommsAddress currentCommsAddress;
            if (protocol.Value == Protocol.T_PROTOCOL.T_RTU)
            {
                try
                {
                    int intAddr;
                    // TryParse turns a null preset into 0, so a missing or non-positive node falls
                    // back to node 1 on COM port 1. Preset "5" gives node 5 on the protocol's COM
                    // port.
                    int.TryParse(presetAddress, out intAddr);
                    if (intAddr > 0)
                    {
                        currentCommsAddress = ConnectionCommsAddress.CreateRTUAddress(intAddr, -1, protocol.ComPort);
                    }
                    else
                    {
                        currentCommsAddress = ConnectionCommsAddress.CreateRTUAddress(1, -1, 1);
                    }
                }
                catch
                {
                    currentCommsAddress = ConnectionCommsAddress.CreateRTUAddress(1, -1, 1);
                }
            }
            else
            {
                try
                {
                    // A missing preset starts from 192.168.1.1. If creating the address from the
                    // preset throws, the same default is used.
                    currentCommsAddress = ConnectionCommsAddress.CreateIPAddress(presetAddress ?? "192.168.1.1");
                }
                catch
                {
                    currentCommsAddress = ConnectionCommsAddress.CreateIPAddress("192.168.1.1");
                }
            }
            // Changing the protocol is allowed unless the project is Ethernet-only, and elevator
            // projects always allow it.
            var commsAddressEditorViewModel = new CommsAddressEditorViewModel(currentCommsAddress)
            {
                AllowProtocolChange = !isEthernetOnly | isElevator
            };
            // Whichever protocol was chosen first, its address becomes the editor's default for
            // that protocol, so switching protocols in the dialog has a starting value. For an RTU
            // start, the IP default is 192.168.1.1.
            if (protocol.Value == Protocol.T_PROTOCOL.T_RTU)
            {
                commsAddressEditorViewModel.CommsAddressProperties.DefaultRtuAddress = currentCommsAddress;
                commsAddressEditorViewModel.CommsAddressProperties.DefaultIPAddress = ConnectionCommsAddress.CreateIPAddress("192.168.1.1");
            }
            else
            {
                commsAddressEditorViewModel.CommsAddressProperties.DefaultIPAddress = currentCommsAddress;
                if (isEthernetOnly)
                {
                    commsAddressEditorViewModel.CommsAddressProperties.DefaultRtuAddress = ConnectionCommsAddress.CreateRTUAddress(1, -1, 1); //Add the default RTU address if the project is ethernet only so that we can swap between IP and RTU
                }
            }
            Window window = new CommsAddressEditorView(commsAddressEditorViewModel);
            window.Title = "Communication Settings";
            if (protocol.Value == Protocol.T_PROTOCOL.T_RTU)
            {
                // The baud rate is only filled in for an RTU start. An Ethernet start keeps the
                // view model's own value.
                commsAddressEditorViewModel.CommsAddressProperties.BaudRate = BaudRate.ToInt(protocol.BaudRate);
            }
            WindowHelper.MakeDialogWindow(window);
            // The dialog is owned by the main frame window, so it stays in front of it while
            // modal.
            WindowHelper.SetOwnerFromHWnd(window, SystemInstances.FrameForm.Handle);
            bool? result = window.ShowDialog();
            // ShowDialog returns null or false when the dialog is cancelled, and both lead to
            // returning null.
            if (result != null && result.Value)
            {
                try
                {
                    if (commsAddressEditorViewModel.NewCommsAddress.IsIPAddress)
                    {
                        // For IP, the title is the bare IP address, but the stored address is
                        // built from the IP address together with its port.
                        return new Tuple<string, Tuple<CommsAddress, Protocol>>(commsAddressEditorViewModel.NewCommsAddress.IPAddress, new Tuple<CommsAddress, Protocol>(CommsAddress.CreateIPAddress(commsAddressEditorViewModel.NewCommsAddress.IPAddressAndPort), Protocol.EthernetProtocol()));
                    }
                    else
                    {
                        // For RTU, the protocol is rebuilt from the dialog's baud rate and COM
                        // port, and the title reads, for example, "Node 3 (COM 2 - 19200 Bd)". The
                        // address uses the primary address with -1 as its option.
                        Protocol protocol2 = new Protocol
                        {
                            Value = Protocol.T_PROTOCOL.T_RTU,
                            BaudRate = BaudRate.Convert((int)commsAddressEditorViewModel.CommsAddressProperties.BaudRate),
                            ComPort = commsAddressEditorViewModel.NewCommsAddress.ComPort
                        };
                        string title = string.Format("Node {0} (COM {1} - {2} Bd)",
                                                     commsAddressEditorViewModel.NewCommsAddress.Address,
                                                     commsAddressEditorViewModel.NewCommsAddress.ComPort,
                                                     commsAddressEditorViewModel.CommsAddressProperties.BaudRate
                                                     );
                        return new Tuple<string, Tuple<CommsAddress, Protocol>>(title, new Tuple<CommsAddress, Protocol>(CommsAddress.CreateRTUAddressWithOption((int)commsAddressEditorViewModel.NewCommsAddress.PrimaryAddressAsInteger, -1), protocol2));
                    }
                }
                catch (Exception) //ignore
                {
                    /* Controlled error */
                }
            }
            return null;
        }

        /// <summary>
        /// Creates the page with the overload below and places pageCtrl on it. It returns null if
        /// the page could not be created.
        /// </summary>
        internal static TabPage AddTabPage(TabControl tabCtrl, string title, int index, UserControl pageCtrl)
        {
            var TabPage = AddTabPage(tabCtrl, title, index);
            if (TabPage != null)
            {
                TabPage.Controls.Add(pageCtrl);
                return TabPage;
            }
            else
            {
                return null;
            }
        }

        internal static TabPage AddTabPage(TabControl tabCtrl, string title, int index)
        {
            // The new page copies the size and back colour of the first page, so the tab control
            // must already have at least one page. Any exception during creation or insertion is
            // swallowed and null is returned.
            if (tabCtrl.HasChildren)
            {
                try
                {
                    TabPage TabPage = new TabPage(title)
                    {
                        Size = tabCtrl.TabPages[0].Size,
                        BackColor = tabCtrl.TabPages[0].BackColor,
                    };
                    tabCtrl.TabPages.Insert(index, TabPage);
                    // Returns the page read back at the insertion index.
                    return tabCtrl.TabPages[index];
                }
                catch { /* Controlled error */ }
            }
            return null;
        }

        /// <summary>
        /// Creates an instance of each registered implementation-factory type and adds it to the
        /// combo box. Factories that implement IImplementationObjectFactory2 are added only if
        /// IsAvailable is true, and factories whose creation throws are skipped.
        /// </summary>
        internal static void ShowAvailablePouImplementationLanguageOptions(ComboBox languageComboBox)
        {
            ImplObjectFactoryEntry implObjectFactoryEntry = null;
            foreach (Guid type in ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IImplementationObjectFactory).FullName, null))
            {
                try
                {
                    IImplementationObjectFactory component = ComponentManager.Singleton.CreateInstance<IImplementationObjectFactory>(type);
                    if (!(component is IImplementationObjectFactory2) || (component as IImplementationObjectFactory2).IsAvailable)
                    {
                        ImplObjectFactoryEntry item = new ImplObjectFactoryEntry(type, component);
                        languageComboBox.Items.Add(item);
                        // The item to preselect is the factory saved in the options, or the ST
                        // factory when no option is set. Because the loop keeps running, a later
                        // match replaces an earlier one.
                        if (((OptionsHelper.ImplementationObjectFactory == Guid.Empty) && (type == Guids.Elrevia.StImplementationObjectFactory)) || (type == OptionsHelper.ImplementationObjectFactory))
                        {
                            implObjectFactoryEntry = item;
                        }
                    }
                }
                catch { /* ignore */ }
            }
            // An empty combo box is left with no selection. If nothing matched, the first entry is
            // selected.
            if (languageComboBox.Items.Count <= 0) return;
            if (implObjectFactoryEntry != null)
            {
                languageComboBox.SelectedItem = implObjectFactoryEntry;
            }
            else
            {
                languageComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Looked up again on every access rather than cached.
        /// </summary>
        private static IAutoAddressHelper AddressHelper { get { return CoreHelper.GetSystemInstance<IAutoAddressHelper>(); } }

        /// <summary>
        /// Returns the interval of the first ClockTaskItem control whose TaskDefinition is the same
        /// object as checkedItem. It returns null when no control matches.
        /// </summary>
        internal static IecTimeInterval GetTaskTimeIfAvailable(ICTTaskDefinition checkedItem, Control.ControlCollection controls)
        {
            foreach (var control in controls)
                if ((control is ClockTaskItem) && ((control as ClockTaskItem).TaskDefinition == checkedItem))
                    return (control as ClockTaskItem).Interval;

            return null;
        }
    }
}
