/*
 * Wraps an ArrayList in a GenericObject2 subclass so the list can carry the storage attributes
 * declared on its field. The parameterless constructor leaves the list null.
 */
using System.Collections;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualEditor
{
    [StorageVersion("4.2.0.0")]
    [TypeGuid("{1D5DE842-194B-4ADE-B875-1C0131BE88B9}")]
    public class ArrayListArchivable : GenericObject2
    {
        public ArrayListArchivable()
        {
        }

        public ArrayListArchivable(ArrayList al)
        {
            _al = al;
        }

        [StorageVersion("4.2.0.0")]
        [DefaultSerialization("ArrayListClipboardData")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private ArrayList _al;

        /// <summary>
        /// Returns the same list instance that was passed to the constructor, not a copy.
        /// </summary>
        public ArrayList ArrayList
        {
            get { return _al; }
        }
    }
}
