namespace FenveZa.MachineControlStudio.ProjectSupport.LegacyObjects.ParameterAliasService
{
    /// <summary>
    /// The IEC data type of a parameter alias (stored with the alias); the types of the parameter
    /// access that replaced the aliases (017 IecDataType).
    /// </summary>
    public enum DataType
    {
        BOOL,
        SINT,
        USINT,
        INT,
        UINT,
        DINT,
        UDINT,
        LREAL,
    }
}
