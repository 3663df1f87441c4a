/*
 * Blob handling for server projects. Local files or project archive items become local blob
 * information, which can also be checked against a server project. These blobs are then uploaded
 * under a kind and an original file name. Stored blobs are fetched by hash into a local path or a
 * stream. Temp files produced on the way are handed to registerForDeletion.
 */
using System;
using System.IO;
using ELREVIA.ZALDETOR.Connector.Plugin.Data;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using _3S.ElreVia.Core;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	public interface IZaldetorBlobService
	{
		LocalZaldetorBlobInfo CreateBlobForFile(string filePath, Action<FileInfo> registerForDeletion, IProgressCallback progress);
		/// <summary>
		/// The return type is object, so callers must inspect the runtime type of the result.
		/// </summary>
		object CreateOrCheckBlobForFile(Uri serverUrl, long projectId, FileInfo file, Action<FileInfo> registerForDeletion, IProgressCallback progress);
		object CreateOrCheckBlobForArchiveItem(int nProjectHandle, Uri serverUrl, long projectId, JsonItemImpl item, Action<FileInfo> registerForDeletion, IProgressCallback progress);
		LocalZaldetorBlobInfo CreateBlobForArchiveItem(int nProjectHandle, JsonItemImpl item, Action<FileInfo> registerForDeletion, IProgressCallback progress);
		BlobInformation UploadBlob(Uri serverUrl, ProjectModelBinding dbProject, LocalZaldetorBlobInfo blobInfo, string kind, string originalFileName);
		void DownloadBlob(Uri serverUrl, long projectId, string blobHash, string localPath, IProgressCallback progress);
		Stream GetBlobStream(Uri serverUrl, long projectId, string blobHash, IProgressCallback progress);
		string HashFile(FileInfo file);
	}
}
