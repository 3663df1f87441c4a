/*
 * Defines a custom menu parameter object for the ELREVIA object model, holding the range, type,
 * storage, unit and display settings of one plugin parameter. DataType, StorageType and Unit are
 * each kept as an enum and also exposed as text through a static lookup dictionary. The text
 * setters search that dictionary by value, and the static ...Strings arrays hand the same texts to
 * dropdowns. The parameterless constructor sets empty text fields and the INT type, then derives
 * MinValue and MaxValue through SetMinMax, which must run again whenever DataType changes. The
 * object model hooks accept only an ICustomMenu implementation as parent and refuse every child,
 * and a private class wraps the default unique-ID generator.
 */
namespace FenveZa.Elrevia.Plugins.CustomMenus
{
    using FenveZa.Elrevia.Plugins.CustomMenus.DataTypes;
    using FenveZa.Parameters.Values;
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// ELREVIA Object for the Parameter containing information that is downloaded to the Plugin.
    /// Any information that is configurable/able through the Custom Menu View is stored here.
    /// </summary>
    [TypeGuid("{7af6200b-0c09-441b-b454-58d3250b1375}")]
    [StorageVersion("1.0.0.0")]
    public class CustomParameter : GenericObject2, ICustomParameter
    {
        /// <summary>
        /// Parameter UID as required for reading/writing/initialising a plugin dataset element.
        /// </summary>
        [DefaultSerialization("ParameterNumber")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public int ParameterNumber { get; set; }


        /// <summary>
        /// Parameter Name as required for initialising a plugin dataset element.
        /// </summary>
        [DefaultSerialization("ParameterName")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string ParameterName { get; set; }

        /// <summary>
        /// Caption, Tooltip and Help start as empty strings rather than null in the parameterless
        /// constructor, and all three take part in Equals.
        /// </summary>
        [DefaultSerialization("Caption")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string Caption
        {
            get;
            set;
        }

        [DefaultSerialization("Tooltip")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string Tooltip
        {
            get;
            set;
        }

        [DefaultSerialization("Help")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string Help
        {
            get;
            set;
        }


        /// <summary>
        /// MinValue and MaxValue are filled from the data type by SetMinMax; assigning DataType
        /// later leaves them as they were until SetMinMax runs again.
        /// </summary>
        [DefaultSerialization("MaxValue")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public long MaxValue
        {
            get; set;
        }


        [DefaultSerialization("MinValue")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public long MinValue
        {
            get; set;
        }


        /// <summary>
        /// Neither constructor sets DefaultValue, so it stays 0 until assigned.
        /// </summary>
        [DefaultSerialization("DefaultValue")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public long DefaultValue
        {
            get; set;
        }

        /// <summary>
        /// Computed on every read by DataTypeConverters from this object's current settings; it
        /// carries no serialization attribute, unlike the stored properties around it.
        /// </summary>
        public bool IsSigned
        {
            get
            {
                return DataTypeConverters.IsValueSigned(this);
            }
        }


        [DefaultSerialization("IsPseudoReadOnly")]
        [StorageVersion("1.0.4.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public bool IsPseudoReadOnly
        {
            get;
            set;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the empty texts, INT type and its
        /// range are in place before the number and name are assigned.
        /// </summary>
        public CustomParameter(int parameterNumber, string parameterName) : this()
        {
            ParameterNumber = parameterNumber;
            ParameterName = parameterName;
        }

        // Parameters used for generating unique ID's
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [StorageVersion("1.0.0.0")]
        private readonly IUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

        /// <summary>
        /// Field initializers, including _idGen, run before this body, so each instance already
        /// owns its own ID generator here.
        /// </summary>
        public CustomParameter()
        {
            Caption = "";
            Tooltip = "";
            Help = "";
            // DataType has to be set before SetMinMax because SetMinMax reads it to choose the
            // bounds; swapping these two lines would size the range from the enum's default value
            // instead.
            DataType = DataTypeOptions.Int;
            SetMinMax();
        }

        /// <summary>
        /// Shared by AcceptsParentObject and CheckRelationships. A parent qualifies only if its
        /// runtime type implements ICustomMenu; null is rejected first so GetType is never called
        /// on it.
        /// </summary>
        internal static bool IsParentObjectAcceptable(IObject parentObject)
        {
            if(parentObject == null)
            {
                return false;
            }
            // IsAssignableFrom on the runtime type accepts any class implementing the interface,
            // including subclasses of such classes.
            return typeof(ICustomMenu).IsAssignableFrom(parentObject.GetType());
        }

        /// <summary>
        /// Refusing every child type keeps a parameter a leaf in the object tree.
        /// </summary>
        public bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            if(parentObject == null)
            {
                return false;
            }
            return IsParentObjectAcceptable(parentObject);
        }
        /// <summary>
        /// Renaming is refused outright, while CheckName below accepts any string, including null.
        /// </summary>
        public bool CanRename
        {
            get { return false; }
        }

        public bool CheckName(string stName)
        {
            return true;
        }


        /// <summary>
        /// Returns -1 for a null or non-menu parent, 1 when a valid parent comes with one or more
        /// children, and 0 otherwise. For example, a custom menu parent with a null or zero-length
        /// child array gives 0, and the same parent with two children gives 1.
        /// </summary>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            if (IsParentObjectAcceptable(parentObject) == false)
            {
                return -1;
            }
            if (childObjects != null && childObjects.Length > 0)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns null rather than an empty array, so callers must test for null before iterating.
        /// </summary>
        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }

        /// <summary>
        /// Returns an empty string and leaves nPosition and nLength unchanged, so text searches
        /// find nothing in this object.
        /// </summary>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return string.Empty;
        }

        public string GetPositionText(long nPosition)
        {
            return string.Empty;
        }

        public void HandleRenamed()
        {
        }

        /// <summary>
        /// Assigned from outside; nothing in this class reads it.
        /// </summary>
        public IMetaObject MetaObject
        {
            get;
            set;
        }

        public Guid Namespace { get { return Guid.Empty; } }


        /// <summary>
        /// Every call returns the same per-instance generator, so IDs marked through it stay
        /// tracked for the life of this object.
        /// </summary>
        public IUniqueIdGenerator UniqueIdGenerator { get { return _idGen; } }

        // Dictionary for the translation of typeOption
        private static readonly Dictionary<StorageTypeOptions, string> StorageTypeDictionary = new Dictionary<StorageTypeOptions, string>()
        {
            { StorageTypeOptions.Volatile, "Volatile" },
            { StorageTypeOptions.UserSave, "User Save" },
            { StorageTypeOptions.PowerDown, "Power Down Save" },
        };

        /// <summary>
        /// StorageType represents whether the parameter is to be saved between power cycles or within.
        /// </summary>
        [DefaultSerialization("StorageType")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public StorageTypeOptions StorageType
        {
            get;
            set;
        }


        /// <summary>
        /// Returns a string representation of the StorageType enum for saving in DataObject.
        /// </summary>
        [DefaultSerialization("StorageTypeViaString")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string StorageTypeViaString
        {
            // The getter indexes the dictionary directly, so a StorageType value with no entry in
            // StorageTypeDictionary throws KeyNotFoundException.
            get => StorageTypeDictionary[StorageType];
            set
            {
                // Linear search by display text with exact, case-sensitive comparison; the first
                // match sets StorageType and the loop stops. Text with no match, null included,
                // leaves StorageType unchanged instead of throwing. For example, "User Save"
                // selects UserSave, while "user save" changes nothing.
                foreach (var p in StorageTypeDictionary.Where(kvp => { return kvp.Value == value; }))
                {
                    StorageType = p.Key;
                    break;
                }
            }
        }


        /// <summary>
        /// Used to populate the StorageType dropdowns in the Custom Menus View.
        /// </summary>
        public static object[] StorageTypeStrings
        {
            get
            {
                // Builds a new array on every read; the strings go into an object[] so they can be
                // handed straight to dropdown item lists.
                return StorageTypeDictionary.Values.ToArray();
            }
        }


        /// <summary>
        /// Dictionary for the translation of typeOption
        /// </summary>
        private static readonly Dictionary<DataTypeOptions, string> DataTypeDictionary = new Dictionary<DataTypeOptions, string>()
        {
            { DataTypeOptions.Bool, "BOOL" },
            { DataTypeOptions.Sint, "SINT" },
            { DataTypeOptions.Usint, "USINT" },
            { DataTypeOptions.Int, "INT" },
            { DataTypeOptions.Uint, "UINT" },
            { DataTypeOptions.Dint, "DINT" },
        };


        /// <summary>
        /// DataType inherits from the DataType with the enum structure as outlined in FenveZa.Elrevia.Plugins.CustomMenus.
        /// </summary>
        [DefaultSerialization("DataType")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public DataTypeOptions DataType
        {
            get;
            set;
        }


        /// <summary>
        /// Returns a string with the DataType translated into a form that the DataObject can read.
        /// </summary>
        [DefaultSerialization("DataTypeViaString")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string DataTypeViaString
        {
            // The getter throws KeyNotFoundException for a DataType that has no entry among the
            // six in DataTypeDictionary.
            get => DataTypeDictionary[DataType];
            set
            {
                // Only an exact match such as "DINT" changes DataType; unmatched text leaves it as
                // it was. This path does not call SetMinMax, so MinValue and MaxValue still
                // reflect the previous type until it is called.
                foreach (var p in DataTypeDictionary.Where(kvp => { return kvp.Value == value; }))
                {
                    DataType = p.Key;
                    break;
                }
            }
        }


        /// <summary>
        /// Used to pass the DataType options to the CMF datagridview (form designers don't support select enums, so instead we use this)
        /// </summary>
        public static object[] DataTypeStrings
        {
            get
            {
                // Same order and texts that DataTypeViaString accepts, so a value chosen from this
                // list is found by the setter's search.
                return DataTypeDictionary.Values.ToArray();
            }
        }


        /// <summary>
        /// DecimalPlaces represents the number of decimal places stored within the data. Note that this does not change the data, only the presentation.
        /// e.g. for entering 123.45, enter the data value 12345 and the number of decimal places 2.
        /// </summary>
        [DefaultSerialization("DecimalPlaces")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public int DecimalPlaces
        {
            get;
            set;
        }


        /// <summary>
        /// Units represents the units of measurement for the parameter.
        /// </summary>
        [DefaultSerialization("Unit")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public UnitOptions Unit
        {
            get;
            set;
        }


        /// <summary>
        /// String implementation of Units, for the data object to read.
        /// </summary>
        [DefaultSerialization("UnitsViaString")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string UnitsViaString
        {
            // Throws KeyNotFoundException if Unit holds a value with no entry in UnitsDictionary;
            // ConvertUnitOption is the non-throwing alternative that returns "Unknown".
            get => UnitsDictionary[Unit];
            set
            {
                // Matches on the displayed symbol, so callers must pass exactly the text stored in
                // UnitsDictionary, including any superscript or special characters; unknown text
                // leaves Unit unchanged, whereas ConvertUnitString maps it to None.
                foreach (var p in UnitsDictionary.Where(kvp => { return kvp.Value == value; }))
                {
                    Unit = p.Key;
                    break;
                }
            }
        }


        /// <summary>
        /// Dictionary for the translation of typeOption.
        /// </summary>
        private static readonly Dictionary<UnitOptions, string> UnitsDictionary = new Dictionary<UnitOptions, string>()
        {
            { UnitOptions.None, "None" },
            { UnitOptions.mm, "mm" },
            { UnitOptions.m, "m" },
            { UnitOptions.User,"User" },
            { UnitOptions.revs, "revs" },
            { UnitOptions.degrees, "°" },
            { UnitOptions.UserPerms3, "User/ms³" },
            { UnitOptions.GenPos, "Gen Pos" },
            { UnitOptions.mms, "mm/s" },
            { UnitOptions.UserPerms, "User/ms" },
            { UnitOptions.rpm, "rpm" },
            { UnitOptions.Hz, "Hz" },
            { UnitOptions.kHz,"kHz" },
            { UnitOptions.MHz, "MHz" },
            { UnitOptions.GenSpeed, "Gen Speed" },
            { UnitOptions.CLSpeed, "CL Speed" },
            { UnitOptions.sPermms, "s/1000mm/s" },
            { UnitOptions.Userperms2, "User/ms²" },
            { UnitOptions.sPermrpm, "s/1000rpm" },
            { UnitOptions.sPerHz, "s/100Hz" },
            { UnitOptions.GenAcc, "Gen Acc" },
            { UnitOptions.CLAcc, "CL Acc" },
            { UnitOptions.s2Permms, "s²/1000mm/s" },
            { UnitOptions.s2PerUser, "s²/User/ms" },
            { UnitOptions.s2Permrpm, "s²/1000rpm" },
            { UnitOptions.s2PerHz, "s²/100Hz" },
            { UnitOptions.GenJerk, "Gen Jerk" },
            { UnitOptions.CLJerk, "CL Jerk" },
            { UnitOptions.messagePerS, "Messages/s" },
            { UnitOptions.hours, "Hours" },
            { UnitOptions.minutes, "Mins" },
            { UnitOptions.seconds, "s" },
            { UnitOptions.milliseconds,"ms" },
            { UnitOptions.microseconds, "μs" },
            { UnitOptions.nanoseconds, "ns" },
            { UnitOptions.volts, "V" },
            { UnitOptions.amps, "A" },
            { UnitOptions.ohms, "Ω" },
            { UnitOptions.mH, "mH" },
            { UnitOptions.kW, "kW" },
            { UnitOptions.kVAr, "kVAr" },
            { UnitOptions.MWh,"MWh" },
            { UnitOptions.kWh, "kWh" },
            { UnitOptions.degC, "°C" },
            { UnitOptions.degCper, "1/°C" },
            { UnitOptions.kilogramsm2, "kgm²" },
            { UnitOptions.nm, "Nm" },
            { UnitOptions.nm_a, "Nm/A" },
            { UnitOptions.vpmillr, "V/1000rpm" },
            { UnitOptions.bits, "Bits" },
            { UnitOptions.bytes, "Bytes" },
            { UnitOptions.kbytes, "kB" },
            { UnitOptions.Mbytes, "MB" },
            { UnitOptions.bits_s,"bit/s" },
            { UnitOptions.baud, "Baud" },
            { UnitOptions.kbaud, "kBaud" },
            { UnitOptions.Mbaud, "MBaud" },
            { UnitOptions.polepairs, "PolePairs" },
            { UnitOptions.modulation, "%" },
            { UnitOptions.Vpms,"V/ms" },
            { UnitOptions.M6, "s/rad" },
            { UnitOptions.M7, "s²/rad" },
            { UnitOptions.M8, "1/rad" },
            { UnitOptions.M9, "mm/s²" },
            { UnitOptions.millimeter3persec, "mm/s³x10" },
            { UnitOptions.poles, "poles" },
            { UnitOptions.ppr, "PPR" },
            { UnitOptions.millimeterpersec2x100, "mm/s²x100" },
            { UnitOptions.mA, "mA" },
            { UnitOptions.degF, "°F" },
            { UnitOptions.psi, "psi" },
            { UnitOptions.W,"W" },
            { UnitOptions.mBar, "mBar" },
            { UnitOptions.Bar, "Bar" },
            { UnitOptions.m3perHour, "m³/h" },
            { UnitOptions.Lper_min, "l/min" },
            { UnitOptions.hp, "hp" },
            { UnitOptions.inHg,"inHg" },
            { UnitOptions.gallon_s, "gal/s" },
            { UnitOptions.gallon_min, "gal/min" },
            { UnitOptions.gallon_h, "gal/h" },
            { UnitOptions.tin_min, "ft³/s" },
            { UnitOptions.tin_h, "ft³/min" },
            { UnitOptions.tin_Wperh, "ft³/h" },
            { UnitOptions.lb, "lb" },
            { UnitOptions.lb_s, "lb/s" },
            { UnitOptions.lb_min, "lb/min" },
            { UnitOptions.lb_h,"lb/h" },
            { UnitOptions.ft, "ft" },
            { UnitOptions.ft_s, "ft/s" },
            { UnitOptions.ft_s2, "ft/s²" },
            { UnitOptions.ft_min, "ft/min" },
            { UnitOptions.inch, "inch" },
            { UnitOptions.inch_ms, "inch/ms" },
            { UnitOptions.inch_ms2, "inch/ms²" },
            { UnitOptions.inch_s, "inch/s" },
            { UnitOptions.inch_s2, "inch/s²" },
            { UnitOptions.DegreesPerms,"°/ms" },
            { UnitOptions.DegreesPerms2, "°/ms²" },
            { UnitOptions.DegreesPers, "°/s" },
            { UnitOptions.DegreesPers2, "°/s²" },
            { UnitOptions.counts, "counts" },
            { UnitOptions.countsPerms, "counts/ms" },
            { UnitOptions.countsPerms2, "counts/ms²" },
            { UnitOptions.countsPers, "counts/s" },
            { UnitOptions.countsPers2, "counts/s²" },
            { UnitOptions.inch_wc, "inch wc" },
            { UnitOptions.GenPID, "Gen PID" },
            { UnitOptions.ppm,"PPM" },
            { UnitOptions.rpm_s, "1/min" },
            { UnitOptions.hertz, "pulse/s" },
            { UnitOptions.l_s, "l/s" },
            { UnitOptions.l_h, "l/h" },
            { UnitOptions.m3s, "m³/s" },
            { UnitOptions.m3perMin, "m³/min" },
            { UnitOptions.kgperSec, "kg/s" },
            { UnitOptions.kgperMin, "kg/min" },
            { UnitOptions.kgperh, "kg/h" },
            { UnitOptions.tonneperMin, "t/min" },
            { UnitOptions.tperh,"t/h" },
            { UnitOptions.ms, "m/s" },
            { UnitOptions.ms_Wperh, "m/min" },
            { UnitOptions.Pa, "Pa" },
            { UnitOptions.kPa, "kPa" },
            { UnitOptions.meterWC, "m WG" },
            { UnitOptions.mmHg, "mmHg" },
            { UnitOptions.GPM, "GPM" },
            { UnitOptions.CFM, "CFM" },
            { UnitOptions.lb_perin2,"lb/in²" },
            { UnitOptions.inWC, "in WG" },
            { UnitOptions.ftWC, "ft WG" },
            { UnitOptions.gal, "gal" },
            { UnitOptions.l, "l" },
            { UnitOptions.ft3, "ft³" },
            { UnitOptions.m3, "m³" },
            { UnitOptions.yd3, "yd³" },
            { UnitOptions.af, "af" },
            { UnitOptions.km3, "km³" },
            { UnitOptions.mi,"mi" },
            { UnitOptions.km, "km" },
            { UnitOptions.F1, "lbF" },
            { UnitOptions.plin, "PLI" }, 
            { UnitOptions.lb_percuft, "lb/ft³" },
            { UnitOptions.kg_perm3, "kg/m³" },
            { UnitOptions.F2, "rad/s" },
            { UnitOptions.F3, "rad/s²" },
            { UnitOptions.F4, "rad/s³" },
            { UnitOptions.m_Wperh_s, "m/min/s" },
            { UnitOptions.ft_min_s,"ft/min/s" },
            { UnitOptions.m_s3, "m/s³" },
            { UnitOptions.ft_s3, "ft/s³" },
            { UnitOptions.cpr, "CPR" },
            { UnitOptions.mfpr, "UPR" },
            { UnitOptions.mm_rev, "mm/rev" },
            { UnitOptions.in_rev,"in/rev" },
            { UnitOptions.mF, "mF" },
            { UnitOptions.cmh, "CMH" },
            { UnitOptions.N, "N" },

        };


        /// <summary>
        /// Used to populate the Units dropdowns in the Custom Menus View.
        /// </summary>

        public static object[] UnitsStrings
        {
            get
            {
                // Supplies the unit dropdowns with the same strings UnitsViaString searches, so a
                // value picked there is found by that setter.
                return UnitsDictionary.Values.ToArray();
            }
        }

        /// <summary>
        /// Describes the <seealso cref="ParameterDisplayFormat"/> the Parameter is to be presented in.
        /// </summary>
        [DefaultSerialization("DisplayFormat")]
        [StorageVersion("1.12.2.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public FenveZa.Parameters.Values.ParameterDisplayFormat DisplayFormat
        {
            get;
            set;
        }

        /// <summary>
        /// Allows IList to check equality of two CustomParameters
        /// </summary>
        /// <param name="other">The other custom parameter against which to check equality.</param>
        /// <returns>True, if all properties are equal.</returns>
        public bool Equals(ICustomParameter other)
        {
            // The cast to object makes this a plain reference test for null.
            if ((object)other == null)
            {
                return false;
            }
            // Groups are checked in turn and the method returns false at the first difference;
            // strings compare by ordinal equality, so a case difference makes two parameters
            // unequal. DisplayFormat and the computed IsSigned take no part, so two parameters
            // differing only in those compare equal.
            if(other.ParameterName != ParameterName || other.ParameterNumber != ParameterNumber)
            {
                return false;
            }
            if(other.DataType != DataType || other.StorageType != StorageType)
            {
                return false;
            }
            if(other.DecimalPlaces != DecimalPlaces || other.Unit != Unit)
            {
                return false;
            }
            if(other.Caption != Caption || other.Tooltip != Tooltip || other.Help != Help)
            {
                return false;
            }
            if(other.MaxValue != MaxValue || other.MinValue != MinValue || other.DefaultValue != DefaultValue)
            {
                return false;
            }

            if ((object)other != null)
            {
                if (other.IsPseudoReadOnly != IsPseudoReadOnly)
                {
                    return false;
                }
            }


            // Reaching here means every compared setting, ending with IsPseudoReadOnly, matched.
            return true;
        } 


        /// <summary>
        /// Reverse lookup from display text to unit. First throws when nothing matches, and the
        /// catch turns that into UnitOptions.None. For example, "rpm" yields UnitOptions.rpm, while
        /// "RPM" or null yield None.
        /// </summary>
        internal static UnitOptions ConvertUnitString(string uistring)
        {
            try
            {
                KeyValuePair<UnitOptions, string> p = UnitsDictionary.Where(kvp => { return kvp.Value == uistring; }).First();
                return p.Key;
            }
            catch (Exception)
            {
                return UnitOptions.None;
            }

        }


        /// <summary>
        /// Forward lookup with a fallback: an option missing from UnitsDictionary makes First
        /// throw, and the catch returns "Unknown" instead. For example, UnitOptions.kW yields "kW".
        /// </summary>
        internal static string ConvertUnitOption(UnitOptions option)
        {

            try
            {
                KeyValuePair<UnitOptions, string> p = UnitsDictionary.Where(kvp => { return kvp.Key == option; }).First();
                return p.Value;
            }
            catch (Exception)
            {
                return "Unknown";
            }
        }


        /// <summary>
        /// This calls the SetMinMax from within DataTypeConverters. Extracted to allow auto changing when changing the data type.
        /// </summary>
        internal void SetMinMax()
        {
            // Both bounds are overwritten from DataType, discarding any values set by hand, so
            // call this only when the range should follow the type.
            MinValue = DataTypeConverters.MinimumDataSize(DataType);
            MaxValue = DataTypeConverters.MaximumDataSize(DataType);
        }


        // A class for generating unique ID's. Makes sure no ID's are reused.
        private class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
        {
            /// <summary>
            /// One instance is created per CustomParameter by the _idGen field initializer.
            /// </summary>
            public LocalUniqueIdGenerator() { }
            // Explicit interface implementation required 
            void IUniqueIdGenerator.Reset()
            {
                // Each explicit member here forwards unchanged to the DefaultUniqueIdGenerator
                // method of the same name, so callers through IUniqueIdGenerator get the base
                // behaviour.
                base.Reset();
            }

            long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
            {
                return base.GetNext(bMarkAsUsed);
            }

            void IUniqueIdGenerator.Use(long nId)
            {
                base.Use(nId);
            }

            bool IUniqueIdGenerator.IsUsed(long nId)
            {
                return base.IsUsed(nId);
            }
            void IUniqueIdGenerator.RestoreFromString(string st)
            {
                base.RestoreFromString(st);
            }
            string IUniqueIdGenerator.StoreToString()
            {
                return base.StoreToString();
            }
        }
    }
}
