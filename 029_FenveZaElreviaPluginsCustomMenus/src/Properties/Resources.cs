/*
 * Gives typed access to the part's icons and strings held in the embedded Resources.resx. A single
 * resource manager, made on first use, serves every property. Each property asks that manager
 * afresh on every read, so the value follows the current UI culture at that moment. Icons come
 * through GetObject and a cast, and strings come through GetString.
 */
namespace FenveZa.Elrevia.Plugins.CustomMenus.Properties
{
    /// <summary>The part's strings and icons, read from Resources.resx.</summary>
    internal static class Resources
    {
        /// <summary>
        /// Null until ResourceManager is first read; after that it holds the one manager every
        /// property uses.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Reading this property is what creates the manager, so every icon and string lookup goes
        /// through it.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The base name has to match the embedded resource's full name in this assembly;
                // if no resources are found under it, lookups throw
                // MissingManifestResourceException rather than returning null.
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("FenveZa.Elrevia.Plugins.CustomMenus.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// GetObject returns null for a missing key, and the cast passes that null through; a
        /// resource of another type makes the cast throw InvalidCastException.
        /// </summary>
        internal static global::System.Drawing.Icon CustomMenu => (global::System.Drawing.Icon)ResourceManager.GetObject("CustomMenu");
        internal static global::System.Drawing.Icon CustomMenuCollection => (global::System.Drawing.Icon)ResourceManager.GetObject("CustomMenuCollection");

        /// <summary>
        /// Each string is read with the current UI culture, falling back to the neutral resources
        /// when that culture has no entry; a key absent from all of them gives null.
        /// </summary>
        internal static string CopyFromMciToDriveBlock => ResourceManager.GetString("CopyFromMciToDriveBlock");
        internal static string CopyMenuFromMciToDriveBlock => ResourceManager.GetString("CopyMenuFromMciToDriveBlock");
        internal static string CustomMenuDescription => ResourceManager.GetString("CustomMenuDescription");
        /// <summary>
        /// Only the quoted key decides the lookup, so renaming a property on its own changes
        /// nothing, while changing a key string without the matching resx entry makes that property
        /// return null.
        /// </summary>
        internal static string CustomMenuEditor2_AddPlus => ResourceManager.GetString("CustomMenuEditor2_AddPlus");
        internal static string CustomMenuEditor2_ContainsSubString => ResourceManager.GetString("CustomMenuEditor2_ContainsSubString");
        internal static string CustomMenuEditor2_DataTypeToolTip => ResourceManager.GetString("CustomMenuEditor2_DataTypeToolTip");
        internal static string CustomMenuEditor2_DecimalPlaceToolTip => ResourceManager.GetString("CustomMenuEditor2_DecimalPlaceToolTip");
        internal static string CustomMenuEditor2_DefaultParameterName => ResourceManager.GetString("CustomMenuEditor2_DefaultParameterName");
        internal static string CustomMenuEditor2_DefaultToolTip => ResourceManager.GetString("CustomMenuEditor2_DefaultToolTip");
        internal static string CustomMenuEditor2_EditedParamChange_MessageBox => ResourceManager.GetString("CustomMenuEditor2_EditedParamChange_MessageBox");
        internal static string CustomMenuEditor2_EditedParamChange_MessageBox_Title => ResourceManager.GetString("CustomMenuEditor2_EditedParamChange_MessageBox_Title");
        internal static string CustomMenuEditor2_InvalidName => ResourceManager.GetString("CustomMenuEditor2_InvalidName");
        internal static string CustomMenuEditor2_InvalidParameterNameOnSave => ResourceManager.GetString("CustomMenuEditor2_InvalidParameterNameOnSave");
        internal static string CustomMenuEditor2_InvalidParameterNameOnSaveTitle => ResourceManager.GetString("CustomMenuEditor2_InvalidParameterNameOnSaveTitle");
        internal static string CustomMenuEditor2_MajorError_DeleteAndReAdd => ResourceManager.GetString("CustomMenuEditor2_MajorError_DeleteAndReAdd");
        internal static string CustomMenuEditor2_MaxParamNumberExceeded => ResourceManager.GetString("CustomMenuEditor2_MaxParamNumberExceeded");
        internal static string CustomMenuEditor2_MaxToolTip => ResourceManager.GetString("CustomMenuEditor2_MaxToolTip");
        internal static string CustomMenuEditor2_MinToolTip => ResourceManager.GetString("CustomMenuEditor2_MinToolTip");
        internal static string CustomMenuEditor2_NameToolTip => ResourceManager.GetString("CustomMenuEditor2_NameToolTip");
        internal static string CustomMenuEditor2_NoParameterSelected => ResourceManager.GetString("CustomMenuEditor2_NoParameterSelected");
        internal static string CustomMenuEditor2_RemoveParameter => ResourceManager.GetString("CustomMenuEditor2_RemoveParameter");
        internal static string CustomMenuEditor2_ReservedWord => ResourceManager.GetString("CustomMenuEditor2_ReservedWord");
        internal static string CustomMenuEditor2_Reset => ResourceManager.GetString("CustomMenuEditor2_Reset");
        internal static string CustomMenuEditor2_SaveParameter_DuplicateName => ResourceManager.GetString("CustomMenuEditor2_SaveParameter_DuplicateName");
        internal static string CustomMenuEditor2_SaveParameter_DuplicateNumber => ResourceManager.GetString("CustomMenuEditor2_SaveParameter_DuplicateNumber");
        internal static string CustomMenuEditor2_SaveParameter_ExceededError => ResourceManager.GetString("CustomMenuEditor2_SaveParameter_ExceededError");
        internal static string CustomMenuEditor2_SaveParameter_ExceededError_Title => ResourceManager.GetString("CustomMenuEditor2_SaveParameter_ExceededError_Title");
        internal static string CustomMenuEditor2_StorageTypeToolTip => ResourceManager.GetString("CustomMenuEditor2_StorageTypeToolTip");
        internal static string CustomMenuEditor2_ToolTipToolTip => ResourceManager.GetString("CustomMenuEditor2_ToolTipToolTip");
        internal static string CustomMenuEditor2_UnitsToolTip => ResourceManager.GetString("CustomMenuEditor2_UnitsToolTip");
        internal static string CustomMenuEditorDescription => ResourceManager.GetString("CustomMenuEditorDescription");
        internal static string CustomMenuExists => ResourceManager.GetString("CustomMenuExists");
        internal static string CustomMenuName => ResourceManager.GetString("CustomMenuName");
        internal static string CustomMenusDescription => ResourceManager.GetString("CustomMenusDescription");
        internal static string CustomMenusName => ResourceManager.GetString("CustomMenusName");
        /// <summary>
        /// Each of the three storage type keys is fetched on its own; their order here carries no
        /// meaning.
        /// </summary>
        internal static string CustomParameter_StorageType_Power_Down_Save => ResourceManager.GetString("CustomParameter_StorageType_Power_Down_Save");
        internal static string CustomParameter_StorageType_User_Save => ResourceManager.GetString("CustomParameter_StorageType_User_Save");
        internal static string CustomParameter_StorageType_Volatile => ResourceManager.GetString("CustomParameter_StorageType_Volatile");
        internal static string FailedToRemovePars => ResourceManager.GetString("FailedToRemovePars");
        /// <summary>
        /// Like the others, this property reads the manager every time, so a changed UI culture
        /// shows up in the next read without any reset.
        /// </summary>
        internal static string SizeExceededError => ResourceManager.GetString("SizeExceededError");
    }
}
