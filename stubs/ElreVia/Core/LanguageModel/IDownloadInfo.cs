// Stand-in for the host platform: what the download of a compiled application needs: its data areas and the external functions its code calls.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IDownloadInfo
    {
        IArea[] Areas { get; }

        IExternalReference[] ExternalReferences { get; }

        /// <summary>The identities of the code and the data that the download brings (see GetDownloadIds).</summary>
        System.Guid CodeId { get; }

        System.Guid DataId { get; }
    }
}
