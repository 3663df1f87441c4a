/*
 * Plain data holder for one Sercos request or response: IDN, element, total data size, packet
 * offset and size, payload bytes and an error flag.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    class SercosRequestResponse
    {
        public SercosRequestResponse()
        {
        }

        public bool xIsError = false;						// XOR End,++ oder XOR Err2 ++ 

        public uint uiIDN;
        public ushort uiElem;
        public ushort uiCompleteDataSize;
        public ushort uiPacketOffset;
        public byte byPacketSize;
        public byte[] byData;
    }
}
