/*
 * Links an installed PLC id to a project application id. The application's object guid and build
 * checksum are kept as strings, and the commit id is optional.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.PLC
{
    public class InstalledPLCProjectApplicationModelBinding
    {
        public long ProjectApplicationID { get; set; }
        public long InstalledPLCID { get; set; }

        public string ObjectGuid
        {
            get;
            set;
        }
        public string BuildChecksum
        {
            get;
            set;
        }
        /// <summary>
        /// Null when no commit id is set.
        /// </summary>
        public long? CommitId { get; set; }
    }
}
