/*
 * Reads or writes one element of an IDN on a slave through an online device and returns success as
 * a bool. The read data and error code come back as out parameters, and so does the write's abort
 * code.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3 
{
    #region using

    using System;
    using _3S.ElreVia.Core.Online;

    #endregion

    public interface ISercosServices
    {
        bool IdnRead(IOnlineDevice onlineDevice, Guid masterGuid, ushort usSlaveAddress, bool bIsSercosAddress, uint uiIdn, ushort uiElem, uint uiTimeout, out byte[] byData, out uint uiErrorCode);
        bool IdnWrite(IOnlineDevice onlineDevice, Guid masterGuid, ushort usSlaveAddress, bool bIsSercosAddress, uint uiIdn, ushort uiElem, uint uiTimeout, byte[] byData, out uint uiAbortCode);
    }
}
