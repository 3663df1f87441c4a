namespace FenveZa.ElreVia.Plugins.Common.Data
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// The additional data files of the devices (trip captions and the like), as the index
    /// AdditionalDeviceData/AdditionalDeviceData.xml beside the program lists them:
    /// &lt;Device Id="1060 0001"&gt;&lt;File Id="Trips" Path="..."/&gt;&lt;/Device&gt;, paths relative
    /// to that folder. Device id "" holds the files of no single device.
    /// </summary>
    public static class AdditionalDeviceDataManager
    {
        private static Dictionary<string, IEnumerable<AdditionalDataFile>> _files;

        /// <summary>
        /// Gets the folder of the additional device data.
        /// </summary>
        private static string Folder => Path.Combine(Path.GetDirectoryName(typeof(AdditionalDeviceDataManager).Assembly.Location), "AdditionalDeviceData");

        /// <summary>
        /// Gets the data files of each device, by device id; empty where no index is installed.
        /// </summary>
        public static IDictionary<string, IEnumerable<AdditionalDataFile>> Files
        {
            get
            {
                if (_files == null)
                {
                    var files = new Dictionary<string, IEnumerable<AdditionalDataFile>>();
                    string index = Path.Combine(Folder, "AdditionalDeviceData.xml");
                    if (File.Exists(index))
                    {
                        foreach (XElement device in XDocument.Load(index).Root.Elements("Device"))
                        {
                            files[(string)device.Attribute("Id") ?? string.Empty] = device.Elements("File")
                                .Select(f => new AdditionalDataFile((string)f.Attribute("Id"), Path.Combine(Folder, (string)f.Attribute("Path"))))
                                .ToList();
                        }
                    }

                    _files = files;
                }

                return _files;
            }
        }

        /// <summary>
        /// Gets the full path of a data file of a device, or null when the device has no such file.
        /// </summary>
        /// <param name="deviceId">The device id ("" for files of no single device).</param>
        /// <param name="fileId">The id of the file (see <see cref="KnownDataFiles"/>).</param>
        public static string GetFilePath(string deviceId, string fileId)
        {
            return Files.TryGetValue(deviceId ?? string.Empty, out IEnumerable<AdditionalDataFile> files)
                ? files.FirstOrDefault(f => f.FileId == fileId)?.Path
                : null;
        }

        /// <summary>
        /// Gets a data file of a device as XML, or null when the device has no such file.
        /// </summary>
        public static XDocument GetXDocument(string deviceId, string fileId)
        {
            string path = GetFilePath(deviceId, fileId);
            return path != null && File.Exists(path) ? XDocument.Load(path) : null;
        }

        /// <summary>
        /// Gets the first element of the name in a data file, or null when it has none.
        /// </summary>
        public static XElement GetElement(XDocument document, string name)
        {
            return document.Descendants(name).FirstOrDefault();
        }
    }
}
