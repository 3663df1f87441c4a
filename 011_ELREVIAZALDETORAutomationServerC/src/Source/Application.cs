/*
 * Full record of an application within a project. It links the application to its PLC, project,
 * parent application, commit, parameter definitions and boot application. A slim variant holds
 * only id, name, author, version and description. The parent link exists twice: as the project's
 * guid and as an internal id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Source
{
    /// <summary>
    /// Name defaults to an empty string, while Author, Version, BuildChecksum, Description and
    /// Project are non-nullable without initializers, so they stay null until set.
    /// </summary>
    public class Application
    {
        /// <summary>
        /// Database id, separate from ObjectGuid, which comes from the project.
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// project-internal guid
        /// </summary>
        public Guid ObjectGuid { get; set; }

        /// <summary>
        /// The name of the application
        /// </summary>
        public string Name { get; set; } = "";

        /// <summary>
        /// The author of the application
        /// </summary>
        public string Author { get; set; }

        /// <summary>
        /// The version of the application
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// The ID of the associated commit
        /// </summary>
        public long? CommitID { get; set; }

        /// <summary>
        /// Checksum of built application
        /// </summary>
        public string BuildChecksum { get; set; }

        /// <summary>
        /// The description of the application
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Timestamp, when Application in the project was last edited.
        /// Field synchronization will ensure that only changes later than the one that is already stored in the ZALDETOR database will be adopted.
        /// </summary>
        public DateTime ModifiedAt { get; set; }

        /// <summary>
        /// External reference to parent application using
        /// object guid from the project or 0 for root application
        /// </summary>
        public Guid ParentApplication { get; set; }

        /// <summary>
        /// internal reference to parent application by ApplicationID
        /// </summary>
        public long? ParentApplicationID { get; set; }

        /// <summary>
        /// List of parameter definition IDs
        /// </summary>
        public List<long>? ParameterDefinitionIds { get; set; }

        /// <summary>
        /// Related PLC ID
        /// </summary>
        public long PLCID { get; set; }

        /// <summary>
        /// Related PLC divided in Modelbinding and Id
        /// </summary>
        public PLC? ProjectPLC { get; set; }

        /// <summary>
        /// Just for internal reuse
        /// </summary>
        public long ProjectID { get; set; }

        /// <summary>
        /// Just for internal reuse
        /// </summary>
        public ProjectModelBinding Project { get; set; }

        /// <summary>
        /// Id of boot application, if one is assigned.
        /// </summary>
        public long BootApplicationId { get; set; }
        /// <summary>
        /// May be null rather than empty; check before iterating.
        /// </summary>
        public ICollection<InstalledPLCModelBinding>? InstalledPLCs { get; set; }

        /// <summary>
        /// Nullable, so null must be handled apart from false.
        /// </summary>
        public bool? IsUpdateAvailable { get; set; }
    }

    /// <summary>
    /// Unlike Application, every string here is nullable and has no default value.
    /// </summary>
    public class ProjectApplicationModelBindingSimple
    {
        public long ID { get; set; }

        /// <summary>
        /// The name of the application
        /// </summary>
        public string? Name { get; set; }

        /// <summary>
        /// The author of the application
        /// </summary>
        public string? Author { get; set; }

        /// <summary>
        /// The version of the application
        /// </summary>
        public string? Version { get; set; }

        /// <summary>
        /// The description of the application
        /// </summary>
        public string? Description { get; set; }
    }
}
