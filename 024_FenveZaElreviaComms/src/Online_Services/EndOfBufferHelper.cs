using _3S.ElreVia.Core.Online;

namespace FenveZa.ElreVia.Comms.Online_Services
{
    /// <summary>
    /// The check the custom download-tag providers make after writing their tag: the host's writer checks that
    /// the tags written so far still leave room in the download's buffer.
    /// </summary>
    internal static class EndOfBufferHelper
    {
        public static void CheckAvailableBytesForId(IComplexNodeWriter complexNode)
        {
            complexNode.CheckAvailableBytesForId();
        }
    }
}
