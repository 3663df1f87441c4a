namespace ELREVIA.ZALDETOR.AutomationServerCommon.Common
{
    using System;

    using Newtonsoft.Json;

    /// <summary> 
    /// A structure encapsulating the possible types of permission targets.
    /// </summary>
    /// <remarks>
    /// This is implemented as an enhanced version of the "type safe enumeration" pattern. It is a structure containing
    /// constant member fields to allow value type equality on usage.
    ///
    /// The client can only use the constant fields defined by this structure; this allows the class to have
    /// encapsulated, hidden functionality for serialization using the <see cref="PermissionTargetTypeConverter"/> class.
    /// </remarks>
    /// <seealso cref="PermissionTarget" />
    [JsonConverter(typeof(PermissionTargetTypeConverter))]
    public readonly struct PermissionType : IComparable<PermissionType>, IEquatable<PermissionType>
    {
        /// <summary>
        /// The prefix of all non-ticket permissions (<see cref="ZALDETOR"/>).
        /// </summary>
        /// <remarks>
        /// Tickets are a special case of permissions (see <see cref="TicketPrefix"/>).
        /// Inside the ZALDETOR / Analyzer namespace this prefix is always omitted (we also remove it during validation, just to be sure).
        /// </remarks>
        public const string ZaldetorPrefix = "zaldetor.";

        /// <summary>
        /// The prefix of all ticket permissions (<see cref="Ticket"/>).
        /// </summary>
        public const string TicketPrefix = ZaldetorPrefix + @"ticket.";

        /// <summary>
        /// The prefix of all non-ticket permissions (<see cref="ANALYZER"/>).
        /// </summary>
        /// <remarks>
        /// Analyzers are only mandatory for people who have existing installations in the field.
        /// </remarks>
        public const string AnalyzerPrefix = "Analyzer.";

        // these are data members
        private readonly string _value;

        /// <summary>
        /// Creates a Ticket permission.
        /// </summary>
        /// <param name="ticket">The ticket name, without "zaldetor.ticket." prefix.</param>
        /// <returns>The usable instance at runtime</returns>
        public static PermissionType Ticket(string ticket)
        {
            // For example, "InitAdmin" becomes "zaldetor.ticket.InitAdmin". Tickets are therefore also
            // under ZaldetorPrefix.
            return new PermissionType(TicketPrefix + ticket);
        }

        /// <summary>
        /// Creates a ZALDETOR permission.
        /// </summary>
        /// <param name="suffix">The name of the ZALDETOR permission, without "ZALDETOR." prefix.</param>
        /// <returns>The usable instance at runtime</returns>
        public static PermissionType ZALDETOR(string suffix)
        {
            // For example, "Users" becomes "zaldetor.Users".
            return new PermissionType(ZaldetorPrefix + suffix);
        }

        /// <summary>
        /// Creates a non-ticket ZALDETOR permission.
        /// </summary>
        /// <param name="suffix">The name of the permission, without "Analyzer." prefix.</param>
        /// <returns>The usable instance at runtime</returns>
        public static PermissionType ANALYZER(string suffix)
        {
            // For example, "AnalyzerProject" becomes "Analyzer.AnalyzerProject".
            return new PermissionType(AnalyzerPrefix + suffix);
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="PermissionType" /> class from being created.
        /// </summary>
        /// <param name="value">
        /// The value of this permission target type.
        /// </param>
        [JsonConstructor]
        public PermissionType(string value)
        {
            // Unicode normalization makes canonically equivalent spellings compare equal under the
            // ordinal comparisons below. A null value throws here.
            _value = value.Normalize();
        }

        // These define the known permission types used in the backend.

        /// <summary>
        /// Gets the string constant value of this instance.
        /// </summary>
        /// <remarks>
        /// This field is included for user convenience. Using this will allow you to avoid writing
        /// <c>PermissionType.Users.Value</c> and write <c>PermissionType.Users.ValueString</c> instead.
        /// </remarks>
        public string Value => _value ?? string.Empty;

        #region IComparable<PermissionType> and IEquatable<PermissionType>

        /// <inheritdoc/>
        public int CompareTo(PermissionType other)
        {
            // Only type-safe comparisons are allowed (no obj).
            return StringComparer.Ordinal.Compare(Value, other.Value);
        }

        /// <inheritdoc/>
        public bool Equals(PermissionType other)
        {
            // Only type-safe comparisons are allowed (no obj).
            return StringComparer.Ordinal.Equals(Value, other.Value);
        }

        /// <summary>
        /// Determines whether the specified object is equal to this PermissionTarget.
        /// </summary>
        /// <param name="obj">
        /// The object to compare with this instance.
        /// </param>
        /// <returns>
        /// true if the specified object is an instance of PermissionType and contains the same value
        /// that this instance does; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Boxed values of other types, including raw strings, are never equal.
            if (obj is PermissionType other)
            {
                return Equals(other);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a hash code for this object, which is based on this instance's internal value.
        /// </summary>
        /// <returns>A hash code.</returns>
        public override int GetHashCode()
        {
            // Uses the ordinal string hash, consistent with the ordinal Equals. The default struct
            // hashes as an empty string.
            return Value.GetHashCode();
        }

        /// <summary>
        /// Determines whether the two PermissionType instances have the same value.
        /// </summary>
        /// <param name="a">
        /// The left-hand operand.
        /// </param>
        /// <param name="b">
        /// The right-hand operand.
        /// </param>
        /// <returns>
        /// true if both objects have the same value; otherwise, false.
        /// </returns>
        public static bool operator ==(PermissionType a, PermissionType b)
        {
            // Value equality. A default instance equals one built from an empty string.
            return a.Equals(b);
        }

        /// <summary>
        /// Determines whether the two PermissionType instances do not have the same value.
        /// </summary>
        /// <param name="a">
        /// The left-hand operand.
        /// </param>
        /// <param name="b">
        /// The right-hand operand.
        /// </param>
        /// <returns>
        /// true if the instances do not have the same value; false if they are equal.
        /// </returns>
        public static bool operator !=(PermissionType a, PermissionType b)
        {
            // Defined as the negation of ==, so the two always agree.
            return !(a == b);
        }

        /// <summary>
        /// Determines whether the PermissionTarget on the left is lexicographically less than the one on the right.
        /// </summary>
        /// <param name="a">
        /// The left-hand operand.
        /// </param>
        /// <param name="b">
        /// The right-hand operand.
        /// </param>
        /// <returns>
        /// true if the instance has a lexicographical order greater than Target; otherwise, false.
        /// </returns>
        public static bool operator <(PermissionType a, PermissionType b)
        {
            // The ordinal order is case-sensitive, and uppercase letters sort before lowercase
            // ones.
            return a.CompareTo(b) < 0;
        }

        /// <summary>
        /// Determines whether the PermissionTarget on the left is lexicographically greater than the one on the right.
        /// </summary>
        /// <param name="a">
        /// The left-hand operand.
        /// </param>
        /// <param name="b">
        /// The right-hand operand.
        /// </param>
        /// <returns>
        /// true if the instance has a lexicographical order less than Target; otherwise, false.
        /// </returns>
        public static bool operator >(PermissionType a, PermissionType b)
        {
            // The same ordinal order as CompareTo.
            return a.CompareTo(b) > 0;
        }

        /// <summary>
        /// Determines whether the PermissionTarget on the left is lexicographically less than or equal to the one on the right.
        /// </summary>
        /// <param name="a">
        /// The left-hand operand.
        /// </param>
        /// <param name="b">
        /// The right-hand operand.
        /// </param>
        /// <returns>
        /// true if the instance has a lexicographical order greater than or equal to Target; otherwise, false.
        /// </returns>
        public static bool operator <=(PermissionType a, PermissionType b)
        {
            // The same ordinal order as CompareTo.
            return a.CompareTo(b) <= 0;
        }

        /// <summary>
        /// Determines whether the PermissionTarget on the left is lexicographically greater than or equal to the one on the right.
        /// </summary>
        /// <param name="a">
        /// The left-hand operand.
        /// </param>
        /// <param name="b">
        /// The right-hand operand.
        /// </param>
        /// <returns>
        /// true if the instance has a lexicographical order less than or equal to Target; otherwise, false.
        /// </returns>
        public static bool operator >=(PermissionType a, PermissionType b)
        {
            // The same ordinal order as CompareTo.
            return a.CompareTo(b) >= 0;
        }
        #endregion

        #region Common operations

        /// <inheritdoc/>
        public override string ToString()
        {
            // The default instance yields an empty string, never null.
            return Value;
        }

        /// <summary>
        /// Convert to string.
        /// </summary>
        /// <param name="a">Convert this one.</param>
        public static explicit operator string(PermissionType a)
        {
            // Returns the full prefixed value, such as "zaldetor.Users".
            return a.Value;
        }

        /// <summary>
        /// Parse a permission out of a string. Use "for string.Empty" as the parameter if you want to create an invalid instance.
        /// </summary>
        /// <param name="s">The allowed string is <see cref="PermissionType"/> without the "Value" prefix.</param>
        public static explicit operator PermissionType(string s)
        {
            // The string is taken as the full value, and no prefix is added. A null string throws
            // in the constructor.
            return new PermissionType(s);
        }
        #endregion

        // ---
        // All permission types

        // ONLY ADD NEW PERMISSIONS AT THE BOTTOM OF THE LIST!!!

        public static readonly PermissionType Users = ZALDETOR(nameof(Users));

        /// <summary>
        /// The stored string is the prefix plus the field name, so renaming a field changes the
        /// persisted value.
        /// </summary>
        public static readonly PermissionType AuditTrail = ZALDETOR(nameof(AuditTrail));

        public static readonly PermissionType Gateways = ZALDETOR(nameof(Gateways));

        public static readonly PermissionType PlcDetails = ZALDETOR(nameof(PlcDetails));

        public static readonly PermissionType PlcWebVisu = ZALDETOR(nameof(PlcWebVisu));

        public static readonly PermissionType VisuUsers = ZALDETOR(nameof(VisuUsers));

        public static readonly PermissionType Parameters = ZALDETOR(nameof(Parameters));

        public static readonly PermissionType Projects = ZALDETOR(nameof(Projects));

        public static readonly PermissionType Topology = ZALDETOR(nameof(Topology));

        public static readonly PermissionType Applications = ZALDETOR(nameof(Applications));

        public static readonly PermissionType Templates = ZALDETOR(nameof(Templates));

        public static readonly PermissionType ServiceTechnicians = ZALDETOR(nameof(ServiceTechnicians));

        /// <summary>
        /// This is the only entry under AnalyzerPrefix rather than ZaldetorPrefix.
        /// </summary>
        public static readonly PermissionType AnalyzerProject = ANALYZER(nameof(AnalyzerProject));

        public static readonly PermissionType Licenses = ZALDETOR(nameof(Licenses));

        public static class Tickets
        {
            /// <summary>
            /// Ticket permissions are stored as "zaldetor.ticket." plus the name.
            /// </summary>
            public static readonly PermissionType InitAdmin = Ticket(nameof(InitAdmin));

            public static readonly PermissionType ResetPassword = Ticket(nameof(ResetPassword));

            public static readonly PermissionType CommissionPlc = Ticket(nameof(CommissionPlc));

            public static readonly PermissionType ReplacePlc = Ticket(nameof(ReplacePlc));
        }
    }
}
