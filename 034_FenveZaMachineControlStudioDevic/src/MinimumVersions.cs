using System;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen
{
    /// <summary>
    /// A minimum version is usually also called a base version.
    /// These are versions which are required to be used with this version of PLCopen for MCi.
    /// e.g.
    /// MCS_v1_9_0_Library is the minimum Acceleration library version,
    /// for the MCS version v1.9.0.
    /// </summary>
    public static class MinimumVersions
    {
        public static readonly Version MCS_v1_9_0_Ddf = new Version(1, 9, 0, 5);
        public static readonly Version MCS_v1_9_0_Library = new Version(1, 0, 0, 2);
        public static readonly Version ResetModePersist_Library = new Version(1, 0, 2, 9);
        public static readonly Version SetLocalAxis_Library = new Version(1, 0, 0, 0);
    }
}
