namespace FenveZa.ElreVia.Comms
{
    public static class HardwareIdentifierExtensions
    {
        /// <summary>
        /// True for a drive in hardware V2 mode: V2, or a GT8's comms option code past the released
        /// V1 codes (UnknownVersionGT5).
        /// </summary>
        public static bool HWV2(this HardwareIdentifier hardwareIdentifier)
        {
            return hardwareIdentifier == HardwareIdentifier.V2 || hardwareIdentifier == HardwareIdentifier.UnknownVersionGT5;
        }
    }
}
