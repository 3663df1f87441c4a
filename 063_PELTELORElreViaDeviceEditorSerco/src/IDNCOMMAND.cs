namespace PELTELOR.ElreVia.DeviceEditorSercos3 
{
    #region using


    #endregion

    /// <summary>
    /// Provides the T_IDENT_CMD, T_IDENT_READ, T_IDENT_WRITE commands.
    /// </summary>
    internal enum IDNCOMMAND
    {
        Write = 0,
        Read = 1,
        Execute = 2,
        /// <summary>An item that is neither written nor executed.</summary>
        Ignore = 3,
        /// <summary>An item of a startup list that is written (not a command).</summary>
        Normal = Write
    }
}
