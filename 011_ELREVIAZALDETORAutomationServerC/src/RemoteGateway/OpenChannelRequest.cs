/*
 * Request to open a channel to a device address, and the reply with the new handle, PLC id,
 * optional debug session and communication settings.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using System;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    public class OpenChannelRequest : ChannelRequest<OpenChannelResponse>
    {
        public OpenChannelRequest()
        { } // model binding ctor
        public OpenChannelRequest(ChannelHandle handle, string address) : base(handle)
        {
            DeviceAddress = address;
            // Any handle other than ChannelHandle.Invalid throws: opening starts without a
            // channel, and OpenChannelResponse is what carries a handle back.
            if (handle != ChannelHandle.Invalid)
                throw new InvalidOperationException("Channel already open!");
        }

        public string DeviceAddress { get; set; } = null!;
    }

    public class OpenChannelResponse : AbstractFinalResponse
    {
        public ChannelHandle ChannelHandle { get; set; }
        public long PlcId { get; set; }
        public DebugSession? DebugSession { get; set; }
        public bool SyncAppInfos { get; set; }
        public bool SyncParameters { get; set; }
        /// <summary>
        /// Unsigned, so it is never negative; zero is possible if the sender omits it.
        /// </summary>
        public uint ComBufferSize { get; set; }
        public bool BigEndian { get; set; }
    }
}
