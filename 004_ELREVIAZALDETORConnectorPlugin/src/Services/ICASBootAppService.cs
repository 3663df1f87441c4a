/*
 * Boot application flow in two steps. CreateBootApplicationImage builds an image for an
 * application GUID in a project handle, optionally from an archive path that defaults to null.
 * UploadBootApplicationAsync sends that image to a server for a database application.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	public interface ICASBootAppService
	{
		ICASBootApplicationImage CreateBootApplicationImage(Guid applicationGuid, int nProjectHandle, string archiveFilePath = null);
		Task<BootApplicationInfo> UploadBootApplicationAsync(Uri serverUrl, Application dbApp, ICASBootApplicationImage app);
	}

	public interface ICASBootApplicationImage
	{
		string ZipFilePath { get; set; }
		string Name { get; set; }
		string Author { get; set; }
		string Version { get; set; }
		string Description { get; set; }
		string BuildChecksum { get; set; }
		Guid AppGuid { get; }

		Stream OpenRead();
		string GetDataHash();
		long GetFileSize();
	}
}
