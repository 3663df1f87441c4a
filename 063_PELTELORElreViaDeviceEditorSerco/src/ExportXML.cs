using System;
using Microsoft.Win32;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using System.Resources;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.Controls;
using _3S.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	#region ExportXML command
    [TypeGuid("{29C6DA36-26AD-4802-A4DA-A5EF6BC059A2}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_generate_sercos3_xml.htm")]
    [AssociatedOnlineHelpTopic("core.deviceobject.devices.chm::/generate_sercosiii_sci_xml.htm")]
    public class ExportXML : IStandardCommand, IGenericInterfaceExtensionProvider
    {
        #region private static readonly members

        public static readonly Guid GUID_DEVICECMDCATEGORY = new Guid("61ACA6D6-F298-47be-972E-99601E7E9410");
        /// <summary>
        /// Batch command words under which ExecuteBatch is invoked.
        /// </summary>
        static readonly string[] BATCH_COMMAND = new string[] { "export", "xml" };

        #endregion

        #region Construction

        public ExportXML()
        {
            // May return null. The event members check for null before each use.
            _baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
        } 

	    #endregion

        #region public methods

        /// <summary>Create batch arguments</summary>
        public string[] CreateBatchArguments()
        {
            //get the master device
            IDeviceObject masterDevice = ConfigExportSCIXML.GetMasterDevice();
            string stMasterDeviceName = string.Empty;
            if (masterDevice != null)
            {
                stMasterDeviceName = masterDevice.MetaObject.Name;
            }

            SaveFileDialog dlg = new SaveFileDialog();
            dlg.DefaultExt = ".xml";
            dlg.Filter = "xml files (*.xml)|*.xml";
            // When there is no master device, the suggested file name is empty.
            dlg.FileName = stMasterDeviceName;
            
            string[] commandArgs = null;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Argument layout for ExecuteBatch: [0] target file, [1] verbose flag, [2] project
                // handle, [3] master object guid. ExecuteBatch reads these by position, so the
                // order must stay the same in both places.
                commandArgs = new string[4];
                commandArgs[0] = dlg.FileName;
                // Interactive exports always run with the verbose flag off.
                commandArgs[1] = "false";
                // Reached only when the dialog returned OK. If GetMasterDevice returned null,
                // masterDevice is still null here and this dereference throws, because Enabled is
                // not checked again at this point.
                commandArgs[2] = masterDevice.MetaObject.ProjectHandle.ToString();
                commandArgs[3] = masterDevice.MetaObject.ObjectGuid.ToString();
            }
            else
            {
                // An empty array means the dialog was cancelled. ExecuteBatch treats a zero length
                // as nothing to do.
                commandArgs = new string[0];
            }

            return commandArgs;
        }

        /// <summary>
        /// ExecuteBatch
        /// </summary>
        /// <param name="arguments"></param>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments.Length != 0)
            {
                ConfigExportSCIXML cfg = new ConfigExportSCIXML();
                
                bool verboseOption = false;
                if (arguments.Length > 1)
                {
                    // If the text does not parse, TryParse sets verboseOption to false. Only
                    // "true" or "false" in any letter case gives a real value.
                    bool.TryParse(arguments[1], out verboseOption);
                }
                
                Guid masterDeviceIdent = Guid.Empty;
                int projHdl = 0;
                // Handle and guid are used only when both are present. With three or fewer
                // arguments, Export receives 0 and Guid.Empty.
                if (arguments.Length > 3)
                {
                    try
                    {
                        // A handle that does not parse leaves projHdl at 0. Only the Guid
                        // constructor can throw here. Its exception is swallowed, and
                        // masterDeviceIdent stays Guid.Empty.
                        int.TryParse(arguments[2], out projHdl);
                        masterDeviceIdent = new Guid(arguments[3]);
                    }
                    catch
                    {}
                }
                
                // arguments[0] is the file path and is passed without any check.
                cfg.Export(arguments[0], verboseOption, projHdl, masterDeviceIdent);
            }
        }

        #endregion
        #region IClientCommand member
        /// <summary>
        /// Category of the command
        /// </summary>
        public Guid Category
        {
            get
            {
                return GUID_DEVICECMDCATEGORY;
            }
        }

        /// <summary>
        /// Name of the command
        /// </summary>
        public string Name
        {
            get
            {
                return strings.ExportXMLCommandName;
            }
        }

        /// <summary>
        /// Description of the command
        /// </summary>
        public string Description
        {
            get
            {
                return strings.ExportXMLCommandDescription;
            }
        }

        /// <summary>
        /// Tool tip text
        /// </summary>
        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// Small icon
        /// </summary>
        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Large icon
        /// </summary>
        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        /// <summary>
        /// Command is enabled
        /// </summary>
        public bool Enabled
        {
            get
            {
                
                // GetMasterDevice runs on every query, so enablement always follows the current
                // selection.
                return ConfigExportSCIXML.GetMasterDevice() != null;
            }
        }

        /// <summary>
        /// Command is visible
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            // The command is shown only in the context menu, and only while a master device
            // exists.
            return bContextMenu && Enabled;
        }

        /// <summary>
        /// Batch command
        /// </summary>
        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }
        #endregion

        #region IStandardCommand member

        /// <summary>
        /// Added to UI
        /// </summary>
        public void AddedToUI()
        { }

        /// <summary>
        /// Removed from UI
        /// </summary>
        public void RemovedFromUI()
        { }
        #endregion

        #region IGenericInterfaceExtensionProvider Members

        #region private members
        private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;
        #endregion

        /// <summary>
        /// Request to establish a subscription to the event identified by eventName.
        /// </summary>
        /// <param name="stEvent">The name of the target event.</param>
        /// <param name="callback">A reference to the target event handler method.</param>
        public void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
            // Event calls go to the environment's base provider. If the environment could not
            // create one, they throw NotImplementedException.
            if (_baseGenericInterfaceExtensionProvider != null)
                _baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
            else
                throw new NotImplementedException();
        }
        /// <summary>
        /// Request to terminate a previously established subscription to the event identified by eventName.
        /// </summary>
        /// <param name="stEvent">The name of the target event.</param>
        /// <param name="callback">A reference to the target event handler method.</param>
        public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
                _baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
            else
                throw new NotImplementedException();
        }
 
 
        /// <summary>
        /// Raise an event with parameters.
        /// </summary>
        /// <param name="stEvent">The name of the target event.</param>
        /// <param name="eventData">Data presented in XmlDocument to be sent to the event handler.</param>
        public void RaiseEvent(string stEvent, XmlDocument eventData)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
                _baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
            else
                throw new NotImplementedException();
        }
 
        /// <summary>
        /// Predicate to determine if a specific function is supported.
        /// </summary>
        /// <param name="stFunction">The name of the target function.</param>
        /// <returns></returns>
        public bool IsFunctionAvailable(string stFunction)
        {
            if (stFunction == null)
                throw new ArgumentNullException("stFunction");
            // Matching is exact and case-sensitive. This must list the same names that
            // CallFunction handles.
            if (stFunction == "GetParameterData")
                return true;
            return false;
        }
 

        /// <summary>
        /// Invoke a function call. Some functions are required to be supported, others are conditional optional, 
        /// but the requirement may be context dependent.
        /// </summary>
        /// <param name="stFunction">The name of the function to call.</param>
        /// <param name="functionData">Data presented in XmlDocument for the target function to consume.</param>
        /// <returns>Result data presented in XmlDocument returned from the target function.</returns>
        public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
        {
            if (stFunction == null)
                throw new ArgumentNullException("stFunction");
            if (functionData == null)
                throw new ArgumentNullException("functionData");

            XmlDocument xmlDoc = new XmlDocument();
            // Any function name other than GetParameterData returns an empty document instead of
            // throwing. This must stay in step with IsFunctionAvailable.
            if (stFunction == "GetParameterData")
            {
                Guid objectGuid = Guid.Empty;
                // If several objectGuid elements are present, the last one wins. A malformed guid
                // text throws FormatException out of CallFunction, because nothing catches it.
                foreach (XmlNode xmlNode in functionData.GetElementsByTagName("objectGuid"))
                {
                    objectGuid = new Guid(xmlNode.InnerText);
                }
                uint paramID = 0;
                foreach (XmlNode xmlNode in functionData.GetElementsByTagName("parameterId"))
                {
                    // If several parameterId elements are present, the last one wins. Missing or
                    // unparsable text gives 0, because TryParse writes 0 on failure.
                    UInt32.TryParse(xmlNode.InnerText, out paramID);
                }
                // uint.MaxValue is the value when no subIndex element is given. An unparsable
                // subIndex gives 0 rather than MaxValue, because TryParse overwrites the default.
                uint subIndex = uint.MaxValue;
                foreach (XmlNode xmlNode in functionData.GetElementsByTagName("subIndex"))
                {
                    UInt32.TryParse(xmlNode.InnerText, out subIndex);
                }
                ConfigExportSCIXML cfg = new ConfigExportSCIXML();
                Sercos3ExportParameterData parameterData = cfg.GetParameterData(objectGuid, paramID, subIndex);
                // When no data is found, the result is an empty XmlDocument with no root element.
                // Callers must handle a missing connectionMapping node.
                if (parameterData != null)
                {
                    // Result shape:
                    // <connectionMapping><connectionNumber/><bitSize/><bitOffset/></connectionMapping>.
                    // XmlConvert writes the numbers in invariant culture. For example, a bitSize
                    // of 16 and a bitOffset of 8 become "16" and "8".
                    XmlNode xmlNodeConnMap = xmlDoc.AppendChild(xmlDoc.CreateElement("connectionMapping"));
                    XmlElement xmlElemConNumber = xmlDoc.CreateElement("connectionNumber");
                    xmlElemConNumber.InnerText = XmlConvert.ToString(parameterData.uiConnectionNumber);
                    xmlNodeConnMap.AppendChild(xmlElemConNumber);
                    XmlElement xmlElemBitSize = xmlDoc.CreateElement("bitSize");
                    xmlElemBitSize.InnerText = XmlConvert.ToString(parameterData.uiBitSize);
                    xmlNodeConnMap.AppendChild(xmlElemBitSize);
                    XmlElement xmlElemBitOffset = xmlDoc.CreateElement("bitOffset");
                    xmlElemBitOffset.InnerText = XmlConvert.ToString(parameterData.uiBitOffset);
                    xmlNodeConnMap.AppendChild(xmlElemBitOffset);
                }
            }
            return xmlDoc;
        }
 
        #endregion
    }
	#endregion

}
