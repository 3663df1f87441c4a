/*
 * Generates IEC Structured Text and the matching global declarations for every enabled Modbus TCP
 * slave below a master device. Initialize ties the generator to the master. BeforeGenerate then
 * reads each slave's init lines, up to 128 scan channels and its I/O mappings into a per-slave
 * state dictionary, and every later callback unpacks that dictionary. GenerateCode turns the state
 * into four programs. Initialize sets the server fields and runs the init lines. ServiceData
 * starts one channel request per pass, chosen by round-robin, cycle time or rising edge, and
 * ReadMappings and WriteMappings copy data between channel buffers and mapped variables.
 * GenerateGlobalsConfigEntries and GenerateGlobalsConfigMappingEntries declare the buffers,
 * structs and created variables that those programs refer to.
 */
using FenveZa.MachineControlStudio.AutoCode;
using FenveZa.MachineControlStudio.AutoCode.RequiredObjects;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.DeviceSupport.ModbusTCPMaster.Modbus;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.POUObject;
using _3S.ElreVia.STObject;
using _3S.ElreVia.TaskConfig;
using _3S.ElreVia.VarDeclObject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace FenveZa.MachineControlStudio.DeviceSupport.ModbusTCPMaster
{
    /// <summary>
    /// Auto-code generator for a Modbus TCP master. The host calls Initialize first, then
    /// BeforeGenerate to take a snapshot of the slaves, then hands that snapshot to GenerateCode
    /// and to both globals callbacks. Apart from the snapshot, the instance keeps only
    /// PrimaryMonitoredObject. The identifiers written into generated code, such as the slave name
    /// followed by _ScanChannel{i}ReadValue, must match the names declared through the globals
    /// entries. A change on one side needs the same change on the other.
    /// </summary>
    public class AutoCodeGenerator : IAutoCodeGenerator, IDisposable
    {
        /// <summary>
        /// The init pou unique id.
        /// </summary>
        private static readonly Guid InitPouUniqueId = new Guid("{53681F39-F1A0-429E-8086-E3DC5DDDFAD6}");

        /// <summary>
        /// The read pou unique id.
        /// </summary>
        private static readonly Guid ReadPouUniqueId = new Guid("{79C8FC05-D404-4278-B9DE-C14A5F813D89}");

        /// <summary>
        /// The scan pou unique id.
        /// </summary>
        private static readonly Guid ScanPouUniqueId = new Guid("{D4D0865A-4EF8-44E4-BDC5-DFD0530A8E67}");

        /// <summary>
        /// The write pou unique id.
        /// </summary>
        private static readonly Guid WritePouUniqueId = new Guid("{6567CB1A-43AF-43DD-A54B-6F6241494EBD}");

        /// <summary>
        /// The necessary name of the counter variable in the ST-Pou
        /// </summary>
        private const string CounterVariableName = "iCounter";

        /// <summary>
        /// The necessary name of the init pou
        /// </summary>
        private const string InitPouName = "Initialize";

        /// <summary>
        /// The necessary name of the read pou
        /// </summary>
        private const string ReadPouName = "ReadMappings";

        /// <summary>
        /// The necessary name of the scan pou
        /// </summary>
        private const string ScanPouName = "ServiceData";

        /// <summary>
        /// The name extension for the slave structure.
        /// </summary>
        private const string SlaveNameClientExtension = "";

        /// <summary>
        /// The name extension for the slave structure.
        /// </summary>
        private const string SlaveNameServerExtension = "_Server";

        /// <summary>
        /// The necessary name of the write pou
        /// </summary>
        private const string WritePouName = "WriteMappings";

        /// <summary>
        /// Constant ImplicitOn
        /// </summary>
        private const string ImplicitOn = "{implicit on}";

        /// <summary>
        /// Constant ImplicitOff
        /// </summary>
        private const string ImplicitOff = "{implicit off}";

        /// <summary>
        /// len of "{implicit off}"
        /// </summary>
        private const int ImOFFLen = 14;

        /// <summary>
        /// Runs only if Dispose was never called, because Dispose suppresses finalization. It
        /// simply calls Dispose, which holds nothing to release.
        /// </summary>
        ~AutoCodeGenerator()
        {
            this.Dispose();
        }

        /// <summary>
        /// Gets factories.
        /// </summary>
        /// <value>The factories.</value>
        private IAutoCodeFactories Factories
        {
            get
            {
                // Factory set of the host's auto-code manager, used to build the globals entries.
                // It is fetched again on every access, not cached.
                return APEnvironment.AutoCodeManager.Factories;
            }
        }

        /// <summary>
        /// Gets the current project handle.
        /// </summary>
        /// <value>The project handle.</value>
        private int ProjectHandle
        {
            get
            {
                // Handle of the currently open primary project. GenerateCode needs it to open the
                // monitored master object for reading.
                return SystemInstances.Engine.Projects.PrimaryProject.Handle;
            }
        }

        /// <summary>
        /// Gets the slaves.
        /// </summary>
        /// <value>The slaves.</value>
        private IEnumerable<IDeviceObject> Slaves
        {
            get
            {
                // Every device found below the monitored master, except those marked Disable. The
                // query runs again on each access, so Enabled and BeforeGenerate see the project
                // as it is at call time. It needs PrimaryMonitoredObject, which Initialize sets.
                return ProjectHelper.FindAllObjectsBelow<IDeviceObject>(this.PrimaryMonitoredObject.ObjectId).Where(d => !d.Disable);
            }
        }

        /// <summary>
        /// Gets the guid of the related application.
        /// </summary>
        /// <value>The id of the application.</value>
        public Guid ApplicationObjectId
        {
            // Climbs from the monitored object to its root device (see GetRootDeviceObjectId),
            // then searches below that root for an application object. Initialize treats
            // Guid.Empty here as no application and throws. Each access repeats the project
            // search, and IsLocalPOUVariableMapping and GenerateCode read it once per mapping.
            get { return ProjectHelper.FindObjectIdBelow<IApplicationObject>(GetRootDeviceObjectId(this.PrimaryMonitoredObject.ObjectId)); }
        }

        /// <summary>
        /// Gets a value indicating whether [allow online change].
        /// </summary>
        /// <value>
        /// <c>true</c> if [allow online change]; otherwise, <c>false</c>.
        /// </value>
        public bool AllowOnlineChange => false;

        /// <summary>
        /// The code generator id
        /// </summary>
        /// <returns>the code generator id</returns>
        public Guid CodeGeneratorId
        {
            // A new Guid instance is built on every read, but its value is fixed, so reads compare
            // equal.
            get { return new Guid("{B30232F7-04D5-41D5-873C-3663585B3877}"); }
        }

        /// <summary>
        /// Checks if code generation is needed for the specified application.
        /// </summary>
        public bool Enabled
        {
            get
            {
                // Generation is enabled exactly when at least one non-disabled device sits below
                // the master. A master with no enabled slaves produces nothing.
                return this.Slaves.Any();
            }
        }

        /// <summary>
        /// Gets or sets the primary monitored object.
        /// </summary>
        /// <value>The primary monitored object.</value>
        public IMonitoredObject PrimaryMonitoredObject { get; private set; }

        /// <summary>
        /// Gets the secondary monitored objects.
        /// </summary>
        /// <value>The secondary monitored objects.</value>
        public List<IMonitoredObject> SecondaryMonitoredObjects
        {
            // No secondary objects are monitored, and the property returns null rather than an
            // empty list.
            get { return null; }
        }

        /// <summary>
        /// Converts the ip address.
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        /// <returns>Converted Ip address</returns>
        private string ConvertIpAddress(string ipAddress)
        {
            // Holds one byte per octet. The format at the end prints each octet as two lowercase
            // hex digits.
            byte[] sectionBuffer = new byte[4];

            // Drops the first and last characters of the stored text, removes blanks and splits on
            // commas, so a value such as [192, 168, 1, 10] yields the sections 192, 168, 1 and 10.
            // Fewer than four sections raise IndexOutOfRangeException, and a section that is not a
            // number from 0 to 255 makes byte.Parse throw. Sections after the fourth are ignored.
            string[] sections = ipAddress.Substring(1, ipAddress.Length - 2).Replace(" ", string.Empty).Split(',');

            for (int i = 0; i < 4; i++)
            {
                sectionBuffer[i] = byte.Parse(sections[i]);
            }

            return string.Format("{0:x2}{1:x2}{2:x2}{3:x2}", sectionBuffer[0], sectionBuffer[1], sectionBuffer[2], sectionBuffer[3]);
        }

        /// <summary>
        /// Creates the config id.
        /// </summary>
        /// <param name="channelNr">The channel nr.</param>
        /// <returns>Guid of the config id.</returns>
        private uint CreateConfigId(uint channelNr)
        {
            // Configuration ids put the channel number in the top byte and add a fixed 0x00100000
            // below it. Channel 1 gives 0x01100000 and channel 128 gives 0x80100000.
            uint prefix = 0x01000000;
            uint suffix = 0x00100000;
            // BeforeGenerate calls this only with 1 to 128, so the product stays within uint. From
            // 256 upward, unchecked uint multiplication would wrap around.
            return (channelNr * prefix) + suffix;
        }

        /// <summary>
        /// Find matching channel.
        /// </summary>
        /// <param name="ioMapping">The io mapping.</param>
        /// <param name="scanChannels">The scan channels.</param>
        /// <returns>Index of matching channel.</returns>
        private int FindMatchingChannel(IoMappingWrapper ioMapping, List<ChannelWrapper> scanChannels)
        {
            // Returns the position in the list, not the channel's configuration number. The
            // generated names (_ScanChannel{i}…) and the globals declarations are numbered by that
            // same position. Names must match exactly, case included, and the first match wins.
            for (int i = 0; i < scanChannels.Count; i++)
            {
                if (scanChannels[i].Name == ioMapping.ParameterVisibleName)
                {
                    return i;
                }
            }

            // -1 means no channel carries the mapping's visible name.
            return -1;
        }

        /// <summary>
        /// Find matching mapping.
        /// </summary>
        /// <param name="ioMappings">The io mappings.</param>
        /// <param name="scanChannel">The scan channel.</param>
        /// <param name="isTrigger">Whether to include trigger mappings.</param>
        /// <returns>Matching io mapping.</returns>
        private IoMappingWrapper FindMatchingMapping(IEnumerable<IoMappingWrapper> ioMappings, ChannelWrapper scanChannel, bool isTrigger)
        {
            // Pairs a channel with a mapping by visible name and by trigger flag, so one channel
            // can have both a data mapping and a trigger mapping. It returns null when nothing
            // matches and the first mapping when several do.
            return ioMappings.FirstOrDefault(m => m.ParameterVisibleName == scanChannel.Name && m.IsTrigger == isTrigger);
        }

        /// <summary>
        /// Gets the read byte length defined by the read function codes.
        /// </summary>
        /// <param name="scanChannel">The scan channel.</param>
        /// <returns>Byte length.</returns>
        private int GetReadByteLength(ChannelWrapper scanChannel)
        {
            switch (scanChannel.FunctionCode)
            {
                case FunctionCode.ReadCoils:
                    // Coils pack eight per byte, so the buffer length is the coil count divided by
                    // 8, rounded up. For example, 10 coils need 2 bytes, 16 coils need 2 and 17
                    // need 3.
                    return (int)Math.Ceiling(scanChannel.ReadLength / 8.0);
                default:
                    // Every other read code uses one buffer element per requested item, so the
                    // length equals ReadLength. For register reads that means one WORD per
                    // register.
                    return scanChannel.ReadLength;
            }
        }

        /// <summary>
        /// Gets the write byte length defined by the write function codes.
        /// </summary>
        /// <param name="scanChannel">The scan channel.</param>
        /// <returns>Byte length.</returns>
        private int GetWriteByteLength(ChannelWrapper scanChannel)
        {
            switch (scanChannel.FunctionCode)
            {
                case FunctionCode.WriteSingleCoil:
                case FunctionCode.WriteMultipleCoils:
                    // Both coil write codes pack eight coils per byte. A single coil with
                    // WriteLength 1 gives a length of 1.
                    return (int)Math.Ceiling(scanChannel.WriteLength / 8.0);
                default:
                    // Register writes keep one element per register.
                    return scanChannel.WriteLength;
            }
        }

        /// <summary>
        /// Gets the write byte length defined by the write function codes.
        /// </summary>
        /// <param name="initChannel">The init channel.</param>
        /// <returns>Byte length.</returns>
        private int GetWriteByteLength(ChannelInitWrapper initChannel)
        {
            switch (initChannel.FunctionCode)
            {
                case FunctionCode.WriteSingleCoil:
                case FunctionCode.WriteMultipleCoils:
                    // Same rule as the channel overload, applied to an init line: 20 coils become
                    // 3 bytes.
                    return (int)Math.Ceiling(initChannel.WriteLength / 8.0);
                default:
                    return initChannel.WriteLength;
            }
        }

        /// <summary>
        /// Gets the name of the variable, removes the POU name if one is found in the variable.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>String, variable name.</returns>
        private string GetVariableName(string text)
        {
            // Only the first dot counts, so PLC_PRG.value becomes value and A.B.c becomes B.c.
            // Text with no dot, or with a dot as its first character, comes back unchanged.
            int start = text.IndexOf('.');
            if (start > 0)
            {
                return text.Substring(start + 1);
            }

            return text;
        }

        /// <summary>
        /// Gets the type of the data based upon the type of function code being used.
        /// </summary>
        /// <param name="functionCode">The function code.</param>
        /// <returns>Either BYTE or WORD.</returns>
        private string GetDataType(FunctionCode functionCode)
        {
            // Only ReadCoils and WriteMultipleCoils use byte buffers. Every other code,
            // WriteSingleCoil included, gets WORD, which can hold the 16#FF00 and 16#0000 values
            // GenerateCode writes for a single coil.
            if (functionCode == FunctionCode.ReadCoils ||
                functionCode == FunctionCode.WriteMultipleCoils)
            {
                return "BYTE";
            }
            else
            {
                return "WORD";
            }
        }

        /// <summary>
        /// Gets whether the value is a Modbus read function code.
        /// </summary>
        /// <param name="functionCode">The function code.</param>
        /// <returns>Whether the function code is a read.</returns>
        private bool IsModbusRead(FunctionCode functionCode)
        {
            // Lists the codes that bring data back from the device, ReadWriteMultipleRegisters
            // included. GenerateCode uses this to pick the channels whose read buffer is zeroed
            // after an error.
            switch (functionCode)
            {
                case FunctionCode.ReadCoils:
                case FunctionCode.ReadDiscreteInputs:
                case FunctionCode.ReadHoldingRegisters:
                case FunctionCode.ReadInputRegisters:
                case FunctionCode.ReadWriteMultipleRegisters:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Checks if the generator state is of type "Dictionary&lt;IDeviceObject, AutoCodeGeneratorSlaveState&gt;"
        /// and returns the dictionary
        /// </summary>
        /// <param name="generatorState">State of the generator.</param>
        /// <returns>
        /// The dictionary with possibly scheduled object guid as the key.
        /// </returns>
        private Dictionary<IDeviceObject, AutoCodeGeneratorSlaveState> UnpackGeneratorState(object generatorState)
        {
            // The state object must be the dictionary built by BeforeGenerate. Anything else, null
            // included, is rejected with ArgumentException before any code is emitted.
            var automationTargetState = generatorState as Dictionary<IDeviceObject, AutoCodeGeneratorSlaveState>;
            if (automationTargetState == null)
            {
                throw new ArgumentException("Unable to unpack generator state.");
            }

            return automationTargetState;
        }

        /// <summary>
        ///  Write a new header
        /// </summary>
        /// <param name="output">The output.</param>
        /// <param name="sectionTitle">The title of the section.</param>
        /// <param name="subSectionTitle">The title of the subsection.</param>
        /// <param name="title">The title of the header.</param>
        /// <param name="indent">How much to indent the header by.</param>
        private void WriteHeader(StringBuilder output, string sectionTitle, string subSectionTitle, string title, int indent = 0)
        {
            const int SectionStarChars = 75;
            const int SubSectionStarChars = 78;
            const int MinLineStarChars = 79;

            // Section banners are 80 stars wide for titles of up to 75 characters. A longer title
            // widens the banner to its length plus 4, so it still fits between '* ' and ' *'.
            // Because Length is read here, before the emptiness checks, none of the titles may be
            // null; callers pass string.Empty for the parts they don't want.
            int sectionStars = (SectionStarChars + 1) > sectionTitle.Length ? MinLineStarChars + 1 : sectionTitle.Length + 4;
            // Subsection lines are padded with stars to a fixed width. A 6-character title such as
            // Server gets 73 stars, so '// Server ' plus the stars is 83 characters, the same
            // width as the section banner. Titles of 78 characters or more get their length plus 5
            // stars instead.
            int subSectionStars = SubSectionStarChars > subSectionTitle.Length ? MinLineStarChars - subSectionTitle.Length : subSectionTitle.Length + 5;
      
            // The boxed section is written only for a non-empty title. Its leading blank line is
            // skipped while the builder is still empty, so generated text never starts with an
            // empty line.
            if (!string.IsNullOrEmpty(sectionTitle))
            {
                if (output.Length > 0)
                {
                    output.AppendLine();
                }

                // Each header line starts with one tab per indent level. GenerateCode passes 1 for
                // headers written inside an IF block of ServiceData.
                for (int i = 0; i < indent; i++)
                {
                    output.Append("\t");
                }

                output.Append("// ");
                for (int i = 0; i < sectionStars; i++)
                {
                    output.Append("*");
                }

                output.AppendLine();
                for (int i = 0; i < indent; i++)
                {
                    output.Append("\t");
                }

                output.Append("// * ");
                // Spaces are split around the title to centre it, and an odd remainder puts the
                // extra space on the right. With 80 stars and a 10-character title, 66 spaces
                // remain, 33 on each side, so the middle line is also 83 characters wide.
                var sideStars = (sectionStars - 4 - sectionTitle.Length) / 2;
                var sideStars2 = (sectionStars - 4 - sectionTitle.Length) - sideStars;
                for (int i = 0; i < sideStars; i++)
                {
                    output.Append(" ");
                }

                output.Append(sectionTitle ?? "");
                for (int i = 0; i < sideStars2; i++)
                {
                    output.Append(" ");
                }

                output.AppendLine(" *");
                for (int i = 0; i < indent; i++)
                {
                    output.Append("\t");
                }

                output.Append("// ");
                for (int i = 0; i < sectionStars; i++)
                {
                    output.Append("*");
                }

                output.AppendLine();
            }

            // Subsection and title lines always get a blank line before them, even at the start of
            // the builder.
            if (!string.IsNullOrEmpty(subSectionTitle))
            {
                output.AppendLine();
                for (int i = 0; i < indent; i++)
                {
                    output.Append("\t");
                }

                output.Append("// " + subSectionTitle + " ");
                for (int i = 0; i < subSectionStars; i++)
                {
                    output.Append("*");
                }

                output.AppendLine();
            }

            // The plain title line has no stars. GenerateCode uses it for per-line, per-channel
            // and Mappings labels.
            if (!string.IsNullOrEmpty(title))
            {
                output.AppendLine();
                for (int i = 0; i < indent; i++)
                {
                    output.Append("\t");
                }

                output.AppendLine("// " + title);
            }
        }

        /// <summary>
        /// Gets the objectId for the root device object
        /// </summary>
        /// <param name="objectGuid">Object GUID belonging to some device object (potentially a deeper device object)</param>
        /// <returns>The objectId for the top level device object</returns>
        private static Guid GetRootDeviceObjectId(Guid objectGuid)
        {
            // Starts from the closest device above the given object.
            var device = ProjectHelper.FindObjectAbove<IDeviceObject>(objectGuid);

            // When that device is an Ethernet device, the search climbs one more level, so the
            // root is the device above the Ethernet one. ApplicationObjectId then searches under
            // that root.
            if (DeviceTypeHelper.IsEthernet(device))
            {
                // check to see if we are a sub device
                device = ProjectHelper.FindObjectAbove<IDeviceObject>(device.MetaObject.ObjectGuid);
            }

            // Returns Guid.Empty when no device was found; through ApplicationObjectId this makes
            // Initialize throw.
            return device == null ? Guid.Empty : device.MetaObject.ObjectGuid;
        }

        /// <summary>
        /// A recursive find to find the first parent modbus master
        /// </summary>
        /// <param name="startObjGuid">The start object.</param>
        /// <returns>preceeding modbus tcp master</returns>
        private IDeviceObject FindModbusTCPMaster(Guid startObjGuid)
        {
            // Each step takes the nearest device above the current object and, if it is not a
            // Modbus master, recurses with that device's own id. The first Modbus master on the
            // way up is returned, or null once no device is left above. The recursion depth equals
            // the number of device levels climbed.
            var device = ProjectHelper.FindObjectAbove<IDeviceObject>(startObjGuid);
            if (device != null)
            {
                if (DeviceTypeHelper.IsModbusMaster(device))
                {
                    return device;
                }

                return this.FindModbusTCPMaster(device.MetaObject.ObjectGuid);
            }

            return null;
        }

        /// <summary>
        /// Determines whether [is local POU variable mapping] [the specified variable].
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <returns>
        ///   <c>true</c> if [is local POU variable mapping] [the specified variable]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsLocalPOUVariableMapping(string variable)
        {
            // Scans every POU under the application on each call. The cost grows with the number
            // of POUs times the number of mapped variables GenerateCode checks.
            var pouList = ProjectHelper.FindAllObjectsBelow<IPOUObject>(ApplicationObjectId);
            foreach (var pouObjInScope in pouList)
            {
                //We are only interested in user POUs

                if (!(pouObjInScope is AutoCode.AutoCodeObjects.IAutoCodeObject))
                {
                    // Only text with a dot after its first character can name a POU; without one,
                    // every POU is skipped and the result is false. For example, with a user POU
                    // called PLC_PRG, PLC_PRG.speed returns true and speed returns false.
                    int start = variable.IndexOf('.');
                    //It's a POU, see if its variable name is a POU variable mapping
                    if (start > 0)
                    {
                        string pouName = variable.Substring(0, start);
                        // Compared exactly, case included, against the POU's object name.
                        if (pouObjInScope.MetaObject.Name == pouName)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Append implicit ON to Read POU
        /// </summary>
        /// <param name="copyReadPouSB">copyReadPouSB</param>
        private void AppendImplicitOn(StringBuilder copyReadPouSB)
        {
            if (copyReadPouSB.Length < ImOFFLen)
            {
                copyReadPouSB.AppendLine(ImplicitOn);
            }
            else
            {
                string retStr = copyReadPouSB.ToString();
                // Measures the line break after the last line, so the check below looks at the
                // last text line itself. The result is 2 for \r\n, 1 for a bare \n, and 0 when the
                // buffer does not end in a break.
                int retLen = (retStr.Substring(retStr.Length - 2, 2) == "\r\n") ? 2 : ((retStr.Substring(retStr.Length - 1, 1) == "\n") ? 1 : 0);
                // pos is where '{implicit off}' would start if it were the last line. With 40
                // characters ending in \r\n it is 40 - 16 = 24.
                int pos = copyReadPouSB.Length - (ImOFFLen + retLen);
                if (pos >= 0)
                {
                    if (copyReadPouSB.ToString().Substring(pos, ImOFFLen) == ImplicitOff)
                    {
                        copyReadPouSB.Remove(pos, ImOFFLen + retLen);
                    }
                    else
                    {
                        copyReadPouSB.AppendLine(ImplicitOn);
                    }
                }
                else
                {
                    copyReadPouSB.AppendLine(ImplicitOn);
                }
            }
        }

        /// <summary>
        /// A callback, called after code for an object was generated.
        /// </summary>
        /// <param name="generatorState">Object that was passed in BeforeGenerate.</param>
        public void AfterGenerate(object generatorState)
        {         
        }

        /// <summary>
        /// The BeforeGenerate method is a callback, called by the autocode manager befor calling GenerateCode.
        /// </summary>
        /// <returns>
        /// A anonymous object that is passed as paremeter in GenerateCode and AfterGenerate.
        /// </returns>
        public object BeforeGenerate()
        {
            // Keys are the slave device objects. The values are read once here and reused
            // unchanged by GenerateCode and both globals callbacks, so the programs and their
            // declarations come from the same snapshot.
            var response = new Dictionary<IDeviceObject, AutoCodeGeneratorSlaveState>();
            foreach (var slave in this.Slaves)
            {
                // Every value comes from the slave's first connector. ShortSlaveName is the
                // slave's object name and prefixes every identifier generated for this slave.
                var state = new AutoCodeGeneratorSlaveState()
                {
                    InitLines = new List<ChannelInitWrapper>(),
                    ScanChannels = new List<ChannelWrapper>(),
                    ScanChannelIoMappings = new List<IoMappingWrapper>(),
                    ShortSlaveName = slave.MetaObject.Name,
                    SlaveParamSet = slave.Connectors[0].HostParameterSet
                };

                //The default values should be configured in a consecutive order,
                // if not found and default exists further ahead then the remainder of the init lines will be ignored.
                for (uint i = 0; state.SlaveParamSet.Contains(Modbus.Constants.PARAM_ID_DEFAULTVALUES + i); i++)
                {
                    // FromConnector may return null for an index whose parameter exists. Such
                    // lines are skipped without ending the loop, so InitLines can be shorter than
                    // the run of parameters.
                    var channel = ChannelInitWrapper.FromConnector(slave.Connectors[0], i);
                    if (channel != null)
                    {
                        state.InitLines.Add(channel);
                    }
                }

                // Probes channel numbers 1 to 128 through their configuration ids (see
                // CreateConfigId) and skips missing channels, so list positions close up. If only
                // channels 2 and 5 exist, they become positions 0 and 1, and those positions name
                // the generated variables.
                for (uint i = 1; i <= 128; i++)
                {
                    var channel = ChannelWrapper.FromConnector(slave.Connectors[0], this.CreateConfigId(i));
                    if (channel != null)
                    {
                        state.ScanChannels.Add(channel);
                    }
                }

                // Every parameter in the set is checked. Only those with a non-empty IEC address
                // are wrapped, and a null wrapper is dropped.
                foreach (IParameter ioMapping in state.SlaveParamSet)
                {
                    if ((string.IsNullOrEmpty(ioMapping.IoMapping?.IecAddress) == false))
                    {
                        var currentMapping = IoMappingWrapper.FromIParameter(ioMapping);
                        if (currentMapping != null)
                        {
                            state.ScanChannelIoMappings.Add(currentMapping);
                        }
                    }
                }

                response.Add(slave, state);
            }

            return response;
        }

        /// <summary>
        /// Suppresses finalization of this instance.
        /// </summary>
        public void Dispose()
        {
            // No resources are held; the only effect is that the finalizer will not run
            // afterwards.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Generate Code into caller supplied objects
        /// </summary>
        /// <param name="generatorState">State of the generator.</param>
        /// <param name="objects">The objects from RequiredObjects, which the caller guarantees to exist.</param>
        /// <returns>true, if successful; otherwise, false.</returns>
        public bool GenerateCode(object generatorState, Dictionary<Guid, IMetaObject> objects)
        {
            // The four program objects are looked up by the same ids RequiredObjects registers. A
            // missing id throws KeyNotFoundException.
            var readMappings = objects[ReadPouUniqueId];
            var writeMappings = objects[WritePouUniqueId];
            var initialize = objects[InitPouUniqueId];
            var serviceData = objects[ScanPouUniqueId];

            // The monitored object is used as the master when it is itself a Modbus master.
            // Otherwise the nearest Modbus master above it is searched for.
            var masterObj = SystemInstances.ObjectMgr.GetObjectToRead(this.ProjectHandle, this.PrimaryMonitoredObject.ObjectId).Object as IDeviceObject;
            if (!DeviceTypeHelper.IsModbusMaster(masterObj))
            {
                masterObj = FindModbusTCPMaster(this.PrimaryMonitoredObject.ObjectId);
            }

            // The master's second connector supplies the connection timeout shared by all slaves.
            // The null-conditional operator leaves this null when no master was found.
            IParameterSet hostParamSet = masterObj?.Connectors[1].HostParameterSet;

            // The as casts give null for objects that are not POUs. The text assignments at the
            // end of the method need all four to be POUs.
            IPOUObject readPouObj = readMappings.Object as IPOUObject;
            IPOUObject writePouObj = writeMappings.Object as IPOUObject;
            IPOUObject initPouObj = initialize.Object as IPOUObject;
            IPOUObject serviceDataPouObj = serviceData.Object as IPOUObject;

            // Five buffers are filled side by side while walking the slaves: the ReadMappings
            // body, the WriteMappings body, the Initialize body (copyGlobals), the ServiceData
            // declarations and the ServiceData body. Each buffer becomes one program text at the
            // end of the method.
            var copyReadPouSB = new StringBuilder();
            var copyWritePouSB = new StringBuilder();
            var copyGlobals = new StringBuilder();
            var serviceDataPouSB = new StringBuilder();
            var copyServiceDataPouSB = new StringBuilder();

            // The hidden CurrentTime declaration is written once for all slaves. The extra \n
            // leaves a blank line before the first slave's declarations.
            serviceDataPouSB.AppendLine("\t{attribute 'hide'}");
            serviceDataPouSB.AppendLine("\tCurrentTime: TIME;\n");

            // Sampling TIME() once at the top of ServiceData makes every cyclic channel in that
            // cycle compare against the same instant.
            copyServiceDataPouSB.AppendLine("CurrentTime := TIME();");

            var slaves = this.UnpackGeneratorState(generatorState);
            // Each slave's code is built independently. Slaves share only CurrentTime in
            // ServiceData and the hidden iCounter in the other three programs.
            foreach (var slaveDevice in slaves.Keys)
            {
                var slave = slaves[slaveDevice];

                // The Initialize body opens with a boxed section named after the slave and a
                // Server subsection holding the connection settings.
                this.WriteHeader(copyGlobals, slave.ShortSlaveName, string.Empty, string.Empty, 0);
                this.WriteHeader(copyGlobals, string.Empty, "Server", string.Empty, 0);
                // Parameter 9100 supplies UnitID, and an empty value is replaced with 0 so the
                // assignment always has a right-hand side. The other parameters read below have no
                // fallback and are inserted as stored.
                var paramValue = slave.SlaveParamSet.GetParameter(9100).Value;
                if (string.IsNullOrEmpty(paramValue))
                {
                    paramValue = "0";
                }

                copyGlobals.AppendLine($"{slave.ShortSlaveName}_Server.UnitID := {paramValue};");
                copyGlobals.AppendLine($"{slave.ShortSlaveName}_Server.IP_Address := 16#{this.ConvertIpAddress(slave.SlaveParamSet.GetParameter(9102).Value)};");
                copyGlobals.AppendLine($"{slave.ShortSlaveName}_Server.Port := {slave.SlaveParamSet.GetParameter(9103).Value};");
                copyGlobals.AppendLine($"{slave.ShortSlaveName}_Server.ResponseTimeOut := {slave.SlaveParamSet.GetParameter(9101).Value};");
                // ConnectionTimeOut comes from the master's parameter 9000, so every slave of one
                // master gets the same value.
                copyGlobals.AppendLine($"{slave.ShortSlaveName}_Server.ConnectionTimeOut := {hostParamSet.GetParameter(9000).Value};");

                // Generate init lines
                this.WriteHeader(copyGlobals, string.Empty, "Init", string.Empty, 0);

                // Init lines are numbered from 1 in names and indexes, matching the ARRAY [1..n]
                // that GenerateGlobalsConfigEntries declares. The scan channels further down start
                // at 0 instead.
                for (int i = 0; i < slave.InitLines.Count; i++)
                {
                    this.WriteHeader(copyGlobals, string.Empty, string.Empty, $"Line {i + 1}", 0);
                    // A single coil is written as 16#FF00 for a default of 1 and 16#0000 for
                    // anything else, the on and off values a Modbus single-coil write uses.
                    if (slave.InitLines[i].FunctionCode == FunctionCode.WriteSingleCoil)
                    {
                        if (slave.InitLines[i].DefaultValue == 1)
                        {
                            copyGlobals.AppendLine($"{slave.ShortSlaveName}_InitLine{i + 1}Value[0] := 16#FF00;");
                        }
                        else
                        {
                            copyGlobals.AppendLine($"{slave.ShortSlaveName}_InitLine{i + 1}Value[0] := 16#0000;");
                        }
                    }
                    else if (slave.InitLines[i].FunctionCode == FunctionCode.WriteMultipleCoils)
                    {
                        for (int j = 0; j < this.GetWriteByteLength(slave.InitLines[i]); j++)
                        {
                            // Byte elements alternate between the low byte (even j) and the high
                            // byte (odd j) of the 16-bit default, repeating for longer arrays. For
                            // example, DefaultValue 0x0103 with 20 coils gives 3 bytes: [0] := 3,
                            // [1] := 1, [2] := 3.
                            if (j % 2 == 0)
                            {
                                copyGlobals.AppendLine($"{slave.ShortSlaveName}_InitLine{i + 1}Value[{j}] := {(byte)(slave.InitLines[i].DefaultValue & 0x00FF)};");
                            }
                            else
                            {
                                copyGlobals.AppendLine($"{slave.ShortSlaveName}_InitLine{i + 1}Value[{j}] := {(byte)(slave.InitLines[i].DefaultValue >> 8)};");
                            }
                        }
                    }
                    else
                    {
                        // Register writes give every element the same default, so WriteLength 3
                        // with DefaultValue 7 produces three assignments of 7.
                        for (int j = 0; j < this.GetWriteByteLength(slave.InitLines[i]); j++)
                        {
                            copyGlobals.AppendLine($"{slave.ShortSlaveName}_InitLine{i + 1}Value[{j}] := {slave.InitLines[i].DefaultValue};");
                        }
                    }

                    // The function code is written as its number. The struct then points at the
                    // line's value array through ADR and SIZEOF, so the size comes from the
                    // array's declaration rather than being recomputed here.
                    copyGlobals.AppendLine($"{slave.ShortSlaveName}_InitLines[{i + 1}].FunctionCode := {(ushort)slave.InitLines[i].FunctionCode};");
                    copyGlobals.AppendLine($"{slave.ShortSlaveName}_InitLines[{i + 1}].WriteStartingAddress := {slave.InitLines[i].WriteOffset};");
                    copyGlobals.AppendLine($"{slave.ShortSlaveName}_InitLines[{i + 1}].QuantityToWrite := {slave.InitLines[i].WriteLength};");
                    copyGlobals.AppendLine($"{slave.ShortSlaveName}_InitLines[{i + 1}].RequestData.ptRequestData := ADR({slave.ShortSlaveName}_InitLine{i + 1}Value);");
                    copyGlobals.AppendLine($"{slave.ShortSlaveName}_InitLines[{i + 1}].RequestData.SizeOfArray := SIZEOF({slave.ShortSlaveName}_InitLine{i + 1}Value);");
                }

                // Generate ScanChannels
                this.WriteHeader(copyGlobals, string.Empty, "Channels", string.Empty, 0);
                // Scan channels are addressed by list position from 0. The ARRAY [0..n-1]
                // declaration and the ServiceData CASE labels use the same positions.
                for (int i = 0; i < slave.ScanChannels.Count; i++)
                {
                    this.WriteHeader(copyGlobals, string.Empty, string.Empty, slave.ScanChannels[i].Name, 0);
                    copyGlobals.AppendLine($"{slave.ShortSlaveName}_ScanChannels[{i}].FunctionCode := {(ushort)slave.ScanChannels[i].FunctionCode};");
                    copyGlobals.AppendLine($"{slave.ShortSlaveName}_ScanChannels[{i}].ReadStartingAddress := {slave.ScanChannels[i].ReadOffset};");
                    copyGlobals.AppendLine($"{slave.ShortSlaveName}_ScanChannels[{i}].QuantityToRead := {slave.ScanChannels[i].ReadLength};");
                    copyGlobals.AppendLine($"{slave.ShortSlaveName}_ScanChannels[{i}].WriteStartingAddress := {slave.ScanChannels[i].WriteOffset};");
                    copyGlobals.AppendLine($"{slave.ShortSlaveName}_ScanChannels[{i}].QuantityToWrite := {slave.ScanChannels[i].WriteLength};");

                    // Buffer pointers are set only for a direction with a positive length.
                    // GenerateGlobalsConfigEntries declares a ReadValue or WriteValue array only
                    // under the same condition, so the two tests must change together or the code
                    // will name undeclared arrays.
                    if (slave.ScanChannels[i].ReadLength > 0)
                    {
                        copyGlobals.AppendLine($"{slave.ShortSlaveName}_ScanChannels[{i}].ResponseData.ptResponseData := ADR({slave.ShortSlaveName}_ScanChannel{i}ReadValue);");
                        copyGlobals.AppendLine($"{slave.ShortSlaveName}_ScanChannels[{i}].ResponseData.SizeOfArray := SIZEOF({slave.ShortSlaveName}_ScanChannel{i}ReadValue);");
                    }

                    if (slave.ScanChannels[i].WriteLength > 0)
                    {
                        copyGlobals.AppendLine($"{slave.ShortSlaveName}_ScanChannels[{i}].RequestData.ptRequestData := ADR({slave.ShortSlaveName}_ScanChannel{i}WriteValue);");
                        copyGlobals.AppendLine($"{slave.ShortSlaveName}_ScanChannels[{i}].RequestData.SizeOfArray := SIZEOF({slave.ShortSlaveName}_ScanChannel{i}WriteValue);");
                    }
                }

                // Initialise Values if there are any
                if (slave.InitLines.Count > 0)
                {
                    this.WriteHeader(copyGlobals, string.Empty, "Initialise Values", string.Empty, 0);
                    // xBlocking is set TRUE around the loop and back to FALSE after it, the value
                    // the globals entry gives the client at declaration. Each iteration calls the
                    // client with xExecute FALSE and then TRUE with the address of the next init
                    // line, so every line gets a fresh rising edge on xExecute.
                    copyGlobals.AppendLine(slave.ShortSlaveName + ".xBlocking := TRUE;");
                    // The counter runs from 1 to the line count because _InitLines is declared
                    // ARRAY [1..n].
                    copyGlobals.AppendLine($"FOR {CounterVariableName} := 1 TO {slave.InitLines.Count} BY 1 DO");
                    copyGlobals.AppendLine('\t' + slave.ShortSlaveName + "(xExecute:= FALSE);");
                    copyGlobals.AppendLine('\t' + slave.ShortSlaveName + "(xExecute:= TRUE, pChannel:= ADR(" + slave.ShortSlaveName + "_InitLines[iCounter]));");
                    copyGlobals.AppendLine("END_FOR;");
                    copyGlobals.AppendLine(slave.ShortSlaveName + ".xBlocking := FALSE;");
                }

                //Generate Scan channel code
                if (slave.ScanChannels.Count > 0)
                {                  
                    // Per-slave scheduler state: _CurrentChannel is the channel being served and
                    // _NextChannel the next one in round-robin order. Both start at the INT
                    // default of 0, so channel 0 is served first.
                    serviceDataPouSB.AppendLine("\t{attribute 'hide'}");
                    serviceDataPouSB.AppendLine("\t" + slave.ShortSlaveName + "_CurrentChannel: INT;");
                    serviceDataPouSB.AppendLine("\t{attribute 'hide'}");
                    serviceDataPouSB.AppendLine("\t" + slave.ShortSlaveName + "_NextChannel: INT;");

                    // Generate Cyclic trigger cycletime declarations
                    if (slave.ScanChannels.Any(c => c.TriggerType == TriggerType.CYCLIC))
                    {
                        // A LastExecution time is declared only for cyclic channels. It is named
                        // by list position, matching the references in the cyclic CASE branch
                        // below.
                        for (int i = 0; i < slave.ScanChannels.Count; i++)
                        {
                            if (slave.ScanChannels[i].TriggerType == TriggerType.CYCLIC)
                            {
                                serviceDataPouSB.AppendLine("\t{attribute 'hide'}");
                                serviceDataPouSB.AppendLine($"\t{slave.ShortSlaveName}_Channel{i}LastExecution: TIME;");
                            }
                        }
                    }

                    // Generate Triggered io read declarations
                    for (int i = 0; i < slave.ScanChannels.Count; i++)
                    {
                        // Rising-edge channels get a BOOL latch named _Channel{i}Trigger, separate
                        // from the R_TRIG global _ScanChannel{i}Trigger. The R_TRIG detects the
                        // edge, and the latch holds it until the channel is served.
                        if (slave.ScanChannels[i].TriggerType == TriggerType.RISING_EDGE)
                        {
                                serviceDataPouSB.AppendLine("\t{attribute 'hide'}");
                                serviceDataPouSB.AppendLine($"\t{slave.ShortSlaveName}_Channel{i}Trigger: BOOL;");
                        }
                    }

                    serviceDataPouSB.AppendLine();

                    // Generate rising edge trigger execution logic
                    this.WriteHeader(copyServiceDataPouSB, slave.ShortSlaveName, string.Empty, string.Empty, 0);

                    bool hasTrigger = slave.ScanChannels.Any(c => c.TriggerType == TriggerType.RISING_EDGE);
                    if (hasTrigger)
                    {
                        for (int i = 0; i < slave.ScanChannels.Count; i++)
                        {
                            if (slave.ScanChannels[i].TriggerType == TriggerType.RISING_EDGE)
                            {
                                // For each rising-edge channel whose trigger mapping has a
                                // variable, the R_TRIG is called every cycle with that variable as
                                // CLK, and its Q output sets the latch. A channel whose trigger
                                // mapping has no variable gets no R_TRIG call here, so this code
                                // never sets its latch.
                                var mapping = FindMatchingMapping(slave.ScanChannelIoMappings, slave.ScanChannels[i], true);
                                string triggerMapping = mapping?.Mapping?.VariableMappings?.Count > 0
                                    ? mapping.Mapping.VariableMappings[0].Variable
                                    : null;

                                if (!string.IsNullOrEmpty(triggerMapping))
                                {
                                    copyServiceDataPouSB.AppendLine($"{slave.ShortSlaveName}_ScanChannel{i}Trigger(CLK := {this.GetVariableName(triggerMapping)});");
                                    copyServiceDataPouSB.AppendLine($"IF {slave.ShortSlaveName}_ScanChannel{i}Trigger.Q THEN");
                                    copyServiceDataPouSB.AppendLine($"\t{slave.ShortSlaveName}_Channel{i}Trigger := TRUE;");
                                    copyServiceDataPouSB.AppendLine("END_IF");
                                }
                            }
                        }
                    }

                    // Generate scheduler code
                    this.WriteHeader(copyServiceDataPouSB, string.Empty, "Iterate channel", string.Empty, 0);
                    // While the client reports xBusy, it is called again with xExecute TRUE and
                    // nothing else happens that cycle. All channel selection lives in the ELSE
                    // branch, so a new channel is picked only once the previous request is no
                    // longer busy.
                    copyServiceDataPouSB.AppendLine("IF " + slave.ShortSlaveName + ".xBusy THEN");
                    copyServiceDataPouSB.AppendLine('\t' + slave.ShortSlaveName + "(xExecute:= TRUE);");
                    copyServiceDataPouSB.AppendLine("ELSE");

                    //Generate Code to zero-out data after an error
                    if (slave.ScanChannels.Any(c => !c.KeepLastValue && this.IsModbusRead(c.FunctionCode)))
                    {
                        // Written only if some read channel does not keep its last value. When
                        // xError is set, the channel just served, still held in _CurrentChannel,
                        // has every element of its read buffer set to 0. Channels with
                        // KeepLastValue or a non-read code get no CASE label and keep their data.
                        this.WriteHeader(copyServiceDataPouSB, string.Empty, "Zero On Error", string.Empty, 1);
                        copyServiceDataPouSB.AppendLine("\tIF " + slave.ShortSlaveName + ".xError THEN");
                        copyServiceDataPouSB.AppendLine("\t\tCASE " + slave.ShortSlaveName + "_CurrentChannel OF");
                        for (int i = 0; i < slave.ScanChannels.Count; i++)
                        {
                            ChannelWrapper channel = slave.ScanChannels[i];
                            if (!channel.KeepLastValue && this.IsModbusRead(channel.FunctionCode))
                            {
                                copyServiceDataPouSB.AppendLine($"\t\t\t{i}:");
                                // One assignment per buffer element, counted by GetReadByteLength,
                                // so 10 coils clear 2 bytes and 4 registers clear 4 words.
                                for (int j = 0; j < this.GetReadByteLength(channel); j++)
                                {
                                    copyServiceDataPouSB.AppendLine($"\t\t\t\t{slave.ShortSlaveName}_ScanChannel{i}ReadValue[{j}] := 0;");
                                }
                            }
                        }

                        copyServiceDataPouSB.AppendLine("\t\tEND_CASE");
                        copyServiceDataPouSB.AppendLine("\tEND_IF");
                        copyServiceDataPouSB.AppendLine();
                    }

                    // Generate trigger/next code
                    if (hasTrigger)
                    {
                        bool isFirst = true;
                        for (int i = 0; i < slave.ScanChannels.Count; i++)
                        {
                            if (slave.ScanChannels[i].TriggerType == TriggerType.RISING_EDGE)
                            {
                                // Pending triggers form an IF/ELSIF chain in ascending channel
                                // position, so the lowest-numbered latched channel wins and only
                                // one is served per pass. The round-robin step below runs only in
                                // the ELSE, so serving a triggered channel does not advance
                                // _NextChannel.
                                string ifType = isFirst ? "IF" : "ELSIF";
                                isFirst = false;
                                copyServiceDataPouSB.AppendLine($"\t{ifType} {slave.ShortSlaveName}_Channel{i}Trigger THEN");
                                copyServiceDataPouSB.AppendLine($"\t\t{slave.ShortSlaveName}_CurrentChannel := {i};");
                            }
                        }

                        // Opens the ELSE branch. The round-robin lines follow one level deeper,
                        // and the matching END_IF is written after them.
                        copyServiceDataPouSB.AppendLine("\tELSE;");
                    }

                    string tabs = hasTrigger ? "\t\t" : "\t";
                    // Round-robin step: the next channel becomes current, then the next index is
                    // incremented and wraps to 0 after the last position. With 3 channels,
                    // _NextChannel cycles 0, 1, 2, 0, and each pass serves one channel.
                    copyServiceDataPouSB.AppendLine($"{tabs}{slave.ShortSlaveName}_CurrentChannel := {slave.ShortSlaveName}_NextChannel;");
                    copyServiceDataPouSB.AppendLine($"{tabs}{slave.ShortSlaveName}_NextChannel := {slave.ShortSlaveName}_NextChannel + 1;");
                    copyServiceDataPouSB.AppendLine($"{tabs}IF {slave.ShortSlaveName}_NextChannel > {slave.ScanChannels.Count - 1} THEN");
                    copyServiceDataPouSB.AppendLine(tabs + '\t' + slave.ShortSlaveName + "_NextChannel := 0;");
                    copyServiceDataPouSB.AppendLine(tabs + "END_IF");
                    if (hasTrigger)
                    {
                        copyServiceDataPouSB.AppendLine("\tEND_IF");
                    }

                    // Deactivate function block
                    copyServiceDataPouSB.AppendLine('\t' + slave.ShortSlaveName + "(xExecute:= FALSE);");
                    // Just before this header, the client is called once with xExecute FALSE, and
                    // the CASE below then calls it with TRUE, so each new request sees a rising
                    // edge. A channel whose branch decides not to run leaves the client idle until
                    // the next pass.
                    this.WriteHeader(copyServiceDataPouSB, string.Empty, "Read/Write Data", string.Empty, 1);
                    copyServiceDataPouSB.AppendLine("\tCASE " + slave.ShortSlaveName + "_CurrentChannel OF");

                    // Generate channel scheduling
                    for (int i = 0; i < slave.ScanChannels.Count; i++)
                    {
                        copyServiceDataPouSB.Append($"\t\t{i}:");
                        // Each channel's CASE branch decides whether its request starts on this
                        // pass.
                        switch (slave.ScanChannels[i].TriggerType)
                        {
                            case TriggerType.CYCLIC:
                                copyServiceDataPouSB.AppendLine(" // TRIGGER: Cyclic");
                                // A cyclic channel runs only when at least CycleTime milliseconds
                                // have passed since its last start; otherwise its slot is skipped
                                // and the next pass moves on. For example, with CycleTime 500 and
                                // a last start at T#1200ms, it runs again from T#1700ms onward.
                                copyServiceDataPouSB.AppendLine($"\t\t\tIF CurrentTime - {slave.ShortSlaveName}_Channel{i}LastExecution >= T#{slave.ScanChannels[i].CycleTime}ms THEN");
                                copyServiceDataPouSB.AppendLine($"\t\t\t\t{slave.ShortSlaveName}_Channel{i}LastExecution := CurrentTime;");
                                copyServiceDataPouSB.AppendLine($"\t\t\t\t{slave.ShortSlaveName}{SlaveNameClientExtension}(xExecute:= TRUE, pChannel := ADR({slave.ShortSlaveName}_ScanChannels[{i}]));");
                                copyServiceDataPouSB.AppendLine("\t\t\tEND_IF");
                                break;
                            case TriggerType.RISING_EDGE:
                                copyServiceDataPouSB.AppendLine(" // TRIGGER: Rising Edge");
                                // A rising-edge channel clears its latch when served, so one edge
                                // causes one request.
                                copyServiceDataPouSB.AppendLine($"\t\t\tIF {slave.ShortSlaveName}_Channel{i}Trigger THEN");
                                copyServiceDataPouSB.AppendLine($"\t\t\t\t{slave.ShortSlaveName}_Channel{i}Trigger := FALSE;");
                                copyServiceDataPouSB.AppendLine($"\t\t\t\t{slave.ShortSlaveName}{SlaveNameClientExtension}(xExecute:= TRUE, pChannel := ADR({slave.ShortSlaveName}_ScanChannels[{i}]));");
                                copyServiceDataPouSB.AppendLine("\t\t\tEND_IF");
                                break;
                            default:
                                // Any other trigger type starts a request every time the channel's
                                // slot comes round.
                                copyServiceDataPouSB.AppendLine(" // TRIGGER: Application");
                                copyServiceDataPouSB.AppendLine($"\t\t\t{slave.ShortSlaveName}{SlaveNameClientExtension}(xExecute:= TRUE, pChannel := ADR({slave.ShortSlaveName}_ScanChannels[{i}]));");
                                break;
                        }
                    }

                    copyServiceDataPouSB.AppendLine("\tEND_CASE");
                    copyServiceDataPouSB.AppendLine();
                    copyServiceDataPouSB.AppendLine("END_IF");
                }

                // Generate read code
                if (slave.ScanChannelIoMappings.Any(m => m.Mapping.IecAddress.StartsWith("%I") && !m.IsTrigger && (m.Mapping.VariableMappings.Count > 0 || m.RegisterMapping.Any(rm => rm.VariableMappings.Count > 0) || m.BitMapping.Cast<IIoMapping>().Any(bm => bm?.VariableMappings.Count > 0))))
                {
                    this.WriteHeader(copyReadPouSB, slave.ShortSlaveName, string.Empty, string.Empty, 0);
                }

                // Generate write code
                if (slave.ScanChannelIoMappings.Any(m => m.Mapping.IecAddress.StartsWith("%Q") && !m.IsTrigger && (m.Mapping.VariableMappings.Count > 0 || m.RegisterMapping.Any(rm => rm.VariableMappings.Count > 0) || m.BitMapping.Cast<IIoMapping>().Any(bm => bm?.VariableMappings.Count > 0))))
                {
                    // Same test for %Q mappings, deciding the slave's banner in WriteMappings.
                    this.WriteHeader(copyWritePouSB, slave.ShortSlaveName, string.Empty, string.Empty, 0);
                }

                // Visits every mapping collected by BeforeGenerate. Its position in ScanChannels,
                // found by name, supplies the _ScanChannel{i} buffer names.
                foreach (var currentMapping in slave.ScanChannelIoMappings)
                {
                    int matchingChannel = this.FindMatchingChannel(currentMapping, slave.ScanChannels);
                    var channel = slave.ScanChannels[matchingChannel];
                    var functionCode = channel.FunctionCode;
                    var readMapping = currentMapping.Mapping.IecAddress.StartsWith("%I");
                    var writeMapping = currentMapping.Mapping.IecAddress.StartsWith("%Q");
                    // Trigger mappings are left out of the primary variable because ServiceData
                    // already feeds their variable to the R_TRIG.
                    bool hasPrimaryVariable = currentMapping?.Mapping?.VariableMappings?.Count > 0 && !currentMapping.IsTrigger;

                    // registerList keeps only registers that have a variable, in their original
                    // order. Array.IndexOf below maps each one back to its position in
                    // RegisterMapping, which is also its index in the buffer.
                    var registerList = currentMapping.RegisterMapping.Where(m => m?.VariableMappings?.Count > 0).ToList();
                    bool hasRegisterVariables = currentMapping.RegisterMapping.Any(m => m?.VariableMappings?.Count > 0);
                    bool hasBitVariables = currentMapping.BitMapping.Cast<IIoMapping>().Any(m => m?.VariableMappings?.Count > 0);

                    if ((hasPrimaryVariable | hasRegisterVariables | hasBitVariables) == true)
                    {
                        // Generate header comment for each channel
                        if (readMapping)
                        {
                            // Each mapping with variables gets a subsection titled with its
                            // visible name in the program of its direction.
                            this.WriteHeader(copyReadPouSB, string.Empty, currentMapping.ParameterVisibleName, string.Empty, 0);
                        }
                        else if (writeMapping)
                        {
                            this.WriteHeader(copyWritePouSB, string.Empty, currentMapping.ParameterVisibleName, string.Empty, 0);
                        }

                        if (hasPrimaryVariable == true)
                        {
                            string variableName = this.GetVariableName(currentMapping.Mapping.VariableMappings[0].Variable);
                            // index is the element expression used inside FOR loops and starts as
                            // the bare counter. unModdedIndex is the constant element used for
                            // single-element transfers and starts at 0. The code below adjusts
                            // both for the array's lower bound and any explicit indices.
                            string index = CounterVariableName;
                            string unModdedIndex = "0";
                            bool hasArraySyntax = false;
                            IArrayType2 arrayType = null;
                            // The precompile context is asked for the declared type of the mapped
                            // variable. If the context, the identifier or its variable is not
                            // available, arrayType stays null and the indexes stay zero-based.
                            var preCompileContext = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetPrecompileContext(this.ApplicationObjectId);
                            if (preCompileContext != null)
                            {
                                var identifierInfos = preCompileContext.GetIdentifierInfo(this.ApplicationObjectId, variableName);
                                var variable = identifierInfos != null && identifierInfos.Any() ? identifierInfos[0]?.Variable : null;
                                if (variable != null)
                                {
                                    arrayType = variable.Type as IArrayType2;
                                    // If an array then we can assume that the dimension of the above counter variable will begin at the lowest borader value, not zero.
                                    if (arrayType?.Dimensions?.Any() == true)
                                    {
                                        // Only the last dimension's lower border shifts the index,
                                        // because that is the dimension the counter walks. For
                                        // example, ARRAY [1..4] OF WORD gives index 'iCounter + 1'
                                        // and unModdedIndex '1'; a lower border of 0 or less
                                        // changes nothing.
                                        var lowBorder = arrayType.Dimensions[arrayType.Dimensions.Length - 1].LowerBorder.Literal(null).SignedLong;
                                        if (lowBorder > 0)
                                        {
                                            index = index + $" + {(lowBorder)}";
                                            unModdedIndex = string.Format($"{lowBorder}");
                                        }
                                    }
                                }
                            }

                            //Check to see if we have array syntax
                            if (variableName.EndsWith("]"))
                            {
                                // Text such as arr[2,3] is split into the base name arr and the
                                // indices 2 and 3. A '[' at position 0 is not treated as array
                                // syntax.
                                int leftIndex = variableName.IndexOf("[", StringComparison.Ordinal);
                                if (leftIndex > 0)
                                {
                                    hasArraySyntax = true;
                                    var indices = variableName.Substring(leftIndex + 1, variableName.Length - leftIndex - 2).Split(',');
                                    variableName = variableName.Substring(0, leftIndex);
                                    //It is possible an incorrect number of indices has been specified, this is dealt with on the device by the autocode code.
                                    //If we are transfering 1 byte (COIL & DISCRETE) we ignore the last index.
                                    if ((readMapping && GetReadByteLength(channel) == 1) || GetWriteByteLength(channel) == 1)
                                    {
                                        // When the channel moves a single element, the last
                                        // written index is kept and added to the counter
                                        // expression: for arr[2,3], index becomes '2,iCounter + 3'
                                        // and unModdedIndex '2,3'. Otherwise the last index is
                                        // dropped and the counter walks that dimension, giving
                                        // '2,iCounter' and '2,0'.
                                        index += " + " + indices[indices.Length - 1];
                                        unModdedIndex = indices[indices.Length - 1] ?? "";
                                    }

                                    // Every index except the last is put in front of both
                                    // expressions, keeping its order.
                                    for (int i = indices.Length - 2; i >= 0; i--)
                                    {
                                        index = indices[i] + "," + index;
                                        unModdedIndex = indices[i] + "," + unModdedIndex;
                                    }
                                }
                            }
                            else if (arrayType != null && arrayType.Dimensions?.Length > 1)
                            {
                                //Create the index from the dimension values
                                for (int i = arrayType.Dimensions.Length - 2; i >= 0; i--)
                                {
                                    // Without explicit indices, each leading dimension of a
                                    // multi-dimensional array is fixed at its lower border. For
                                    // example, ARRAY [0..2, 1..8] OF BYTE gives index '0,iCounter
                                    // + 1' and unModdedIndex '0,1'.
                                    index = $"{arrayType.Dimensions[i].LowerBorder.Literal(null).SignedLong}," + index;
                                    unModdedIndex = $"{arrayType.Dimensions[i].LowerBorder.Literal(null).SignedLong}," + unModdedIndex;
                                }
                            }

                            if (readMapping)
                            {
                                this.WriteHeader(copyReadPouSB, string.Empty, string.Empty, "Mappings", 0);

                                int byteLength = GetReadByteLength(channel);
                                // With explicit indices, the whole written expression, such as
                                // arr[2,3], is the single-element target. Otherwise the base name
                                // is used with the index built above.
                                string mappingName = hasArraySyntax ? GetVariableName(currentMapping.Mapping.VariableMappings[0].Variable) : variableName;
                                bool localPOUVariableMapping = this.IsLocalPOUVariableMapping(mappingName);
                                if (localPOUVariableMapping)
                                {
                                    this.AppendImplicitOn(copyReadPouSB);
                                }

                                // A one-element buffer is assigned directly from element 0.
                                if (byteLength == 1)
                                {
                                    if (hasArraySyntax)
                                    {
                                        copyReadPouSB.Append(mappingName ?? "");
                                    }
                                    else
                                    {
                                        copyReadPouSB.Append(variableName + "[" + unModdedIndex + "]");
                                    }

                                    copyReadPouSB.AppendLine($" := {slave.ShortSlaveName}_ScanChannel{matchingChannel}ReadValue[0];");
                                }
                                else
                                {
                                    // Longer buffers are copied element by element. For example, 4
                                    // holding registers mapped to ARRAY [1..4] OF WORD give FOR
                                    // iCounter := 0 TO 3 DO arr[iCounter + 1] :=
                                    // <slave>_ScanChannel0ReadValue[iCounter]; END_FOR.
                                    copyReadPouSB.AppendLine($"FOR {CounterVariableName} := 0 TO {byteLength - 1} DO");
                                    copyReadPouSB.AppendLine($"\t{variableName}[{index}] := {slave.ShortSlaveName}_ScanChannel{matchingChannel}ReadValue[{CounterVariableName}];");
                                    copyReadPouSB.AppendLine("END_FOR");
                                }

                                if (localPOUVariableMapping)
                                {
                                    copyReadPouSB.AppendLine(ImplicitOff);
                                }
                            }
                            else if (writeMapping)
                            {
                                this.WriteHeader(copyWritePouSB, string.Empty, string.Empty, "Mappings", 0);

                                int byteLength = GetWriteByteLength(channel);

                                if (functionCode == FunctionCode.WriteSingleCoil)
                                {
                                    // A single coil takes bit 0 of the mapped element and turns it
                                    // into 16#FF00 or 16#0000, the same values the init lines use.
                                    copyWritePouSB.AppendLine("IF " + variableName + "[" + unModdedIndex + "].0" + " = TRUE THEN");
                                    copyWritePouSB.AppendLine($"\t{slave.ShortSlaveName}_ScanChannel{matchingChannel}WriteValue[0] := 16#FF00;");
                                    copyWritePouSB.AppendLine("ELSE");
                                    copyWritePouSB.AppendLine($"\t{slave.ShortSlaveName}_ScanChannel{matchingChannel}WriteValue[0] := 16#0000;");
                                    copyWritePouSB.AppendLine("END_IF");
                                }
                                else
                                {
                                    // Other writes either copy one element directly or loop over
                                    // the whole write buffer, mirroring the read side.
                                    if (byteLength == 1)
                                    {
                                        copyWritePouSB.Append($"{slave.ShortSlaveName}_ScanChannel{matchingChannel}WriteValue[0] := ");
                                        if (hasArraySyntax)
                                        {
                                            copyWritePouSB.AppendLine(this.GetVariableName(currentMapping.Mapping.VariableMappings[0].Variable) + ";");
                                        }
                                        else
                                        {
                                            copyWritePouSB.AppendLine(variableName + "[" + unModdedIndex + "];");
                                        }
                                    }
                                    else
                                    {
                                        // The loop bound is the write buffer length, so 20 coils
                                        // with WriteMultipleCoils copy bytes 0 to 2.
                                        copyWritePouSB.AppendLine($"FOR {CounterVariableName} := 0 TO {this.GetWriteByteLength(channel) - 1} DO");
                                        copyWritePouSB.AppendLine($"\t{slave.ShortSlaveName}_ScanChannel{matchingChannel}WriteValue[{CounterVariableName}] := {variableName}[{index}];");
                                        copyWritePouSB.AppendLine("END_FOR");
                                    }
                                }
                            }
                        }

                        // There is a possibility for register mappings to not be 'created' as variables
                        // because of the need to NOT include 3S exception handling when the same variable
                        // is mapped to multiple places in the project. When this is the case, mappings which
                        // exist should be used, and mappings which don't (index out of range) need to be
                        // checked.
                        // The best way to do this is to loop through the register mappings creating lines
                        // that access these registers when they exist.
                        if (registerList.Any())
                        {
                            // Register mappings use the same direction test as the primary
                            // mapping.
                            if (readMapping)
                            {
                                this.WriteHeader(copyReadPouSB, string.Empty, string.Empty, "Register Mappings", 0);

                                for (int i = 0; i < registerList.Count; i++)
                                {
                                    // Register variables are copied one by one at their buffer
                                    // position. With registers 0 and 2 mapped, the lines read
                                    // ReadValue[0] and ReadValue[2].
                                    string variable = this.GetVariableName(registerList[i].VariableMappings[0].Variable);
                                    bool localPOUVariableMapping = IsLocalPOUVariableMapping(variable);
                                    if (localPOUVariableMapping)
                                    {
                                        this.AppendImplicitOn(copyReadPouSB);
                                    }
                                    // Each mapped register is copied from its own element of
                                    // the buffer, which holds one element a register.
                                    copyReadPouSB.AppendLine($"{variable} := {slave.ShortSlaveName}_ScanChannel{matchingChannel}ReadValue[{Array.IndexOf(currentMapping.RegisterMapping, registerList[i])}];");
                                    if (localPOUVariableMapping)
                                    {
                                        copyReadPouSB.AppendLine(ImplicitOff);
                                    }
                                }
                            }
                            else if (writeMapping)
                            {
                                this.WriteHeader(copyWritePouSB, string.Empty, string.Empty, "Register Mappings", 0);

                                if (functionCode == FunctionCode.WriteSingleCoil)
                                {
                                    // For a single coil only the first mapped register counts, and
                                    // its bit 0 decides between 16#FF00 and 16#0000.
                                    copyWritePouSB.AppendLine("IF " + this.GetVariableName(registerList[0].VariableMappings[0].Variable) + ".0" + " = TRUE THEN");
                                    copyWritePouSB.AppendLine($"\t{slave.ShortSlaveName}_ScanChannel{matchingChannel}WriteValue[0] := 16#FF00;");
                                    copyWritePouSB.AppendLine("ELSE");
                                    copyWritePouSB.AppendLine($"\t{slave.ShortSlaveName}_ScanChannel{matchingChannel}WriteValue[0] := 16#0000;");
                                    copyWritePouSB.AppendLine("END_IF");
                                }
                                else
                                {
                                    for (int i = 0; i < registerList.Count; i++)
                                    {
                                        // Each mapped register variable is copied into the
                                        // write-buffer element at its position in RegisterMapping.
                                        // Positions without a variable get no assignment here.
                                        copyWritePouSB.AppendLine($"{slave.ShortSlaveName}_ScanChannel{matchingChannel}WriteValue[{Array.IndexOf(currentMapping.RegisterMapping, registerList[i])}] := {this.GetVariableName(registerList[i].VariableMappings[0].Variable)};");
                                    }
                                }
                            }
                        }

                        if (hasBitVariables == true)
                        {
                            if (readMapping)
                            {
                                this.WriteHeader(copyReadPouSB, string.Empty, string.Empty, "Bit Mappings", 0);

                                // BitMapping is two-dimensional: the first index picks the buffer
                                // element and the second the bit within it, so an entry at [1,3]
                                // reads <slave>_ScanChannel{i}ReadValue[1].3. Null entries and
                                // entries without variables are skipped.
                                for (int i = 0; i <= currentMapping.BitMapping.GetUpperBound(0); i++)
                                {
                                    for (int j = 0; j <= currentMapping.BitMapping.GetUpperBound(1); j++)
                                    {
                                        var iIoMapping = currentMapping.BitMapping.GetValue(i, j) as IIoMapping;
                                        if (iIoMapping?.VariableMappings.Count > 0)
                                        {
                                            string variable = this.GetVariableName(iIoMapping.VariableMappings[0].Variable);
                                            bool localPOUVariableMapping = this.IsLocalPOUVariableMapping(variable);
                                            if (localPOUVariableMapping)
                                            {
                                                this.AppendImplicitOn(copyReadPouSB);
                                            }
                                            copyReadPouSB.AppendLine($"{variable} := {slave.ShortSlaveName}_ScanChannel{matchingChannel}ReadValue[{i}].{j};");
                                            if (localPOUVariableMapping)
                                            {
                                                copyReadPouSB.AppendLine(ImplicitOff);
                                            }
                                        }
                                    }
                                }
                            }
                            else if (writeMapping)
                            {
                                this.WriteHeader(copyWritePouSB, string.Empty, string.Empty, "Bit Mappings", 0);
                                if (functionCode == FunctionCode.WriteSingleCoil)
                                {
                                    // A single coil uses only the bit mapping at [0,0], and its
                                    // BOOL value is compared as is, without a bit suffix.
                                    IIoMapping mapping = currentMapping.BitMapping.GetValue(0, 0) as IIoMapping;
                                    if (mapping?.VariableMappings.Count > 0)
                                    {
                                        copyWritePouSB.AppendLine("IF " + this.GetVariableName(mapping.VariableMappings[0].Variable) + " = TRUE THEN");
                                        copyWritePouSB.AppendLine($"\t{slave.ShortSlaveName}_ScanChannel{matchingChannel}WriteValue[0] := 16#FF00;");
                                        copyWritePouSB.AppendLine("ELSE");
                                        copyWritePouSB.AppendLine($"\t{slave.ShortSlaveName}_ScanChannel{matchingChannel}WriteValue[0] := 16#0000;");
                                        copyWritePouSB.AppendLine("END_IF");
                                    }
                                }
                                else
                                {
                                    // Each mapped bit is written into its element and bit position
                                    // of the write buffer. Other bits of that element get no
                                    // assignment from this loop.
                                    for (int i = 0; i <= currentMapping.BitMapping.GetUpperBound(0); i++)
                                    {
                                        for (int j = 0; j <= currentMapping.BitMapping.GetUpperBound(1); j++)
                                        {
                                            var iIoMapping = currentMapping.BitMapping.GetValue(i, j) as IIoMapping;
                                            if (iIoMapping?.VariableMappings.Count > 0)
                                            {
                                                copyWritePouSB.AppendLine($"{slave.ShortSlaveName}_ScanChannel{matchingChannel}WriteValue[{i}].{j} := {this.GetVariableName(iIoMapping.VariableMappings[0].Variable)};");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //Set the generated POU text
            ((ITextVarDeclObject)readPouObj.Interface).TextDocument.Text = $"PROGRAM {readPouObj.MetaObject.Name}\nVAR\n\t{{attribute 'hide'}}\n\tiCounter: DINT;\nEND_VAR";
            ((ISTImplementationObject)readPouObj.Implementation).TextDocument.Text = copyReadPouSB.ToString();
            ((ITextVarDeclObject)writePouObj.Interface).TextDocument.Text = $"PROGRAM {writePouObj.MetaObject.Name}\nVAR\n\t{{attribute 'hide'}}\n\tiCounter: DINT;\nEND_VAR";
            ((ISTImplementationObject)writePouObj.Implementation).TextDocument.Text = copyWritePouSB.ToString();
            ((ITextVarDeclObject)initPouObj.Interface).TextDocument.Text = $"PROGRAM {initPouObj.MetaObject.Name}\nVAR\n\t{{attribute 'hide'}}\n\tiCounter: DINT;\nEND_VAR";
            ((ISTImplementationObject)initPouObj.Implementation).TextDocument.Text = copyGlobals.ToString();

            //Set the ServiceData POU text
            ((ITextVarDeclObject)serviceDataPouObj.Interface).TextDocument.Text = $"PROGRAM {serviceDataPouObj.MetaObject.Name}\nVAR\n{serviceDataPouSB}END_VAR";
            ((ISTImplementationObject)serviceDataPouObj.Implementation).TextDocument.Text = copyServiceDataPouSB.ToString();
            // Just before this, each program's declaration and body text were replaced in full, so
            // manual edits to the four programs do not survive regeneration. ReadMappings,
            // WriteMappings and Initialize each declare the hidden DINT iCounter their loops use.
            // There is no path that returns false; failures surface as exceptions.
            return true;
        }

        /// <summary>
        /// Callback: Generate global configuration
        /// </summary>
        /// <param name="generatorState">State of the generator.</param>
        /// <returns>A list of required global configuration entries</returns>
        public List<IGlobalsConfigEntry> GenerateGlobalsConfigEntries(object generatorState)
        {
            // Declares, per slave, every global the generated code refers to. The suffixes passed
            // here must match the identifiers GenerateCode writes after the slave's name.
            var entriesToAdd = new List<IGlobalsConfigEntry>();
            var slaves = this.UnpackGeneratorState(generatorState);
            foreach (var slaveDevice in slaves.Keys)
            {
                var slave = slaves[slaveDevice];
                // The client connection's initial value points it at the slave's server struct and
                // sets xBlocking FALSE. Initialize later fills that struct's fields.
                entriesToAdd.Add(
                    this.Factories.CreateGlobalsConfigEntry(
                        slaveDevice.MetaObject.ObjectGuid,
                        SlaveNameClientExtension,
                        "MODBUS_CLIENT_CONNECTION",
                        false,
                        $"(pServer := ADR({slave.ShortSlaveName}{SlaveNameServerExtension}), xBlocking := FALSE)"));

                // The server struct receives the UnitID, address, port and timeouts assigned in
                // the Initialize program.
                entriesToAdd.Add(
                    this.Factories.CreateGlobalsConfigEntry(
                        slaveDevice.MetaObject.ObjectGuid,
                        SlaveNameServerExtension,
                        "T_SERVER_STRUCT",
                        true));

                if (slave.InitLines.Count > 0)
                {
                    // Init line structs are declared 1-based, matching the FOR loop and the [i+1]
                    // indexes in Initialize.
                    entriesToAdd.Add(this.Factories.CreateGlobalsConfigEntry(slaveDevice.MetaObject.ObjectGuid, "_InitLines", $"ARRAY [1..{slave.InitLines.Count}] OF T_CHANNEL_STRUCT", true));
                    for (int i = 0; i < slave.InitLines.Count; i++)
                    {
                        // Each init value array is sized by GetWriteByteLength and typed by
                        // GetDataType. WriteMultipleCoils with 20 coils gives ARRAY [0..2] OF
                        // BYTE, WriteSingleCoil gives ARRAY [0..0] OF WORD for the 16#FF00 value,
                        // and 3 registers give ARRAY [0..2] OF WORD.
                        entriesToAdd.Add(this.Factories.CreateGlobalsConfigEntry(slaveDevice.MetaObject.ObjectGuid, "_InitLine" + (i + 1) + @"Value", "ARRAY [0.." + (this.GetWriteByteLength(slave.InitLines[i]) - 1) + "] OF " + this.GetDataType(slave.InitLines[i].FunctionCode), true));
                    }
                }

                if (slave.ScanChannels.Count > 0)
                {
                    // Scan channel structs are declared 0-based, by list position.
                    entriesToAdd.Add(this.Factories.CreateGlobalsConfigEntry(slaveDevice.MetaObject.ObjectGuid, "_ScanChannels", "ARRAY [0.." + (slave.ScanChannels.Count - 1) + "] OF T_CHANNEL_STRUCT", true));
                    for (int i = 0; i < slave.ScanChannels.Count; i++)
                    {
                        if (slave.ScanChannels[i].ReadLength > 0)
                        {
                            // Read buffers use GetReadByteLength: 10 ReadCoils give ARRAY [0..1]
                            // OF BYTE and 4 ReadHoldingRegisters give ARRAY [0..3] OF WORD.
                            entriesToAdd.Add(this.Factories.CreateGlobalsConfigEntry(slaveDevice.MetaObject.ObjectGuid, "_ScanChannel" + i + "ReadValue", "ARRAY [0.." + (this.GetReadByteLength(slave.ScanChannels[i]) - 1) + "] OF " + this.GetDataType(slave.ScanChannels[i].FunctionCode), true));
                        }

                        if (slave.ScanChannels[i].WriteLength > 0)
                        {
                            // Write buffers follow the same rule with GetWriteByteLength.
                            entriesToAdd.Add(this.Factories.CreateGlobalsConfigEntry(slaveDevice.MetaObject.ObjectGuid, "_ScanChannel" + i + "WriteValue", "ARRAY [0.." + (this.GetWriteByteLength(slave.ScanChannels[i]) - 1) + "] OF " + this.GetDataType(slave.ScanChannels[i].FunctionCode), true));
                        }

                        if (slave.ScanChannels[i].TriggerType == TriggerType.RISING_EDGE)
                        {
                            // The R_TRIG instance that ServiceData calls with the trigger
                            // variable. The BOOL latch beside it is a local of ServiceData, not a
                            // global.
                            entriesToAdd.Add(this.Factories.CreateGlobalsConfigEntry(slaveDevice.MetaObject.ObjectGuid, "_ScanChannel" + i + "Trigger", "R_TRIG", true));
                        }
                    }
                }
            }

            return entriesToAdd;
        }

        /// <summary>
        /// Callback: Generate mapping to global config
        /// </summary>
        /// <param name="generatorState">State of the generator.</param>
        /// <returns>A list of required mapping entries</returns>
        public List<IGlobalsConfigMappingEntry> GenerateGlobalsConfigMappingEntries(object generatorState)
        {
            // Declares only the mapped variables whose mapping is flagged CreateVariable. The
            // types chosen here must fit the assignments GenerateCode writes for them.
            var entriesToAdd = new List<IGlobalsConfigMappingEntry>();
            var slaves = this.UnpackGeneratorState(generatorState);
            foreach (var slaveDevice in slaves.Keys)
            {
                var slave = slaves[slaveDevice];
                //Loop through rising edge triggers
                if (slave.ScanChannels.Any(c => c.TriggerType == TriggerType.RISING_EDGE))
                {
                    for (int i = 0; i < slave.ScanChannels.Count; i++)
                    {
                        if (slave.ScanChannels[i].TriggerType == TriggerType.RISING_EDGE)
                        {
                            var currentMapping = FindMatchingMapping(slave.ScanChannelIoMappings, slave.ScanChannels[i], true);

                            // If necessary attach trigger to variable that doesn't already exist
                            if ((currentMapping.Mapping.VariableMappings.Count > 0) && currentMapping.Mapping.VariableMappings[0].CreateVariable)
                            {
                                // A trigger variable is declared as BOOL, the type of the R_TRIG
                                // CLK input it drives. Its description is the slave name, a colon
                                // and the mapping's description.
                                entriesToAdd.Add(Factories.CreateGlobalsConfigMappingEntry(slaveDevice.MetaObject.ObjectGuid, this.GetVariableName(currentMapping.Mapping.VariableMappings[0].Variable) ?? "", "BOOL", false, null, slave.ShortSlaveName + " : " + currentMapping.Desc));
                            }
                        }
                    }
                }

                foreach (var currentMapping in slave.ScanChannelIoMappings)
                {
                    int matchingChannel = this.FindMatchingChannel(currentMapping, slave.ScanChannels);
                    // Channel lookup by visible name, as in GenerateCode, so declarations and copy
                    // loops agree on buffer sizes.
                    var channel = slave.ScanChannels[matchingChannel];
                    var functionCode = channel.FunctionCode;
                    var readMapping = currentMapping.Mapping.IecAddress.StartsWith("%I");
                    bool hasPrimaryVariable = currentMapping.Mapping.VariableMappings.Count > 0 && !currentMapping.IsTrigger;

                    var registerList = currentMapping.RegisterMapping.Where(m => m.VariableMappings.Count > 0).ToList();
                    bool hasRegisterVariables = registerList.Any();
                    bool hasBitVariables = currentMapping.BitMapping.Cast<IIoMapping>().Any(m => m?.VariableMappings?.Count > 0);

                    if ((hasPrimaryVariable | hasRegisterVariables | hasBitVariables) == true)
                    {
                        string readWriteDatatype;
                        // Element type by function code: coil codes give BYTE, and discrete-input
                        // and register codes give WORD. Any other code throws
                        // InvalidEnumArgumentException, which propagates out of this callback.
                        switch (functionCode)
                        {
                            case FunctionCode.ReadCoils:
                            case FunctionCode.WriteSingleCoil:
                            case FunctionCode.WriteMultipleCoils:
                                readWriteDatatype = "BYTE";
                                break;
                            case FunctionCode.ReadDiscreteInputs:
                            case FunctionCode.ReadHoldingRegisters:
                            case FunctionCode.ReadInputRegisters:
                            case FunctionCode.WriteSingleRegister:
                            case FunctionCode.WriteMultipleRegisters:
                            case FunctionCode.ReadWriteMultipleRegisters:
                                readWriteDatatype = "WORD";
                                break;
                            default:
                                throw new InvalidEnumArgumentException("Invalid function code specified");
                        }

                        if (hasPrimaryVariable == true)
                        {
                            //If the variable was added to the list of variables anywhere in the project, then we won't have created the variable
                            if (currentMapping.Mapping.VariableMappings[0].CreateVariable)
                            {
                                // Total byte length is found by counting the number of registers or number of bytes and
                                // subtracting 1 to get the size of the array to hold them all in.
                                int localByteLength = (readMapping ? GetReadByteLength(channel) : GetWriteByteLength(channel)) - 1;
                                // A primary variable is an array as long as the channel buffer for
                                // its direction, so the element-by-element copy fits. For example,
                                // 4 holding registers give ARRAY[0..3] OF WORD.
                                entriesToAdd.Add(this.Factories.CreateGlobalsConfigMappingEntry(slaveDevice.MetaObject.ObjectGuid, this.GetVariableName(currentMapping.Mapping.VariableMappings[0].Variable) as string ?? "", "ARRAY" + "[0.." + localByteLength + "] OF " + readWriteDatatype, false, null, slave.ShortSlaveName + " : " + currentMapping.Desc));
                            }
                        }

                        // There is a possibility for register mappings to not be 'created' as variables
                        // because of the need to NOT include 3S exception handling when the same variable
                        // is mapped to multiple places in the project. When this is the case, mappings which
                        // exist should be used, and mappings which don't (index out of range) should be created.
                        // The best way to do this is to loop through the register mappings reading them in order.
                        if (registerList.Any())
                        {
                            for (int i = 0; i < registerList.Count; i++)
                            {
                                IIoMapping ioMapping = registerList[i];
                                // A register variable is declared only when it is to be created.
                                // Its description is that of its register.
                                if (ioMapping.VariableMappings[0].CreateVariable)
                                {
                                    // Each created register variable is a single element of the
                                    // channel's element type, one per register, so a register on a
                                    // WORD channel is a WORD.
                                    entriesToAdd.Add(this.Factories.CreateGlobalsConfigMappingEntry(slaveDevice.MetaObject.ObjectGuid, this.GetVariableName(ioMapping.VariableMappings[0].Variable) as string ?? "", readWriteDatatype as string ?? "", false, null, slave.ShortSlaveName + " : " + currentMapping.RegisterDescription[Array.IndexOf(currentMapping.RegisterMapping, ioMapping)]));
                                }
                            }
                        }

                        if (hasBitVariables == true)
                        {
                            for (int i = 0; i <= currentMapping.BitMapping.GetUpperBound(0); i++)
                            {
                                for (int j = 0; j <= currentMapping.BitMapping.GetUpperBound(1); j++)
                                {
                                    var iIoMapping = currentMapping.BitMapping.GetValue(i, j) as IIoMapping;
                                    if ((iIoMapping?.VariableMappings.Count > 0) && iIoMapping.VariableMappings[0].CreateVariable)
                                    {
                                        // Bit variables are single BOOLs, described by BitDesc at
                                        // the same [element, bit] position as their mapping.
                                        entriesToAdd.Add(this.Factories.CreateGlobalsConfigMappingEntry(slaveDevice.MetaObject.ObjectGuid, this.GetVariableName(iIoMapping.VariableMappings[0].Variable) as string ?? "", "BOOL", false, null, slave.ShortSlaveName + " : " + currentMapping.BitDesc[i, j]));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return entriesToAdd;
        }

        /// <summary>
        /// Gets the build messages.
        /// This method is optional.
        /// </summary>
        /// <returns>A dictionary with message-arrays per message favorit-key.</returns>
        public Dictionary<IMessageCategory, List<IMessage>> GetBuildMessages()
        {
            // No build messages are reported, and null is returned rather than an empty
            // dictionary.
            return null;
        }

        /// <summary>
        /// Gets debuggable parameters from generated objects.
        /// </summary>
        /// <returns>The entries.</returns>
        public Dictionary<Guid, IEnumerable<IAutoCodeParameter>> GetParameterAccessEntries()
        {
           // No debuggable parameters are exposed, and the method returns null.
           return null;
        }

        /// <summary>
        /// Called when automatically generate code object is added to application.
        /// </summary>
        /// <param name="masterObjectId">The parent object identifier.</param>
        /// <returns>
        ///   <c>true</c> if the initialization was successfully,otherwise <c>false</c>.
        /// </returns>
        public bool Initialize(Guid masterObjectId)
        {
            // Registers the given master as the primary monitored object. Every project walk in
            // the class starts from it, so this must run before Enabled, BeforeGenerate or
            // GenerateCode.
            this.PrimaryMonitoredObject = APEnvironment.AutoCodeManager.Factories.CreateMonitoredObject(masterObjectId, 1, 1);

            // A missing application, or a missing task configuration under it, makes Initialize
            // throw a plain Exception. It never returns false.
            if (this.ApplicationObjectId == Guid.Empty)
            {
                throw new Exception();
            }
            var taskConfig = ProjectHelper.FindObjectBelow<ITaskConfigObject>(this.ApplicationObjectId);
            if (taskConfig == null)
            {
                throw new Exception();
            }

            return true;
        }

        /// <summary>
        /// Gets the required program plugs for pou's to be passed to Initialize
        /// </summary>
        /// <value>The required objects.</value>
        public List<IRequiredObject> RequiredObjects { get; } = new List<IRequiredObject>
        {
            APEnvironment.AutoCodeManager.Factories.CreateRequiredScheduledCodeNgaObject(ScanPouUniqueId, RequiredCodeObjectType.ST_PROGRAM, "ServiceData", true, "Freewheeling", TaskPosition.Start, 1000),
            APEnvironment.AutoCodeManager.Factories.CreateRequiredScheduledCodeNgaObject(ReadPouUniqueId, RequiredCodeObjectType.ST_PROGRAM, "ReadMappings", true, "Freewheeling", TaskPosition.Start, 1000),
            APEnvironment.AutoCodeManager.Factories.CreateRequiredScheduledCodeNgaObject(WritePouUniqueId, RequiredCodeObjectType.ST_PROGRAM, "WriteMappings", true, "Freewheeling", TaskPosition.End, 1000),
            APEnvironment.AutoCodeManager.Factories.CreateRequiredScheduledCodeNgaObject(InitPouUniqueId, RequiredCodeObjectType.ST_PROGRAM, "Initialize", true, "Initial", TaskPosition.Start, 0)
        };
    }
}
