// Stand-in for the host platform: the question asked while a project archive is extracted (the first form).

namespace _3S.ElreVia.ProjectArchive
{
    public interface IExtractProjectArchiveNotifyHandler
    {
        PromptOverwriteResult PromptOverwrite(string stItemOrFile, string stAdditionalText);
    }
}
