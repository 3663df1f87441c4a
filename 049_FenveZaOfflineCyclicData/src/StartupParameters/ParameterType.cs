namespace FenveZa.OfflineCyclicData.StartupParameters
{
    /// <summary>
    /// Sets how a startup parameter is addressed on the device.
    /// </summary>
    public enum ParameterType
    {
        /// <summary> Legacy ECMP parameter - accessed via Slot.Menu.Param </summary>
        EcmpParameter,

        /// <summary> CAN object accessed via a CAN Index &amp; Subindex</summary>
        EcmpCanObject
    }
}
