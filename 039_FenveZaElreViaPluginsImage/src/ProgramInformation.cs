/*
 * Pairs a program-information string id with its text, and bases equality, hashing and the == and
 * != operators on the id alone. Two instances with the same StringId but different String values
 * are therefore equal and hash alike, so a hash-based collection treats them as one key. The
 * operators settle null and same-reference cases before delegating to Equals.
 */
using System;

using FenveZa.Elrevia.Plugins.Image.Implementation.Strings;

namespace FenveZa.Elrevia.Plugins.Image
{
    public class ProgramInformation : IProgramInformation, IEquatable<ProgramInformation>
    {
        #region Constructors
        private string _string = "";
        private ProgramInformationStringId _stringId = ProgramInformationStringId.ProjectName;

        
        /// <summary>
        /// Both values go through the setters, which store them as given, so a null str is kept
        /// rather than replaced by the empty default.
        /// </summary>
        public ProgramInformation(ProgramInformationStringId stringId, string str)
        {
            StringId = stringId;
            String = str;
        }
        #endregion
        #region IProgramInformation Members
        public ProgramInformationStringId StringId
        {
            set
            {
                _stringId = value;
            }
            get
            {
                return _stringId;
            }
        }
        public string String
        {
            set
            {      
                _string = value;
            }
            get
            {
                return _string;
            }
        }
        #endregion
        #region IEquatable<ProgramInformation> Members
        public bool Equals(ProgramInformation other)
        {
            // Only hash codes are compared, and those are just the StringId values, so String
            // never affects the result; a null other throws a NullReferenceException here.
            if (this.GetHashCode() != other.GetHashCode()) return false;
            return true;
        }
        #endregion
        #region Object overriden methods
        public override bool Equals(object obj)
        {
            // For a null argument, base.Equals does a reference comparison against null, which is
            // false for any instance.
            if (obj == null) return base.Equals(obj);
            // A non-null object of any other type throws instead of returning false.
            if (!(obj is ProgramInformation)) throw new InvalidCastException("The 'object' argument is not a ProgramInformation object.");
            return Equals(obj as ProgramInformation);
        }

        public override int GetHashCode()
        {
            // For example, ids that share the same enum value give the same hash, whatever their
            // strings.
            return (int)StringId;
        }
        #endregion
        #region Operators overriden methods
        public static bool operator ==(ProgramInformation object1, ProgramInformation object2)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(object1, object2)) return true;
            // If one is null, but not both, return false.
            if (((object)object1 == null) || ((object)object2 == null)) return false;

            // Both operands are non-null here, so the StringId-only comparison runs safely.
            return object1.Equals(object2);
        }

        public static bool operator !=(ProgramInformation object1, ProgramInformation object2)
        {
            // If both are null, or both are same instance, return false.
            if (System.Object.ReferenceEquals(object1, object2)) return false;
            // If one is null, but not both, return true.
            if (((object)object1 == null) || ((object)object2 == null)) return true;

            return !object1.Equals(object2);
        }
        #endregion
        #region Object overriden
        public override string ToString()
        {
            // The enum formats as its member name, so this yields text such as "ProjectName - "
            // followed by the string.
            return string.Format("{0} - {1}", StringId, String);
        }
        #endregion
    }
}
