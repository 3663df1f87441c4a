// Stand-in for the host platform: a synchronised file that older runtimes take from a host path.
namespace _3S.ElreVia.Core.Online
{
    public interface ISyncOnlineFile2 : ISyncOnlineFile
    {
        bool UseLegacyHostPath { get; }

        string LegacyHostPath { get; }

        bool AlreadyUpToDate { get; set; }
    }
}
