// Stand-in for the host platform: a device's file system, kept in memory: what is downloaded to
// it stays there and is uploaded from there; its Sercos III master (SercosMaster) answers its services. Folders are separated by "/"; every transfer
// completes at once (the main window's status bar shows a download while it runs). It keeps the visualization clients
// registered on it with their events (VisuClients), and runs no visualization.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Host
{
    public partial class OnlineDevice : IOnlineDevice15, IOnlineDevice4
    {
        private readonly HashSet<object> _users = new HashSet<object>();

        /// <summary>The files of the device by path.</summary>
        public SortedDictionary<string, byte[]> Files { get; } = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);

        public SortedSet<string> Directories { get; } = new SortedSet<string>(StringComparer.Ordinal);

        public bool IsConnected => _users.Count > 0;

        /// <summary>The device object of this connection.</summary>
        public Guid DeviceGuid { get; internal set; }

        /// <summary>The monitoring interval of the device object's communication settings.</summary>
        public long MonitoringIntervalTicks
        {
            get
            {
                var project = _3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject;
                var settings = project != null && _3S.ElreVia.Core.SystemInstances.ObjectMgr.ExistsObject(project.Handle, DeviceGuid)
                    ? (_3S.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, DeviceGuid).Object as _3S.ElreVia.DeviceObject.IDeviceObject)?.CommunicationSettings as _3S.ElreVia.DeviceObject.ICommunicationSettings7
                    : null;
                return TimeSpan.FromMilliseconds(settings?.MonitoringIntervalMsec ?? CommunicationSettings.DefaultMonitoringIntervalMsec).Ticks;
            }
        }

        /// <summary>The address of the device object's communication settings.</summary>
        public IDeviceAddress GetDeviceAddressInUse()
        {
            var project = _3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject;
            return project != null && _3S.ElreVia.Core.SystemInstances.ObjectMgr.ExistsObject(project.Handle, DeviceGuid)
                ? (_3S.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, DeviceGuid).Object as _3S.ElreVia.DeviceObject.IDeviceObject)?.CommunicationSettings?.Address
                : null;
        }

        /// <summary>The user's own connection.</summary>
        public void Connect() => SharedConnect(this);

        private static string Normalize(string stPath) => (stPath ?? string.Empty).Replace('\\', '/').Trim('/');

        public IDirectoryFunctionService CreateDirFunctionService() => new DirectoryFunctionService(this);

        /// <summary>Connects for the user; the first user's connection logs the device in.</summary>
        public void SharedConnect(object user)
        {
            bool connected = IsConnected;
            if (!connected)
                LoggingIn();
            _users.Add(user);
            if (!connected)
                AfterDeviceLogin?.Invoke(this, new OnlineEventArgs(DeviceGuid));
        }

        /// <summary>The Sercos III master of the device's runtime (service group 0x21).</summary>
        public SercosMaster Sercos { get; } = new SercosMaster();

        public ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand) => new TaggedService((ushort)lCommandGroup, (ushort)nCommand);

        /// <summary>
        /// The device answers the services of its Sercos III master; no others, only file transfers. A request that
        /// another writer wrote as bytes is read as the device receives it (see ReadService).
        /// </summary>
        public IServiceReader ExecuteService(IServiceWriter writer)
        {
            TaggedService request = writer as TaggedService ?? ReadService(writer);
            return request.CommandGroup == SercosMaster.ServiceGroup
                ? Sercos.Answer(request)
                : throw new NotSupportedException("The device stand-in answers no services but its Sercos III master's, only file transfers.");
        }

        /// <summary>
        /// A request as bytes: the header (tag, its length after these four bytes, command group, command, session,
        /// content length), then the tags (id, size, data, little endian; an id with 0x80 set holds tags). A request
        /// of another session than the connection's is refused.
        /// </summary>
        private TaggedService ReadService(IServiceWriter writer)
        {
            var stream = new MemoryStream();
            writer.WriteTo(new BinaryWriter(stream));
            byte[] data = stream.ToArray();
            if (data.Length < 16)
                throw new OnlineManagerException("The request has no complete header (" + data.Length + " bytes).");
            uint uiSession = BitConverter.ToUInt32(data, 8);
            if (uiSession != (uint)SessionId)
                throw new OnlineManagerException(string.Format("The request's session {0} is not the device's session {1}.", uiSession, SessionId));
            var request = new TaggedService(BitConverter.ToUInt16(data, 4), BitConverter.ToUInt16(data, 6));
            int nStart = 4 + BitConverter.ToUInt16(data, 2);
            ReadTags(request, data, nStart, Math.Min(data.Length, nStart + (int)BitConverter.ToUInt32(data, 12)));
            return request;
        }

        private static void ReadTags(ServiceTag parent, byte[] data, int nPos, int nEnd)
        {
            while (nPos + 8 <= nEnd)
            {
                int nId = BitConverter.ToInt32(data, nPos);
                int nSize = Math.Min(BitConverter.ToInt32(data, nPos + 4), nEnd - nPos - 8);
                nPos += 8;
                if ((nId & 0x80) != 0)
                    ReadTags((ServiceTag)parent.AddComplexTag(nId), data, nPos, nPos + nSize);
                else
                    ((ServiceTag)parent.AddDataTag(nId, ContentAlignment.Align40)).Write(data.Skip(nPos).Take(nSize).ToArray());
                nPos += nSize;
            }
        }

        /// <summary>Answered at once; the callback is called with it as with an answer that comes later.</summary>
        public IAsyncResult BeginExecuteService(IServiceWriter writer, AsyncCallback callback, object state)
        {
            var result = new Completed(state) { Answer = ExecuteService(writer), CompletedSynchronously = false };
            callback?.Invoke(result);
            return result;
        }

        public IServiceReader EndExecuteService(IAsyncResult asyncResult) => ((Completed)asyncResult).Answer;

        /// <summary>Ends the user's connection; the last one logs the device out.</summary>
        public void SharedDisconnect(object user)
        {
            if (_users.Count == 1 && _users.Contains(user))
                LoggingOut();
            if (_users.Remove(user) && !IsConnected)
                AfterDeviceLogout?.Invoke(this, new OnlineEventArgs(DeviceGuid));
        }

        public void Disconnect() => _users.Clear();

        public IFileUpload CreateFileUpload(Stream stream, string stFileNameOnDevice) => new Transfer(this, stream, Normalize(stFileNameOnDevice));

        public IFileDownload CreateFileDownload(Stream stream, string stFileNameOnDevice) => new Transfer(this, stream, Normalize(stFileNameOnDevice));

        private sealed class Completed : IAsyncResult
        {
            public Completed(object state)
            {
                AsyncState = state;
            }

            public object AsyncState { get; }

            public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);

            public bool CompletedSynchronously { get; set; } = true;

            public bool IsCompleted => true;

            public Exception Error { get; set; }

            public IServiceReader Answer { get; set; }
        }

        private sealed class DirInfo : IDirInfo
        {
            public string Name { get; set; }

            public bool IsDirectory { get; set; }

            public long Size { get; set; }
        }

        private sealed class DirectoryFunctionService : IDirectoryFunctionService
        {
            private readonly OnlineDevice _device;
            private IDirInfo[] _result;

            public DirectoryFunctionService(OnlineDevice device)
            {
                _device = device;
            }

            public IAsyncResult BeginGetDirectoryInfos(AsyncCallback callback, object state, string stPath, bool bRecursive)
            {
                string folder = Normalize(stPath);
                string prefix = folder.Length == 0 ? string.Empty : folder + "/";
                IEnumerable<DirInfo> files = _device.Files
                    .Where(f => f.Key.StartsWith(prefix, StringComparison.Ordinal) && f.Key.IndexOf('/', prefix.Length) < 0)
                    .Select(f => new DirInfo { Name = f.Key.Substring(prefix.Length), Size = f.Value.Length });
                IEnumerable<DirInfo> folders = _device.Directories
                    .Where(d => d.StartsWith(prefix, StringComparison.Ordinal) && d.Length > prefix.Length && d.IndexOf('/', prefix.Length) < 0)
                    .Select(d => new DirInfo { Name = d.Substring(prefix.Length), IsDirectory = true });
                _result = folders.Concat(files).ToArray();
                var result = new Completed(state);
                callback?.Invoke(result);
                return result;
            }

            public IDirInfo[] EndGetDirectoryInfo(IAsyncResult asyncResult) => _result;

            public void CancelGetDirectoryInfo(IAsyncResult asyncResult)
            {
            }

            public void CreateDirectory(string stPath)
            {
                string path = Normalize(stPath);
                for (int i = path.IndexOf('/'); i >= 0; i = path.IndexOf('/', i + 1))
                    _device.Directories.Add(path.Substring(0, i));
                _device.Directories.Add(path);
            }
        }

        /// <summary>One transfer; a download stores the stream's content, an upload writes the file into the stream.</summary>
        private sealed class Transfer : IFileDownload2, IFileUpload3, ICheckedFileTransfer
        {
            private readonly OnlineDevice _device;
            private readonly Stream _stream;
            private readonly string _path;

            public Transfer(OnlineDevice device, Stream stream, string stPath)
            {
                _device = device;
                _stream = stream;
                _path = stPath;
            }

            public bool Checked { get; private set; } = true;

            public string HostPath { get; private set; }

            public void DisableCheckedFileTransfer() => Checked = false;

            public void SetHostPath(string stHostPath) => HostPath = stHostPath;

            public IAsyncResult BeginDownload(bool bOverwrite, AsyncCallback callback, object state)
            {
                var result = new Completed(state);
                if (!bOverwrite && _device.Files.ContainsKey(_path))
                    result.Error = new OnlineManagerException("The file " + _path + " exists on the device.");
                else
                {
                    var buffer = new MemoryStream();
                    Status(_path + ": Downloading", 0, _stream.CanSeek ? (int)_stream.Length : 1);
                    _stream.CopyTo(buffer);
                    _device.Files[_path] = buffer.ToArray();
                    Status(null, 0, 0);
                    ControllerAlarmManager.FileWritten(_device.Files, _path);
                    int slash = _path.LastIndexOf('/');
                    if (slash > 0)
                        new DirectoryFunctionService(_device).CreateDirectory(_path.Substring(0, slash));
                }
                callback?.Invoke(result);
                return result;
            }

            /// <summary>The main window's status bar shows the transfer while it runs.</summary>
            private static void Status(string stText, int nValue, int nMaximum) => (SystemInstances.EngineOrNull?.Frame as Frame)?.ShowStatus(stText, nValue, nMaximum);

            public void EndDownload(IAsyncResult asyncResult)
            {
                if (((Completed)asyncResult).Error != null)
                    throw ((Completed)asyncResult).Error;
            }

            public IAsyncResult BeginUpload(bool bOverwrite, AsyncCallback callback, object state)
            {
                var result = new Completed(state);
                if (_device.Files.TryGetValue(_path, out byte[] content))
                    _stream.Write(content, 0, content.Length);
                else
                    result.Error = new OnlineManagerException("The file " + _path + " does not exist on the device.");
                callback?.Invoke(result);
                return result;
            }

            public void EndUpload(IAsyncResult asyncResult)
            {
                if (((Completed)asyncResult)?.Error != null)
                    throw ((Completed)asyncResult).Error;
            }

            public void GetProgress(IAsyncResult asyncResult, out DownloadProgress progress, out long lActual, out long lTotal)
            {
                progress = DownloadProgress.Finish;
                lActual = lTotal = _stream.CanSeek ? _stream.Length : 0;
            }

            public void GetProgress(IAsyncResult asyncResult, out UploadProgress progress, out long lActual, out long lTotal)
            {
                progress = UploadProgress.Finish;
                lActual = lTotal = _stream.CanSeek ? _stream.Length : 0;
            }
        }

        public event AfterDeviceLoginEventHandler AfterDeviceLogin;

        public event AfterDeviceLogoutEventHandler AfterDeviceLogout;

        /// <summary>The visualization clients registered on the device (VisuServiceHandler), by their extern id.</summary>
        public SortedDictionary<uint, VisuClient> VisuClients { get; } = new SortedDictionary<uint, VisuClient>();
    }
}
