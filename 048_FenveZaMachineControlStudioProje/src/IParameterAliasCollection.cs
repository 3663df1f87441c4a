using _3S.ElreVia.GVLObject;

namespace FenveZa.MachineControlStudio.ProjectSupport.LegacyObjects.ParameterAliasService
{
    /// <summary>
    /// The list of parameter aliases of an old project: a global variable list of the application.
    /// Kept only so that old projects load; the AutoCode manager (018) removes it.
    /// </summary>
    public interface IParameterAliasCollection : IGVLObject3
    {
    }
}
