namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    using System;
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Objects;

    /// <summary>
    /// This object is used to store instances of fast access parameters.
    /// A collection of these objects is stored in the FastAccessParameterListObject object.
    /// </summary>
    [StorageVersion("1.0.0.1")]
    [TypeGuid("{4E642B02-4968-4207-9513-74A7F98ADDC9}")]
    public class FastAccessParameterDefinition : GenericObject2, IFastAccessParameterDefinition, IComparable<IFastAccessParameterDefinition>
    {
        /// <summary>
        /// Gets or sets the Target Menu for the Fast Access Parameter.
        /// </summary>
        /// <value>The menu.</value>
        [DefaultSerialization("Menu")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.0.0.1")]
        public ushort Menu
        { get; set; }

        /// <summary>
        /// Gets or sets the Target Parameter for the Fast Access Parameter.
        /// </summary>
        /// <value>The parameter.</value>
        [DefaultSerialization("Parameter")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.0.0.1")]
        public ushort Parameter
        {get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FastAccessParameterDefinition"/> class.
        /// </summary>
        /// <param name="menu">The menu.</param>
        /// <param name="parameter">The parameter.</param>
        public FastAccessParameterDefinition(ushort menu, ushort parameter)
        {
            // Both values are stored as given; no range is checked here, so any ushort, including
            // zero, is accepted.
            Menu = menu;
            Parameter = parameter;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FastAccessParameterDefinition"/> class.
        /// </summary>
        public FastAccessParameterDefinition()
        {
        }

        #region Comparison Methods
        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.</returns>
        public bool Equals(IFastAccessParameterDefinition other)
        {
            // A null argument is never equal, so callers can compare without a null check first.
            if (other == null)
            {
                return false;
            }

            // Same instance short-circuits before the field comparison; the result would be the
            // same either way.
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Equality depends only on menu and parameter, so two separate instances with the same
            // pair count as duplicates and RemoveParameter will match either.
            return ((other.Menu == Menu) && (other.Parameter == Parameter));
        }


        /// <summary>
        /// Compares the current object with another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// A value that indicates the relative order of the objects being compared. The return value has the following meanings: Value Meaning Less than zero This object is less than the <paramref name="other" /> parameter.Zero This object is equal to <paramref name="other" />. Greater than zero This object is greater than <paramref name="other" />. 
        /// </returns>
        public int CompareTo(IFastAccessParameterDefinition other)
        {
            // Sorting relies on this; a null entry in the list makes List.Sort fail with this
            // exception wrapped by the framework.
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            // Ordering is by menu first and parameter second, so M02.P150 sorts before M03.P001.
            // The sort order defines the fast access order and feeds the list CRC.
            if (Menu < other.Menu)
            {
                return -1;
            }

            if (Menu > other.Menu)
            {
                return 1;
            }

            if (Parameter < other.Parameter)
            {
                return -1;
            }

            if (Parameter > other.Parameter)
            {
                return 1;
            }

            // Zero here agrees with Equals, so comparison and equality treat the same pairs as
            // identical.
            return 0;
        }
        #endregion

        #region object Methods
        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Any IFastAccessParameterDefinition implementation can be equal to this one, not only
            // this class, as long as menu and parameter match.
            if (!(obj is IFastAccessParameterDefinition))
            {
                return false;
            }

            return Equals((IFastAccessParameterDefinition)obj);
        }


        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Multiplying by the prime 397 before the XOR keeps swapped pairs apart: menu 1 and
            // parameter 2 give 397 ^ 2 = 399, while menu 2 and parameter 1 give 794 ^ 1 = 795.
            return (Menu.GetHashCode() * 397) ^ Parameter.GetHashCode();
        }

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator ==(FastAccessParameterDefinition left, FastAccessParameterDefinition right)
        {
            // This calls the static object.Equals, which handles null on either side and then
            // calls the overridden Equals. Using == on the operands here would recurse into this
            // operator.
            return Equals(left, right);
        }


        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator !=(FastAccessParameterDefinition left, FastAccessParameterDefinition right)
        {
            return !Equals(left, right);
        }
        #endregion
    }
}
