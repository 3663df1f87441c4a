using _3S.ElreVia.Core.Objects;

namespace FenveZa.MachineControlStudio.AutoCode.AutoCodeObjects
{
    /// <summary>
    /// The folder below an application that holds the objects the AutoCode manager generates
    /// (018 AutoCodeFolderObject); each application has at most one.
    /// </summary>
    public interface IAutoCodeFolderObject : IObject
    {
    }
}
