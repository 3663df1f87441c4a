/*
 * Block driver kinds as 16-bit values: Generic is 0, and each driver is numbered explicitly from 1
 * to 9, so the values stay fixed.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    public enum BlockDriverType : ushort
    {
        Generic = 0,
        CmpBlkDrvTcp = 1,
        CmpBlkDrvCom = 2,
        CmpBlkDrvUsb = 3,
        CmpBlkDrvShm = 4,
        CmpBlkDrvUdp = 5,
        CmpBlkDrvCanClient = 6,
        CmpBlkDrvCanServer = 7,
        CmpBlkDrvDirectCall = 8,
        CmpBlkDrvDNS = 9,
    }
}
