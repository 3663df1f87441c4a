/*
 * Byte-backed enum classifying string entries; Unknown is the zero default value.
 */
namespace PELTELOR.ElreVia.CodeBlackfin
{
    #region ------------- StringEntryType -----------------------------------------------
    internal enum StringEntryType : byte
    {
        Unknown,
        Comment,
        Error
    }
    #endregion
}
