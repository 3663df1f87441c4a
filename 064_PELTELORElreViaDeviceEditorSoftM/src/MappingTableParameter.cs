namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    /// <summary>
    /// The parameters of one entry of a drive's mapping table: entry i of a table whose count
    /// parameter is B has the ids B + 10 * i + these offsets.
    /// </summary>
    internal enum MappingTableParameter
    {
        OBJNAME = 0,
        INDEXSUBINDEX = 1,
        GENERICADDRESS = 2,
        ADDRESSOFFSET = 3,
        BITLENGTH = 4,
        BITOFFSET = 5,
        GENERICTYPE = 6,
        ADDRESSPOINTER = 7,
    }
}
