using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
	#region AddSMConnectorCommand
	/// <summary>
	/// base class of SoftMotion CiA402, SoftMotion sercosIII and SoftMotion SoE AppendAxis-commands
	/// </summary>
	[TypeGuid("{645705C7-5921-4059-BB72-F5DCC6A0BC64}")]
	public abstract class AddSMConnectorCommand
	{
		/// <summary>
		/// the command's category GUID
		/// </summary>
		public static readonly System.Guid GUID_DEVICECMDCATEGORY = new System.Guid("61ACA6D6-F298-47be-972E-99601E7E9410");
		/// <summary>
		/// id of the device the generic driver information was last shown for
		/// </summary>
		private static string s_sLastAttachedConnector = "";
		/// <summary>
		/// the command's name
		/// </summary>
		public abstract string Name { get; }
		/// <summary>
		/// create connector object
		/// </summary>
		public abstract string CreateConnector(int iType, int iConnectorNo);
		/// <summary>
		/// module type constants acceptable by command
		/// </summary>
		protected abstract IEnumerable<int> ModuleTypes { get; }

		#region IStandardCommand Members
		/// <summary>
		/// see <see cref="ICommand.Category"/>
		/// </summary>
		public Guid Category
		{
			get { return GUID_DEVICECMDCATEGORY; }
		}
		/// <summary>
		/// see <see cref="ICommand.AddedToUI"/>
		/// </summary>
		public void AddedToUI()
		{
		}

		/// <summary>
		/// see <see cref="ICommand.RemovedFromUI"/>
		/// </summary>
		public void RemovedFromUI()
		{
		}

		/// <summary>
		/// see <see cref="ICommand.ToolTipText"/>
		/// </summary>
		public string ToolTipText
		{
			get { return Name; }
		}

		/// <summary>
		/// see <see cref="ICommand.SmallIcon"/>
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get { return null; }
		}

		/// <summary>
		/// see <see cref="ICommand.LargeIcon"/>
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get { return null; }
		}

		/// <summary>
		/// see <see cref="ICommand.Enabled"/>
		/// </summary>
		public bool Enabled
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// see <see cref="ICommand.BatchCommand"/>
		/// </summary>
		public string[] BatchCommand
		{
			get { return null; }
		}

		/// <summary>
		/// see <see cref="ICommand.ExecuteBatch"/>
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			// Does nothing unless the selected device exposes the "AddConnector" extension
			// function; a null device also fails the cast, so both checks guard the same case.
			IDeviceObject dev = CH.GetSelectedDevice();											// the selected device
			IGenericInterfaceExtensionProvider prov = dev as IGenericInterfaceExtensionProvider;	// extension methods?
			if (dev != null && prov != null && prov.IsFunctionAvailable("AddConnector"))
			{
				// The generic driver note is shown once per device id, not on every use. Adding a
				// second axis to the same device stays silent, while switching to another device
				// shows it again.
				if (s_sLastAttachedConnector != dev.DeviceIdentification.Id)
				{
					// The id is stored before the message box opens, so the note counts as shown
					// even if adding the connector later fails.
					s_sLastAttachedConnector = dev.DeviceIdentification.Id;
					APEnvironment.MessageService.Information(Strings.Info_GenericDriver, "Strings.Info_GenericDriver");
				}

				// Only parent connectors of this command's module types are counted. The count
				// serves as the new connector's index, so the first axis gets index 0 and the
				// second gets 1.
				int iConNo = Fun.Count(Fun.Filter<IConnector>(IsGenericConnector, Fun.Cast<IConnector>(dev.Connectors)));	// number of connectors with same types
				// Returns null when the device type does not fit this command's fieldbus. Nothing
				// is added then, and no error is shown.
				string conStartId = CreateConnector(dev.DeviceIdentification.Type, iConNo);  // connector description XML
				// The start id handed to AddConnector is the same CONNECTORSTARTID + iConNo that
				// CreateConnector used inside the description, so both refer to the same
				// connector.
				if (conStartId != null && !CH.AddConnector(dev, conStartId, CH.CONNECTORSTARTID + iConNo))	// add connector to device
					APEnvironment.MessageService.Error(Strings.Error_AddingConnectorFailed, "Strings.Error_AddingConnectorFailed");	// error: connector not added
			}
		}

		// connector matching this class?
		bool IsGenericConnector(IConnector con)
		{
			// Only connectors this device implements itself count, and only those whose module
			// type is in ModuleTypes.
			return con.ConnectorRole == ConnectorRole.Parent		// implementation of connector is CurrentDevice
				&& Fun.Exists(ModuleTypes, t => t == con.ModuleType);			// generic connector type
		}

		/// <summary>
		/// see <see cref="ICommand.CreateBatchArguments"/>
		/// </summary>
		public string[] CreateBatchArguments()
		{
			// There are no batch arguments; ExecuteBatch ignores its argument array and works on
			// the selected device.
			return new string[0];
		}
		#endregion
	}
	#endregion

	#region AddCiA402Connector
	/// <summary>
	/// Command to add a generic CiA402 axis
	/// </summary>
	[TypeGuid("{A9B7850C-B309-4931-838A-BB8C928A2528}")]

    [AssociatedOnlineHelpTopic("core_SoftMotion.chm::/add_SoftMotion_DSP402_axis.htm")]
    [AssociatedOnlineHelpTopic("elrevia_softmotion.chm::/_sm_cmd_add_softmotion_cia402_axis.htm")]
    public class AddCiA402Connector : AddSMConnectorCommand, IStandardCommand
	{
		public override string Name { get { return Strings.Cmd_AddSM402Connector_Name; } }
		public string Description { get { return Strings.Cmd_AddSM402Connector_Desc; } }
		public bool IsVisible(bool bContextMenu)
		{
			return CH.CanAppendGenericCiA402Axis(bContextMenu, true);
		}
		/// <summary>
		/// Both the full and the light CiA402 generic types are counted, so full and light CiA402
		/// axes on one device share a single numbering.
		/// </summary>
		protected override IEnumerable<int> ModuleTypes { get { return Fun.Tuple(SMConstants.SM_DRIVE_CiA402_GENERIC, SMConstants.SML_DRIVE_CiA402_GENERIC); } }

		/// <summary>
		/// iType is the device identification type, and only an EtherCAT slave or a CAN remote
		/// device yields a description. The second argument and the profile name differ per bus: 1
		/// for EtherCAT, 0 for CAN.
		/// </summary>
		public override string CreateConnector(int iType, int iConnectorNo)
		{
			if (iType == SMConstants.ETC_SLAVE_TYPE)  // ethernet connector
				return CH.CreateConnector(CH.CONNECTORSTARTID + iConnectorNo, 1, "Common.SoftMotion.EtherCAT.DSP402", SMConstants.SM_DRIVE_CiA402_GENERIC, SMConstants.SM_DRIVE_ETHERCAT
					, new System.Version(4, 6, 1, 0), "0000 0001");
			if (iType == SMConstants.CAN_REMOTE_DEVICE)  // CAN connector
				return CH.CreateConnector(CH.CONNECTORSTARTID + iConnectorNo, 0, "Common.SoftMotion.CAN.DSP402", SMConstants.SM_DRIVE_CiA402_GENERIC, SMConstants.SM_DRIVE_CAN
					, new System.Version(4, 6, 1, 0), "0000 0001");
			return null;
		}
	}
	#endregion

	#region AddSMsIIIConnector
	/// <summary>
	/// Command to add a generic sercos III axis
	/// </summary>

	[TypeGuid("{9A7BDC11-AF13-4478-ADB8-967943652ED6}")]
    [AssociatedOnlineHelpTopic("elrevia_softmotion.chm::/_sm_cmd_add_softmotion_sercos_axis.htm")]
    [AssociatedOnlineHelpTopic("core.SoftMotion.chm::/add_SoftMotion_sercosIII_axis.htm")]
    public class AddSMsIIIConnector : AddSMConnectorCommand, IStandardCommand
	{
		public override string Name { get { return Strings.Cmd_AddSMsIIIConnector_Name; } }
		public string Description { get { return Strings.Cmd_AddSMsIIIConnector_Desc; } }
		public bool IsVisible(bool bContextMenu)
		{
			return CH.CanAppendsercosIIIAxis(bContextMenu);
		}
		/// <summary>
		/// Only sercos III drives are counted here, so numbering is independent of CiA402 or SoE
		/// axes on the same device.
		/// </summary>
		protected override IEnumerable<int> ModuleTypes { get { return Fun.Tuple(SMConstants.SM_DRIVE_SERCOSIII); } }

		public override string CreateConnector(int iType, int iConnectorNo)
		{
			// Only a sercos III device gets a connector; any other type returns null, and the
			// command then adds nothing.
			if (iType == SMConstants.sIII_DEVICE_TYPE)				// ethernet connector
				return CH.CreateConnector(CH.CONNECTORSTARTID + iConnectorNo, 0, "Common.SoftMotion.sercosIII.Standard", SMConstants.SM_DRIVE_SERCOSIII, SMConstants.SM_DRIVE_SERCOSIII
					, new System.Version(4, 3, 0, 0), "0000 0001");
			return null;
		}
	}
	#endregion

	#region AddSoEConnector
	/// <summary>
	/// Command to add a generic SERCOS over EtherCAT axis
	/// </summary>
	[TypeGuid("{2DEA501C-F290-4930-9A54-11B266889C07}")]
    [AssociatedOnlineHelpTopic("elrevia_softmotion.chm::/_sm_cmd_add_softmotion_soe_axis.htm")]
    [AssociatedOnlineHelpTopic("core.SoftMotion.chm::/add_SoftMotion_SoE_axis.htm")]
    public class AddSoEConnector : AddSMConnectorCommand, IStandardCommand
	{
		public override string Name { get { return Strings.Cmd_AddSoEConnector_Name; } }
		public string Description { get { return Strings.Cmd_AddSoEConnector_Desc; } }
		public bool IsVisible(bool bContextMenu)
		{
			return CH.CanAppendSoEAxis(bContextMenu);
		}

        /// <summary>
        /// Only generic SoE drives are counted here, so the index does not follow CiA402 axes on
        /// the same EtherCAT slave.
        /// </summary>
        protected override IEnumerable<int> ModuleTypes { get { return Fun.Tuple(SMConstants.SM_DRIVE_SOE_GENERIC); } }

		public override string CreateConnector(int iType, int iConnectorNo)
		{
			if (iType == SMConstants.ETC_SLAVE_TYPE)  // ethernet connector
				return CH.CreateConnector(CH.CONNECTORSTARTID + iConnectorNo, 1, "Common.SoftMotion.EtherCAT.SoE_Standard", SMConstants.SM_DRIVE_SOE_GENERIC, SMConstants.SM_DRIVE_ETHERCAT
					, new System.Version(4, 8, 0, 0), "0000 0100");
			return null;
		}
	}
	#endregion

	#region Implementations

	/// <summary>
	/// Command to add a generic SoftMotionLight CiA402 axis
	/// </summary>
	[TypeGuid("{6BACCA9E-B0E1-4D69-934E-6AB2767471FA}")]
    [AssociatedOnlineHelpTopic("elrevia_softmotion.chm::/_cds_cmd_add_softmotionlight_cia402_axis.htm")]
    [AssociatedOnlineHelpTopic("core_SoftMotion.chm::/add_softmotionlight_dsp402_axis.htm")]
    public class AddSMLConnectorCommand : IStandardCommand
	{
		/// <summary>
		/// the command's category GUID
		/// </summary>
		public static readonly System.Guid GUID_DEVICECMDCATEGORY = new System.Guid("61ACA6D6-F298-47be-972E-99601E7E9410");

		#region IStandardCommand Members
		/// <summary>
		/// see <see cref="ICommand.AddedToUI"/>
		/// </summary>
		public void AddedToUI()
		{
		}

		/// <summary>
		/// see <see cref="ICommand.RemovedFromUI"/>
		/// </summary>
		public void RemovedFromUI()
		{
		}

		/// <summary>
		/// see <see cref="ICommand.Category"/>
		/// </summary>
		public Guid Category
		{
			get { return GUID_DEVICECMDCATEGORY; }
		}

		/// <summary>
		/// see <see cref="ICommand.Name"/>
		/// </summary>
		public string Name
		{
			get { return Strings.Cmd_AddSML402Connector_Name; }
		}

		/// <summary>
		/// see <see cref="IStandardCommand.Description"/>
		/// </summary>
		public string Description { get { return Strings.Cmd_AddSML402Connector_Desc; } }
		/// <summary>
		/// see <see cref="ICommand.ToolTipText"/>
		/// </summary>
		public string ToolTipText
		{
			get { return Name; }
		}

		/// <summary>
		/// see <see cref="ICommand.SmallIcon"/>
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get { return null; }
		}

		/// <summary>
		/// see <see cref="ICommand.LargeIcon"/>
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get { return null; }
		}

		/// <summary>
		/// see <see cref="ICommand.Enabled"/>
		/// </summary>
		public bool Enabled
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// see <see cref="ICommand.IsVisible"/>
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			// The false argument separates this light variant from the full CiA402 command, which
			// passes true to the same check.
			return CH.CanAppendGenericCiA402Axis(bContextMenu, false);
		}

		/// <summary>
		/// see <see cref="ICommand.BatchCommand"/>
		/// </summary>
		public string[] BatchCommand
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// see <see cref="ICommand.ExecuteBatch"/>
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			IDeviceObject dev = CH.GetSelectedDevice();										// the selected device
			IGenericInterfaceExtensionProvider prov = dev as IGenericInterfaceExtensionProvider; // extension methods?
			if (dev != null && prov != null && prov.IsFunctionAvailable("AddConnector"))
			{
				// Unlike the base class, iConNo here already includes CONNECTORSTARTID, and it is
				// passed as-is to both CreateConnector and AddConnector.
				int iConNo = CH.CONNECTORSTARTID + Fun.Count(Fun.Filter<IConnector>(IsGenericConnector, Fun.Cast<IConnector>(dev.Connectors)));	// number of connectors with same types
				string sConStartId;
				// Any device type other than EtherCAT slave or CAN remote device returns without
				// adding anything and without a message. This command also does not show the
				// generic driver note.
				if (dev.DeviceIdentification.Type == SMConstants.ETC_SLAVE_TYPE)			// ethernet connector
					sConStartId = CH.CreateConnector(iConNo, 1, "Common.SoftMotionLight.EtherCAT.DSP402", SMConstants.SML_DRIVE_CiA402_GENERIC, SMConstants.SML_DRIVE_ETHERCAT, new Version(4, 7, 0, 0), "0000 0001");
				else if (dev.DeviceIdentification.Type == SMConstants.CAN_REMOTE_DEVICE)	// CAN connector 
					sConStartId = CH.CreateConnector(iConNo, 0, "Common.SoftMotionLight.CAN.DSP402", SMConstants.SML_DRIVE_CiA402_GENERIC, SMConstants.SML_DRIVE_CAN, new Version(3, 5, 7, 0), "0000 0001");
				else
					return;
				if (!CH.AddConnector(dev, sConStartId, iConNo))									// add connector to device
					APEnvironment.MessageService.Error(Strings.Error_AddingConnectorFailed, "Strings.Error_AddingConnectorFailed");	// error: connector not added
			}
	}

	// connector matching this class?
	static bool IsGenericConnector(IConnector con)
	{
		// Matches the same two CiA402 module types as AddCiA402Connector, so full and light CiA402
		// axes on one device share a single index sequence.
		return con.ConnectorRole == ConnectorRole.Parent		// implementation of connector is CurrentDevice
			&& Fun.Exists(ModuleTypes, t => t == con.ModuleType);			// generic connector type
	}

		static IEnumerable<int> ModuleTypes { get { return Fun.Tuple(SMConstants.SM_DRIVE_CiA402_GENERIC, SMConstants.SML_DRIVE_CiA402_GENERIC); } }

		/// <summary>
		/// see <see cref="ICommand.CreateBatchArguments"/>
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}
		#endregion
	}
	#endregion
}
