namespace FenveZa.OfflineCyclicData.Monitoring
{
    /// <summary>
    /// Order of the values follows the bring-up sequence, from Initialising up to Active.
    /// </summary>
    public enum NetworkStatus
    {
        /* Network is initialising, before links are transmitted. This is the pre op state before the network is in use.
         * Cyclic communication requires network active state (i.e. the master device is on the network), this can occur when ports are up but no device on the port 
         * Layer is trying to reinitialize the network, due to the number of links going offline */
        Initialising = 0,

        /* All links should be down */
        LinksDown = 1,

        /* Transport layer is requesting a static IP from DHCP server */
        DhcpInProgress = 2,

        /* No IP address has been acknowledged */
        NoAddress = 3,

        /* Transport layer ready for links to be transmitted */
        Ready = 4,

        /* Transport layer is active and sending cyclic links */
        Active = 5
    }
}
