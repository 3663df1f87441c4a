/*
 * Holds integer identifiers for device capability entries, grouped by hundreds: general
 * capabilities in the 100s, non-synchronous link limits in the 200s and synchronous link limits in
 * the 300s. The fields are static but neither readonly nor const, so any code can reassign them.
 */
using System;

namespace FenveZa.OfflineCyclicData
{
    internal class DeviceCapabiltiesIds
    {
        /// <summary>
        /// General capability entries are numbered 101 to 114 with no gaps.
        /// </summary>
        public static Int32 SupportBlockParameterMappings = 101;
        public static Int32 SupportsParameterMappings = 102;
        public static Int32 SupportCanOpenIndexMappings = 103;
        public static Int32 MotionEngineCycleTime = 104;
        public static Int32 MinFirmwareVersion = 105;
        public static Int32 MaxMessagesPerSecond = 106;
        public static Int32 UpperNormalMpsLimit = 107;
        public static Int32 MaxAllowedMulticastAddresses = 108;
        public static Int32 SupportsGatewayConfiguration = 109;
        public static Int32 AutoGvlGeneration = 110;
        public static Int32 DownloadMode = 111;
        public static Int32 SupportsStartupParameterLists = 112;
        public static Int32 SupportsEventRaising = 113;
        public static Int32 SupportsIecObjectMappings = 114;

        /// <summary>
        /// The non-synchronous block and the synchronous block below list their entries in the same
        /// order, so each matching pair differs by exactly 100. For example, NumNonSyncLinks is 201
        /// and NumSyncLinks is 301.
        /// </summary>
        public static Int32 NumNonSyncLinks = 201;
        public static Int32 NumNonSyncLinkMappings = 202;
        public static Int32 NumNonSyncEnabledLinks = 203;
        public static Int32 MinNonSyncSamplePeriod = 204;
        public static Int32 MaxNonSyncSamplePeriod = 205;
        public static Int32 DefaultNonSyncSamplePeriod = 206;
        public static Int32 DefaultNonSyncTimeoutMultiplier = 207;
        public static Int32 MinimumNonSyncTimeoutAddition = 208;

        public static Int32 NumSyncLinks = 301;
        public static Int32 NumSyncLinkMappings = 302;
        public static Int32 NumSyncEnabledLinks = 303;
        public static Int32 MinSyncSamplePeriod = 304;
        public static Int32 MaxSyncSamplePeriod = 305;
        public static Int32 DefaultSyncSamplePeriod = 306;
        public static Int32 DefaultSyncTimeoutMultiplier = 307;
        public static Int32 MinimumSyncTimeoutAddition = 308;
    }    
}
