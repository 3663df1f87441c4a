/*
 * Holds a device id, a numeric device type and a program image type as one key for dictionaries
 * and sets. Equals compares all three fields, while the hash uses only the id and the type.
 */
using System;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// Helper class to help with dictionaries of IDs & Types.
    /// </summary>
    public class DeviceIdAndType
    {
        public string DeviceId { get; private set; }
        public int DeviceType { get; private set; }
        public CTProgramImageType ProgrammingType { get; private set; }

        public DeviceIdAndType(string deviceId, int deviceType, CTProgramImageType programmingType)
        {
            DeviceId = deviceId;
            DeviceType = deviceType;
            ProgrammingType = programmingType;
        }

        /// <summary>
        /// Equality compares the ID, the type and the programming type
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Only the exact same runtime type can be equal, so an instance of a subclass never
            // equals a base instance.
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }

            DeviceIdAndType o = (DeviceIdAndType)obj;
            // String equality is ordinal and case-sensitive, and two null ids are equal.
            if (this.DeviceId == o.DeviceId &&
                this.DeviceType == o.DeviceType &&
                o.ProgrammingType == this.ProgrammingType)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hashing a subset of the fields that Equals compares keeps equal objects' hashes equal.
        /// Keys that differ only in programming type share a hash, but they remain separate
        /// entries.
        /// </summary>
        public override int GetHashCode()
        {
            // i.e. excluding the programming type       
            int code = DeviceType.GetHashCode();
            if (DeviceId != null)
            {
                code ^= DeviceId.GetHashCode();
            }
            return code;
        }

        public override string ToString()
        {
            return string.Format("ID: {0} Type: {1} ProgType: {2}", DeviceId, DeviceType, ProgrammingType);
        }
    }
}
