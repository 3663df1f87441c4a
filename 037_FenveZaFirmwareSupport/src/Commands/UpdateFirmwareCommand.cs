/*
 * Adds an Update Firmware command that opens the firmware window for the device selected in the
 * primary project. The command is shown only in the context menu. It is enabled only when the
 * selected device's custom data holds a firmware element whose basic info allows upgrading. Every
 * property getter recomputes from the current selection, so the selected device, the firmware node
 * and the firmware info are looked up afresh on each call rather than cached.
 */
using System;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using System.Windows;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.FirmwareSupport.Info;
using FenveZa.FirmwareSupport.Utils;
using FenveZa.FirmwareSupport.Windows;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common.Guids;
using System.Xml;

using _3S.ElreVia.Core.Objects;

namespace FenveZa.FirmwareSupport.Commands
{
    [TypeGuid("{7085D18D-0F21-4517-94D9-FA65F337D8E1}")]
    internal class UpdateFirmwareCommand : IStandardCommand
    {
        static private ICTDeviceInterpreter Interpreter
        {
            get { return CoreHelper.GetSystemInstance<ICTDeviceInterpreter>(); }
        }

        #region ICommand

        #region Interface Members

        public void AddedToUI() { }

        public void RemovedFromUI() { }
        /// <summary>
        /// Needs all three conditions: a context-menu request, exactly one selected device object,
        /// and firmware info with SupportUpgrading set.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return bContextMenu && SelectedDeviceObject != null && FirmwareUpdateable;
        }

        /// <summary>
        /// The arguments are ignored. The window is modal and receives the detailed firmware info,
        /// not the basic one.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            FirmwareMainFrame window = new FirmwareMainFrame(SelectedDeviceObject, FullFirmwareInfo);
            window.ShowDialog();

        }

        public Guid Category
        {
            get { return CommandCategoryGuids.Mcs.FenveZaCommandCategory; }
        }

        public string Name
        {
            get { return "Update Firmware"; }
        }

        public string Description
        {
            get { return Name; }
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public bool Enabled
        {
            get
            {
                return FirmwareUpdateable;
            }
        }

        /// <summary>
        /// Returns a single empty string as the batch command, and CreateBatchArguments hands back
        /// that same array.
        /// </summary>
        public string[] BatchCommand
        {
            get
            {
                return new[] { "" };
            }
        }

        public string[] CreateBatchArguments()
        {
            return BatchCommand;
        }

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Returns null unless the primary project exists, exactly one node is selected, its guid
        /// is not empty, the object exists and its stub type is an IDeviceObject; only then is the
        /// object loaded for reading.
        /// </summary>
        private IDeviceObject SelectedDeviceObject
        {
            get
            {
                IProject project = SystemInstances.Engine.Projects.PrimaryProject;

                ISVNode[] selectedNodes = project != null ? project.SelectedSVNodes : null;
                if (selectedNodes == null)
                    return null;

                if (selectedNodes.Length != 1)
                    return null;

                Guid deviceGuid = selectedNodes[0].ObjectGuid;
                if (deviceGuid == Guid.Empty)
                {
                    return null;
                }

                if (SystemInstances.ObjectMgr.ExistsObject(project.Handle, deviceGuid))
                {
                    IMetaObjectStub metaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, deviceGuid);
                    // The stub's type is checked first, so objects that are not devices are never
                    // loaded.
                    if (typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
                    {
                        IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, deviceGuid);
                        if (metaObject.Object is IDeviceObject)
                            return metaObject.Object as IDeviceObject;
                    }
                }

                return null;
            }
        }

        private bool FirmwareUpdateable
        {
            get
            {
                return BasicFirmwareInfo != null && BasicFirmwareInfo.SupportUpgrading;
            }
        }

        /// <summary>
        /// Reads the device's custom data element through the interpreter and returns the first
        /// descendant firmware element. It returns null when there is no selection, no data element
        /// or no such element.
        /// </summary>
        private XmlNode FirmwareSettings
        {
            get
            {

                if (SelectedDeviceObject != null)
                {
                    //Get the device info for current device from xml file
                    XmlDocument myXmlDoc = null;
                    XmlElement myDataElement = Interpreter.GetCustomDeviceDataElement(SelectedDeviceObject, out myXmlDoc);

                    if (myDataElement != null)
                    {
                        //Find firmware element
                        return myDataElement.SelectSingleNode("descendant::" + XmlHelper.FIRMWARE_ELEMENT);
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// The basic and the full info both come from the same firmware node through XmlHelper. The
        /// basic form drives visibility and enablement, and the detailed form is handed to the
        /// window.
        /// </summary>
        private FirmwareInfo BasicFirmwareInfo
        {
            get
            {
                if (FirmwareSettings == null)
                    return null;

                return XmlHelper.GetBasicFirmwareNode(FirmwareSettings, SelectedDeviceObject);
            }
        }

        private FirmwareInfo FullFirmwareInfo
        {
            get
            {
                if (FirmwareSettings == null)
                    return null;

                return XmlHelper.GetDetailedFirmwareNode(FirmwareSettings, SelectedDeviceObject);
            }
        }

        #endregion
    }
}
