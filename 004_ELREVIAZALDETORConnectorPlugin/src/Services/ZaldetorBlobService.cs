using _3S.ElreVia;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project;
using ELREVIA.ZALDETOR.Connector.Plugin.Base;
using ELREVIA.ZALDETOR.Connector.Plugin.Data;
using ELREVIA.ZALDETOR.Connector.Plugin.UI;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using System;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{

    /// <summary>
    /// Turns project files and archive items into content-addressed blobs, a SHA-384 hash plus a
    /// gzip copy, and moves them to and from the server by hash. Every temporary file it creates is
    /// passed to registerForDeletion, so the caller owns the cleanup.
    /// </summary>
    [TypeGuid("95EF8776-8966-4D76-9215-E71306B396E0")]
    public class ZaldetorBlobService : IZaldetorBlobService
    {
        public LocalZaldetorBlobInfo CreateBlobForFile(string filePath, Action<FileInfo> registerForDeletion, IProgressCallback progress)
        {
            return CreateBlobForFile(new FileInfo(filePath), registerForDeletion, progress);
        }

        /// <summary>
        /// Hashing and compression read the same file at once, so both open it with FileShare.Read.
        /// The gzip temp file is made even if it is never uploaded.
        /// </summary>
        public LocalZaldetorBlobInfo CreateBlobForFile(FileInfo file, Action<FileInfo> registerForDeletion, IProgressCallback progress)
        {
            AsyncHelper.ThrowIfCancelled(progress);
            using (var tokenSource = new CancellationTokenSource())
            {
                var token = tokenSource.Token;
                // Both tasks get the same token. A cancel through progress, via tokenSource, stops
                // the compression copy as well.
                var compressTask = Task.Run(async () =>
                {
                    //After the compressing is done the file is ready for download
                    //=> hand control back to the application so that the CMS-Server may start initializing PR downloads for the client
                    var result = await CompressFileAsync(file, registerForDeletion, token);
                    AsyncHelper.TriggerMessageLoop();
                    return result;
                }, token);
                var hashTask = Task.Run(() => 
                {
                    //After the hashing is done the file is ready for download
                    //=> hand control back to the application so that the CMS-Server may start initializing PR downloads for the client
                    string result = HashFile(file);
                    AsyncHelper.TriggerMessageLoop();
                    return result;
                }, token);
                // The compress result is awaited first. If it throws, the hash task is left
                // running and its result is discarded.
                var compressedFile = AsyncHelper.AwaitMessageLoop(compressTask, progress, tokenSource);
                var contentHash = AsyncHelper.AwaitMessageLoop(hashTask, progress, tokenSource);
                // A cancellation that arrives after both tasks finished still aborts here, so no
                // half-cancelled blob info is returned.
                token.ThrowIfCancellationRequested();
                return new LocalZaldetorBlobInfo(file, compressedFile, contentHash);
            }
        }

        /// <summary>
        /// Returns either the server's BlobInformation, when the hash is already known, or a
        /// LocalZaldetorBlobInfo for upload. Callers must type-check the result.
        /// </summary>
        public object CreateOrCheckBlobForFile(Uri serverUrl, long projectId, FileInfo file, Action<FileInfo> registerForDeletion, IProgressCallback progress)
        {
            AsyncHelper.ThrowIfCancelled(progress);
            using(var tokenSource = new CancellationTokenSource())
            {
                var token = tokenSource.Token;

                var hashTask = Task.Run(()=> 
                {
                    //After the hashing is done the file is ready for download
                    //=> hand control back to the application so that the CMS-Server may start initializing PR downloads for the client
                    var result = HashFile(file);
                    AsyncHelper.TriggerMessageLoop();
                    return result;
                }, token);
                var contentHash = AsyncHelper.AwaitMessageLoop(hashTask, progress, tokenSource);

                // CheckBlobExists never throws; any failure reads as "unknown". An unreachable
                // server therefore leads to local compression, not an error.
                var checkKnownTask = CheckBlobExists(serverUrl, projectId, contentHash);
                // This wait gets no progress or token source, so it cannot be cancelled from the
                // UI.
                var known = AsyncHelper.AwaitMessageLoop(checkKnownTask, null, null);
                if( known != null )
                {
                    // Nothing is running on the token at this point; the cancel only precedes
                    // disposal.
                    tokenSource.Cancel();
                    return known;
                }
                //Only if no existing blob is found this is compressed, reducing overall clean performance

                var compressTask = Task.Run(async () =>
                {
                    //After the compressing is done the file is ready for download
                    //=> hand control back to the application so that the CMS-Server may start initializing PR downloads for the client
                    var result = await CompressFileAsync(file, registerForDeletion, token);
                    AsyncHelper.TriggerMessageLoop();
                    return result;
                }, token);
                var compressedFile = AsyncHelper.AwaitMessageLoop(compressTask, progress, tokenSource);
                token.ThrowIfCancellationRequested();
                return new LocalZaldetorBlobInfo(file, compressedFile, contentHash);
            }
        }

        public LocalZaldetorBlobInfo CreateBlobForArchiveItem(int nProjectHandle, JsonItemImpl item, Action<FileInfo> registerForDeletion, IProgressCallback progress)
        {
            // Hashing happens while the item is written out, so only the compression remains for
            // the task below.
            var blobFile = FetchAndHashBlobForArchiveItem(nProjectHandle, item, registerForDeletion, progress, out var contentHash);
            using (var tokenSource = new CancellationTokenSource())
            {
                var token = tokenSource.Token;
                var compressTask = Task.Run(async () =>
                {
                    //After the compressing is done the file is ready for download
                    //=> hand control back to the application so that the CMS-Server may start initializing PR downloads for the client
                    var result = await CompressFileAsync(blobFile, registerForDeletion, token);
                    AsyncHelper.TriggerMessageLoop();
                    return result;
                }, token);
                var compressedFile = AsyncHelper.AwaitMessageLoop(compressTask, progress, tokenSource);
                token.ThrowIfCancellationRequested();
                return new LocalZaldetorBlobInfo(blobFile, compressedFile, contentHash);
            }
        }

        /// <summary>
        /// Writes the archive item to a temp .blob file, computing SHA-384 on the way through a
        /// CryptoStream. contentHash is only assigned on success; any other exception leaves the
        /// loop.
        /// </summary>
        static FileInfo FetchAndHashBlobForArchiveItem(int nProjectHandle, JsonItemImpl item, Action<FileInfo> registerForDeletion, IProgressCallback progress, out string contentHash)
        {
            AsyncHelper.ThrowIfCancelled(progress);
            progress?.TaskProgress(item.DisplayName);
            FileInfo rawFile = TempFile.GetTempFile(".blob");
            registerForDeletion(rawFile);
            bool alreadyInformedUser = false;
            var totalDelay = System.Diagnostics.Stopwatch.StartNew();
            // The loop retries only on a sharing violation, for up to 5 minutes measured from the
            // first attempt. Any other IOException, or one after the limit, propagates.
            while (true) // Just do-while doesn't work inside the try :/
            {
                try
                {
                    // A new hash object per attempt, because a partial write from a failed attempt
                    // must not leak into the hash.
                    var sha384 = SHA384.Create();
                    sha384.Initialize();
                    // FileMode.Create truncates what an earlier failed attempt wrote.
                    using (FileStream rawFS = rawFile.Open(FileMode.Create, FileAccess.Write, FileShare.None))
                    using (CryptoStream cs = new CryptoStream(rawFS, sha384, CryptoStreamMode.Write))
                    {
                        item.Category.SaveArchiveItem(nProjectHandle, item.Id, cs); //Save raw
                    }
                    // sha384.Hash is only final once the CryptoStream is disposed, which flushes
                    // the final block. It must stay after the using block.
                    contentHash = Base64Url.EncodeSha384Hash(sha384.Hash);
                    break;
                } 
                catch(IOException e) when (e.HResult == unchecked((int)0x80070020) && totalDelay.Elapsed <= TimeSpan.FromMinutes(5)) //The process cannot access the file because it is being used by another process.
                {
                    //Do not log again for every time we waited 500ms, but only once 
                    if (!alreadyInformedUser)
                    {
                        progress?.TaskProgress(Resources.WaitingForCompilerDownloadInformationMessage, 0);
                        ZALDETORMessage.CreateAndAddMessage(Resources.WaitingForCompilerDownloadInformationMessage, nProjectHandle);
                        alreadyInformedUser = true;
                    }

                    // Pumps messages between retries so the UI stays responsive during the 500 ms
                    // sleeps.
                    AsyncHelper.DoEvents();
                    System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(500));
                }
            }

            AsyncHelper.ThrowIfCancelled(progress);
            return rawFile;
        }

        /// <summary>
        /// Like CreateOrCheckBlobForFile, this returns either a BlobInformation or a
        /// LocalZaldetorBlobInfo.
        /// </summary>
        public object CreateOrCheckBlobForArchiveItem(int nProjectHandle, Uri serverUrl, long projectId, JsonItemImpl item, Action<FileInfo> registerForDeletion, IProgressCallback progress)
        {
            var blobFile = FetchAndHashBlobForArchiveItem(nProjectHandle, item, registerForDeletion, progress, out var contentHash);
            using (var tokenSource = new CancellationTokenSource())
            {
                var token = tokenSource.Token;

                var checkKnownTask = CheckBlobExists(serverUrl, projectId, contentHash);
                var known = AsyncHelper.AwaitMessageLoop(checkKnownTask, null, null);
                if (known != null)
                {
                    tokenSource.Cancel();
                    return known;
                }
                //Only if no existing blob is found this is compressed, reducing overall clean performance
                
                var compressTask = Task.Run(async () =>
                {
                    //After the compressing is done the file is ready for download
                    //=> hand control back to the application so that the CMS-Server may start initializing PR downloads for the client
                    var result = await CompressFileAsync(blobFile, registerForDeletion, token);
                    AsyncHelper.TriggerMessageLoop();
                    return result;
                }, token);
                var compressedFile = AsyncHelper.AwaitMessageLoop(compressTask, progress, tokenSource);
                token.ThrowIfCancellationRequested();
                return new LocalZaldetorBlobInfo(blobFile, compressedFile, contentHash);
            }
        }

        // buffer size: https://msdn.microsoft.com/de-de/library/System.IO.Stream.CopyTo(v=vs.110).aspx
        private async static Task<FileInfo> CompressFileAsync(FileInfo file, Action<FileInfo> registerForDeletion, CancellationToken token = default(CancellationToken))
        {
            FileInfo gzipFile = TempFile.GetTempFile(".blob.gz");
            registerForDeletion(gzipFile);
            using (FileStream inStream = file.Open(FileMode.Open, FileAccess.Read, FileShare.Read))
            using (FileStream outStream = gzipFile.Open(FileMode.Create, FileAccess.Write, FileShare.None))
            using (var gzipStream = new GZipStream(outStream, CompressionLevel.Optimal, false))
            {
                // A buffer of 0x14000 bytes, i.e. 81920, the same default size Stream.CopyTo uses.
                // The gzip stream must be disposed before returning so its trailer is written.
                await inStream.CopyToAsync(gzipStream, 0x14000, token);
            }
            return gzipFile;            
        }

        /// <summary>
        /// Returns the Base64Url form of the SHA-384 digest. It serves as the blob id in server
        /// URLs, so it must stay identical to the hash computed in FetchAndHashBlobForArchiveItem.
        /// </summary>
        public string HashFile(FileInfo file)
        {
            // https://csharp.today/hash-algorithms-comparison-of-sha-related-algorithms/
            // https://csharp.today/c-make-a-md5-hash-out-of-a-file/
            // => Speed is primarily limited by a drive, see BenchmarkDotNet test-cases
            byte[] hash;
            var sha384 = SHA384.Create();
            sha384.Initialize();
            using (FileStream fs = file.Open(FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                hash = sha384.ComputeHash(fs);
            }

            return Base64Url.EncodeSha384Hash(hash);
        }

        public BlobInformation UploadBlob(Uri serverUrl, ProjectModelBinding dbProject, LocalZaldetorBlobInfo blobInfo, string kind, string originalFileName)
        {
            IBasicClient client = APEnvironment.ZaldetorConnectionService.GetClient(serverUrl, true);

            // Form kind and original filename query parameters
            NameValueCollection queryParams = HttpUtility.ParseQueryString(string.Empty);
            // ParseQueryString(string.Empty) returns a collection whose ToString URL-encodes the
            // values.
            queryParams["kind"] = kind; // Auto escaped here
            queryParams["originalfilename"] = originalFileName; // Auto escaped here

            // Inform server whether we uploaded compressed or not
            if (blobInfo.CompressionPaysOff)
            {
                // The compression flag and the choice of dataFile below both hinge on
                // CompressionPaysOff. They must agree, or the server stores data with the wrong
                // encoding.
                queryParams["compression"] = BlobCompression.NewBlobCompression.ToString();
            }

            // Build complete url
            var url = new UriBuilder(serverUrl)
            {
                Path = string.Format("/api/fs/blobs/{0}/{1}", dbProject.ID, blobInfo.ContentHash),
                Query = queryParams.ToString()
            };
            // Only path and query go to the client, which resolves them against serverUrl itself.
            var relUrl = url.Uri.PathAndQuery;
            
            FileInfo dataFile = (blobInfo.CompressionPaysOff ? blobInfo.Compressed : blobInfo.Raw);
            // The stream stays open until the awaited upload ends, because AwaitMessageLoop blocks
            // inside the using block.
            using (var stream = dataFile.Open(FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                var task = Task.Run(async () =>
                {
                    var result = await client.PostStreamReceiveJsonAsync<BlobInformation>(relUrl, "application/octet-stream", stream);
                    AsyncHelper.TriggerMessageLoop();
                    return result;
                });
                return AsyncHelper.AwaitMessageLoop(task, null, null);
            }
        }

        public void DownloadBlob(Uri serverUrl, long projectId, string blobHash, string localPath, IProgressCallback progress)
        {
            using (var stream = GetBlobStream(serverUrl, projectId, blobHash, progress))
            using (var fs = File.Open(localPath, FileMode.Create, FileAccess.Write, FileShare.None))
            using (var tokenSource = new CancellationTokenSource())
            {
                // The download has its own token source, so cancellation through progress stops
                // the copy. A partly written localPath is left in place.
                AsyncHelper.AwaitMessageLoop(stream.CopyToAsync(fs, 0x14000, tokenSource.Token), progress, tokenSource);
            }
        }
        
        /// <summary>
        /// The caller owns the returned stream. For gzip responses, disposing the GZipStream also
        /// closes the response stream (leaveOpen false).
        /// </summary>
        public Stream GetBlobStream(Uri serverUrl, long projectId, string blobHash, IProgressCallback progress)
        {
            var client = APEnvironment.ZaldetorConnectionService.GetClient(serverUrl, true);
            var url = $"/api/fs/blobs/{projectId}/{blobHash}";

            HttpWebResponse response = AsyncHelper.AwaitMessageLoop(client.GetWebResponseAsync(url), null, null);
            var stream = response.GetResponseStream();
            if(stream == null)
            {
                throw new InvalidOperationException($"No response stream!");
            }
            // Content is decompressed only for a "gzip" Content-Encoding. Any other encoding is
            // passed through raw.
            if (response.ContentEncoding == "gzip") 
            {
                //The blob has been uploaded as GZip compressed, to save bandwidth downloads are uncompressed on the fly!
                return new GZipStream(stream, CompressionMode.Decompress, false);
            }
            return stream;
        }

        public async Task<BlobInformation> CheckBlobExists(Uri serverUrl, long projectId, string blobHash)
        {
            var client = APEnvironment.ZaldetorConnectionService.GetClient(serverUrl, true);
            // Every exception, including auth and parse errors, maps to null, meaning "blob
            // unknown".
            var url = $"/api/fs/blobs/{projectId}/{blobHash}/info";

            try
            {
                return (await client.GetJsonAsync<BlobInformation>(url, false));
            }
            catch (Exception)
            {
                // Not available / cannot connect
                return null;
            }
        }
    }
}
