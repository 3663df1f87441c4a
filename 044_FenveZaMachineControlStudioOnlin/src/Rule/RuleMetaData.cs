using System;

namespace FenveZa.MachineControlStudio.OnlineRuleService.Rule
{
    /// <summary>
    /// Identifies the kind of rule the metadata describes.
    /// </summary>
    public enum RuleType
    {
        Device,
        Application,
        // The kinds the rules name.
        Compatibility,
        Library,
        Warning,
        System
    }

    /// <summary>
    /// Rule meta-data, allows the rule to provide a display name and rule type
    /// </summary>
    public class RuleMetadata
    {
        /// <summary>
        /// Id is the value that priority rules list in OverrideRules to suppress this rule's
        /// result.
        /// </summary>
        Guid _id;
        RuleType _type;
        string _displayName;
        bool _warningsSuppressable;
        
        /// <summary>
        /// Create the rule Meta Data
        /// </summary>
        /// <param name="id">Rule Unique ID</param>
        /// <param name="ruleType">Device or Application Rule</param>
        /// <param name="displayName">Display name of this rule to the user</param>
        /// <param name="warningsSuppressable">If the rule fails, and the type is a warning, true indicated that it can 
        /// be suppressed and the user will be allowed to download</param>
        public RuleMetadata(Guid id, RuleType ruleType, string displayName, bool warningsSuppressable = false)
        {
            _id = id;
            _type = ruleType;
            // Blank, whitespace-only or null names are rejected here because the name is shown to
            // the user and used in ToString.
            if(string.IsNullOrWhiteSpace(displayName))
            {
                throw new ArgumentException("The rule display name cannot be blank.", "displayName");
            }
            _displayName = displayName;
            // Stored as given; the constructor does not check it against the rule type or the
            // result state.
            _warningsSuppressable = warningsSuppressable;
        }

        /// <summary>Return the unique ID of the rule Meta Data</summary>
        public Guid Id { get { return _id; } }

        /// <summary>Return the type of the rule this Meta Data relates to</summary>
        public RuleType Type { get { return _type; } }

        /// <summary>Return the display name of the rule this Meta Data relates to</summary>
        public string DisplayName { get { return _displayName; } }

        /// <summary>
        /// Return boolean indicating if the errors are supressable, false indicates they are not, true indicates a user
        /// can override the warning and continue with a check
        /// </summary>
        public bool WarningsSuppressable { get { return _warningsSuppressable; } }

        public override string ToString()
        {
            // For example "Firmware check [Device]".
            return string.Format("{0} [{1}]", _displayName, _type);
        }
    }
}
