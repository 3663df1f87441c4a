// Stand-in for the host platform: the answer when an extracted file exists.

namespace _3S.ElreVia.ProjectArchive
{
    public enum PromptOverwriteResult
    {
        Cancel,
        ConfirmOverwrite,
        Ignore,
        Yes,
        YesToAll,
        No,
        NoToAll,
    }
}
