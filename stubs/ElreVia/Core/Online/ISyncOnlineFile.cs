// Stand-in for the host platform: one file that a provider has transferred with each download.
using System;

namespace _3S.ElreVia.Core.Online
{
    public interface ISyncOnlineFile
    {
        ISyncOnlineFileProvider Provider { get; }

        string Name { get; }

        string RtsFileName { get; }

        string Description { get; }

        /// <summary>The folder on the device; "$x$" names a folder of the runtime.</summary>
        string RtsFilePath { get; }

        string HostFilePath { get; }

        Guid DeviceObject { get; }

        Guid Application { get; }

        /// <summary>True: the content comes from ISyncOnlineFileProvider2.GetStream, not from a file.</summary>
        bool IsDynamicStream { get; }

        SyncOnlineFileTiming Timing { get; }

        object Tag { get; }
    }
}
