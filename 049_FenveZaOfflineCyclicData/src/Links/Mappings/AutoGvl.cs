using System;

namespace FenveZa.OfflineCyclicData.Links.Mappings
{
    /// <summary>
    /// Shared values for an AutoGVL.
    /// </summary>
    public class AutoGvl
    {
        /// <summary>
        /// The name of the output variable block.
        /// </summary>
        public const string PublishGvlName = "OUT";

        /// <summary>
        /// The name of the input variable block.
        /// </summary>
        public const string SubscribeGvlName = "IN";

        public static readonly Guid OutMenuGuid = new Guid("{2F15B1A7-9D9B-407E-A729-EAD068E880B4}");
        public static readonly Guid InMenuGuid = new Guid("{696C9A8D-04DC-4AF3-A1C7-E396A93EC23F}");
    }
}
