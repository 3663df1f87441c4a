/*
 * Lists the project archive items referenced by a commit's source info, using the
 * storage-reference extension to resolve each reference.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using ELREVIA.ZALDETOR.Connector.Plugin.Data;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Extensions
{
    public static class CommitExtensions
    {
        public static ProjectArchiveItems GetProjectArchiveItems(this ZaldetorCommit commit)
        {
            return commit.SourceInfo.ProjectArchiveStorageRefs.GetProjectArchiveItems();
        }
    }
}
