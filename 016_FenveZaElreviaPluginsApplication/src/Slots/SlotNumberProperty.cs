/*
 * Holds a slot number as a stored object property that is copied on duplication, and formats it
 * for display through a resource format string.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Properties;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Slots
{
    [TypeGuid("{043B12D9-3D19-45C8-85BE-477CC8E8560E}")]
    [StorageVersion("1.1.90.14")]
    class SlotNumberProperty : GenericObject2 , FenveZa.Elrevia.Plugins.ApplicationsProgramming.Slots.ISlotNumberProperty
    {
        public SlotNumberProperty()
        {
        }

        public SlotNumberProperty(int number)
        {
            SlotNumber = number;
        }

        /// <summary>
        /// Stored under the key SlotNumber; the parameterless constructor leaves it at 0.
        /// </summary>
        [DefaultSerialization("SlotNumber")]
        [StorageVersion("1.1.90.14")]
        [DefaultDuplication(DuplicationMethod.Normal)]
        public int SlotNumber { get; set; }

        public override string ToString()
        {
            return string.Format(Resources.SlotFormat, SlotNumber);
        }
    }
}
