// Stand-in for the host platform: what the user chose in the missing-licence dialog.
namespace _3S.ElreVia.Core.Licensing
{
    public enum MissingLicenseDialogResult
    {
        AbortApplicationStart,
        RetryInitializingLicensing,
        ContinueWithMissingLicense,
    }
}
