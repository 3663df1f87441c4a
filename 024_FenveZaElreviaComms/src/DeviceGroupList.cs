/*
 * Presents the device's group list as permanently empty. Count reports 0, and both enumerators
 * walk a list that no member ever fills, so iterating the groups yields nothing. Every member that
 * would add, remove, clear, look up by name or index, or read Flags throws NotSupportedException.
 * DeviceUserManagement.GroupList builds a new instance on each read, so no state carries over
 * between reads.
 */
using System.Collections.Generic;
using _3S.ElreVia.Core.Online;
namespace FenveZa.ElreVia.Comms
{
    class DeviceGroupList : IDeviceGroupList
    {
        #region IDeviceGroupList Members
        /// <summary>
        /// This list backs both enumerators and stays empty, which keeps enumeration in step with
        /// Count returning 0.
        /// </summary>
        private readonly List<IDeviceGroup> _groups = new List<IDeviceGroup>();

        public IDeviceGroup Add(string stName)
        {
            throw new System.NotSupportedException();
        }

        public void Clear()
        {
            throw new System.NotSupportedException();
        }

        public int Count
        {
            // Fixed at 0 to match the empty enumerator, so a loop bounded by Count never calls the
            // indexers, which throw.
            get { return 0; }
        }

        public DeviceUserManagementFlags Flags
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        public bool Remove(string stName)
        {
            throw new System.NotSupportedException();
        }

        public IDeviceGroup this[string stName]
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        public IDeviceGroup this[int index]
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        #endregion

        #region IEnumerable<IDeviceGroup> Members

        public IEnumerator<IDeviceGroup> GetEnumerator()
        {
            return _groups.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _groups.GetEnumerator();
        }

        #endregion
    }
}
