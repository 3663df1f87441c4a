// Stand-in for the host platform: a download event with the download's details.

namespace _3S.ElreVia.Core.Online
{
    public class OnlineDownloadEventArgs3 : OnlineDownloadEventArgs2
    {
        public OnlineDownloadEventArgs3(System.Guid guidObject, System.Exception downloadException) : base(guidObject, downloadException)
        {
        }

        public OnlineDownloadEventArgs3(System.Guid guidObject, System.Exception downloadException, KindOfDownloadCommand kindOf, BootProjectTransferMode transferMode)
            : base(guidObject, downloadException)
        {
            KindOf = kindOf;
            TransferMode = transferMode;
        }

        public KindOfDownloadCommand KindOf { get; }

        public BootProjectTransferMode TransferMode { get; }
    }
}
