// Stand-in for the host platform: how a field is copied when a generic object is cloned.
namespace _3S.ElreVia.Core.Objects
{
    public enum DuplicationMethod
    {
        Plain,
        Copy,
        Reference,
        Deep,
        New,
        Guid,
        Shallow,
        DeepCopy,
        None,
        Recreate,
        CopyValue,
        ShallowDuplicate,
        Normal,
        Child,
        /// <summary>The value is copied bit for bit, as it is.</summary>
        Binary,
        /// <summary>The clone does not get the value: the field keeps its type's default.</summary>
        Delete,
        /// <summary>Cloned as Deep is.</summary>
        Clone = Deep,
        /// <summary>The reference is copied, as Reference.</summary>
        CopyReference = Reference,
        /// <summary>A new value, as New.</summary>
        CreateNew = New,
        /// <summary>The value is copied as it is, as Copy.</summary>
        MemberwiseClone = Copy
    }
}
