/*
 * User bindings for reading, updating and listing users, plus visualisation users tied to a PLC.
 * ReadUserModelBinding extends the reduced user with profile, security, lockout, role and
 * notification fields. Update bindings use nullable flags so a value can be left unset. The
 * visualisation user types take all their values through Json.NET constructors.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.User
{
    using System.Collections.Generic;

    public class ReducedUserModelBinding
    {
        public string UserName { get; set; }

        /// <summary>
        /// Id starts as an empty string, so a new instance never carries a null Id unless one is
        /// assigned.
        /// </summary>
        public string Id { get; set; } = string.Empty;
    }

    /// <summary>
    /// Every flag is nullable, so a request can leave a setting unset (null) as distinct from
    /// false.
    /// </summary>
    public class UpdateCurrentUserModelBinding
    {
        public string DisplayName { get; set; }

        public string UserName { get; set; }

        public bool? ReceiveNotifications { get; set; }

        public bool? EMailNotifications { get; set; }

        public bool? PlcNotifications { get; set; }

        public bool? GatewayNotifications { get; set; }

        public string IanaTimezone { get; set; }

        public bool? TimezoneOverriddenByUser { get; set; }
    }

    public class ReadUserModelBinding : ReducedUserModelBinding
    {
        /// <summary>
        /// Sets the two inherited identity members and leaves every other member at its default.
        /// </summary>
        public ReadUserModelBinding(string id, string userName)
        {
            this.Id = id;
            this.UserName = userName;
        }

        /// <summary>
        /// A public parameterless constructor, which Json.NET prefers over the (id, userName) one
        /// when deserialising.
        /// </summary>
        public ReadUserModelBinding()
        {
        }

        public string DisplayName { get; set; }

        public string NormalizedUserName { get; set; }

        public string Email { get; set; }

        public string NormalizedEmail { get; set; }

        public bool EmailConfirmed { get; set; }

        public string PhoneNumber { get; set; }

        public bool PhoneNumberConfirmed { get; set; }

        public bool TwoFactorEnabled { get; set; }

        /// <summary>
        /// LockoutEnd is null when no lockout end is recorded.
        /// </summary>
        public System.DateTimeOffset? LockoutEnd { get; set; }

        public bool LockoutEnabled { get; set; }

        public int AccessFailedCount { get; set; }

        /// <summary>
        /// Roles is exposed read-only, so callers assign a whole collection rather than adding to
        /// it through this property.
        /// </summary>
        public IReadOnlyCollection<RoleModelBinding> Roles { get; set; }

        public string AvatarImageFileName { get; set; }

        public string PreferredLanguage { get; set; }

        public ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.User.AppTheme AppTheme { get; set; }

        public bool ForceMfa { get; set; }

        public bool TotpEnabled { get; set; }

        public ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.User.UserType Type { get; set; }

        public string IanaTimezone { get; set; }

        public bool? TimezoneOverriddenByUser { get; set; }

        public bool? ReceiveNotifications { get; set; }

        public bool? EMailNotifications { get; set; }

        public bool? PlcNotifications { get; set; }

        public bool? GatewayNotifications { get; set; }

        /// <summary>
        /// Returns an empty string instead of null when UserName is unset.
        /// </summary>
        public override string ToString()
        {
            return this.UserName ?? string.Empty;
        }
    }

    /// <summary>
    /// Carries a password and its confirmation. Nothing in this class checks that the two match.
    /// </summary>
    public class UpdatePasswordTempSessionModelBinding
    {
        public string Password { get; set; }

        public string ConfirmPassword { get; set; }
    }

    /// <summary>
    /// Json.NET builds this through the constructor, matching plcId, name and password to JSON
    /// keys.
    /// </summary>
    public class VisuUserModelBindingPost
    {
        [Newtonsoft.Json.JsonConstructor]
        public VisuUserModelBindingPost(long plcId, string name, string password)
        {
            this.Password = password;
            this.PlcId = plcId;
            this.Name = name;
        }

        public string Name { get; set; }

        public long PlcId { get; set; }

        public string Password { get; set; }
    }

    public class VisuUserModelBinding
    {
        /// <summary>
        /// Every member is supplied through the constructor. ShareCollectionId is nullable, so a
        /// visualisation user can have no share collection.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public VisuUserModelBinding(long id, long? shareCollectionId, string name, string changeUser,
            System.DateTime changeDate, long plcId, bool isDefault)
        {
            this.Id = id;
            this.ShareCollectionId = shareCollectionId;
            this.ChangeUser = changeUser;
            this.ChangeDate = changeDate;
            this.Name = name;
            this.PlcId = plcId;
            this.IsDefault = isDefault;
        }

        public long Id { get; set; }

        public long? ShareCollectionId { get; set; }

        public string ChangeUser { get; set; }

        public System.DateTime ChangeDate { get; set; }

        public string Name { get; set; }

        public long PlcId { get; set; }

        public bool IsDefault { get; set; }
    }
}
