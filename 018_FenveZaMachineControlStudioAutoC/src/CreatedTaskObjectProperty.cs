/*
 * Declares a property type identified by its own TypeGuid, with no members beyond those inherited
 * from GenericObject2.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core;

namespace FenveZa.MachineControlStudio.AutoCode
{
    [TypeGuid("{EDBC32FF-E9A2-46C7-9D9C-8C8241EBE216}")]
    [StorageVersion("1.6.93.18")]
    public class CreatedTaskObjectProperty : GenericObject2, ICreatedTaskObjectProperty
    {
        public CreatedTaskObjectProperty()
        {
            
        }
    }
}
