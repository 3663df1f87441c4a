namespace FenveZa.ElreVia.Comms.Gateway
{
    /// <summary>
    /// Gateway error codes
    /// </summary>
    public enum Error
    {
        /// <summary>
        /// OK error code
        /// </summary>
        Ok = 0,

        /// <summary>
        /// Failed error code
        /// </summary>
        Failed = 1,

        /// <summary>
        /// Invalid parameter error code
        /// </summary>
        Parameter = 2,

        /// <summary>
        /// Not initiliazed error
        /// </summary>
        NotInitialized = 3,

        /// <summary>
        /// Version error code
        /// </summary>
        Version = 4,

        /// <summary>
        /// Timeout error code
        /// </summary>
        Timeout = 5,

        /// <summary>
        /// No buffer error code
        /// </summary>
        NoBuffer = 6,
        
        /// <summary>
        /// Pending error code
        /// </summary>
        Pending = 10,
        
        /// <summary>
        /// NumPending error code
        /// </summary>
        NumPending = 11,

        /// <summary>
        /// NetFailed error code
        /// </summary>
        NetFailed = 0x100,

        /// <summary>
        /// NetNotConnected error code
        /// </summary>
        NetNotConnected = 0x101,

        /// <summary>
        /// NetMsgSize error code
        /// </summary>
        NetMsgSize = 0x102,

        /// <summary>
        /// NetNoRoute error code
        /// </summary>
        NetNoRoute = 0x103,

        /// <summary>
        /// NetTimeout error code
        /// </summary>
        NetTimeout = 0x104,

        /// <summary>
        /// NetPkgInvalid error code
        /// </summary>
        NetPkgInvalid = 0x105,

        /// <summary>
        /// NetProtocolid error code
        /// </summary>
        NetProtocolid = 0x106,

        /// <summary>
        /// SvcPkgInvalid error code
        /// </summary>
        SvcPkgInvalid = 0x120,

        /// <summary>
        /// ClntPkgInvalid error code
        /// </summary>
        ClntPkgInvalid = 0x140,

        /// <summary>
        /// CHSChInvalid error code
        /// </summary>
        CHSChInvalid = 0x181,

        /// <summary>
        /// CHSTimeout error code
        /// </summary>
        CHSTimeout = 0x182,

        /// <summary>
        /// CHSProtocol error code
        /// </summary>
        CHSProtocol = 0x183,

        /// <summary>
        /// CHSChecksum error code
        /// </summary>
        CHSChecksum = 0x184,

        /// <summary>
        /// CHSModeHost error code
        /// </summary>
        CHSModeHost = 0x185,

        /// <summary>
        /// CHSModePeer error code
        /// </summary>
        CHSModePeer = 0x186,

        /// <summary>
        /// CHSNumChannels error code
        /// </summary>
        CHSNumChannels = 0x187,

        /// <summary>
        /// CHSClosed error code
        /// </summary>
        CHSClosed = 0x188,

        /// <summary>
        /// CHSMessageSize error code
        /// </summary>
        CHSMessageSize = 0x189,

        /// <summary>
        /// CHSNotServer error code
        /// </summary>
        CHSNotServer = 0x190,

        /// <summary>
        /// CHCChInvalid error code
        /// </summary>
        CHCChInvalid = 0x1A1,

        /// <summary>
        /// CHCTimeout error code
        /// </summary>
        CHCTimeout = 0x1A2,

        /// <summary>
        /// CHCProtocol error code
        /// </summary>
        CHCProtocol = 0x1A3,

        /// <summary>
        /// CHCChecksum error code
        /// </summary>
        CHCChecksum = 0x1A4,

        /// <summary>
        /// CHCModeHost error code
        /// </summary>
        CHCModeHost = 0x1A5,

        /// <summary>
        /// CHCModePeer error code
        /// </summary>
        CHCModePeer = 0x1A6,

        /// <summary>
        /// CHCNumChannels error code
        /// </summary>
        CHCNumChannels = 0x1A7,

        /// <summary>
        /// CHCClosed error code
        /// </summary>
        CHCClosed = 0x1A8,

        /// <summary>
        /// CHCMessagesize error code
        /// </summary>
        CHCMessagesize = 0x1A9,

        /// <summary>
        /// CHCNoChBuffer error code
        /// </summary>
        CHCNoChBuffer = 0x1AA,

        /// <summary>
        /// GWInvalidPkg error code
        /// </summary>
        GWInvalidPkg = 0x1C0,

        /// <summary>
        /// GWProtocol error code
        /// </summary>
        GWProtocol = 0x1C1,

        /// <summary>
        /// GWVersion error code
        /// </summary>
        GWVersion = 0x1C2,

        /// <summary>
        /// GWNoAuthmodule error code
        /// </summary>
        GWNoAuthmodule = 0x1C3,

        /// <summary>
        /// GWUnknownCmd error code
        /// </summary>
        GWUnknownCmd = 0x1C4,

        /// <summary>
        /// GWReqCanceled error code
        /// </summary>
        GWReqCanceled = 0x1C5,

        /// <summary>
        /// GWReqUnknown error code
        /// </summary>
        GWReqUnknown = 0x1C6,

        /// <summary>
        /// GWCancelFailed error code
        /// </summary>
        GWCancelFailed = 0x1C7,

        /// <summary>
        /// GWInvalidConn error code
        /// </summary>
        GWInvalidConn = 0x1C8,

        /// <summary>
        /// The L7TagMissing error is added by the Gateway to signify that an exception occurred in either BuildL7Tag() or evaluateL7Tag().
        /// </summary>
        L7TagMissing = 0x300
    }
}
