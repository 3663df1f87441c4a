using System.Collections.Generic;
using System.IO;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	/// <summary>
	/// The GSD files of the installed DP slaves, each read once from the device repository, where
	/// the import left it with the slave's description.
	/// </summary>
	internal class GsdBuffer
	{
		private readonly Dictionary<string, GsdFile> _files = new Dictionary<string, GsdFile>();

		/// <summary>
		/// The GSD file of the slave's description; null when its description has none.
		/// </summary>
		internal GsdFile GetGsd(IDeviceObject device)
		{
			IDeviceIdentification id = device.DeviceIdentification;
			string key = id.Type + "|" + id.Id + "|" + id.Version;
			GsdFile gsd;
			if (_files.TryGetValue(key, out gsd))
				return gsd;
			using (Stream stream = APEnvironment.DeviceRepository.GetFile(id, GsdDeviceDescriptionConverter.FileKeyGsd))
			{
				if (stream == null)
					return null;
				gsd = GsdFile.Read(new StreamReader(stream, GsdDeviceDescriptionConverter.GsdEncoding), warning => { });
			}
			_files[key] = gsd;
			return gsd;
		}
	}
}
