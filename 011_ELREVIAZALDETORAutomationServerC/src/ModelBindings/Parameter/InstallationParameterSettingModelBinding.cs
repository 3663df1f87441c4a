/*
 * Parameter-setting bindings for an installed PLC, layered by inheritance. The Post form carries a
 * value, a PLC id, a definition id and a comment; the full form adds the stored Id; and the
 * Definition form adds flags that compare the setting against an existing parameter definition.
 * The Put form stands apart and carries only a value and a comment. Each derived constructor
 * passes the same three values up the chain.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.Enums;
using ELREVIA.ZALDETOR.AutomationServerCommon.Parameter;
using System.ComponentModel.DataAnnotations;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Parameter
{
    public class InstallationParameterSettingModelBindingPost
    {
        public InstallationParameterSettingModelBindingPost(string value,
                                                            long installedPlcID,
                                                            long parameterDefinitionID)
        {
            Value = value;
            InstalledPlcID = installedPlcID;
            ParameterDefinitionID = parameterDefinitionID;
        }

        [Required]
        public string Value { get; set; }

        /// <summary>
        /// Get-only, so it can be set only through the constructor; derived classes pass it up
        /// through base(...).
        /// </summary>
        [Required]
        public long InstalledPlcID { get; }

        [Required]
        public long ParameterDefinitionID { get; set; }

        public string Comment { get; set; }
    }

    /// <summary>
    /// Shows settings in the debugger as Setting#Id:=Value; for example, Id 7 with Value "42"
    /// displays as Setting#7:=42.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Setting#{Id}:={Value}")]
    public class InstallationParameterSettingModelBinding :
        InstallationParameterSettingModelBindingPost
    {
        public InstallationParameterSettingModelBinding(string value,
                                                        long installedPlcID,
                                                        long parameterDefinitionID)
                : base(value, installedPlcID, parameterDefinitionID)
        {
        }

        public long Id { get; set; }
    }

    /// <summary>
    /// Holds no ids, only the new value and an optional comment.
    /// </summary>
    public class InstallationParameterSettingPutModelBinding
    {
        public InstallationParameterSettingPutModelBinding(string value)
        {
            Value = value;
        }

        [Required]
        public string Value { get; set; }
        public string Comment { get; set; }
    }

    public class InstallationParameterSettingDefinitionBinding :
        InstallationParameterSettingModelBinding
    {
        public InstallationParameterSettingDefinitionBinding(string value,
                                                             long installedPlcID,
                                                             long parameterDefinitionID)
                : base(value, installedPlcID, parameterDefinitionID)
        {
        }

        /// <summary>
        /// IsMatching is stored separately; nothing here derives it from the name, IEC type or IO
        /// type flags.
        /// </summary>
        public bool IsMatching { get; set; }

        public bool IsNameMatching { get; set; } 
        public bool IsIecTypeMatching { get; set; }
        public bool IsIoTypeMatching { get; set; }

        public ParameterDefinitionModelBindingSimple ExistingParameterDefinition { get; set; }
        
        /// <summary>
        /// Null when no matching definition id is set.
        /// </summary>
        public long? MatchingParameterDefinitionId { get; set; }

    }
}
