namespace FenveZa.MachineControlStudio.ProjectSupport.LegacyObjects.ParameterAliasService
{
    /// <summary>
    /// How a parameter alias reaches its parameter (stored with the alias); the kinds of the
    /// parameter access that replaced the aliases (017 ParameterAccessType).
    /// </summary>
    public enum AccessType
    {
        Normal,
        Fast,
        PlcRegister,
        IecObject,
    }
}
