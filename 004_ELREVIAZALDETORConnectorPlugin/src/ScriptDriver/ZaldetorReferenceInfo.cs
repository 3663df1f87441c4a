/*
 * Wraps a ZaldetorRef and exposes its server URL, project and base-commit data as read-only
 * snake_case properties. Each getter reads the wrapped object when it is called, so no values are
 * copied at construction.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

namespace ELREVIA.ZALDETOR.Connector.Plugin.ScriptDriver
{
    public class ZaldetorReferenceInfo
    {
        private readonly ZaldetorRef _zaldetorRef;

        public ZaldetorReferenceInfo(ZaldetorRef zaldetorRef)
        {
            _zaldetorRef = zaldetorRef;
        }

        public string server_url
        {
            // Returns the absolute URI string of the stored Uri rather than the Uri object.
            get { return _zaldetorRef.ServerUrl.AbsoluteUri; }
        }

        public long project_id
        {
            get { return _zaldetorRef.ProjectId; }
        }

        public string project_name
        {
            get { return _zaldetorRef.ProjectName; }
        }

        public long commit_id
        {
            get { return _zaldetorRef.BaseCommit; }
        }

        public string commit_message
        {
            get { return _zaldetorRef.BaseCommitMessage; }
        }

        public string project_file_hash
        {
            get { return _zaldetorRef.BaseProjectHash; }
        }
    }
}
