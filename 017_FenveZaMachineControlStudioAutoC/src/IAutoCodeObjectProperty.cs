/*
 * Adds settable generator and primary object GUIDs and a read-only unique ID to object properties.
 */
using _3S.ElreVia.Core.Objects;
using System;

namespace FenveZa.MachineControlStudio.AutoCode
{
    public interface IAutoCodeObjectProperty : IObjectProperty
    {
        Guid CodeGeneratorId { get; set; }
        Guid PrimaryObjectId { get; set; }
        Guid UniqueId { get; }
    }
}
