/*
 * Presents the device's user list as permanently empty, in the same way as the group list. Count
 * reports 0, and both enumerators walk a list that no member ever fills. Adding, removing,
 * clearing, looking up by name or index, and reading Flags all throw NotSupportedException.
 * DeviceUserManagement.UserList creates a new instance on each read, so nothing persists between
 * reads.
 */
using System.Collections.Generic;
using _3S.ElreVia.Core.Online;
namespace FenveZa.ElreVia.Comms
{
    class DeviceUserList : IDeviceUserList
    {
        #region IDeviceUserList Members
        /// <summary>
        /// This list stays empty because Add throws, so enumeration yields no users and agrees with
        /// Count.
        /// </summary>
        private List<IDeviceUser> _user = new List<IDeviceUser>();
        public IDeviceUser Add(string stName)
        {
            throw new System.NotSupportedException();
        }

        public void Clear()
        {
            throw new System.NotSupportedException();
        }

        public int Count
        {
            // Kept at 0 so a caller that bounds an index loop by Count makes no calls to the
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

        public IDeviceUser this[string stName]
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        public IDeviceUser this[int index]
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        #endregion

        #region IEnumerable<IDeviceUser> Members

        public IEnumerator<IDeviceUser> GetEnumerator()
        {
            return _user.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _user.GetEnumerator();
        }

        #endregion
    }
}
