namespace PELTELOR.ElreVia.CodeColdFire
{
    /// <summary>Different types of string entries</summary>
    internal enum StringEntryType : byte
    {
        /// <summary>string entry type not known</summary>
        Unknown = 0,

        /// <summary>string entry is a comment</summary>
        Comment = 1,

        /// <summary>string entry is Error </summary>
        Error = 2,
    }
}
