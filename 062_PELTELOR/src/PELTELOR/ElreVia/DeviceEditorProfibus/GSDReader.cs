/*
 * Holds data read from a device description: parameter texts, extended user parameter definitions
 * with data types, ranges and allowed values, constant and referenced parameter blocks, diagnostic
 * bits and areas, slots, physical interface delays and modules. Most classes are plain containers
 * with public fields or pass-through properties. Module ties the pieces together, owning its
 * parameter block lists, channel diagnostics, alarm flags and a free-form name-to-value property
 * map. Slot and SlotDefinition carry the main logic: turning a slot's explicit values, range or
 * default into candidate module numbers, and returning slots sorted by number.
 */
using System;
using System.Collections;
using System.Diagnostics;
using PELTELOR.ElreVia.DeviceEditorProfibus.Config;
using PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorProfibus {
	/// <summary>
	/// Maps data values to display texts for one reference number; entries stay in insertion order
	/// as a list of pairs, so the same data value may appear more than once.
	/// </summary>
	public class PrmText {

		private ushort _usReferenceNumber;
		private List<KeyValuePair<long,string>> _htValues = new List<KeyValuePair<long,string>>();

		public PrmText(ushort usRefNum) {
			_usReferenceNumber = usRefNum;
		}

		public void AddText(long lDataValue, string stText) {
			_htValues.Add(new KeyValuePair<long,string>(lDataValue,stText));
		}

		/// <summary>
		/// Returns the live list, so changes made through it affect this PrmText.
		/// </summary>
		public List<KeyValuePair<long,string>> Values {
			get {
				return _htValues;
			}
		}

		public ushort ReferenceNumber {
			get {
				return _usReferenceNumber;
			}
		}
	}

	/// <summary>
	/// Range for possible values 
	/// </summary>
	public class Range {

		private long _lMin;
		private long _lMax;

		public Range(long lMin, long lMax) {
			_lMin = lMin;
			_lMax = lMax;
		}

		public long Min {
			get {
				return _lMin;
			}
		}

		public long Max {
			get {
				return _lMax;
			}
		}
	}

	/// <summary>
	/// Describes either a typed value or a bitfield: the three-argument constructor sets a type
	/// name, the two-argument one leaves it null and records a bit span instead.
	/// </summary>
	public class DataType {
	
		private string _stIecDataType;
		private int _nSize;
		private bool _bSigned;
	
		/// <summary>
		/// -1 marks the bit span as unset, which typed values keep unless Duplicate copies other
		/// values in.
		/// </summary>
		private int _nFirstBit = -1;
		private int _nLastBit = -1;

		public DataType(string stIecDataType, int nSize, bool bSigned) {
			_stIecDataType = stIecDataType;
			_nSize = nSize;
			_bSigned = bSigned;
		}

		/// <summary>
		/// Bitfield form: size and signedness keep their defaults of 0 and false.
		/// </summary>
		public DataType(int nFirstBit, int nLastBit) {
			_stIecDataType = null;
			_nFirstBit = nFirstBit;
			_nLastBit = nLastBit;
		}

		/// <summary>
		/// Null or empty string, if <see cref="IsBitfield"/> returns true.
		/// </summary>
		public string IecDataType {
			// Returns an empty string for bitfields, so callers never receive null from this
			// property.
			get {
				if( _stIecDataType != null)
					return _stIecDataType;
				return "";
			}
		}

		public int Size {
			get {
				// The assertion runs only in debug builds; in release a bitfield returns 0 here.
				Debug.Assert(!IsBitfield);
				return _nSize;
			}
		}

		public bool IsSigned {
			get {
				// Bitfields are reported unsigned whatever the stored flag holds.
				if( IsBitfield)
					return false;
				return _bSigned;
			}
		}

		public int FirstBit {
			get {
				return _nFirstBit;
			}
		}

		public int LastBit {
			get {
				return _nLastBit;
			}
		}

		public bool IsBitfield {
			get {
				// Any DataType whose type name is null counts as a bitfield, including one made by
				// the three-argument constructor with a null name, as Duplicate does for a
				// bitfield.
				return _stIecDataType == null;
			}
		}

		public DataType Duplicate() {
			// Copies name, size and sign through the constructor, then sets the private bit fields
			// in an object initializer, which is allowed inside the class; the null name of a
			// bitfield is copied, so the duplicate stays a bitfield.
			return new DataType(_stIecDataType,_nSize,_bSigned) { _nFirstBit =_nFirstBit, _nLastBit =_nLastBit };
		}
	}

	/// <summary>
	/// Definition of one extended user parameter, keyed by reference number; Values and Range start
	/// null and TextRef starts at -1 until the setters assign them.
	/// </summary>
	public class ExtUserPrmData {

		private ushort _usReferenceNumber;
		private string _stDataName;
		private string _stValueRange;

		private DataType _dataType;
		private long _lDefault;
		private long[] _values;
		private Range _range;
		private long _lTextRef = -1;

		/// <summary>
		/// New definitions are changeable and visible until a setter turns these off.
		/// </summary>
		private bool _bChangeable = true;
		private bool _bVisible = true;

		public ExtUserPrmData(ushort usRefNr, string stName) {
			_usReferenceNumber = usRefNr;
			_stDataName = stName;
		}

		public ushort ReferenceNumber {
			get {
				return _usReferenceNumber;
			}
		}

		public string Name {
			get {
				return _stDataName;
			}
		}

		public DataType DataType {
			get {
				return _dataType;
			}
			set {
				_dataType = value;
			}
		}

		public long Default {
			get {
				return _lDefault;
			}
			set {
				_lDefault = value;
			}
		}

		public long[] Values {
			get {
				return _values;
			}
			set {
				_values = value;
			}
		}

		public Range Range {
			get {
				return _range;
			}
			set {
				_range = value;
			}
		}

		public long TextRef {
			get {
				return _lTextRef;
			}
			set {
				_lTextRef = value;
			}
		}

		public bool Changeable {
			get {
				return _bChangeable;
			}
			set {
				_bChangeable = value;
			}
		}

		public bool Visible {
			get {
				return _bVisible;
			}
			set {
				_bVisible = value;
			}
		}

		public string ValueRange {
			get {
				return _stValueRange;
			}
			set {
				_stValueRange = value;
			}
		}
	}

	/// <summary>
	/// A constant byte block to be placed at lOffset; data starts null and is assigned after
	/// construction.
	/// </summary>
	public class ExtUserPrmDataConst {

		public ExtUserPrmDataConst(long lOffset) {
			this.lOffset = lOffset;
		}

		public long lOffset;
		public byte[] data;
	}

	/// <summary>
	/// Refers to an ExtUserPrmData by lRefNumber, to be placed at lOffset; lRefNumber is 0 until
	/// set.
	/// </summary>
	public class ExtUserPrmDataRef {

		public ExtUserPrmDataRef(long lOffset) {
			this.lOffset = lOffset;
		}

		public long lOffset;
		public long lRefNumber;
	}

	public class JokerBlock {

		private long _lType;
		private JokerBlockItem[] items;

		/// <summary>
		/// Copies the items into a typed array, so every element of alItems must be a
		/// JokerBlockItem, and later changes to alItems do not reach this block.
		/// </summary>
		public JokerBlock(long lType, ArrayList alItems) {
			_lType = lType;
			items = new JokerBlockItem[alItems.Count];
			alItems.CopyTo(items);
		}
	}

	public class JokerBlockItem {

		private bool _bLocation;
		private long _lValue;
        
		public JokerBlockItem(bool bLocation, long lValue) {
			_bLocation = bLocation;
			_lValue = lValue;
		}

		public bool IsLocation {
			get {
				return _bLocation;
			}
		}

		/// <summary>
		/// Always the negation of IsLocation, so each item is exactly one of the two.
		/// </summary>
		public bool IsSlot {
			get {  
				return !_bLocation; 
			}
		}

		public long Value {
			get {
				return _lValue;
			}
		}
	}

	/// <summary>
	/// Plain set of alarm flags; Module keeps three separate instances for supported, defined and
	/// required alarms.
	/// </summary>
	public class AlarmStatus {
		public bool bDiagnostic;
		public bool bProcess;
		public bool bPullPlug;
		public bool bStatus;
		public bool bUpdate;
		public bool bManufacturerSpecific;
	}

	public class DiagBit {

		public DiagBit(ushort bitNum) {
			lBitNum = bitNum;
		}

		public ushort lBitNum;
		public string stTextOn;
		public string stHelpOn;
		public string stTextOff;
		public string stHelpOff;
	}

	public class DiagArea {

		public DiagArea(ushort lFirstBit, ushort lLastBit) {
			this.lFirstBit = lFirstBit;
			this.lLastBit = lLastBit;
		}

		public ushort lFirstBit;
		public ushort lLastBit;
		
		/// <summary>
		/// Text and help are stored in separate maps keyed by value, so a value can have one
		/// without the other.
		/// </summary>
		private Dictionary<ushort,string> _htValueText = new Dictionary<ushort,string>();
		private Dictionary<ushort,string> _htValueHelp = new Dictionary<ushort,string>();

		public string GetText(ushort lValue) {
			string result = null;
			// Returns null for a value with no entry, which also covers values whose text was
			// passed as null or empty.
			if( _htValueText.TryGetValue(lValue, out result))
				return result;
			return null;
		}


		public void SetText(ushort lValue, string stText) {
			// Null or empty text is ignored rather than stored, so it cannot clear an earlier
			// entry; a non-empty text replaces one.
			if( !string.IsNullOrEmpty(stText))
				_htValueText[lValue] = stText;
		}

		public string GetHelp(ushort lValue) {
			string result = null;
			if( _htValueHelp.TryGetValue(lValue, out result))
				return result;
			return null;
		}
		

		public void SetHelp(ushort lValue, string stHelp) {
			if( !string.IsNullOrEmpty(stHelp))
				_htValueHelp[lValue] = stHelp;
		}

	}

	/// <summary>
	/// Text and help per channel diagnostic value, exposed as internal dictionaries for direct use
	/// within the assembly.
	/// </summary>
	public class ChannelDiag {
		
		internal Dictionary<uint,string> _htValueText = new Dictionary<uint,string>();
		internal Dictionary<uint,string> _htValueHelp = new Dictionary<uint,string>();
	}

	/// <summary>
	/// Diagnostic layout for one unit type code: bit definitions keyed by bit number and a list of
	/// areas each spanning a first to last bit.
	/// </summary>
	public class UnitDiagType {

		internal byte type;
		internal List<DiagArea> diagAreas = new List<DiagArea>();
		internal Dictionary<ushort, DiagBit> diagBits = new Dictionary<ushort,DiagBit>();
	}

	public class SubsysDirIndex {
		public long lTypeofIndex;
		public long lTypeofSubsys;
	}

	public class DataArea {
		public string stName = "";
		public long lRelatedConfigIdentifier;
		public bool bIoDirection;
		public long lLength;
		public long lConsistency;

		public bool bPublisherAllowed;  
		public bool bDpMasterAllowed;

		public System.Collections.ArrayList alDataTypes = new System.Collections.ArrayList();
	}

	public class Slot {

		public long lNumber;
		public string stSlotName;
		public long lDefaultModule = -1;
		public long lMin = -1;
		public long lMax = -1;
		public long[] lValues;

		/// <summary>
		/// Builds the candidate module numbers for this slot. Explicit lValues win; otherwise the
		/// range is used when both lMin and lMax are above -1, so 0 is a valid bound; otherwise the
		/// result holds only lDefaultModule, which is -1 if never set.
		/// </summary>
		internal List<long> GetPossibleModules() {

			List<long> alPossibleModules;
			long[] lSuggestedValues;
	
			// Range? 
			if (lValues != null) {
				// Assigned Values
				lSuggestedValues = lValues;
			} else if (lMax > -1 && lMin > -1) {
				// Range
				lSuggestedValues = new long[lMax - lMin + 1];
				// Fills the array by offset from lMin: with lMin 2 and lMax 4 the array has 3
				// entries, 2, 3 and 4, at indexes 0 to 2.
				for (long li = lMin; li <= lMax; ++li) {
					lSuggestedValues[li - lMin] = li;
				}
			} else {
				// Default Value
				lSuggestedValues = new long[1];
				lSuggestedValues[0] = lDefaultModule;
			}

			// add suggested modules 
			alPossibleModules = new List<long>();
			// Drops repeats while keeping first-seen order, so explicit values 5, 3, 5 give 5, 3.
			foreach (long l in lSuggestedValues) {
				if (!alPossibleModules.Contains(l))
					alPossibleModules.Add(l);
			}
			return alPossibleModules;
		}
	}

	public class SlotDefinition {

		private System.Collections.ArrayList _alSlots = new System.Collections.ArrayList();

		/// <summary>
		/// Orders slots by lNumber ascending; an element that is not a Slot, or is null, makes
		/// Compare throw ArgumentException.
		/// </summary>
		private class SlotComparer : IComparer {

			public int Compare(object x, object y) {

				Slot s1 = x as Slot;
				Slot s2 = y as Slot;

				if (s1 == null || s2 == null)
					throw new ArgumentException();
				
				if (s1.lNumber < s2.lNumber)
					return -1;
				
				else if (s1.lNumber == s2.lNumber)
					return 0;
				
				return 1;
			}
		}

		public void AddSlot(Slot slot) {
			_alSlots.Add(slot);
		}

		public Slot[] GetSlots() {
			// sort slots 
			_alSlots.Sort(new SlotComparer());
			// Returns a copy, so callers can reorder the array without changing the stored list.
			Slot[] result = new Slot[_alSlots.Count];
			_alSlots.CopyTo(result);
			return result;
		}
	}

	/// <summary>
	/// Delay tables for one interface type, held as untyped Hashtable entries.
	/// </summary>
	public class PhysicalInterface {
		public long lInterfaceType;
		public Hashtable htTransmissionDelay = new Hashtable();
		public Hashtable htReactionDelay = new Hashtable();
	}

	/// <summary>
	/// One module: name, configuration bytes, a free-form property map and parameter block lists in
	/// three groups, plain, X_ and F_, each split into constant and referenced blocks.
	/// </summary>
	public class Module {
		
		private uint _F_IO_StructureDescCRC;
		private string _stName;
		private byte[] _config;
		/// <summary>
		/// Starts at 1, while the other F_ values start at 0.
		/// </summary>
		private uint _F_IO_StructureDescVersion = 1;
		private long _lF_ParamDataLen;
		private long _lF_ParamDescCrc;

		/// <summary>
		/// Reference and Index both start at -1; a negative Index means the module is not assigned
		/// yet, which the Index getter enforces.
		/// </summary>
		private long _lReference = -1;
		private int _iIndex = -1;
		
		/// <summary>
		/// Filled through SetProperty under arbitrary names; a later value replaces an earlier one
		/// under the same name.
		/// </summary>
		private Dictionary<string,object> _htProperties = new Dictionary<string,object>();  //Properties
		
		private ChannelDiag _channelDiag = new ChannelDiag();
		
		private List<ExtUserPrmDataConst> _alExtUserPrmDataConst = new List<ExtUserPrmDataConst>();
		private List<ExtUserPrmDataRef> _alExtUserPrmDataRef = new List<ExtUserPrmDataRef>();

		private List<ExtUserPrmDataConst> _alX_ExtUserPrmDataConst = new List<ExtUserPrmDataConst>();
		private List<ExtUserPrmDataRef> _alX_ExtUserPrmDataRef = new List<ExtUserPrmDataRef>();

		private List<ExtUserPrmDataConst> _alF_ExtUserPrmDataConst = new List<ExtUserPrmDataConst>();
		private List<ExtUserPrmDataRef> _alF_ExtUserPrmDataRef = new List<ExtUserPrmDataRef>();

		private List<SubsysDirIndex> _alSubsysDirIndex = new List<SubsysDirIndex>();
		private List<DataArea> _alDataAreas = new List<DataArea>();

		private AlarmStatus _alarmSupport = new AlarmStatus();
		private AlarmStatus _alarmSupportDefined= new AlarmStatus();
		private AlarmStatus _alarmRequired = new AlarmStatus();

		public Module(string stName, byte[] config) {
			_stName = stName;
			_config = config;
		}

		public string Name {
			get {
				return _stName;		
			}
		}

		public byte[] Config {
			get {
				return _config;		
			}
		}
		public long Reference {
			get {
				return _lReference;
			}
			set {
				_lReference = value;
			}
		}

		public ChannelDiag ChannelDiag {
			get {
				return _channelDiag;
			}
		}

		public void SetProperty(string stName, object value) {
			_htProperties[stName] = value;
		}

		public AlarmStatus AlarmSupport { 
			get { 
				return _alarmSupport; 
			} 
		} 

		public AlarmStatus AlarmSupportDefined { 
			get { 
				return _alarmSupportDefined; 
			} 
		} 

		public AlarmStatus AlarmRequired { 
			get { 
				return _alarmRequired; 
			} 
		} 

		public void AddSubsysDirIndex(SubsysDirIndex idx) {
			_alSubsysDirIndex.Add(idx);
		}

		public void AddDataArea(DataArea area) {
			_alDataAreas.Add(area);
		}

		public List<ExtUserPrmDataConst> ExtUserPrmDataConst {
			get {
				return _alExtUserPrmDataConst;
			}
		}
		public List<ExtUserPrmDataConst> X_ExtUserPrmDataConst {
			get {
				return _alX_ExtUserPrmDataConst;
			}
		}
		public List<ExtUserPrmDataConst> F_ExtUserPrmDataConst {
			get {
				return _alF_ExtUserPrmDataConst;
			}
		}
		public List<ExtUserPrmDataRef> ExtUserPrmDataRef {
			get {
				return _alExtUserPrmDataRef;
			}
		}
		
		public List<ExtUserPrmDataRef> X_ExtUserPrmDataRef {
			get {
				return _alX_ExtUserPrmDataRef;
			}
		}
		
		public List<ExtUserPrmDataRef> F_ExtUserPrmDataRef {
			get {
				return _alF_ExtUserPrmDataRef;
			}
		}

		public long F_ParamDataLen {
			get {
				return _lF_ParamDataLen;
			}
			set {
				_lF_ParamDataLen = value;
			}
		}

		public long F_ParamDescCrc {
			get {
				return _lF_ParamDescCrc;
			}
			set {
				_lF_ParamDescCrc = value;
			}
		}
		public uint F_IO_StructureDescCRC {
			get {
				return _F_IO_StructureDescCRC;
			}
			set {
				_F_IO_StructureDescCRC = value;
			}
		}
		public uint F_IO_StructureDescVersion {
			get {
				return _F_IO_StructureDescVersion;
			}
			set {
				_F_IO_StructureDescVersion = value;
			}
		}


		/// <summary>
		/// Returns the zero-based index of this module in it's slave moduleset.
		/// If the module has not been assigned to a slave yet, this property 
		/// will immediately throw an exception.
		/// </summary>
		public int Index {
			get {
				if (_iIndex < 0)
					throw new InvalidOperationException("Module is not assigned to a slave");

				return _iIndex;
			}
			// Accepts any value, so setting a negative index returns the module to the unassigned
			// state.
			set {
				_iIndex = value;
			}
		}

		public bool HasExtUserPrmData {
			get {
				// Checks only the plain and F_ lists; entries in the X_ lists alone leave this
				// false.
				return 
					ExtUserPrmDataConst.Count != 0 || 
					ExtUserPrmDataRef.Count != 0 || 
					F_ExtUserPrmDataConst.Count != 0 || 
					F_ExtUserPrmDataRef.Count != 0
					;
			}
		}

		/// <summary>
		/// gets the max total size of this module's ext_user_data
		/// </summary>
		internal long MaxExtPrmDataLen {
			get {
				// Reads the value stored under ext_module_prm_data_len, or 0 when that name was
				// never set.
				return GetLongProperty("ext_module_prm_data_len", 0);
			}
		}

		private long GetLongProperty(string stName, long lDefault) {
			// The cast unboxes, so a value stored under this name must be a boxed long; a boxed
			// int fails with InvalidCastException. The default arrives as a boxed long, so the
			// fallback path unboxes without error.
			return (long)GetProperty(stName, lDefault);
		}

		internal object GetProperty(string stName, object oDefault) {
			object result = null;
			// TryGetValue avoids an exception for missing names; a name stored with a null value
			// returns null rather than the default.
			if( _htProperties.TryGetValue( stName, out result))
				return result;
			return oDefault;
		}
	}
}
