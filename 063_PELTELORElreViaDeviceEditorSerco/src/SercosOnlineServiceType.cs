namespace PELTELOR.ElreVia.DeviceEditorSercos3 
{
    #region using


    #endregion

    /// <summary>
    /// Sercos Master T_IDENT_CMD, T_IDENT_READ, T_IDENT_WRITE services
    /// </summary>
    public enum SercosOnlineServiceType : byte
    {
        IDN_READ = 0,
        IDN_WRITE = 1,
        IDN_CMD = 2
    }
}
