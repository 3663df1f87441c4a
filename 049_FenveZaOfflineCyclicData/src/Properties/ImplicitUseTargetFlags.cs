using System;

namespace FenveZa.OfflineCyclicData.Properties
{
    /// <summary>
    /// Indicates what specific components of annotated declared symbol are implicitly used.
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Default is Itself alone, so members are not counted unless Members is set.
        /// </summary>
        Default = Itself,

        ///<summary>Type, method, property, etc is implicitly used (only the declared symbol without members).</summary>
        Itself = 1,
        ///<summary>Members of type/namespace are implicitly used.</summary>
        Members = 2,
        ///<summary>Declared symbol with members are implicitly used.</summary>
        WithMembers = Itself | Members
    }
}
