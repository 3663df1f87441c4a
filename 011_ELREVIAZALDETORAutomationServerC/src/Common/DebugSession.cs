namespace ELREVIA.ZALDETOR.AutomationServerCommon.Common
{
    using ELREVIA.ZALDETOR.AutomationServerCommon.Messages;

    using Newtonsoft.Json;

    using System;

    /// <summary>
    /// Representation of the debug session for a specific PLC.
    /// </summary>
    public class DebugSession :
        IEquatable<DebugSession>,
        IComparable<DebugSession>
    {
        /// <summary>
        /// Gets the start info.
        /// </summary>
        /// <value>The start info.</value>
        public TimedInfo Start { get; }

        /// <summary>
        /// Gets or sets the info about the latest activity.
        /// </summary>
        /// <value>The info about the latest activity.</value>
        public TimedInfo LastActive { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DebugSession"/> class.
        /// </summary>
        /// <param name="start">The start info.</param>
        /// <param name="lastActive">The latest activity info.</param>
        [JsonConstructor]
        public DebugSession(TimedInfo start, TimedInfo lastActive)
        {
            // Neither argument is checked for null.
            this.Start = start;
            this.LastActive = lastActive;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DebugSession"/> class.
        /// </summary>
        /// <param name="start">The start timestamp.</param>
        public DebugSession(TimedInfo start)
            : this(start, start)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DebugSession"/> class.
        /// </summary>
        /// <param name="startUser">The user that started debugging.</param>
        /// <param name="startTime">The start timestamp.</param>
        public DebugSession(string startUser, DateTime startTime)
            : this(new TimedInfo(startTime, startUser), new TimedInfo(startTime, startUser))
        {
            // The check runs only after the chained constructor has already set both fields.
            if (string.IsNullOrWhiteSpace(startUser))
            {
                // The message passed is the parameter name.
                throw new ArgumentException(nameof(startUser));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DebugSession"/> class.
        /// </summary>
        /// <param name="startUser">The user that started debugging.</param>
        /// <param name="startTime">The start timestamp.</param>
        /// <param name="lastActiveUser">The user that has been active most recently.</param>
        /// <param name="lastActiveTime">The last activity of the debug session.</param>
        public DebugSession(string startUser, DateTime startTime, string lastActiveUser, DateTime lastActiveTime)
            : this(new TimedInfo(startTime, startUser), new TimedInfo(lastActiveTime, lastActiveUser))
        {
        }

        /// <summary>
        /// Determines whether the specified object is equal to this instance.
        /// </summary>
        /// <param name="obj">The other object.</param>
        /// <returns><c>true</c> if objects are considered equal; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            return obj is DebugSession timeoutInfo && Equals(timeoutInfo);
        }

        /// <summary>
        /// Returns a hash code for the current instance.
        /// </summary>
        /// <returns>An <see cref="T:System.Int32" /> containing the hash code of this instance.</returns>
        public override int GetHashCode()
        {
            // Hashes the same two members that Compare uses, so equal sessions share a hash.
            return this.Start.GetHashCode() + 17 * this.LastActive.GetHashCode();
        }

        #region IComparable<DebugSession> and IEquatable<DebugSession>

        /// <summary>
        /// Compare two possibly null <see cref="DebugSession"/> objects. 
        /// </summary>
        /// <param name="self">One object.</param>
        /// <param name="other">The other object.</param>
        /// <returns>A negative number if this is less than other, zero if they are considered equal, and a positive number if this is greater than that.</returns>
        public static int Compare(DebugSession self, DebugSession other)
        {
            // The same reference, or two nulls, is equal.
            if (ReferenceEquals(self, other))
            {
                return 0;
            }

            // Null sorts before any session.
            if (self is null)
            {
                return -1;
            }

            if (other is null)
            {
                return 1;
            }

            // Ordered by start first. Last activity only breaks ties.
            int startCmp = self.Start.CompareTo(other.Start);
            if (startCmp != 0)
            {
                return startCmp;
            }

            int lastActiveCmp = self.LastActive.CompareTo(other.LastActive);

            return lastActiveCmp;
        }

        /// <summary>
        /// Determines whether the specified <see cref="DebugSession" /> is equal to this instance.
        /// </summary>
        /// <param name="other">The other object.</param>
        /// <returns><c>true</c> if objects are considered equal; otherwise, <c>false</c>.</returns>
        public bool Equals(DebugSession other)
        {
            // Equality is defined as a zero Compare result, which keeps Equals and CompareTo
            // consistent.
            return Compare(this, other) == 0;
        }

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        /// <param name="other">The other object.</param>
        /// <returns>A negative number if this is less than other, zero if they are considered equal, and a positive number if this is greater than that.</returns>
        public int CompareTo(DebugSession other)
        {
            return Compare(this, other);
        }
        #endregion
    }
}
