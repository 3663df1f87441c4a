// Stand-in for the maker's comms server library: how much of a file transfer is done.
using System;

namespace FenveZa.CommsServer
{
    public class FileTransferProgressChangedEventArgs : EventArgs
    {
        public FileTransferProgressChangedEventArgs(int progressPercentage)
        {
            ProgressPercentage = progressPercentage;
        }

        public int ProgressPercentage { get; }
    }
}
