/*
 * Download result codes, with Ok as 0 and Unknown as last.
 */
namespace FenveZa.OfflineCyclicData.Files
{
    public enum FileDownloadStatus
    {
        Ok,
        DeviceNotAvailable,
        Timeout,
        FileNotOpened,
        FirmwareTooOld,
        Unknown
    }
}
