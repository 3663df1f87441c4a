namespace PELTELOR.ElreVia.DeviceEditorJ1939.Util
{
    /// <summary>
    /// The position of a message in the device editor: the page (its selection identifier) in the
    /// high half, the place on the page in the low half.
    /// </summary>
    public static class MessagePositionHelper
    {
        public static long EncodePosition(byte byPage, int nPlace)
        {
            return ((long)byPage << 32) | (uint)nPlace;
        }
    }
}
