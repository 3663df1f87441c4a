/*
 * Extends the platform object contract with a settable hidden flag.
 */
using _3S.ElreVia.Core.Objects;

namespace FenveZa.MachineControlStudio.AutoCode.AutoCodeObjects
{
    public interface IAutoCodeObject: IObject
    {
        bool IsHidden { get; set; }
    }

}
