/*
 * Typed read-only settings for the Sercos III device editor, each backed by one key in the
 * SERCOSIII section of the OEM customization. Every property getter calls GetCustomizationValue
 * with its key constant and then checks the runtime type of the result. A value of the expected
 * type is returned unchanged. An absent key, a failed lookup or a value of another type gives a
 * fixed default instead. Nothing is cached, so every read queries the customization again and sees
 * its current contents.
 */
using System;
using System.Collections.Generic;


namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class SercosIIIAdaption
    {
        /// <summary>
        /// Section name used for every lookup in GetCustomizationValue; all keys below live in this
        /// one section.
        /// </summary>
        protected const string SERCOSIIISECTION = "SERCOSIII";
        protected const string BRCEXTERNAL = "PELVITIXExternal";


        // iec statements - CC-Version (SWITCH-Schaltung)
        protected const string ISCCSUPPORTED = "IsCCSupported";
        /// <summary>
        /// The property that reads this key is named SuppressAutomaticAddressing, so OEM entries
        /// must use this literal rather than the property name.
        /// </summary>
        protected const string SUPPRESSAUTOMATICADDRESS = "SuppressAutomaticAddress";

        // parameter list

        protected const string HIDESLAVEPARAMPAGE = "HideSlaveParamPage";
        protected const string HIDEMODULEPARAMPAGE = "HideModuleParamPage";
        protected const string HIDEDRIVEOPMODE = "HideDriveOpMode";
        protected const string HIDECHECKLABELS = "HideCheckLabels";

        protected const string SUPPORTOPTIONALSLAVES = "SupportOptionalSlaves";
        protected const string SUPPORTCYCLETIMEFACTOR = "SupportCycletimeFactor";
        protected const string SUPPORTCONFIGURATIONPARAMETER = "SupportConfigurationParameter";
        protected const string SHOWLOGICALADDRESS = "ShowLogicalAddress";
        protected const string HIDEERRORCOLUMNS = "HideErrorColumns";
        protected const string SELECTONLYIDNFROMDIRECTORY = "SelectOnlyIDNFromDirectory";
        protected const string SUPPORTDISABLINGFG = "SupportDisablingFG";

        protected const string REDUCEDPARAMSFORDRIVE = "ReducedParamsForDrive";
        protected const string SKIPSERCOS3LIBRARY = "SkipSercos3Library";

        protected const string PARAMDIALOGSWITCH = "ParamDialogSwitch";
        protected const string DOWNLOADEXTENDEDFUNCTIONSGROUP = "DownloadExtendedFunctionsGroup";
        protected const string USENEWMODULETYPE = "UseNewModuleType";
        protected const string GETEDITORPAGES = "GetEditorPages";
        protected const string SKIPINSERTAUTOINDEX = "SkipInsertAutoIndex";
        protected const string HIDETOPOLGYADDRESS = "HideTopologyAddress";

        protected const string MASTERHASNOCYCLETIME = "MasterHasNoCycleTime";
        protected const string HIDE_S_0_0390_STATUSCONTROL = "Hide_S_0_0390_Control";
        protected const string SERCOSADDRESSCALLBACK = "SercosAddressCallback";
        protected const string SUPPRESSBUSCYLCEWARNING = "SuppressBusCyclWarning";


        /// <summary>
        /// Defaults to true, so only an explicit boolean false in the customization turns this off.
        /// </summary>
        public static Boolean IsCCSupported
        {
            get
            {
                // The lookup runs on every get, and callers read the property rather than a stored
                // copy.
                Object objIsCCSupported = GetCustomizationValue(ISCCSUPPORTED);
                // `is Boolean` matches only a boxed bool. A string such as "true" or an integer 1
                // falls through to the default.
                if (objIsCCSupported is Boolean)
                {
                    return (Boolean)objIsCCSupported;
                }
                return true;
            }
        }

        /// <summary>
        /// Defaults to false when the key is missing, holds a non-bool or the lookup throws.
        /// </summary>
        public static Boolean SuppressAutomaticAddressing
        {
            get
            {
                Object objSuppressAutomaticAddress = GetCustomizationValue(SUPPRESSAUTOMATICADDRESS);
                if (objSuppressAutomaticAddress is Boolean)
                {
                    return (Boolean)objSuppressAutomaticAddress;
                }
                return false;
            }
        }

        /// <summary>
        /// This and the other Hide/Show/Select/Reduced/Skip flags below default to false, so each
        /// takes effect only when the entry holds boolean true.
        /// </summary>
        public static Boolean HideSlaveParamPage
        {
            get
            {
                Object objHideSlaveParamPage = GetCustomizationValue(HIDESLAVEPARAMPAGE);
                if (objHideSlaveParamPage is Boolean)
                {
                    return (Boolean)objHideSlaveParamPage;
                }
                return false;
            }
        }

        public static Boolean HideModuleParamPage
        {
            get
            {
                Object objHideModuleParamPage = GetCustomizationValue(HIDEMODULEPARAMPAGE);
                if (objHideModuleParamPage is Boolean)
                {
                    return (Boolean)objHideModuleParamPage;
                }
                return false;
            }
        }

        public static Boolean HideCheckLabels
        {
            get
            {
                Object objHideCheckLabels = GetCustomizationValue(HIDECHECKLABELS);
                if (objHideCheckLabels is Boolean)
                {
                    return (Boolean)objHideCheckLabels;
                }
                return false;
            }
        }
        public static Boolean HideDriveOpMode
        {
            get
            {
                Object objHideDriveOpMode = GetCustomizationValue(HIDEDRIVEOPMODE);
                if (objHideDriveOpMode is Boolean)
                {
                    return (Boolean)objHideDriveOpMode;
                }
                return false;
            }
        }

        /// <summary>
        /// Unlike most flags here, this defaults to true, as do SupportCycletimeFactor,
        /// SupportDisablingFG, DownloadExtendedFunctionsGroup, UseNewModuleType and IsCCSupported.
        /// </summary>
        public static Boolean SupportOptionalSlaves
        {
            get
            {
                Object objOptionalSlaves = GetCustomizationValue(SUPPORTOPTIONALSLAVES);
                if (objOptionalSlaves is Boolean)
                {
                    return (Boolean)objOptionalSlaves;
                }
                return true;
            }
        }

        public static Boolean SupportCycletimeFactor
        {
            get
            {
                Object objSupportCycletimeFactor = GetCustomizationValue(SUPPORTCYCLETIMEFACTOR);
                if (objSupportCycletimeFactor is Boolean)
                {
                    return (Boolean)objSupportCycletimeFactor;
                }
                return true;
            }
        }

        /// <summary>
        /// Defaults to false, so this support is off unless enabled explicitly.
        /// </summary>
        public static Boolean SupportConfigurationParameter
        {
            get
            {
                Object objConfigurationParameter = GetCustomizationValue(SUPPORTCONFIGURATIONPARAMETER);
                if (objConfigurationParameter is Boolean)
                {
                    return (Boolean)objConfigurationParameter;
                }
                return false;
            }
        }

        public static Boolean ShowLogicalAddress
        {
            get
            {
                Object objShowLogicalAddress = GetCustomizationValue(SHOWLOGICALADDRESS);
                if (objShowLogicalAddress is Boolean)
                {
                    return (Boolean)objShowLogicalAddress;
                }
                return false;
            }
        }
        public static Boolean SelectOnlyIDNFromDirectory
        {
            get
            {
                Object objSelectOnlyIDNFromDirectory = GetCustomizationValue(SELECTONLYIDNFROMDIRECTORY);
                if (objSelectOnlyIDNFromDirectory is Boolean)
                {
                    return (Boolean)objSelectOnlyIDNFromDirectory;
                }
                return false;
            }
        }

        public static Boolean HideErrorColumns
        {
            get
            {
                Object objHideErrorColumns = GetCustomizationValue(HIDEERRORCOLUMNS);
                if (objHideErrorColumns is Boolean)
                {
                    return (Boolean)objHideErrorColumns;
                }
                return false;
            }
        }

        public static Boolean SupportDisablingFG
        {

            get
            {
                Object objDisablingFG = GetCustomizationValue(SUPPORTDISABLINGFG);
                if (objDisablingFG is Boolean)
                {
                    return (Boolean)objDisablingFG;
                }
                return true;
            }
        }

        public static Boolean ReducedParamsForDrive
        {
            get
            {
                Object objReducedParamsForDrive = GetCustomizationValue(REDUCEDPARAMSFORDRIVE);
                if (objReducedParamsForDrive is Boolean)
                {
                    return (Boolean)objReducedParamsForDrive;
                }
                return false;
            }
        }

        public static Boolean SkipSercos3Library
        {
            get
            {
                Object objSkipSercos3Library = GetCustomizationValue(SKIPSERCOS3LIBRARY);
                if (objSkipSercos3Library is Boolean)
                {
                    return (Boolean)objSkipSercos3Library;
                }
                return false;
            }
        }

        /// <summary>
        /// Defaults to false when the key is absent or not a bool.
        /// </summary>
        public static Boolean SkipInsertAutoIndex
        {
            get
            {
                Object objSkipInsertAutoIndex = GetCustomizationValue(SKIPINSERTAUTOINDEX);
                if (objSkipInsertAutoIndex is Boolean)
                {
                    return (Boolean)objSkipInsertAutoIndex;
                }
                return false;
            }
        }


        public static Boolean HideTopologyAddress
        {
            get
            {
                // Reads the key held by HIDETOPOLGYADDRESS; the property name and the constant
                // name are spelled differently, but the stored string is "HideTopologyAddress".
                Object objHideTopologyAddress = GetCustomizationValue(HIDETOPOLGYADDRESS);
                if (objHideTopologyAddress is Boolean)
                {
                    return (Boolean)objHideTopologyAddress;
                }
                return false;
            }
        }

        /// <summary>
        /// Only an exact boxed int is accepted; a long, short or numeric string yields 0. Since 0
        /// is also the fallback, callers cannot tell an explicit 0 from a missing entry.
        /// </summary>
        public static int ParamDialogSwitch
        {
            get
            {
                Object objParamDialogSwitch = GetCustomizationValue(PARAMDIALOGSWITCH);
                if (objParamDialogSwitch is int)
                {
                    return (int)objParamDialogSwitch;
                }
                return 0;
            }
        }

        /// <summary>
        /// Defaults to true, so this download stays enabled unless the customization stores false.
        /// </summary>
        public static Boolean DownloadExtendedFunctionsGroup
        {
            get
            {
                Object objDownloadExtFunGrp = GetCustomizationValue(DOWNLOADEXTENDEDFUNCTIONSGROUP);
                if (objDownloadExtFunGrp is Boolean)
                {
                    return (Boolean)objDownloadExtFunGrp;
                }
                return true;
            }
        }

        /// <summary>
        /// Defaults to true when no boolean is configured.
        /// </summary>
        public static Boolean UseNewModuleType
        {
            get
            {
                Object objUseNewModuleType = GetCustomizationValue(USENEWMODULETYPE);
                if (objUseNewModuleType is Boolean)
                {
                    return (Boolean)objUseNewModuleType;
                }
                return true;
            }
        }

        /// <summary>
        /// Accepts only an object whose runtime type is List&lt;string&gt;; an array or other
        /// collection is ignored. The fallback is a new empty list on every call, so adding to it
        /// changes nothing stored. A configured list is returned as the same object that GetValue
        /// handed back.
        /// </summary>
        public static List<string> GetEditorPages
        {
            get
            {
                Object objGetEditorPages = GetCustomizationValue(GETEDITORPAGES);
                if (objGetEditorPages is List<string>)
                {
                    return (List<string>)objGetEditorPages;
                }
                return new List<string>();
            }
        }

        /// <summary>
        /// Defaults to false when the key is missing or not a bool.
        /// </summary>
        public static Boolean MasterHasNoCycleTime
        {
            get
            {
                Object objMasterHasNoCycleTime = GetCustomizationValue(MASTERHASNOCYCLETIME);
                if (objMasterHasNoCycleTime is Boolean)
                {
                    return (Boolean)objMasterHasNoCycleTime;
                }
                return false;
            }
        }

        /// <summary>
        /// Hide S-0-0390 in error result summary.
        /// </summary>
        public static Boolean Hide_S_0_0390_StatusControl
        {
            get
            {
                // The key string is "Hide_S_0_0390_Control", which differs from the property name;
                // the default is false.
                Object obj = GetCustomizationValue(HIDE_S_0_0390_STATUSCONTROL);
                if (obj is Boolean) return (Boolean)obj;
                return false;
            }
        }

        /// <summary>
        /// The `as` cast yields null for a missing key, a failed lookup or an object of another
        /// type, so every caller must check for null.
        /// </summary>
        public static DeviceEditorSercos3Callback SercosCallback
        {
            get
            {
                return (GetCustomizationValue(SERCOSADDRESSCALLBACK) as DeviceEditorSercos3Callback);
            }
        }

        /// <summary>
        /// Looks up the literal in SUPPRESSBUSCYLCEWARNING, so the OEM entry must match that exact
        /// string; the default is false.
        /// </summary>
        public static bool SuppressBusCycleWarning
        {
            get
            {
                Object objWarn = GetCustomizationValue(SUPPRESSBUSCYLCEWARNING);
                if (objWarn is Boolean)
                {
                    return (Boolean)objWarn;
                }
                return false;
            }
        }


        /// <summary>
        /// HasValue is checked first, so a missing key returns null without calling GetValue. Any
        /// exception from either call is swallowed and also yields null, which each property then
        /// turns into its default.
        /// </summary>
        private static Object GetCustomizationValue(string stKey)
        {
            try
            {
                if (APEnvironment.Engine.OEMCustomization.HasValue(SERCOSIIISECTION, stKey))
                {
                    return APEnvironment.Engine.OEMCustomization.GetValue(SERCOSIIISECTION, stKey);
                }
            }
            catch
            {
            }
            return null;
        }

    }
}
