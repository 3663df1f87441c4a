using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using System;
using System.Collections.Generic;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project
{
    /// <summary>
    /// Post form: Name and ModifiedAt only, with no ID.
    /// </summary>
    public class ProjectModelBindingPost
    {
        public string Name { get; set; }
        public DateTime ModifiedAt { get; set; }
    }

    public class ProjectModelBinding : ProjectModelBindingPost
    {
        public long ID { get; set; }

        /// <summary>
        /// Retrieves if an update for the related <see cref="InstalledPLC"/> is available.
        /// Implementation relies on the synchronous communication with the related device.
        /// Might be null if an exception occurs (e.g. the device is unavailable).
        /// </summary>
        public bool? IsUpdateAvailable { get; set; }

        /// <summary>
        /// Null when the project is outside any share collection.
        /// </summary>
        public long? ShareCollectionId { get; set; }

        /// <summary>
        /// The full commit list travels with each project, so the payload grows with history.
        /// </summary>
        public IList<Commit> Commits { get; set; }
    }
}
