using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;

namespace FenveZa.Elrevia.Plugins.CustomMenus
{
    [TypeGuidAttribute("{FCDE8B76-99E9-460E-A6AB-9CF90B103057}"), StorageVersion("1.0.0.0")]
    public enum StorageTypeOptions
    {
        /// <summary>
        /// Persisted value; the order must stay stable for stored projects.
        /// </summary>
        Volatile,
        User_Save,
        Power_Down_Save,
        // Other names that 016's boot-image generator uses.
        RAM = Volatile,
        FLASH = User_Save,
        // Other names that 029 uses; its editor treats the first storage type as pseudo read-only.
        UserSave = User_Save, PowerDownSave = Power_Down_Save, PowerDown = Power_Down_Save, PsuedoRo = Volatile,
        // Other names that 024's custom-menu downloads use.
        NonVolatile_RAM = Power_Down_Save, NonVolatile_FLASH = User_Save
    }
}
