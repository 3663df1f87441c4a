/*
 * Turns one GSD file into a device description through the builder API. Import reads the text and
 * parses it into a GsdFile, collecting messages along the way; GetDeviceDescription later builds
 * the description from that result and from the kept text. The builder first gets the structure
 * types of the parameter telegrams, then the file reference and device info, then the slave device
 * with its master and module connectors, and last one module device for each module. Channels
 * decodes configuration bytes into input and output types, and GsdFile also calls it to check the
 * bytes while parsing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	/// <summary>
	/// Converts a GSD file into one device description: the DP slave with its connector to the
	/// master (parameter telegram, station address, slave parameter set) and its connector for
	/// modules, and one module device for each Module of the file (configuration bytes, user
	/// parameters, module index and I/O channels). The GSD file goes with the description.
	/// </summary>
	internal class GsdDeviceDescriptionConverter : IDeviceDescriptionConverter, IDeviceDescriptionConverterMessages
	{
		/// <summary>The interfaces of the connectors: master to slave, and slave to module.</summary>
		internal const string InterfaceDP = "Profibus.DP";
		internal const string InterfaceModule = "Profibus.DP.Module";
		/// <summary>The key under which the description names its GSD file.</summary>
		internal const string FileKeyGsd = "GSD";
		/// <summary>
		/// Every string reference in the description, names and descriptions alike, is added under
		/// this one language.
		/// </summary>
		private const string Lang = "en";

		/// <summary>GSD files are ISO 8859-1 text.</summary>
		internal static readonly Encoding GsdEncoding = Encoding.GetEncoding(28591);

		/// <summary>
		/// Import sets _gsd and _stText and GetDeviceDescription reads them; after a failed Import
		/// _gsd is null, so DeviceDescriptionCount drops to 0.
		/// </summary>
		private GsdFile _gsd;
		private string _stText;
		/// <summary>
		/// Holds the file name alone, without its folder; it appears in every message and names the
		/// copy written during the build.
		/// </summary>
		private string _stName;

		public List<ConverterMessage> Messages { get; } = new List<ConverterMessage>();

		/// <summary>
		/// Reads the GSD file; false when a fault stops the reading (told in Messages, as are the
		/// harmless mistakes).
		/// </summary>
		public bool Import(Stream stream, string stStreamName)
		{
			Messages.Clear();
			_gsd = null;
			_stName = Path.GetFileName(stStreamName);
			// Disposing the reader also closes the given stream. The whole text is kept so it can
			// be parsed from memory and later written out again.
			using (StreamReader reader = new StreamReader(stream, GsdEncoding))
				_stText = reader.ReadToEnd();
			try
			{
				// Each warning becomes a Warning message at the moment the parser reports it. Only
				// a GsdException ends the import here; any other exception passes to the caller.
				_gsd = GsdFile.Read(new StringReader(_stText), warning => Messages.Add(new ConverterMessage(DeviceDescriptionMessageSeverity.Warning, warning, _stName)));
			}
			catch (GsdException e)
			{
				// A MESSAGE error carries its own text, and every other error id is looked up as a
				// localized text. The line number comes from the exception, which GsdFile.Read
				// fills in when it was raised without one.
				string text = e.ErrorID == GsdErrorID.MESSAGE ? e.Message : Strings.GsdError(e.ErrorID);
				Messages.Add(new ConverterMessage(DeviceDescriptionMessageSeverity.Error, string.Format(Strings.GsdError_Line, _stName, e.LineNr, text), _stName));
				return false;
			}
			Messages.Add(new ConverterMessage(DeviceDescriptionMessageSeverity.Info,
				string.Format(Strings.GsdImported, _stName, _gsd.ModelName, _gsd.VendorName, _gsd.IdentNumber, _gsd.Modules.Count), _stName));
			return true;
		}

		public int DeviceDescriptionCount
		{
			get { return _gsd == null ? 0 : 1; }
		}

		public string GetDeviceDescription(int nIndex, Stream stream)
		{
			if (nIndex < 0 || nIndex >= DeviceDescriptionCount)
				throw new ArgumentOutOfRangeException("nIndex", nIndex, "Index out of range");
			IBuilder4 builder = APEnvironment.CreateDeviceDescriptionBuilder();
			GsdFile gsd = _gsd;

			// The slave's user parameter bytes fix the length of the byte array in the ExtPrmData
			// structure; for example, the bytes 0, 1, 2 give an array type of 3 bytes with the
			// default "[0,1,2]".
			byte[] userPrm = gsd.BuildSlaveUserPrmData();
			AddStruct(builder, ModuleParams.ExtPrmData.Type,
				Component(builder, UsrPrmDataComponents.userParameter, StdTypes.BuildArrayType(BaseTypes.Byte, userPrm.Length), IecArray(userPrm)));
			// Most defaults here are fixed numbers. Only the ident number comes from the file,
			// split high byte first: 0x0A12 gives [10,18].
			AddStruct(builder, SlaveParams.SlavePrmData.Type,
				Component(builder, SlavePrmDataComponents.stationStatus, null, "128"),
				Component(builder, SlavePrmDataComponents.wdFact1, null, "0"),
				Component(builder, SlavePrmDataComponents.wdFact2, null, "0"),
				Component(builder, SlavePrmDataComponents.minTsdr, null, "11"),
				Component(builder, SlavePrmDataComponents.identNumber, null, IecArray(new[] { (byte)(gsd.IdentNumber >> 8), (byte)gsd.IdentNumber })),
				Component(builder, SlavePrmDataComponents.group, null, "0"),
				Component(builder, SlavePrmDataComponents.userPrmData, null, null));
			AddStruct(builder, SlaveParams.SlavePrmSet.Type,
				Component(builder, SlavePrmComponents.slFlag, null, "128"),
				Component(builder, SlavePrmComponents.slaveType, null, "0"),
				Component(builder, SlavePrmComponents.maxDiagDataLen, null, gsd.MaxDiagDataLen.ToString()),
				Component(builder, SlavePrmComponents.maxAlarmLen, null, "0"),
				Component(builder, SlavePrmComponents.maxChannelDataLen, null, "0"),
				Component(builder, SlavePrmComponents.diagUpdDelay, null, "0"),
				Component(builder, SlavePrmComponents.alarmMode, null, "0"),
				Component(builder, SlavePrmComponents.addSlFlag, null, "0"),
				Component(builder, SlavePrmComponents.reserved, null, null));

			// The text is written under its own file name into a temporary folder, with
			// GsdEncoding, the encoding it was read with, so the description can carry a file
			// reference to it. A file of the same name already in that folder is overwritten.
			string stFile = Path.Combine(APEnvironment.Engine.TemporaryFileService.GetTempFolder("ProfibusGSD"), _stName);
			File.WriteAllText(stFile, _stText, GsdEncoding);
			IBuilderFileRef gsdFile = builder.AddFileRef(null, "local", "GsdFile", stFile);
			IBuilderStringRef vendor = builder.AddStringRef(Lang, "Vendor", gsd.VendorName);
			IBuilderDeviceInfo info = builder.CreateDeviceInfo(builder.AddStringRef(Lang, "Name", gsd.ModelName),
				builder.AddStringRef(Lang, "Description", gsd.ModelName + " (" + _stName + ")"), vendor, gsd.OrderNumber, null, null);
			info.AddFileRef(FileKeyGsd, gsdFile);
			// The identification uses the ident number as four upper-case hex digits (0x0A12
			// becomes "0A12") and the file's revision, or "0" when the file has none.
			IBuilderDevice2 device = builder.CreateDevice2(builder.CreateDeviceIdentification(ModuleTypeIds.DpSlave, gsd.IdentNumber.ToString("X4"), gsd.Revision.Length > 0 ? gsd.Revision : "0"), info);

			// Connector 0 has one slot and takes the DP interface toward the master. Connector 1
			// offers gsd.MaxModule slots on InterfaceModule, the same interface that AddModule
			// gives each module device's connector.
			IBuilderConnector slave = device.AddConnector(ModuleTypeIds.DpSlave, InterfaceDP, device.CreateSlotAdapter(1, false));
			slave.SetConnectorRole(ConnectorRole.Child);
			slave.SetConnectorId(0);
			AddParameter(builder, slave, SlaveParams.SlavePrmData, SlaveParams.SlavePrmData.Type, null);
			AddParameter(builder, slave, SlaveParams.StationAddress, SlaveParams.StationAddress.Type, "0");
			AddParameter(builder, slave, SlaveParams.SlavePrmSet, SlaveParams.SlavePrmSet.Type, null);
			IBuilderConnector modules = device.AddConnector(ModuleTypeIds.DpModuleMaster, InterfaceModule, device.CreateSlotAdapter(gsd.MaxModule, true));
			modules.SetConnectorRole(ConnectorRole.Parent);
			modules.SetConnectorId(1);

			foreach (Module module in gsd.Modules)
				AddModule(builder, gsd, module, vendor);
			builder.BuildDeviceDescription(stream);
			return string.Empty;
		}

		/// <summary>
		/// The module id of a module: "Module" and its reference number, or its place in the file.
		/// </summary>
		internal static string ModuleId(Module module)
		{
			// A module with a reference number is named after it, so reference 12 gives
			// "Module12". A module without one is named by its 1-based position, so the third
			// module gives "Module3".
			return "Module" + (module.Reference >= 0 ? module.Reference : module.Index + 1);
		}

		private static void AddModule(IBuilder4 builder, GsdFile gsd, Module module, IBuilderStringRef vendor)
		{
			string stId = ModuleId(module);
			// Each module gets its own structure type, named with the module id, because the byte
			// array inside it has the module's own length.
			string stPrmType = ModuleParams.ExtPrmData.Type + "_" + stId;
			byte[] userParam = gsd.BuildUserPrmData(module.ExtUserPrmDataConst, module.ExtUserPrmDataRef, module.MaxExtPrmDataLen);
			List<ComponentDef> components = new List<ComponentDef>();
			components.Add(Component(builder, UsrPrmDataComponents.userParameter, StdTypes.BuildArrayType(BaseTypes.Byte, userParam.Length), IecArray(userParam)));
			// The FParameter component is added only when the module has F constants or F
			// references, and its bytes have no minimum length.
			if (module.F_ExtUserPrmDataConst.Count > 0 || module.F_ExtUserPrmDataRef.Count > 0)
			{
				byte[] fParam = gsd.BuildUserPrmData(module.F_ExtUserPrmDataConst, module.F_ExtUserPrmDataRef, 0);
				components.Add(Component(builder, UsrPrmDataComponents.FParameter, StdTypes.BuildArrayType(BaseTypes.Byte, fParam.Length), IecArray(fParam)));
			}
			AddStruct(builder, stPrmType, components.ToArray());

			IBuilderDeviceInfo info = builder.CreateDeviceInfo(builder.AddStringRef(Lang, stId, module.Name),
				builder.AddStringRef(Lang, stId + "Description", module.Name + " (" + gsd.ModelName + ")"), vendor, string.Empty, null, null);
			IBuilderModuleDevice device = builder.AddModuleDevice(stId, info);
			IBuilderConnector con = device.AddConnector(ModuleTypeIds.DpModuleSlave, InterfaceModule, device.CreateSlotAdapter(1, false));
			con.SetConnectorRole(ConnectorRole.Child);
			con.SetConnectorId(0);
			// ConfigData is a byte array as long as the module's configuration bytes, with those
			// bytes as its default. ModuleIndex is the module's 0-based position in the file.
			AddParameter(builder, con, ModuleParams.ConfigData, StdTypes.BuildArrayType(BaseTypes.Byte, module.Config.Length), IecArray(module.Config));
			AddParameter(builder, con, ModuleParams.ExtPrmData, stPrmType, null);
			AddParameter(builder, con, ModuleParams.ModuleIndex, ModuleParams.ModuleIndex.Type, module.Index.ToString());

			List<string> inputs = new List<string>();
			List<string> outputs = new List<string>();
			// The channel lists decide which parameters follow: a count, then one parameter for
			// each channel, with all inputs placed before all outputs.
			Channels(module.Config, inputs, outputs);
			AddParameter(builder, con, ModuleParams.NumberOfInputs, ModuleParams.NumberOfInputs.Type, inputs.Count.ToString());
			for (int i = 0; i < inputs.Count; i++)
				AddParameter(builder, con, new Parameter(ModuleParams.Input.Name + i, (int)ModuleParams.Input.Id + i, inputs[i], string.Empty), inputs[i], null);
			AddParameter(builder, con, ModuleParams.NumberOfOutputs, ModuleParams.NumberOfOutputs.Type, outputs.Count.ToString());
			for (int i = 0; i < outputs.Count; i++)
				AddParameter(builder, con, new Parameter(ModuleParams.Output.Name + i, (int)ModuleParams.Output.Id + i, outputs[i], string.Empty), outputs[i], null);
		}

		/// <summary>
		/// The I/O channels of the configuration bytes, one a direction of each identifier: in the
		/// general format bits 4-5 give the direction (01 in, 10 out, 11 both), bit 6 words, bits 0-3
		/// the length - 1; the special format (bits 4-5 00) has length bytes after it (bits 6-7: 01
		/// input, 10 output, 11 output then input) and bits 0-3 bytes of vendor data.
		/// </summary>
		internal static void Channels(byte[] config, List<string> inputs, List<string> outputs)
		{
			int i = 0;
			while (i < config.Length)
			{
				byte b = config[i++];
				// General format, for example 0x13: bits 4-5 give 1, an input; bit 6 is clear, so
				// the unit is bytes; bits 0-3 give 3, so the type is an array of 4 bytes. 0x31
				// gives direction 3 and puts a 2-byte array into each list.
				int direction = (b >> 4) & 3;
				if (direction != 0)
				{
					string type = ChannelType(b & 0x0F, (b & 0x40) != 0);
					if ((direction & 1) != 0)
						inputs.Add(type);
					if ((direction & 2) != 0)
						outputs.Add(type);
					continue;
				}
				int kind = (b >> 6) & 3;
				// The special format needs its length bytes after the identifier (one for kind 1
				// or 2, two for kind 3, none for kind 0) plus its vendor bytes. 0xC1 needs 2 + 1 =
				// 3 more bytes, and fewer bytes left in the array throws INVALID_CONFIG.
				if (i + (kind == 3 ? 2 : kind == 0 ? 0 : 1) + (b & 0x0F) > config.Length)
					throw new GsdException(GsdErrorID.INVALID_CONFIG);
				if ((kind & 2) != 0)
				{
					// A length byte holds the length - 1 in bits 0-5 and the word flag in bit 6.
					outputs.Add(ChannelType(config[i] & 0x3F, (config[i] & 0x40) != 0));
					i++;
				}
				if ((kind & 1) != 0)
				{
					inputs.Add(ChannelType(config[i] & 0x3F, (config[i] & 0x40) != 0));
					i++;
				}
				// Vendor bytes are skipped without being read; a 0x00 byte is kind 0 with no
				// vendor bytes and adds no channel.
				i += b & 0x0F;
			}
		}

		private static string ChannelType(int nLengthMinusOne, bool bWords)
		{
			string stBase = bWords ? BaseTypes.Word : BaseTypes.Byte;
			// A length - 1 of 0 gives the single standard Byte or Word type; 3 with words gives an
			// array of 4 words.
			return nLengthMinusOne == 0 ? (bWords ? StdTypes.Word : StdTypes.Byte) : StdTypes.BuildArrayType(stBase, nLengthMinusOne + 1);
		}

		private static void AddParameter(IBuilder4 builder, IBuilderConnector con, Parameter prm, string stType, string stDefault)
		{
			// With a null default the value type has no default set. The name reference is keyed
			// by the parameter's name, and a description, when there is one, by that name plus
			// "Description".
			IBuilderValueType value = builder.CreateValueType(stType);
			if (stDefault != null)
				value.SetDefaultValue(stDefault);
			IBuilderParameter parameter = con.AddParameter(prm.Id, stType, builder.AddStringRef(Lang, prm.Name, prm.Name), value);
			if (prm.HasDesc)
				parameter.SetDescription(builder.AddStringRef(Lang, prm.Name + "Description", prm.Desc));
		}

		/// <summary>A component of a structure type: its name, type (the component's own unless given) and default.</summary>
		private sealed class ComponentDef
		{
			internal string Identifier;
			internal string Type;
			internal IBuilderValueType Value;
			internal IBuilderStringRef Name;

			/// <summary>
			/// AddStruct calls this only after it has created the structure type, so Component can
			/// make the value types and names earlier, while the arguments to AddStruct are
			/// evaluated.
			/// </summary>
			public void AddTo(IBuilderStructType type)
			{
				type.AddComponent(Identifier, Type, Value, Name);
			}
		}

		private static ComponentDef Component(IBuilder4 builder, BaseParameter component, string stType, string stDefault)
		{
			// A null stType keeps the component's declared type; a given type replaces it, as for
			// the byte arrays whose length depends on the data.
			string type = stType ?? component.Type;
			IBuilderValueType value = builder.CreateValueType(type);
			if (stDefault != null)
				value.SetDefaultValue(stDefault);
			return new ComponentDef { Identifier = component.Name, Type = type, Value = value, Name = builder.AddStringRef(Lang, component.NameRef, component.VisibleName) };
		}

		private static void AddStruct(IBuilder4 builder, string stName, params ComponentDef[] components)
		{
			IBuilderStructType type = builder.AddStructType(stName);
			foreach (ComponentDef component in components)
				component.AddTo(type);
		}

		private static string IecArray(byte[] data)
		{
			// Formats the bytes as decimal IEC array text: 1, 2, 255 gives "[1,2,255]", and no
			// bytes give "[]".
			return "[" + string.Join(",", data.Select(b => b.ToString())) + "]";
		}
	}
}
