/*
 * Commit data in two shapes. SimpleCommit and Commit are what is stored and read back; Commit adds
 * the PLCs and applications it contains. CommitProject is what a client submits: nested CommitPLC
 * and CommitApplication trees marked with Required attributes. Source info points to blob storage
 * for the project file and any extra archives, and can record the git state of the working copy.
 * The git types turn null strings into empty ones, and JSON fields without a matching property are
 * kept in ExtensionData and written back on serialization.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project;
using ELREVIA.ZALDETOR.AutomationServerCommon.Parameter;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Source
{
    /// <summary>
    /// Message has no initializer and is non-nullable, so it stays null until set.
    /// </summary>
    public class SimpleCommit
    {
        public long ID { get; set; }
        public string Message { get; set; }
        public CommitSourceInfo? SourceInfo { get; set; }
        public DateTime Timestamp { get; set; }
        public string? UserName { get; set; }
        public ProjectModelBinding? Project { get; set; }
    }

    /// <summary>
    /// Both lists may be null rather than empty.
    /// </summary>
    public class Commit : SimpleCommit
    {
        public List<PLC>? PLCs { get; set; }
        public List<Application>? Applications { get; set; }
    }

    public class CommitProject
    {
        /// <summary>
        /// Required cannot detect a missing long: an absent ProjectID binds as 0 and still passes.
        /// </summary>
        [Required]
        public long ProjectID { get; set; }
        [Required]
        public string Message { get; set; } = null!;
        public CommitSourceInfo? SourceInfo { get; set; }
        [Required]
        public List<CommitPLC> PLCs { get; set; } = null!;
    }

    /// <summary>
    /// Recursive: ChildPLCs nest further CommitPLC entries, each with its own applications.
    /// </summary>
    public class CommitPLC
    {
        [Required]
        public string Name { get; set; } = null!;
        [Required]
        public Guid ObjectGuid { get; set; }
        [Required]
        public DeviceIdentification DeviceIdentification { get; set; } = null!;
        public List<CommitApplication>? Applications { get; set; }
        public List<CommitPLC>? ChildPLCs { get; set; }
    }

    public class CommitApplication
    {
        [Required]
        public string Name { get; set; } = null!;
        [Required]
        public Guid ObjectGuid { get; set; }
        public string? Author { get; set; }
        /// <summary>
        /// Not Required and without an initializer, so it can arrive null despite being
        /// non-nullable.
        /// </summary>
        public string Version { get; set; }
        public string? Description { get; set; }
        [Required]
        public string BuildChecksum { get; set; } = null!;
        /// <summary>
        /// Applications nest recursively, the same way PLCs do.
        /// </summary>
        public List<CommitApplication>? ChildApplications { get; set; }
    }

    public class CommitParamDefinition
    {
        [Required]
        public string Name { get; set; } = null!;
        [Required]
        public string IECType { get; set; } = null!;
        /// <summary>
        /// Not Required; 0 when omitted.
        /// </summary>
        public long ParamID { get; set; }
        /// <summary>
        /// Required on an enum passes even when the value is omitted, because the default member is
        /// used.
        /// </summary>
        [Required]
        public IOType IOType { get; set; }
        public string? DefaultValue { get; set; }
        public string? Comment { get; set; }
    }

    public class CommitSourceInfo
    {
        [Required]
        public string ProjectFileName { get; set; } = null!;

        [Required]
        public Uri BlobStoragePath { get; set; } = null!;

        /// <summary>
        /// If the client is aware of multiple archives belonging to a project,
        /// or simply wants to associate arbitrary data with a commit (and ultimately a project),
        /// the forwardings go here.
        /// </summary>
        public IList<ProjectArchiveStorageRef>? ProjectArchiveStorageRefs { get; set; }

        public GitRemoteReferences? GitRemoteReferences { get; set; }
    }

    public class ProjectArchiveStorageRef
    {
        /// <summary>
        /// only the raw project (did not contain a git archive) has been sent.
        /// Such a project has been re-archived by the client for further processing with git.
        /// </summary>
        public static readonly Guid AdditionalFileGuid = new Guid("3629FE05-B7C4-43B1-B508-025B14C7AEA0");

        /// <summary>
        /// Optional label; CategoryGuid is the required identifier of the category.
        /// </summary>
        public string? CategoryName { get; set; }
        [Required]
        public Guid CategoryGuid { get; set; }
        [Required]
        public string ItemId { get; set; } = null!;
        [Required]
        public Uri BlobStoragePath { get; set; } = null!;
    }

    public class GitRemoteReferences
    {
        public Dictionary<string, string>? GitRemotes { get; set; }
        public Dictionary<string, string>? GitPushRemotes { get; set; }
        public ZaldetorGitBranch? GitBranch { get; set; }
        public ZaldetorGitCommit? GitCommit { get; set; }
        public Dictionary<string, ZaldetorGitBranch>? GitBranchCollection { get; set; }
        /// <summary>
        /// False when omitted, since bool defaults to false.
        /// </summary>
        public bool HasUncommittedChanges { get; set; }
        [JsonExtensionData]
        public Dictionary<string, object>? ExtensionData { get; set; }
    }

    public sealed class ZaldetorGitBranch
    {
        private string _canonicalName = "";
        private string _friendlyName = "";
        /// <summary>
        /// The setter maps null to empty, so readers never see null, even when the JSON holds null.
        /// </summary>
        public string CanonicalName { get => _canonicalName; set => _canonicalName = value ?? ""; }
        public string FriendlyName { get => _friendlyName; set => _friendlyName = value ?? ""; }
        public string? RemoteName { get; set; }
        public string? UpstreamBranchCanonicalName { get; set; }
        public bool IsCurrentRepositoryHead { get; set; }
        public bool IsRemote { get; set; }
        public bool IsTracking { get; set; }
        /// <summary>
        /// May hold another branch, so serialization follows the chain of tracked branches.
        /// </summary>
        public ZaldetorGitBranch? TrackedBranch { get; set; }
        [JsonExtensionData]
        public Dictionary<string, object>? ExtensionData { get; set; }
    }

    public sealed class ZaldetorGitCommit
    {
        /// <summary>
        /// The backing fields start empty and the setters below map null to empty, so these strings
        /// are never null.
        /// </summary>
        private string _shaString = "";
        private string _authorString = "";
        private string _dateString = "";
        private string _messageShortString = "";
        private string _messageString = "";
        public string ShaString { get => _shaString; set => _shaString = value ?? ""; }
        public string AuthorString { get => _authorString; set => _authorString = value ?? ""; }
        public string DateString { get => _dateString; set => _dateString = value ?? ""; }
        public string MessageShortString { get => _messageShortString; set => _messageShortString = value ?? ""; }
        public string MessageString { get => _messageString; set => _messageString = value ?? ""; }
        [JsonExtensionData]
        public Dictionary<string, object>? ExtensionData { get; set; }
    }
}
