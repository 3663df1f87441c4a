// Stand-in for the host platform: the questions asked while a project archive is extracted.

namespace _3S.ElreVia.ProjectArchive
{
    public interface IExtractProjectArchiveNotifyHandler2 : IExtractProjectArchiveNotifyHandler
    {
        PromptOverwriteResult PromptOverwrite(string stItemOrFile, string stAdditionalText);

        PromptErrorResult PromptError(string stItemOrFile, string stReason);

        void SetCurrentCategory(IProjectArchiveCategory category);

        void SetProjectAsCurrentCategory();

        void SetAdditionalFilesAsCurrentCategory();

        void Finish();
    }
}
