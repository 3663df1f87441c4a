/*
 * A serializable pair of an object Guid and a name, used by Alarm to refer to its alarm class; no
 * member here changes either value after construction.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [TypeGuid("{23323108-D8B8-4620-8B35-6925A5D5DE21}")]
    [StorageVersion("3.4.3.0")]
    internal sealed class NameGuidReference : GenericObject2
    {
        [DefaultSerialization("Guid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        Guid _gdObject;

        [DefaultSerialization("Name")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _stName;

        /// <summary>
        /// Leaves the Guid and name at their defaults; only the internal constructor sets them.
        /// </summary>
        public NameGuidReference()
        {
        }

        internal NameGuidReference(Guid gdObject, string stName)
        {
            _gdObject = gdObject;
            _stName = stName;
        }

        #region Internal members

        /// <summary>
        /// Read-only, so Alarm replaces the whole reference instead of changing it.
        /// </summary>
        internal Guid Guid
        {
            get
            {
                return _gdObject;
            }
        }

        internal string Name
        {
            get
            {
                return _stName;
            }
        }
        #endregion
    }
}
