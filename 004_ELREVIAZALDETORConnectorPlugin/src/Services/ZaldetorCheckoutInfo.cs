using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using ELREVIA.ZALDETOR.Connector.Plugin.Data;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using Newtonsoft.Json;
using System;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
    /// <summary>
    /// Contains all information for the checkout after clone.
    /// </summary>
    public class ZaldetorCheckoutInfo : IZaldetorCheckoutInfo
    {
        /// <summary>
        /// Server URL, used also for identifying the local credentials.
        /// </summary>
        public Uri ServerUrl { get; set; }

        /// <summary>
        /// Selected commit for this checkout.
        /// </summary>
        public ZaldetorCommit SelectedCommit { get; set; }

        /// <summary>
        /// Project path of the downloaded project.
        /// Only for logging reasons, can also get from app.
        /// </summary>
        public string ProjectPath { get; set; }

        /// <summary>
        /// If the downloaded project was a version 3 project, this is the created project archive.
        /// </summary>
        public ZaldetorProjectArchiveExtractInfo ArchiveExtractInfo { get; set; }

        /// <summary>
        /// Determines whether the project did already exist at the client.
        /// </summary>
        public bool ProjectFileAlreadyExists { get; set; }

        /// <summary>
        /// Only archiveExtractInfo may be null. ProjectFileAlreadyExists stays false unless it is
        /// set afterwards.
        /// </summary>
        public ZaldetorCheckoutInfo(Uri serverUrl, SimpleCommit selectedCommit, string projectPath, ZaldetorProjectArchiveExtractInfo archiveExtractInfo)
        {
            this.ServerUrl = serverUrl ?? throw new ArgumentNullException(nameof(serverUrl));

            if (selectedCommit == null)
                throw new ArgumentNullException(nameof(selectedCommit));

            // Stores a ZaldetorCommit wrapper, so ParseParam must be able to deserialize ZaldetorCommit back
            // from JSON.
            this.SelectedCommit = new ZaldetorCommit(selectedCommit); //Convert result of rest call (SimpleCommit) to the wrapped object (ZaldetorCommit)
            this.ProjectPath = projectPath ?? throw new ArgumentNullException(nameof(projectPath));
            this.ArchiveExtractInfo = archiveExtractInfo;
        }

        /// <summary>
        /// Creates a single parameter that contains the complete ZALDETOR commit.
        /// </summary>
        public string[] AsParams()
        {
            // The whole object, including ServerUrl and ArchiveExtractInfo, is serialized into one
            // JSON string. Formatting.None keeps it on a single line, so it fits a single
            // parameter.
            string serial = JsonConvert.SerializeObject(this, Formatting.None);
            return new[] { serial };
        }

        /// <summary>
        /// Parses an argument that says completely ZALDETOR commit.
        /// </summary>
        /// <param name="arg">Single argument from AsParams.</param>
        public static ZaldetorCheckoutInfo ParseParam(string arg)
        {
            // The categories cache is cleared before and after deserializing, so the archive info
            // is not resolved against stale categories and none of them outlive this parse.
            ProjectArchiveCategoryHelper.ClearCategoriesCache();
            ZaldetorCheckoutInfo result = JsonConvert.DeserializeObject<ZaldetorCheckoutInfo>(arg);
            // DeserializeObject returns null for input such as "null" or empty text, which is
            // reported here as a format error. Malformed JSON throws from Newtonsoft itself.
            if (result == null)
            {
                throw new FormatException("Common checkout info parsed as null!");
            }
            ProjectArchiveCategoryHelper.ClearCategoriesCache();
            return result;
        }
    }
}
