namespace FenveZa.OfflineCyclicData.Controls
{
    /// <summary>
    /// Communications/transport layer protocols
    /// </summary>
    public enum Protocol
    {
        /// <summary>
        /// RS-485 external or IO (AKA keypad) port serial connection
        /// </summary>
        Rtu,
        /// <summary>
        /// EtherNet/IP ethernet connection
        /// </summary>
        Ethernet
    }
}
