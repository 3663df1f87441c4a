/*
 * Contract for assembling a boot application image. It exposes the application and device
 * identity, online access, the runtime core version and a file manager. It also creates
 * purpose-named temporary folders, adds files, lists existing ones and runs commands by GUID.
 */
using System;
using System.Collections.Generic;
using System.IO;

using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Online;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using _3S.ElreVia.VisualObject;
using static ELREVIA.ZALDETOR.AutomationServerCommon.BootApplicationArchive.BootApplicationMetaDataModel;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services.BootAppDrivers
{
	public interface IBootAppImageCreator
	{
		Guid ApplicationGuid { get; }
		Guid DeviceGuid { get; }
		string ApplicationName { get; }
		IOnlineApplication OnlineApplication { get; }
		Version RtsCoreVersion { get; }
		ISyncOnlineFileManager SyncOnlineFileManager { get; }

		DirectoryInfo CreateTempFolder(string purpose);

		/// <summary>
		/// There are two ways to add a file: this overload takes an existing local temp file, the
		/// next one takes a callback that writes the content into a stream. In both, the last three
		/// paths default to null.
		/// </summary>
		void AddFile(string localTempPath, string zipArchivePath, string description, object provider,
			string rtsFileName, string runtimePath,
			string legacyRtsPath = null, string originalRtsPath = null, string originalFileName = null);

		void AddFile(Action<Stream> fillStream, string zipArchivePath, string description, object provider,
			string rtsFileName, string runtimePath,
			string legacyRtsPath = null, string originalRtsPath = null, string originalFileName = null);

		IEnumerable<BAFileDefinition> ExistingFiles { get; }
		void UpdateDownloadContext();

		bool ExistsCommand(Guid commandGuid);
		void ExecuteCommand(Guid commandGuid, params string[] args);

		IVisualManagerObject4 GetVisualManagerObject4ForApplication();
	}
}
