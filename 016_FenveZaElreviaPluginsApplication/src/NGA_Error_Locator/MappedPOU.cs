/*
 * Holds the description of a program unit as read-only properties set by one of three
 * constructors; the name-only constructor always runs first through chaining and sets Name.
 */
using System;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.NGA_Error_Locator
{
    public class MappedPOU : IMappedPOU
    {
        public String Name { get; }
        public POUType PouType { get; }
        public SubPOUObjectType SubPouType { get; }
        public String ParentPouName { get; }
        public bool IsPropertySetter { get; }

        /// <summary>
        /// Used on its own, it leaves ParentPouName null, whereas the two-argument constructor sets
        /// it to an empty string.
        /// </summary>
        public MappedPOU (string name)
        {
            Name = name;
        }

        public MappedPOU (POUType type, string name) : this(name)
        {
            PouType = type;
            SubPouType = 0; //SubPOUObjectType is a flags enum so 0 is a default value
            ParentPouName = string.Empty;
            IsPropertySetter = false;
        }

        public MappedPOU (POUType type, SubPOUObjectType subType, string parentPou, bool isPropSetter, string name) : this (name)
        {
            PouType = type;
            SubPouType = subType;
            ParentPouName = parentPou;
            IsPropertySetter = isPropSetter;
        }
    }
}
