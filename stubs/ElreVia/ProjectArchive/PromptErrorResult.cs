// Stand-in for the host platform: the answer to an error while an archive is extracted.

namespace _3S.ElreVia.ProjectArchive
{
    public enum PromptErrorResult
    {
        Abort,
        Ignore,
        RetryIgnore,
    }
}
