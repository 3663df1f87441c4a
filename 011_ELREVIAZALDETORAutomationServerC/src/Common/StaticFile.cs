/*
 * Plain data pairing a usage label with a file name.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.Common
{
    public class StaticFile
    {
        public string Usage { get; set; }

        public string FileName { get; set; }
    }
}
