// Stand-in for the host platform: the SoftMotion version of the project's profile.
using System;

namespace _3S.ElreVia.SoftMotion
{
    public interface ISoftMotionProfileMgr
    {
        /// <summary>Null when the profile has no SoftMotion.</summary>
        Version CurrentVersion { get; }
    }
}
