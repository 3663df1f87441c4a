/*
 * Plain data holders that describe a Sercos III slave device. One Sercos3SlaveData instance
 * carries addressing, identification checks, timing settings and many parameter, variable and
 * connection lists. It also links to per-module, safety-connection and exported-parameter records.
 * None of these types has methods and every field is public and mutable, so any code that fills or
 * reads them shares the same instances directly.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// Each collection field is created when the object is built, so a new slave shows empty lists
    /// rather than null. Other starting values are the address "0", a cycle factor of 1 and the
    /// Async connection check, while the remaining numeric and bool fields start at zero or false.
    /// </summary>
    internal class Sercos3SlaveData
    {
        /// <summary>
        /// Sercos address
        /// </summary> 
        public string stSercosAddress = "0";

        /// <summary>
		/// Optional slave
		/// </summary>
		public bool bOptional;

		/// <summary>
		/// Device Type Identification
		/// </summary>
		public string stDeviceID = string.Empty;
		
		/// <summary>
		/// Topological address
		/// </summary>
		public ushort usTopologicalAddress;
		
		/// <summary>
		/// VendorCode
		/// </summary>
		public int iVendorCode;
		
		/// <summary>
		/// Check vendor
		/// </summary>
		public bool bVendorCheck;
		
		/// <summary>
		/// Check ID
		/// </summary>
		public bool bDeviceIdCheck;

		/// <summary>
		/// Cycle time factor
		/// </summary>
		public uint uiCycleFactor = 1;

		/// <summary>
		/// Connection check
		/// </summary>
		public ConnectionCheck ConnectionCheck = ConnectionCheck.Async;
		
		/// <summary>
		/// FSP Sercos-Module
		/// </summary>

		public uint uiFSP;

		/// <summary>
		/// These ArrayList fields hold plain objects, so every element must be cast when read back.
		/// An element of the wrong type only fails at that cast, not when it is added.
		/// </summary>
		public System.Collections.ArrayList cp2params = new System.Collections.ArrayList();

		public System.Collections.ArrayList cp3params = new System.Collections.ArrayList();

		public System.Collections.ArrayList cp4params = new System.Collections.ArrayList();

		public System.Collections.ArrayList cp2ModuleParams = new System.Collections.ArrayList();
		public System.Collections.ArrayList cp3ModuleParams = new System.Collections.ArrayList();
		public System.Collections.ArrayList cp4ModuleParams = new System.Collections.ArrayList();

		public System.Collections.ArrayList inputvariables = new System.Collections.ArrayList();

		public System.Collections.ArrayList outputvariables = new System.Collections.ArrayList();

		public uint uiConnectionNumber;

        public System.Collections.ArrayList connections = new System.Collections.ArrayList();

        public System.Collections.ArrayList functionGroups = new System.Collections.ArrayList();

        public System.Collections.ArrayList moduleTypeCodes = new System.Collections.ArrayList();
		
		public bool bConnectionByLength;

		public bool bModuleDiagnosis;

		public uint uiNumberDiagnosisBits;

		/// <summary>
		/// Unlike the ArrayList fields above, these lists are typed as uint, so entries need no
		/// cast when read back.
		/// </summary>
		public System.Collections.Generic.List<uint> scptypes = new System.Collections.Generic.List<uint>();

		public System.Collections.Generic.List<uint> liRegplacedFgEidn = new System.Collections.Generic.List<uint>();
		
		public uint uiATBitSize;

		public uint uiMDTBitSize;

		public System.Collections.ArrayList ATList = new System.Collections.ArrayList();

		public System.Collections.ArrayList MDTList = new System.Collections.ArrayList();

		public bool bSmpIO;

		public System.Collections.Generic.List<ReplaceFgParam> liReplaceFgParam = new System.Collections.Generic.List<ReplaceFgParam>();

		public System.Collections.Generic.List<uint> liIecModIds = new System.Collections.Generic.List<uint>();

		/// <summary>
		/// Keys are unique per dictionary. Dictionary.Add throws on a key that is already present,
		/// while assigning through the indexer replaces the stored FunctionGroupItem.
		/// </summary>
		public System.Collections.Generic.Dictionary<uint, FunctionGroupItem> dictSMPGroups = new System.Collections.Generic.Dictionary<uint, FunctionGroupItem>();

		public System.Collections.Generic.List<SafetyConnectionSMP> liSafetyConnection = new System.Collections.Generic.List<SafetyConnectionSMP>();

		public System.Collections.Generic.List<Sercos3ModuleData> moduleList = new System.Collections.Generic.List<Sercos3ModuleData>();

        public uint uiOVSInstanceCounter;

		/// <summary>
		/// list of all ovs parameters from the changed functiongroup
		/// </summary>
        public System.Collections.Generic.List<IDNITEM> liOvsParams = new System.Collections.Generic.List<IDNITEM>();

    }

    internal class SafetySMPSession
    {
        public ushort uiSessionId;

        public uint uiContainerIDN;
    }

    /// <summary>
    /// All four sessions are created together with the connection, so they can be read without a
    /// null check unless code assigns null to them later.
    /// </summary>
    internal class SafetyConnectionSMP
    {
        public uint uiIecModId;

        public SafetySMPSession CyclicIn = new SafetySMPSession();

        public SafetySMPSession CyclicOut = new SafetySMPSession();

        public SafetySMPSession AcyclicIn = new SafetySMPSession();

        public SafetySMPSession AcyclicOut = new SafetySMPSession();
    }

	internal class Sercos3ModuleData
    {
		/// <summary>
		/// This stays Guid.Empty until it is assigned, so comparing with Guid.Empty shows whether a
		/// module has an object identity yet.
		/// </summary>
		public System.Guid ObjectGuid = System.Guid.Empty;

		public System.Collections.Generic.List<Sercos3ExportParameterData> paramlist = new System.Collections.Generic.List<Sercos3ExportParameterData>();
	}

	/// <summary>
	/// Because subelements holds this same type, one exported parameter can form a tree of any
	/// depth. Code that walks it has to recurse, or loop, through every subelements list.
	/// </summary>
	internal class Sercos3ExportParameterData
    {
		public uint uiParameterId;
		public uint uiBitOffset;
		public uint uiBitSize;
		public uint uiConnectionNumber;

		/// <summary>
		/// list for subelements parameter (idn element), default is empty
		/// </summary>
		/// type Sercos3ExportParameterData
		public System.Collections.Generic.List<Sercos3ExportParameterData> subelements = new System.Collections.Generic.List<Sercos3ExportParameterData>();
	}
}
