using _3S.ElreVia.Core.Objects;

namespace FenveZa.MachineControlStudio.AutoCode
{
    /// <summary>
    /// Marks a task that the AutoCode manager created (018 CreatedTaskObjectProperty), so that it
    /// is removed again once it calls no POU.
    /// </summary>
    public interface ICreatedTaskObjectProperty : IObjectProperty
    {
    }
}
