namespace FenveZa.MachineControlStudio.ProjectSupport.LegacyObjects.ParameterAliasService
{
    /// <summary>
    /// A parameter alias of an old project: one drive parameter (slot, menu, parameter) reached under
    /// an IEC name. Kept only so that old projects load; the AutoCode manager (018) removes them.
    /// </summary>
    public interface IParameterAlias
    {
    }
}
