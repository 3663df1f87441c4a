/*
 * Enumerations for string table header versions, format versions and language codes.
 */
namespace FenveZa.Elrevia.Plugins.Image.Implementation.Strings
{
    #region Enumerations
    public enum StringTableHeaderVersion
    {
        V1 = 1,
        V2 = 2
    }

    public enum StringTableIsoCodes
    {
        en = 9,
        /// <summary>
        /// enGB is en with bit 0x0800 set, so 9 | 0x0800 gives 0x0809.
        /// </summary>
        enGB = en | 0x0800,
    }

    public enum StringTableFormat
    {
        V1 = 1,
        V2 = 2,
        V3 = 3
    }
    #endregion
}
