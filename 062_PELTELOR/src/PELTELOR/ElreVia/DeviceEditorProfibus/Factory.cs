/*
 * Supplies the pieces a ProfiBus device editor uses for GSD import: a factory that creates a new
 * GsdDeviceDescriptionConverter and supplies its localized name and file filter, a family of
 * exceptions that carry a GsdErrorID and a line number, and a catalog of parameter descriptors
 * kept in static readonly fields. BaseParameter descriptors are addressed by Father plus Name.
 * Parameter descriptors are addressed by a numeric ID through NameRef. The holder classes build
 * their type strings from StdTypes and BaseTypes and read each other's fields, so their static
 * initializers run on first access. Several holders also share the same Parameter instances.
 */
using System;
using System.Text;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Utilities;

using _3S.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	/// <summary>
	/// Keeps no state: each property read goes back to the resource manager, and nothing is cached
	/// between calls.
	/// </summary>
	[TypeGuid("{BC118CC4-7273-4ba0-AD4C-07EB2B94F315}")]
	public class GsdDeviceDescriptionConverterFactory : IDeviceDescriptionConverterFactory
	{
        #region IDeviceDescriptionConverterFactory Members

        /// <summary>
        /// Looks up the display name under the key GsdDeviceDescriptionConverter_Name, resolved
        /// against the Strings type.
        /// </summary>
        public string Name
		{
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GsdDeviceDescriptionConverter_Name"); }
		}

        /// <summary>
        /// Returns a new converter on every call, so two callers never share converter state
        /// through this factory.
        /// </summary>
        public IDeviceDescriptionConverter Create()
		{
			return new GsdDeviceDescriptionConverter();
		}

        public string FileFilter
        {
            // The filter text comes from resources under the key
            // GsdDeviceDescriptionConverter_Filter, so it can differ by UI language.
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GsdDeviceDescriptionConverter_Filter"); }
        }

        #endregion
    }

	/// <summary>
	/// Carries only a message. ErrorID keeps the default value of GsdErrorID, and LineNr stays -1
	/// unless a caller sets them after construction.
	/// </summary>
	public class GsdEndOfFileException: GsdException
	{
		public GsdEndOfFileException()
			:base("Unexpected EOF")
		{
		}

		/// <summary>
		/// Used in place of the parameterless form when the caller has more specific text than
		/// Unexpected EOF.
		/// </summary>
		public GsdEndOfFileException(string message)
			:base(message)
		{
		}
	}

	/// <summary>
	/// Base of the GSD error types, so catching it also catches the end-of-file and end-of-block
	/// exceptions.
	/// </summary>
	public class GsdException: Exception
	{
		/// <summary>
		/// -1 means no source line is known. Only the two-argument error-ID constructor or the
		/// LineNr setter replace it.
		/// </summary>
		private int lineNr = -1;
		/// <summary>
		/// Keeps its default value when the exception is built from a message alone.
		/// </summary>
		private GsdErrorID errorID;

		public GsdException(string message)
			:base(message)
		{
		}

		/// <summary>
		/// The error-ID constructors pass no message to Exception, so Message is the framework's
		/// default text and handlers have to read ErrorID instead.
		/// </summary>
		public GsdException(GsdErrorID errorID)
		{
			this.errorID = errorID;
		}

		public GsdException(GsdErrorID errorID, int lineNr)
		{
			this.errorID = errorID;
			this.lineNr = lineNr;
		}

		/// <summary>
		/// Settable, so a handler further up can attach the line number to an exception that was
		/// thrown without one.
		/// </summary>
		public int LineNr
		{
			get{ return lineNr; }
			set { lineNr = value; }
		}

		public GsdErrorID ErrorID
		{
			get { return errorID; }
			set { errorID = value; }
		}
	}

	public class GsdEndOfBlockException: GsdException
	{
		/// <summary>
		/// Always reports GsdErrorID.END_OF_BLOCK_SN. The block name and line arguments are not
		/// stored, so LineNr reads -1 until someone sets it.
		/// </summary>
		public GsdEndOfBlockException(string stBlock, int nLine)
			:base(GsdErrorID.END_OF_BLOCK_SN)
		{
			
		}
	}

    /// <summary>
    /// Base class for all common parameters
    /// </summary>
    /// <remarks>
    /// Contains all common properties needed for the Property view and the IDevicePrmWalker algorithm. In addition this class contains some methods for The GSD-Importer.
    /// </remarks>
    internal class BaseParameter
    {
        /// <summary>
        /// Type name of the enclosing structure, for example TMasterPrmSet for MasterPrmComponents.
        /// A null value is read back as an empty string through Father.
        /// </summary>
        private string _father;
        private string _name;
        private string _visiblename;
        private string _desc;
        private string _type;
        private string _unit;

        /// <summary>
        /// Passes null for visible name, description and unit. VisibleName then falls back to Name,
        /// and HasDesc and HasUnit are false.
        /// </summary>
        public BaseParameter(string father, string name, string type)
            : this(father, name, type, null, null, null)
        {
        }

        /// <summary>
        /// Stores every argument as given, with no checks, so name and type may be null.
        /// </summary>
        public BaseParameter(string father, string name, string type, string visiblename, string desc, string unit)
        {
            this._father = father;
            this._name = name;
            this._visiblename = visiblename;
            this._desc = desc;
            this._type = type;
            this._unit = unit;
        }

        /// <summary>
        /// Virtual because Parameter replaces the getter with one that throws.
        /// </summary>
        public virtual string Father
        {
            get
            {
                if (_father == null)
                {
                    return string.Empty;
                }
                return _father;
            }
            set
            {
                _father = value;
            }
        }

        /// <summary>
        /// Joins Father and Name with a dot: tSlot in MasterPrmComponents gives
        /// TMasterPrmSet.tSlot, and a missing father gives a result that starts with the dot. It
        /// reads the virtual Father, so a subclass whose Father getter throws must also override
        /// NameRef, as Parameter does.
        /// </summary>
        public virtual string NameRef
        {
            get
            {
                // Seeded from the Father property rather than _father, so a null father
                // contributes an empty string instead of failing.
                StringBuilder sb = new StringBuilder(Father);
                sb.Append(".");
                sb.Append(Name);
                return sb.ToString();
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// A null or empty visible name falls back to Name. Parameter's shorter constructor passes
        /// an empty string, so those parameters display their Name.
        /// </summary>
        public string VisibleName
        {
            get
            {
                if (_visiblename != null && _visiblename.Length > 0)
                {
                    return _visiblename;
                }

                return Name;
            }
        }

        /// <summary>
        /// Callers are expected to check this before using Desc, which may be null.
        /// </summary>
        public bool HasDesc
        {
            get
            {
                return (_desc != null && _desc.Length > 0);
            }
        }

        public string Desc
        {
            get
            {
                return _desc;
            }
        }

        /// <summary>
        /// False for null or empty. Parameter always passes an empty unit, so only BaseParameter
        /// entries such as the timing fields of MasterPrmComponents report a unit.
        /// </summary>
        public bool HasUnit
        {
            get
            {
                return (_unit != null && _unit.Length > 0);
            }
        }

        public string Unit
        {
            get
            {
                return _unit;
            }
        }

        /// <summary>
        /// A type name string. It can be a std-prefixed base type, an array form built by
        /// StdTypes.BuildArrayType, a structure name such as TSlavePrmSet, or null or empty for
        /// some entries.
        /// </summary>
        public string Type
        {
            get
            {
                return _type;
            }
        }
    }

    /// <summary>
    /// Describes a single device parameter (e.g. Baudrate, Address, ...).
    /// </summary>
    /// <remarks>
    /// Every device parameter identifies itself with an ID (actually this ID must be unique across all parameters). Parameters can only be included once in a list of parameters!
    /// </remarks>
    internal class Parameter : BaseParameter
    {
        /// <summary>
        /// Numeric key behind NameRef. IDs are distinct within each holder class below, but the
        /// same number recurs across holders. 327680 is MasterPrmSet, SlavePrmData and ConfigData,
        /// and 524288 is both UseDefaults and SymbolicValues.
        /// </summary>
        private int _id;

        /// <summary>
        /// Passes an empty visible name, so VisibleName returns Name.
        /// </summary>
        public Parameter(string name, int id, string type, string desc)
            : this(name, id, type, string.Empty, desc)
        {
        }

        /// <summary>
        /// Father is always null and the unit is empty here, because the parameter is identified by
        /// its ID rather than by a parent path.
        /// </summary>
        public Parameter(string name, int id, string type, string visiblename, string desc)
            : base(null, name, type, visiblename, desc, string.Empty)
        {
            this._id = id;
        }
        // Bei der Modellierung von Strukturen wird der FatherName in der Idke der jeweiligen Parameter kodiert

        public int Id
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// Only the getter is overridden. The inherited setter still stores a value, but reading
        /// Father on a Parameter always throws, so base-class code that reads it must not run on a
        /// Parameter.
        /// </summary>
        public override string Father
        {
            get
            {
                throw new InvalidOperationException("Parameters do not have a father");
            }
        }

        /// <summary>
        /// Builds the reference from the ID alone: id 65537 gives Id65537. This override keeps
        /// NameRef away from the throwing Father getter.
        /// </summary>
        public override string NameRef
        {
            get
            {
                return string.Format("Id{0:D}", Id);
            }
        }
    }

    /// <summary>
    /// Contains definitions of all common device parameters.
    /// </summary>
    /// <remarks>
    /// Common device parameters are parameters that both master and slave devices own (e.g. Inputs, Ouputs, ...).
    /// </remarks>
    internal abstract class CommonParams
    {
        protected CommonParams()
        {
            // everything is static
        }

        // [ParamRef]: statische Felder, da die obere Sicht auf den Providern auch statisch ist
        public static readonly Parameter NumberOfInputs = new Parameter("NumberOfInputs", 0, StdTypes.Word, "Number of input channels");
        /// <summary>
        /// Input and Output have neither a type nor a description, so Type and Desc are null and
        /// HasDesc is false for them. The pairs use IDs 0/1 and 65536/65537.
        /// </summary>
        public static readonly Parameter Input = new Parameter("Input", 1, null, null);
        public static readonly Parameter NumberOfOutputs = new Parameter("NumberOfOutputs", 65536, StdTypes.Word, "Number of output channels");
        public static readonly Parameter Output = new Parameter("Output", 65537, null, null);
    }

    /// <summary>
    /// Contains definitions of all ProfiBus master specific device parameters.
    /// </summary>
    /// <remarks>
    /// All she parameters defining a ProfiBus master in the third layer (ie. the desc file) are defined here. 
    /// </remarks>
    internal abstract class MasterParams
    {
        protected MasterParams()
        {
            // everything is static
        }

        /// <summary>
        /// A plain string, not a Parameter, so it takes no part in the ID scheme below.
        /// </summary>
        public static readonly string PREFIX_BAUDRATE = "Baudrate";


        // [ParamRef]: statische Felder, da die obere Sicht auf den Providern auch statisch ist
        public static readonly Parameter NumberOfInputs = CommonParams.NumberOfInputs;
        /// <summary>
        /// These four fields reference the same instances as CommonParams, so MasterParams.Input
        /// and SlaveParams.Input are equal by reference, and a Father set on one is seen through
        /// every holder.
        /// </summary>
        public static readonly Parameter Input = CommonParams.Input;
        public static readonly Parameter NumberOfOutputs = CommonParams.NumberOfOutputs;
        public static readonly Parameter Output = CommonParams.Output;
        /// <summary>
        /// Its Type, TMasterPrmSet, is the Father of every entry in MasterPrmComponents, so
        /// renaming the type here changes all of their NameRef values.
        /// </summary>
        public static readonly Parameter MasterPrmSet = new Parameter("DpParameter", 327680, "TMasterPrmSet", "Parameter set of the ProfiBus DP master");
        public static readonly Parameter AutoStart = new Parameter("AutoStart", 327681, StdTypes.Bool, "Perform automatic startup");
        public static readonly Parameter IdentNumber = new Parameter("IdentNumber", 393217, StdTypes.Word, "Ident number of the ProfiBus DP master");
        public static readonly Parameter Vendor = new Parameter("Vendor", 393218, StdTypes.String, "Vendor of the ProfiBus DP master device");
        public static readonly Parameter ModelName = new Parameter("ModelName", 393219, StdTypes.String, "Model name of the ProfiBus DP master device");
        /// <summary>
        /// The baudrate-related entries use structure type names such as TSupportedBaudrates and
        /// TBaudrateDefaults rather than std types.
        /// </summary>
        public static readonly Parameter SupportedBaudrates = new Parameter("SupportedBaudrates", 458752, "TSupportedBaudrates", "Supported baudrates of the device");
        public static readonly Parameter DefaultsTqui = new Parameter("DefaultsTqui", 458753, "TBaudrateDefaults", "Baudrate specific defaults for Tqui");
        public static readonly Parameter DefaultsTrdy = new Parameter("DefaultsTrdy", 458754, "TBaudrateDefaults", "Baudrate specific defaults for Trdy");
        public static readonly Parameter DefaultsTsdi = new Parameter("DefaultsTsdi", 458755, "TBaudrateDefaults", "Baudrate specific defaults for Tsdi");
        public static readonly Parameter DefaultsTset = new Parameter("DefaultsTset", 458756, "TBaudrateDefaults", "Baudrate specific defaults for Tset");
        public static readonly Parameter DefaultsMaxTsdr = new Parameter("DefaultsMaxTsdr", 458757, "TBaudrateDefaults", "Baudrate specific defaults for max. Tsdr");
        public static readonly Parameter DefaultPollTime = new Parameter("DefaultPollTime", 458758, StdTypes.Word, "Default setting for the poll timeout");
        public static readonly Parameter AutoClearSupported = new Parameter("AutoClearSupported", 458759, StdTypes.Bool, "Master supports Auto-clear option");
        public static readonly Parameter DefaultTargetRotationTime = new Parameter("DefaultTargetRotationTime", 458761, "TBaudrateDefaults", "DefaultTargetRotationTime");
        public static readonly Parameter UseDefaults = new Parameter("UseDefaults", 524288, StdTypes.Bool, "Use default settings for selected baudrate");
        public static readonly Parameter DefaultSlaveWatchdogTime = new Parameter("DefaultSlaveWatchdogTime", 524289, "TBaudrateDefaults", "DefaultSlaveWatchdogTime");
        public static readonly Parameter DefaultDataControlTime = new Parameter("DefaultDataControlTime", 524290, "TBaudrateDefaults", "DefaultDataControlTime");
        public static readonly Parameter GroupPrm = new Parameter("Group", 589824, StdTypes.Byte, "Global group settings");
    }

    /// <summary>
    /// Contains 'Property view specific' properties which are common to ProfiBus modules and ProfiBus DP slaves.
    /// </summary>
    internal abstract class ModuleSlaveCommonParams
    {
        protected ModuleSlaveCommonParams()
        {
            // everything is static
        }

        /// <summary>
        /// SlaveParams and ModuleParams both take this one instance by field reference.
        /// </summary>
        public static readonly Parameter SymbolicValues = new Parameter("SymbolicValues", 524288, StdTypes.Bool, "Symbols are used to represent user parameter values");
    }

    /// <summary>
    /// Contains definitions of all ProfiBus slave specific device parameters.
    /// </summary>
    /// <remarks>
    /// All she parameters defining a ProfiBus slave in the third layer (ie. the desc file) are defined here. 
    /// </remarks>
    internal abstract class SlaveParams
    {
        protected SlaveParams()
        {
        }

        // Common Parameters
        public static readonly Parameter NumberOfInputs = CommonParams.NumberOfInputs;
        /// <summary>
        /// Like the master holder, these are references to the CommonParams instances, not copies.
        /// </summary>
        public static readonly Parameter Input = CommonParams.Input;
        public static readonly Parameter NumberOfOutputs = CommonParams.NumberOfOutputs;
        public static readonly Parameter Output = CommonParams.Output;

        // Module common Parameters
        public static readonly Parameter SymbolicValues = ModuleSlaveCommonParams.SymbolicValues;

        // Slave Parameters
        public static readonly Parameter SlavePrmData = new Parameter("SlavePrmData", 327680, "TSlavePrmData", "Configuration telegram of the ProfiBus DP slave");
        /// <summary>
        /// StationAddress is a single std:BYTE, unlike the structured entries around it.
        /// </summary>
        public static readonly Parameter StationAddress = new Parameter("StationAddress", 327681, StdTypes.Byte, "Station address of the slave");
        /// <summary>
        /// The field is called SlavePrmSet, but the parameter's Name is SlaveParams. Its Type,
        /// TSlavePrmSet, is the Father of the SlavePrmComponents entries.
        /// </summary>
        public static readonly Parameter SlavePrmSet = new Parameter("SlaveParams", 327682, "TSlavePrmSet", "Parameter set of a single ProfiBus DP slave");
        /// <summary>
        /// TSlaveDiag is the Father of SlaveDiagComponents, SlaveDiagStatus, the status bit classes
        /// and every enum-value class below.
        /// </summary>
        public static readonly Parameter SlaveDiag = new Parameter("SlaveDiag", 327936, "TSlaveDiag", "ProfiBus DP slave diagnostic information");
        public static readonly Parameter SlaveDiagAcknowledge = new Parameter("SlaveDiagAcknowledge", 327937, StdTypes.Bool, "ProfiBus DP slave diagnostic acknowledge");
    }

    /// <summary>
    /// Contains definitions of all ProfiBus module specific device parameters.
    /// </summary>
    /// <remarks>
    /// All she parameters defining a ProfiBus module in the third layer (ie. the desc file) are defined here. 
    /// </remarks>
    internal abstract class ModuleParams
    {
        protected ModuleParams()
        {
        }

        // Common Parameters
        public static readonly Parameter NumberOfInputs = CommonParams.NumberOfInputs;
        public static readonly Parameter Input = CommonParams.Input;
        public static readonly Parameter NumberOfOutputs = CommonParams.NumberOfOutputs;
        public static readonly Parameter Output = CommonParams.Output;

        // Module common Parameters
        public static readonly Parameter SymbolicValues = ModuleSlaveCommonParams.SymbolicValues;

        // Module Parameters
        public static readonly Parameter ConfigData = new Parameter("ConfigData", 327680, string.Empty, "Configuration data of the ProfiBus DP module");
        /// <summary>
        /// TUsrPrmData is both the Father of UsrPrmDataComponents and the Type of
        /// SlavePrmDataComponents.userPrmData, so slave parameter data and module extended data use
        /// one type name.
        /// </summary>
        public static readonly Parameter ExtPrmData = new Parameter("ExtPrmData", 327681, "TUsrPrmData", "Extended parameter data of the Profibus DP module");
        /// <summary>
        /// Stored as std:DINT, a signed 32-bit index.
        /// </summary>
        public static readonly Parameter ModuleIndex = new Parameter("ModuleIndex", 458752, StdTypes.DInt, "Index of the module in the slaves module list");
    }

    /// <summary>
    /// All Parameters within the TMasterPrmSet
    /// </summary>
    internal abstract class MasterPrmComponents
    {
        protected MasterPrmComponents()
        {
        }

        /// <summary>
        /// Each Father is read from MasterParams.MasterPrmSet.Type, so first access to this class
        /// initializes MasterParams before these fields. NameRef then gives values such as
        /// TMasterPrmSet.busParaLen.
        /// </summary>
        public static readonly BaseParameter busParaLen = new BaseParameter(MasterParams.MasterPrmSet.Type, "busParaLen", StdTypes.Word, "Bus parameter length", "Length of the master parameter set", null);
        public static readonly BaseParameter fdlAdd = new BaseParameter(MasterParams.MasterPrmSet.Type, "fdlAdd", StdTypes.Byte, "Station address", "Address of the master", null);
        public static readonly BaseParameter baudrate = new BaseParameter(MasterParams.MasterPrmSet.Type, "baudrate", StdTypes.Byte, "Baudrate", "Selected baudrate", null);
        /// <summary>
        /// Timing entries carry a unit string, so their HasUnit is true. busParaLen, fdlAdd and
        /// baudrate pass null and report no unit.
        /// </summary>
        public static readonly BaseParameter tSlot = new BaseParameter(MasterParams.MasterPrmSet.Type, "tSlot", StdTypes.Word, "TSL", "Slot time", "tBit");
        public static readonly BaseParameter minTsdr = new BaseParameter(MasterParams.MasterPrmSet.Type, "minTsdr", StdTypes.Word, "min. TSDR", "Minimum station delay responder time", "tBit");
        public static readonly BaseParameter maxTsdr = new BaseParameter(MasterParams.MasterPrmSet.Type, "maxTsdr", StdTypes.Word, "max. TSDR", "Maximum station delay responder time", "tBit");
        public static readonly BaseParameter tQui = new BaseParameter(MasterParams.MasterPrmSet.Type, "tQui", StdTypes.Byte, "TQUI", "Quiet time", "tBit");
        public static readonly BaseParameter tSetup = new BaseParameter(MasterParams.MasterPrmSet.Type, "tSetup", StdTypes.Byte, "TSET", "Setup time", "tBit");
        /// <summary>
        /// The only std:DWORD member of the master set; every other member is a byte or a word.
        /// </summary>
        public static readonly BaseParameter ttr = new BaseParameter(MasterParams.MasterPrmSet.Type, "ttr", StdTypes.DWord, "TTR", "Target rotation time", "tBit");
        public static readonly BaseParameter g = new BaseParameter(MasterParams.MasterPrmSet.Type, "g", StdTypes.Byte, "Gap update factor", "Gap update", null);
        public static readonly BaseParameter hsa = new BaseParameter(MasterParams.MasterPrmSet.Type, "hsa", StdTypes.Byte, "Highest station address", "Highest active station address", null);
        public static readonly BaseParameter maxRetryLimit = new BaseParameter(MasterParams.MasterPrmSet.Type, "maxRetryLimit", StdTypes.Byte, "max. retry limit", "Maximum retries if error occurs", null);
        public static readonly BaseParameter bpFlag = new BaseParameter(MasterParams.MasterPrmSet.Type, "bpFlag", StdTypes.Byte, "Bp flag", "Auto clear on / off", null);
        /// <summary>
        /// Units such as 100 µs and 10 ms are display text only; nothing in this file scales a
        /// value by them.
        /// </summary>
        public static readonly BaseParameter minSlaveInterval = new BaseParameter(MasterParams.MasterPrmSet.Type, "minSlaveInterval", StdTypes.Word, "min. slave interval", "Minimum slave interval time", "100 µs");
        public static readonly BaseParameter pollTimeout = new BaseParameter(MasterParams.MasterPrmSet.Type, "pollTimeout", StdTypes.Word, "Poll timeout", "Poll timeout", "10 ms");
        public static readonly BaseParameter dataControlTime = new BaseParameter(MasterParams.MasterPrmSet.Type, "dataControlTime", StdTypes.Word, "Data control time", "Data control time", "ms");
    }

    /// <summary>
    /// All Parameters within the TSlavePrmData
    /// </summary>
    internal abstract class SlavePrmDataComponents
    {
        protected SlavePrmDataComponents()
        {
        }

        /// <summary>
        /// Built with the three-argument constructor, so these entries have no visible name,
        /// description or unit, and VisibleName equals Name.
        /// </summary>
        public static readonly BaseParameter stationStatus = new BaseParameter(SlaveParams.SlavePrmData.Type, "stationStatus", StdTypes.Byte);
        public static readonly BaseParameter wdFact1 = new BaseParameter(SlaveParams.SlavePrmData.Type, "wdFact1", StdTypes.Byte);
        public static readonly BaseParameter wdFact2 = new BaseParameter(SlaveParams.SlavePrmData.Type, "wdFact2", StdTypes.Byte);
        public static readonly BaseParameter minTsdr = new BaseParameter(SlaveParams.SlavePrmData.Type, "minTsdr", StdTypes.Byte);
        /// <summary>
        /// BuildArrayType with BaseTypes.Byte and 2 gives std:ARRAY[0..1] OF BYTE. The element type
        /// comes from BaseTypes, so it carries no std: prefix.
        /// </summary>
        public static readonly BaseParameter identNumber = new BaseParameter(SlaveParams.SlavePrmData.Type, "identNumber", StdTypes.BuildArrayType(BaseTypes.Byte, 2));
        public static readonly BaseParameter group = new BaseParameter(SlaveParams.SlavePrmData.Type, "group", StdTypes.Byte);
        /// <summary>
        /// Takes its type from ModuleParams, so ModuleParams must be initialized before this field
        /// is read.
        /// </summary>
        public static readonly BaseParameter userPrmData = new BaseParameter(SlaveParams.SlavePrmData.Type, "userPrmData", ModuleParams.ExtPrmData.Type);
    }

    /// <summary>
    /// All Parameters within the ExtPrmData
    /// </summary>
    internal abstract class UsrPrmDataComponents
    {
        protected UsrPrmDataComponents()
        {
        }

        /// <summary>
        /// Both entries have a null Type, so code that reads Type has to handle null.
        /// </summary>
        public static readonly BaseParameter userParameter = new BaseParameter(ModuleParams.ExtPrmData.Type, "userParameter", null);
        public static readonly BaseParameter FParameter = new BaseParameter(ModuleParams.ExtPrmData.Type, "FParameter", null);
    }

    /// <summary>
    /// All Parameters within the TSlavePrmSet
    /// </summary>
    internal abstract class SlavePrmComponents
    {
        protected SlavePrmComponents()
        {
        }

        /// <summary>
        /// Father is TSlavePrmSet, so NameRef gives values such as TSlavePrmSet.slFlag.
        /// </summary>
        public static readonly BaseParameter slFlag = new BaseParameter(SlaveParams.SlavePrmSet.Type, "slFlag", StdTypes.Byte);
        public static readonly BaseParameter slaveType = new BaseParameter(SlaveParams.SlavePrmSet.Type, "slaveType", StdTypes.Byte);
        public static readonly BaseParameter maxDiagDataLen = new BaseParameter(SlaveParams.SlavePrmSet.Type, "maxDiagDataLen", StdTypes.Byte);
        public static readonly BaseParameter maxAlarmLen = new BaseParameter(SlaveParams.SlavePrmSet.Type, "maxAlarmLen", StdTypes.Byte);
        public static readonly BaseParameter maxChannelDataLen = new BaseParameter(SlaveParams.SlavePrmSet.Type, "maxChannelDataLen", StdTypes.Byte);
        public static readonly BaseParameter diagUpdDelay = new BaseParameter(SlaveParams.SlavePrmSet.Type, "diagUpdDelay", StdTypes.Byte);
        public static readonly BaseParameter alarmMode = new BaseParameter(SlaveParams.SlavePrmSet.Type, "alarmMode", StdTypes.Byte);
        public static readonly BaseParameter addSlFlag = new BaseParameter(SlaveParams.SlavePrmSet.Type, "addSlFlag", StdTypes.Byte);
        /// <summary>
        /// BuildArrayType with 6 gives std:ARRAY[0..5] OF BYTE, six elements.
        /// </summary>
        public static readonly BaseParameter reserved = new BaseParameter(SlaveParams.SlavePrmSet.Type, "reserved", StdTypes.BuildArrayType(BaseTypes.Byte, 6));
    }

    /// <summary>
    /// All Parameters within the TSlaveDiag
    /// </summary>
    internal abstract class SlaveDiagComponents
    {
        protected SlaveDiagComponents()
        {
        }

        /// <summary>
        /// Status1 and Status2 take their type from the Name of the SlaveDiagStatus entries,
        /// TStatus1 and TStatus2, so this class depends on SlaveDiagStatus being initialized first.
        /// </summary>
        public static readonly BaseParameter Status1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Status1", SlaveDiagStatus.Status1.Name);
        public static readonly BaseParameter Status2 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Status2", SlaveDiagStatus.Status2.Name);
        public static readonly BaseParameter Status3 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Status3", StdTypes.Byte);
        public static readonly BaseParameter MasterAddress = new BaseParameter(SlaveParams.SlaveDiag.Type, "MasterAddress", StdTypes.Byte);
        public static readonly BaseParameter IdentNumberHigh = new BaseParameter(SlaveParams.SlaveDiag.Type, "IdentNumberHigh", StdTypes.Byte);
        public static readonly BaseParameter IdentNumberLow = new BaseParameter(SlaveParams.SlaveDiag.Type, "IdentNumberLow", StdTypes.Byte);
        public static readonly BaseParameter ExtDiagLen = new BaseParameter(SlaveParams.SlaveDiag.Type, "ExtDiagLen", StdTypes.Byte);
        /// <summary>
        /// Null Type, unlike the byte fields before it.
        /// </summary>
        public static readonly BaseParameter ExtDiag = new BaseParameter(SlaveParams.SlaveDiag.Type, "ExtDiag", null);
    }

    /// <summary>
    /// Status of slave 1. and 2. diag byte
    /// </summary>
    internal abstract class SlaveDiagStatus
    {
        protected SlaveDiagStatus()
        {
        }

        /// <summary>
        /// These Names double as the type names used by SlaveDiagComponents, so changing one
        /// changes that type string too.
        /// </summary>
        public static readonly BaseParameter Status1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "TStatus1", StdTypes.Byte);
        public static readonly BaseParameter Status2 = new BaseParameter(SlaveParams.SlaveDiag.Type, "TStatus2", StdTypes.Byte);
    }

    /// <summary>
    /// All Parameters within the Status1
    /// </summary>
    internal abstract class SlaveDiagStatus1Components
    {
        protected SlaveDiagStatus1Components()
        {
        }

        /// <summary>
        /// Each bit's Type is the plain string Enum_Status1_BitN. Nothing in this file ties it to
        /// the SlaveDiatStatus1BitNEnums classes beyond the matching name pattern.
        /// </summary>
        public static readonly BaseParameter Status1_Bit0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit0", "Enum_Status1_Bit0");
        public static readonly BaseParameter Status1_Bit1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit1", "Enum_Status1_Bit1");
        public static readonly BaseParameter Status1_Bit2 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit2", "Enum_Status1_Bit2");
        public static readonly BaseParameter Status1_Bit3 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit3", "Enum_Status1_Bit3");
        public static readonly BaseParameter Status1_Bit4 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit4", "Enum_Status1_Bit4");
        public static readonly BaseParameter Status1_Bit5 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit5", "Enum_Status1_Bit5");
        public static readonly BaseParameter Status1_Bit6 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit6", "Enum_Status1_Bit6");
        public static readonly BaseParameter Status1_Bit7 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit7", "Enum_Status1_Bit7");
    }

    /// <summary>
    /// The EnumValues of Status1Bit0
    /// </summary>
    internal abstract class SlaveDiatStatus1Bit0Enums
    {
        protected SlaveDiatStatus1Bit0Enums()
        {
        }

        /// <summary>
        /// Each enum class holds two Bool entries: the text for a set bit, and 0 for a clear one.
        /// The text is the Name, so NameRef gives, for example, TSlaveDiag.Station does not exist,
        /// spaces included.
        /// </summary>
        public static readonly BaseParameter Status1Bit0_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Station does not exist", StdTypes.Bool);
        public static readonly BaseParameter Status1Bit0_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
    }

    /// <summary>
    /// The EnumValues of Status1Bit1
    /// </summary>
    internal abstract class SlaveDiatStatus1Bit1Enums
    {
        protected SlaveDiatStatus1Bit1Enums()
        {
        }

        /// <summary>
        /// Same pattern as the bit 0 entries: set text first, then 0.
        /// </summary>
        public static readonly BaseParameter Status1Bit1_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Station not ready", StdTypes.Bool);
        public static readonly BaseParameter Status1Bit1_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
    }

    /// <summary>
    /// The EnumValues of Status1Bit2
    /// </summary>
    internal abstract class SlaveDiatStatus1Bit2Enums
    {
        protected SlaveDiatStatus1Bit2Enums()
        {
        }

        public static readonly BaseParameter Status1Bit2_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Cfg fault", StdTypes.Bool);
        public static readonly BaseParameter Status1Bit2_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
    }

    /// <summary>
    /// The EnumValues of Status1Bit3
    /// </summary>
    internal abstract class SlaveDiatStatus1Bit3Enums
    {
        protected SlaveDiatStatus1Bit3Enums()
        {
        }

        public static readonly BaseParameter Status1Bit3_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Ext diag available", StdTypes.Bool);
        public static readonly BaseParameter Status1Bit3_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
    }

    /// <summary>
    /// The EnumValues of Status1Bit4
    /// </summary>
    internal abstract class SlaveDiatStatus1Bit4Enums
    {
        protected SlaveDiatStatus1Bit4Enums()
        {
        }

        public static readonly BaseParameter Status1Bit4_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Not supported", StdTypes.Bool);
        public static readonly BaseParameter Status1Bit4_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
    }

    /// <summary>
    /// The EnumValues of Status1Bit5
    /// </summary>
    internal abstract class SlaveDiatStatus1Bit5Enums
    {
        protected SlaveDiatStatus1Bit5Enums()
        {
        }

        public static readonly BaseParameter Status1Bit5_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Invalid slave response", StdTypes.Bool);
        public static readonly BaseParameter Status1Bit5_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
    }

    /// <summary>
    /// The EnumValues of Status1Bit6
    /// </summary>
    internal abstract class SlaveDiatStatus1Bit6Enums
    {
        protected SlaveDiatStatus1Bit6Enums()
        {
        }

        public static readonly BaseParameter Status1Bit6_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Parameter fault", StdTypes.Bool);
        public static readonly BaseParameter Status1Bit6_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
    }

    /// <summary>
    /// The EnumValues of Status1Bit7
    /// </summary>
    internal abstract class SlaveDiatStatus1Bit7Enums
    {
        protected SlaveDiatStatus1Bit7Enums()
        {
        }

        public static readonly BaseParameter Status1Bit7_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Master lock", StdTypes.Bool);
        public static readonly BaseParameter Status1Bit7_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
    }

    /// <summary>
    /// All Parameters within the Status2
    /// </summary>
    internal abstract class SlaveDiagStatus2Components
    {
        protected SlaveDiagStatus2Components()
        {
        }

        /// <summary>
        /// These use the same Bit0 to Bit7 Names as the Status1 bits under the same Father, so
        /// their NameRef values are identical, for example TSlaveDiag.Bit0, and only the Type tells
        /// them apart.
        /// </summary>
        public static readonly BaseParameter Status2_Bit0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit0", "Enum_Status2_Bit0");
        public static readonly BaseParameter Status2_Bit1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit1", "Enum_Status2_Bit1");
        public static readonly BaseParameter Status2_Bit2 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit2", "Enum_Status2_Bit2");
        public static readonly BaseParameter Status2_Bit3 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit3", "Enum_Status2_Bit3");
        public static readonly BaseParameter Status2_Bit4 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit4", "Enum_Status2_Bit4");
        public static readonly BaseParameter Status2_Bit5 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit5", "Enum_Status2_Bit5");
        public static readonly BaseParameter Status2_Bit6 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit6", "Enum_Status2_Bit6");
        public static readonly BaseParameter Status2_Bit7 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit7", "Enum_Status2_Bit7");
    }

    /// <summary>
    /// The EnumValues of Status2Bit0
    /// </summary>
    internal abstract class SlaveDiatStatus2Bit0Enums
    {
        protected SlaveDiatStatus2Bit0Enums()
        {
        }

        /// <summary>
        /// The Name string is used verbatim both as display text and inside NameRef, so editing its
        /// spelling also changes the reference string.
        /// </summary>
        public static readonly BaseParameter Status2Bit0_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Slae must be parametrized", StdTypes.Bool);
        public static readonly BaseParameter Status2Bit0_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
    }

    /// <summary>
    /// The EnumValues of Status2Bit1
    /// </summary>
    internal abstract class SlaveDiatStatus2Bit1Enums
    {
        protected SlaveDiatStatus2Bit1Enums()
        {
        }

        public static readonly BaseParameter Status2Bit1_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Static diagnosis", StdTypes.Bool);
        public static readonly BaseParameter Status2Bit1_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
    }

    /// <summary>
    /// The EnumValues of Status2Bit2
    /// </summary>
    internal abstract class SlaveDiatStatus2Bit2Enums
    {
        protected SlaveDiatStatus2Bit2Enums()
        {
        }

        public static readonly BaseParameter Status2Bit2_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Always on", StdTypes.Bool);
        public static readonly BaseParameter Status2Bit2_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
    }

    /// <summary>
    /// The EnumValues of Status2Bit3
    /// </summary>
    internal abstract class SlaveDiatStatus2Bit3Enums
    {
        protected SlaveDiatStatus2Bit3Enums()
        {
        }

        public static readonly BaseParameter Status2Bit3_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Watchdog active", StdTypes.Bool);
        public static readonly BaseParameter Status2Bit3_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
    }

    /// <summary>
    /// The EnumValues of Status2Bit4
    /// </summary>
    internal abstract class SlaveDiatStatus2Bit4Enums
    {
        protected SlaveDiatStatus2Bit4Enums()
        {
        }

        public static readonly BaseParameter Status2Bit4_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Freeze command received", StdTypes.Bool);
        public static readonly BaseParameter Status2Bit4_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
    }

    /// <summary>
    /// The EnumValues of Status2Bit5
    /// </summary>
    internal abstract class SlaveDiatStatus2Bit5Enums
    {
        protected SlaveDiatStatus2Bit5Enums()
        {
        }

        public static readonly BaseParameter Status2Bit5_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Sync command received", StdTypes.Bool);
        public static readonly BaseParameter Status2Bit5_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
    }

    /// <summary>
    /// The EnumValues of Status2Bit6
    /// </summary>
    internal abstract class SlaveDiatStatus2Bit6Enums
    {
        protected SlaveDiatStatus2Bit6Enums()
        {

        }

        /// <summary>
        /// The set state of this bit is named reserved.
        /// </summary>
        public static readonly BaseParameter Status2Bit6_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "reserved", StdTypes.Bool);
        public static readonly BaseParameter Status2Bit6_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
    }

    /// <summary>
    /// The EnumValues of Status2Bit7
    /// </summary>
    internal abstract class SlaveDiatStatus2Bit7Enums
    {
        protected SlaveDiatStatus2Bit7Enums()
        {
        }

        /// <summary>
        /// The last enum pair follows the same two-entry pattern as every class above it.
        /// </summary>
        public static readonly BaseParameter Status2Bit7_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Diag deactivated", StdTypes.Bool);
        public static readonly BaseParameter Status2Bit7_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
    }

    /// <summary>
    /// Static readonly ints rather than const, so they are read at run time and cannot appear in
    /// switch case labels or attribute arguments. The DP entries are 32 to 36, and the PCI entries
    /// are 256 and 257.
    /// </summary>
    internal abstract class ModuleTypeIds
    {
        protected ModuleTypeIds()
        {
        }

        public static readonly int DpMaster = 32;
        public static readonly int DpSlave = 33;
        public static readonly int DpDevice = 34;
        public static readonly int DpModuleMaster = 35;
        public static readonly int DpModuleSlave = 36;
        public static readonly int PciMaster = 256;
        public static readonly int PciSlave = 257;
    }

    /// <summary>
    /// Base types used in std.lib and std.profibus
    /// </summary>
    internal abstract class BaseTypes
    {
        /// <summary>
        /// Upper-case names without a prefix. StdTypes adds std: to them, and BuildArrayType
        /// accepts either form as its element type.
        /// </summary>
        protected BaseTypes()
        {
        }

        public static readonly string Bit = "BIT";
        public static readonly string Bool = "BOOL";
        public static readonly string Byte = "BYTE";
        public static readonly string Word = "WORD";
        public static readonly string DWord = "DWORD";
        public static readonly string USInt = "USINT";
        public static readonly string UInt = "UINT";
        public static readonly string UDInt = "UDINT";
        public static readonly string SInt = "SINT";
        public static readonly string Int = "INT";
        public static readonly string DInt = "DINT";
        public static readonly string Real = "REAL";
        public static readonly string String = "STRING";
        public static readonly string Array = "ARRAY";
    }

    /// <summary>
    /// std types
    /// </summary>
    internal abstract class StdTypes
    {
        /// <summary>
        /// Must stay above the fields that use it. Static initializers run in text order, so if it
        /// were declared later the concatenation would see null and produce BOOL instead of
        /// std:BOOL.
        /// </summary>
        private static readonly string PREFIX_STD = "std:";

        public static readonly string Bit = PREFIX_STD + BaseTypes.Bit;
        public static readonly string Bool = PREFIX_STD + BaseTypes.Bool;
        public static readonly string Byte = PREFIX_STD + BaseTypes.Byte;
        public static readonly string Word = PREFIX_STD + BaseTypes.Word;
        public static readonly string DWord = PREFIX_STD + BaseTypes.DWord;
        public static readonly string USInt = PREFIX_STD + BaseTypes.USInt;
        public static readonly string UInt = PREFIX_STD + BaseTypes.UInt;
        public static readonly string UDInt = PREFIX_STD + BaseTypes.UDInt;
        public static readonly string SInt = PREFIX_STD + BaseTypes.SInt;
        public static readonly string Int = PREFIX_STD + BaseTypes.Int;
        public static readonly string DInt = PREFIX_STD + BaseTypes.DInt;
        public static readonly string Real = PREFIX_STD + BaseTypes.Real;
        public static readonly string String = PREFIX_STD + BaseTypes.String;
        public static readonly string Array = PREFIX_STD + BaseTypes.Array;

        /// <summary>
        /// The upper bound is nLength - 1: (BYTE, 6) gives std:ARRAY[0..5] OF BYTE. A length of 0
        /// is accepted and gives [0..-1], and a negative length throws ArgumentOutOfRangeException.
        /// stBaseType is inserted as given, so a null element type leaves nothing after OF.
        /// </summary>
        public static string BuildArrayType(string stBaseType, int nLength)
        {
            if (nLength < 0)
            {
                throw new ArgumentOutOfRangeException("nLength", nLength, "Length has to be >= 0");
            }

            return string.Format("{0}[0..{1}] OF {2}", Array, nLength - 1, stBaseType);
        }

        /// <summary>
        /// Writes nLength - 1 in parentheses: 10 gives std:STRING(9), and 0 gives std:STRING(-1). A
        /// negative length throws ArgumentOutOfRangeException.
        /// </summary>
        public static string BuildStringType(int nLength)
        {
            if (nLength < 0)
            {
                throw new ArgumentOutOfRangeException("nLength", nLength, "Length has to be >= 0");
            }

            return string.Format("{0}({1})", String, nLength - 1);
        }

        /// <summary>
        /// Protected, like the other holders, so the class cannot be created from outside and
        /// serves only as a holder of static members.
        /// </summary>
        protected StdTypes()
        {
        }
    }
}
