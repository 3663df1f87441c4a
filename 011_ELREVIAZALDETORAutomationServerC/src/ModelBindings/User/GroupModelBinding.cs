/*
 * User, group, role, permission and sharing bindings, mostly exchanged as JSON through Json.NET.
 * Several types take required values through a constructor, which Json.NET calls by matching
 * parameter names to JSON keys, and the remaining members are filled through setters. Share
 * entries for users, roles and groups derive from one base holding CanShare and a RoleOverride.
 * UpdateShareCollectionsModelBinding and ShareOptionsModelBinding bundle those entries with the
 * share collections they refer to. RoleModelBinding defines an ordinal sort order by name and then
 * id.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.User
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
    using Newtonsoft.Json;

    /// <summary>
    /// Minimal group reference. Json.NET fills it through the constructor, matching the JSON keys
    /// "id" and "name" case-insensitively to the parameters.
    /// </summary>
    public class ReducedGroupModelBindnig
    {
        [JsonConstructor]
        public ReducedGroupModelBindnig(long id, string name)
        {
            this.Name = name;
            this.Id = id;
        }

        public long Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// The debugger shows an instance by its Name.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{" + nameof(Name) + "}")]
    public class PostGroupModelBinding
    {
        /// <summary>
        /// Only name comes through the constructor. Json.NET sets Description and Users through
        /// their setters afterwards, and both stay null when absent from the JSON.
        /// </summary>
        [JsonConstructor]
        public PostGroupModelBinding(string name)
        {
            this.Name = name;
        }

        public string Name { get; set; }

        public string Description { get; set; }

        public IList<ReadUserModelBinding> Users { get; set; }
    }

    public class GroupModelBinding : PostGroupModelBinding
    {
        /// <summary>
        /// The derived constructor passes name to the base and adds id, so Json.NET supplies both
        /// from the JSON before setting the remaining members.
        /// </summary>
        [JsonConstructor]
        public GroupModelBinding(long id, string name) : base(name)
        {
            this.Id = id;
        }

        public long Id { get; set; }
    }

    /// <summary>
    /// One permission entry: create, read, update and delete flags for a PermissionType, plus a
    /// TargetId and any further permitted operations.
    /// </summary>
    public class RolePermissionModelBinding
    {
        public string RoleId { get; set; }

        [Required]
        public PermissionType Permission { get; set; }

        public long TargetId { get; set; }

        public bool Create { get; set; }

        public bool Read { get; set; }

        public bool Update { get; set; }

        public bool Delete { get; set; }

        /// <summary>
        /// DefaultValueHandling.Ignore leaves OtherPermittedOperations out of written JSON while it
        /// is null.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ICollection<RoleOperationName> OtherPermittedOperations { get; set; }
    }

    public class PermissionTargetModelBinding
    {
        /// <summary>
        /// [Key] marks Id as the identifying member for data-annotation consumers.
        /// </summary>
        [Key]
        public long Id { get; set; }

        [Required]
        public PermissionType PermissionType { get; set; }

        public bool All { get; set; }

        /// <summary>
        /// These nullable ids are omitted from written JSON while null, so only the ids that are
        /// set appear.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public long? InstallationId { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public long? TagId { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public long? TargetId { get; set; }
    }

    /// <summary>
    /// Role description that sorts by Name, with Id as the tie-breaker.
    /// </summary>
    public class RoleModelBinding : System.IComparable<RoleModelBinding>
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string NormalizedName { get; set; }

        public bool Editable { get; set; }

        public IList<RolePermissionModelBinding> Permissions { get; set; }

        public override string ToString()
        {
            // Returns an empty string instead of null when Name is unset.
            return this.Name ?? string.Empty;
        }

        /// <summary>
        /// Orders roles by ordinal Name and then ordinal Id. For example, "Admin" sorts before
        /// "admin" because 'A' is 65 and 'a' is 97. Two roles both named "Ops" with Ids "1" and "2"
        /// fall through to the Id compare, which puts "1" first.
        /// </summary>
        public int CompareTo(RoleModelBinding other)
        {
            // The class does not overload ==, so this is a reference check: the same instance
            // compares equal without any string work.
            if (this == other)
            {
                return 0;
            }

            // Any instance sorts after null.
            if (other == null)
            {
                return 1;
            }

            // string.Compare treats a null Name as less than any non-null Name, so roles without a
            // name sort first.
            var result = string.Compare(this.Name, other.Name, System.StringComparison.Ordinal);
            if (result != 0)
            {
                return result;
            }

            return string.Compare(this.Id, other.Id, System.StringComparison.Ordinal);
        }
    }

    /// <summary>
    /// Pairs a ReducedUserModelBinding with a change timestamp, both given through the constructor
    /// Json.NET uses.
    /// </summary>
    public class ShareCollectionUpdateConflict
    {
        [JsonConstructor]
        public ShareCollectionUpdateConflict(ReducedUserModelBinding user, System.DateTime changeTimestamp)
        {
            this.User = user;
            this.ChangeTimestamp = changeTimestamp;
        }

        public ReducedUserModelBinding User { get; set; }

        public System.DateTime ChangeTimestamp { get; set; }
    }

    /// <summary>
    /// Base for user, role and group share entries, holding the CanShare flag and an optional
    /// ReducedRoleModelBinding override.
    /// </summary>
    public abstract class AbstractShareModelBinding
    {
        public bool CanShare { get; set; }

        public ReducedRoleModelBinding RoleOverride { get; set; }
    }

    public class UserShareModelBinding : AbstractShareModelBinding
    {
        [JsonConstructor]
        public UserShareModelBinding(ReducedUserModelBinding user)
        {
            this.User = user;
        }

        public ReducedUserModelBinding User { get; set; }
    }

    public class RoleShareModelBinding : AbstractShareModelBinding
    {
        [JsonConstructor]
        public RoleShareModelBinding(ReducedRoleModelBinding role)
        {
            this.Role = role;
        }

        public ReducedRoleModelBinding Role { get; set; }
    }

    /// <summary>
    /// Group has only a getter, so Json.NET can set it only through the constructor's group
    /// argument, and it cannot be replaced after construction.
    /// </summary>
    public class GroupShareModelBinding : AbstractShareModelBinding
    {
        [JsonConstructor]
        public GroupShareModelBinding(ReducedGroupModelBindnig group)
        {
            this.Group = group;
        }

        public ReducedGroupModelBindnig Group { get; }
    }

    /// <summary>
    /// A share collection reference: its Id plus a ChangeTimestamp.
    /// </summary>
    public class ShareCollectionModelBinding
    {
        public long Id { get; set; }

        public System.DateTime ChangeTimestamp { get; set; }
    }

    /// <summary>
    /// The share collections come through the constructor. The user, role and group share lists are
    /// set afterwards and stay null when the JSON omits them.
    /// </summary>
    public class UpdateShareCollectionsModelBinding
    {
        [JsonConstructor]
        public UpdateShareCollectionsModelBinding(IList<ShareCollectionModelBinding> shareCollections)
        {
            this.ShareCollections = shareCollections;
        }

        public IList<ShareCollectionModelBinding> ShareCollections { get; set; }

        public IList<UserShareModelBinding> UsersShares { get; set; }
        public IList<RoleShareModelBinding> RoleShares { get; set; }
        public IList<GroupShareModelBinding> GroupShares { get; set; }
    }

    /// <summary>
    /// Has no JsonConstructor attribute, but this single public constructor is the only one, so
    /// Json.NET uses it and matches shareCollections by name.
    /// </summary>
    public class ShareOptionsModelBinding
    {
        public ShareOptionsModelBinding(IList<ShareCollectionModelBinding> shareCollections)
        {
            this.ShareCollections = shareCollections;
        }

        public IList<ShareCollectionModelBinding> ShareCollections { get; set; }

        public IList<UserShareModelBinding> UsersShares { get; set; }

        public IList<RoleShareModelBinding> RoleShares { get; set; }

        public IList<GroupShareModelBinding> GroupShares { get; set; }
        public IList<ReducedUserModelBinding> Users { get; set; }
        public IList<ReducedRoleModelBinding> Roles { get; set; }
        public IList<ReducedGroupModelBindnig> Groups { get; set; }
        public IList<ReducedRoleModelBinding> RoleOverrides { get; set; }
    }

    /// <summary>
    /// Both values are read-only and set only by the constructor, which Json.NET calls by matching
    /// ianaTimeZoneId and displayName to the JSON keys.
    /// </summary>
    public class TimeZoneModelBinding
    {
        public TimeZoneModelBinding(string ianaTimeZoneId, string displayName)
        {
            this.IanaTimeZoneId = ianaTimeZoneId;
            this.DisplayName = displayName;
        }

        public string IanaTimeZoneId { get; }

        public string DisplayName { get;  }
    }
}
