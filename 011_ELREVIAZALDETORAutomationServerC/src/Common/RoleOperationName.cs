namespace ELREVIA.ZALDETOR.AutomationServerCommon.Common
{
    using System;

    using Newtonsoft.Json;

    /// <summary> 
    /// A structure encapsulating the possible types of RoleOperationName.
    /// </summary>
    /// <remarks>
    /// This is implemented as an enhanced version of the "type safe enumeration" pattern. It is a structure containing
    /// constant member fields to allow value type equality on usage.
    ///
    /// The client can only use the constant fields defined by this structure; this allows the class to have
    /// encapsulated, hidden functionality for serialization using the <see cref="RoleOperationNameConverter"/> class.
    /// </remarks>
    /// <seealso cref="PermissionTarget" />
    [JsonConverter(typeof(RoleOperationNameConverter))]
    public readonly struct RoleOperationName : IComparable<RoleOperationName>, IEquatable<RoleOperationName>
    {
        /// <summary>
        /// The prefix of all non-ticket permissions (<see cref="ZALDETOR"/>).
        /// </summary>
        /// <remarks>
        /// Inside the ZALDETOR / Analyzer namespace this prefix is always omitted (we also remove it during validation, just to be sure).
        /// </remarks>
        public const string ZaldetorPrefix = "zaldetor.";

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
        /// Creates a ZALDETOR permission.
        /// </summary>
        /// <param name="suffix">The name of the ZALDETOR permission, without "ZALDETOR." prefix.</param>
        /// <returns>The usable instance at runtime</returns>
        public static RoleOperationName ZALDETOR(string suffix)
        {
            // For example, "Debug" becomes "zaldetor.Debug".
            return new RoleOperationName(ZaldetorPrefix + suffix);
        }

        /// <summary>
        /// Creates a non-ticket ZALDETOR permission.
        /// </summary>
        /// <param name="suffix">The name of the permission, without "Analyzer." prefix.</param>
        /// <returns>The usable instance at runtime</returns>
        public static RoleOperationName ANALYZER(string suffix)
        {
            // For example, "AnalyzerAdmin" becomes "Analyzer.AnalyzerAdmin".
            return new RoleOperationName(AnalyzerPrefix + suffix);
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="RoleName" /> class from being created.
        /// </summary>
        /// <param name="value">
        /// The value of this permission target type.
        /// </param>
        public RoleOperationName(string value)
        {
            // Normalized so that canonically equivalent strings compare equal ordinally. A null
            // value throws here.
            _value = value.Normalize();
        }

        // These define the known RoleOperationName types used in the backend.

        /// <summary>
        /// Gets the string constant value of this instance.
        /// </summary>
        /// <remarks>
        /// This field is included for user convenience. Using this will allow you to avoid writing
        /// <c>RoleOperationName.NetworkScan.Value</c> and write <c>RoleOperationName.NetworkScan.ValueString</c> instead.
        /// </remarks>
        public string Value => _value ?? string.Empty;

        #region IComparable<RoleOperationName> and IEquatable<RoleOperationName>

        /// <inheritdoc/>
        public int CompareTo(RoleOperationName other)
        {
            // Only type-safe comparisons are allowed (no obj).
            return StringComparer.Ordinal.Compare(Value, other.Value);
        }

        /// <inheritdoc/>
        public bool Equals(RoleOperationName other)
        {
            // Only type-safe comparisons are allowed (no obj).
            return StringComparer.Ordinal.Equals(Value, other.Value);
        }

        /// <summary>
        /// Determines whether the specified object is equal to this RoleOperationName.
        /// </summary>
        /// <param name="obj">
        /// The object to compare with this instance.
        /// </param>
        /// <returns>
        /// true if the specified object is an instance of RoleOperationName and contains the same value
        /// that this instance does; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Only boxed RoleOperationName values can be equal. Raw strings never are.
            if (obj is RoleOperationName other)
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
            // The ordinal string hash matches the ordinal Equals. The default instance hashes as
            // an empty string.
            return Value.GetHashCode();
        }

        /// <summary>
        /// Determines whether the two RoleOperationName instances have the same value.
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
        public static bool operator ==(RoleOperationName a, RoleOperationName b)
        {
            // Value equality. A default instance equals one built from an empty string.
            return a.Equals(b);
        }

        /// <summary>
        /// Determines whether the two RoleOperationName instances do not have the same value.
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
        public static bool operator !=(RoleOperationName a, RoleOperationName b)
        {
            // Defined as the negation of ==, so the two always agree.
            return !(a == b);
        }

        /// <summary>
        /// Determines whether the RoleOperationName on the left is alphabetically less than the one on the right.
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
        public static bool operator <(RoleOperationName a, RoleOperationName b)
        {
            // The comparison is ordinal and case-sensitive, not culture-aware.
            return a.CompareTo(b) < 0;
        }

        /// <summary>
        /// Determines whether the RoleOperationName on the left is alphabetically greater than the one on the right.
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
        public static bool operator >(RoleOperationName a, RoleOperationName b)
        {
            // The same ordinal order as CompareTo.
            return a.CompareTo(b) > 0;
        }

        /// <summary>
        /// Determines whether the RoleOperationName on the left is alphabetically less than or equal to the one on the right.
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
        public static bool operator <=(RoleOperationName a, RoleOperationName b)
        {
            // The same ordinal order as CompareTo.
            return a.CompareTo(b) <= 0;
        }

        /// <summary>
        /// Determines whether the RoleOperationName on the left is alphabetically greater than or equal to the one on the right.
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
        public static bool operator >=(RoleOperationName a, RoleOperationName b)
        {
            // The same ordinal order as CompareTo.
            return a.CompareTo(b) >= 0;
        }
        #endregion

        #region Common operations

        /// <inheritdoc/>
        public override string ToString()
        {
            // Never null. The default instance yields an empty string.
            return Value;
        }

        /// <summary>
        /// Convert to string.
        /// </summary>
        /// <param name="a">Convert this one.</param>
        public static explicit operator string(RoleOperationName a)
        {
            // Returns the full prefixed value, such as "zaldetor.Debug".
            return a.Value;
        }

        /// <summary>
        /// Parse a RoleOperationName out of a string. Use "for string.Empty" as the parameter if you want to create an invalid instance.
        /// </summary>
        /// <param name="s">The allowed string is <see cref="RoleOperationName"/> without the "Value" prefix.</param>
        public static explicit operator RoleOperationName(string s)
        {
            // The string is taken as the whole value, with no prefix added. A null string throws.
            return new RoleOperationName(s);
        }
        #endregion

        // ---
        // All RoleOperationName types

        public static readonly RoleOperationName NetworkScan = ZALDETOR(nameof(NetworkScan));

        /// <summary>
        /// The persisted string comes from the field name, so renaming a field changes stored data.
        /// </summary>
        public static readonly RoleOperationName StartApplication = ZALDETOR(nameof(StartApplication));

        public static readonly RoleOperationName StopApplication = ZALDETOR(nameof(StopApplication));

        /// <summary>
        /// This is the only entry under AnalyzerPrefix.
        /// </summary>
        public static readonly RoleOperationName AnalyzerAdmin = ANALYZER(nameof(AnalyzerAdmin));

        public static readonly RoleOperationName Debug = ZALDETOR(nameof(Debug));

        public static readonly RoleOperationName KillDebugSession = ZALDETOR(nameof(KillDebugSession));

        public static readonly RoleOperationName ViewGitLinks = ZALDETOR(nameof(ViewGitLinks));
    }
}
