using System.IO;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Download
{
    /// <summary>An alarm database to send to the PLC.</summary>
    internal interface IAlarmStorageDownload
    {
        string AlarmStorageFileName { get; }

        void Perform(IOnlineDevice3 onlineDevice, IProgressCallback cb);

        /// <summary>The database, to copy elsewhere (e.g. next to a boot application).</summary>
        FileStream GetFileStream();
    }
}
