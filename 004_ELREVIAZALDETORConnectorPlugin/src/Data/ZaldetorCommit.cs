/*
 * Mutable data holder for a commit. It copies the ID, message, source info, timestamp and user
 * name from a SimpleCommit and wraps the commit's project in a ZaldetorProjectModelBinding.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Data {
    public class ZaldetorCommit {
        public long ID { get; set; }
        public string Message { get; set; }
        public CommitSourceInfo SourceInfo { get; set; }
        public System.DateTime Timestamp { get; set; }
        public string UserName { get; set; }
        public ZaldetorProjectModelBinding Project { get; set; }

        public ZaldetorCommit() {
        }

        public ZaldetorCommit(SimpleCommit commit) : this() {
            ID = commit.ID;
            Message = commit.Message;
            SourceInfo = commit.SourceInfo;
            Timestamp = commit.Timestamp;
            UserName = commit.UserName;
            // Project stays null when the source commit has no project, so readers must allow for
            // a missing project.
            if (commit.Project != null) {
                Project = new ZaldetorProjectModelBinding(commit.Project);
            }
        }
    }
}
