using System;
using System.Collections.Generic;
using System.Linq;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Common
{
    /// <summary>
    /// Equality and hashing are based on content: app-sync flag, applications and visus.
    /// </summary>
    public class PlcCachedVisus : IEquatable<PlcCachedVisus>
    {
        /// <summary>
        /// The contained information's representation of the provided applications.
        /// </summary>
        public SortedDictionary<string, string> Applications { get; set; } = new SortedDictionary<string, string>();
        /// <summary>
        /// The contained information's representation of the provided visus.
        /// </summary>
        public SortedSet<string> Visus { get; set; } = new SortedSet<string>();
        /// <summary>
        /// The contained information's representation of the number of provided applications.
        /// </summary>
        public int AppCount => Applications?.Count ?? 0;
        /// <summary>
        /// The contained information's representation of the number of provided visus.
        /// </summary>
        public int VisuCount => Visus?.Count ?? 0;

        public bool? AppSyncIsEnabled { get; set; }

        /// <summary>
        /// Allows to compare the list of applications with another instance. 
        /// </summary>
        /// <param name="other">The other instance.</param>
        /// <returns>True if both contain the same set of applications.</returns>
        public bool HasSameApplications(PlcCachedVisus other)
        {
            // Two empty lists match, even when one side's collection is null.
            if (AppCount == 0 && other.AppCount == 0)
            {
                return true;
            }

            // The counts must match before the per-key check. After that, only this side's keys
            // need to be looked up.
            if (AppCount != other.AppCount)
            {
                return false;
            }

            foreach (var application in Applications)
            {
                // An application matches only when the key exists and the value is exactly equal.
                if (!other.Applications.TryGetValue(application.Key, out var otherNameAndVersion) || application.Value != otherNameAndVersion)
                {
                    return false;
                }
            }

            return true;
        }
        
        /// <summary>
        /// Allows to compare the list of visus with another instance. 
        /// </summary>
        /// <param name="other">The other instance.</param>
        /// <returns>True if both contain the same set of visus.</returns>
        public bool HasSameVisus(PlcCachedVisus other)
        {
            // Two empty sets match, even when one side's set is null.
            if (VisuCount == 0 && other.VisuCount == 0)
            {
                return true;
            }
            if (VisuCount != other.VisuCount)
            {
                return false;
            }

            // With equal counts and unique set members, containment of every item means the sets
            // are identical.
            if (Visus.All(other.Visus.Contains))
            {
                return true;
            }

            return false;
        }

        #region Equality
        public override bool Equals(object obj)
        {
            return Equals(obj as PlcCachedVisus);
        }

        public bool Equals(PlcCachedVisus other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The flag must match too. null differs from both true and false.
            return (AppSyncIsEnabled == other.AppSyncIsEnabled) && HasSameApplications(other) && HasSameVisus(other);
        }

        public override int GetHashCode()
        {
            // The sorted collections give a stable iteration order, so equal contents always hash
            // alike. Overflow just wraps in the default unchecked context.
            int hashCode = VisuCount + 17 * AppCount + 113 * AppSyncIsEnabled.GetHashCode();
            if(AppCount > 0)
            {
                hashCode = Applications.Aggregate(hashCode, (current, application) => (current * 17 + application.Key.GetHashCode()) * 17 + application.Value.GetHashCode());
            }
            if(VisuCount > 0)
            {
                hashCode = Visus.Aggregate(hashCode, (current, visu) => current * 17 + visu.GetHashCode());
            }

            return hashCode;
        }

        #endregion
        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>A new object with the same (shallow) properties.</returns>
        public PlcCachedVisus Clone()
        {
            // New collections are created, so changes to the clone do not affect this instance.
            // The strings themselves are shared. A null collection makes the copy constructor
            // throw.
            return new PlcCachedVisus
            {
                Applications = new SortedDictionary<string, string>(Applications),
                Visus = new SortedSet<string>(Visus),
                AppSyncIsEnabled = AppSyncIsEnabled
            };
        }
    }
}
