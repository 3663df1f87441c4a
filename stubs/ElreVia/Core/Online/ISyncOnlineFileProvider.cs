// Stand-in for the host platform: a plug-in's component that names the files the download
// synchronises with the device.
using System;
using System.Collections.Generic;
using System.IO;

namespace _3S.ElreVia.Core.Online
{
    public interface ISyncOnlineFileProvider
    {
        string Name { get; }

        bool IsUpToDate(Guid guidDeviceObject);

        IList<ISyncOnlineFile> UpdateFileInformation(Guid guidDeviceObject);

        bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing);

        void CleanUpTransfer(Guid guidDeviceObject, Guid guidApplication);

        FileStream GetFileStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag);

        bool IsVisible { get; }
    }
}
