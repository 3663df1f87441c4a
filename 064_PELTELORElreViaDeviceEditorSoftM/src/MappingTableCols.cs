namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    /// <summary>
    /// The columns of the mapping tables the editor shows (see SetMappingTable).
    /// </summary>
    internal enum MappingTableCols
    {
        OBJNAME = 0,
        INDEXSUBINDEX = 1,
        GENERICADDRESS = 2,
        GENERICTYPE = 3,
    }
}
