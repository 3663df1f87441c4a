using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ELREVIA.ZALDETOR.AutomationServerCommon.Parameter;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Parameter
{
    /// <summary>
    /// Shown in the debugger as, for example, "Def Input: Speed: INT := 10".
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Def {IOType}: {Name}: {IECType} := {DefaultValue}")]
    public class ParameterDefinitionModelBindingSimple
    {
        /// <summary>
        /// Sets the four Required members. DefaultValue and Comment stay null unless set later.
        /// </summary>
        public ParameterDefinitionModelBindingSimple(string name,
                                               string iecType,
                                               long paramID,
                                               IOType ioType)
        {
            Name = name;
            IECType = iecType;
            this.ParamID = paramID;
            IOType = ioType;
        }

        /// <summary>
        /// Gets or sets the name of the <see cref="ParameterDefinition"/>.
        /// </summary>
        /// <value>Name</value>
        [Required]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the type of the <see cref="ParameterDefinition"/>.
        /// </summary>
        /// <value>IEC Type</value>
        [Required]
        public string IECType { get; set; }

        /// <summary>
        /// Gets or sets the identifier the of <see cref="ParameterDefinition"/>.
        /// </summary>
        /// <value>Identifier</value>
        [Required]
        public long ParamID { get; set; }

        /// <summary>
        /// Gets or sets the type of the variable. Input/Output.
        /// </summary>
        [Required]
        public IOType IOType { get; set; }

        /// <summary>
        /// Gets or sets the default value of the <see cref="ParameterDefinition"/>.
        /// </summary>
        /// <value>Value</value>
        public string DefaultValue { get; set; }

        /// <summary>
        /// Gets or sets the comment of the <see cref="ParameterDefinition"/>.
        /// </summary>
        /// <value>Comment</value>
        public string Comment { get; set; }
    }

    /// <summary>
    /// Adds the owning application and, optionally, the project PLC. A null ProjectPLCID means no
    /// PLC.
    /// </summary>
    public class ParameterDefinitionModelBindingPost: ParameterDefinitionModelBindingSimple
    {
        public ParameterDefinitionModelBindingPost(long appId,
                                               string name,
                                               string iecType,
                                               long paramID,
                                               IOType ioType,
                                               long? projectPlcId)
        : base(name, iecType, paramID, ioType)
        {
            ProjectApplicationID = appId;
            ProjectPLCID = projectPlcId;
        }

        [Required]
        public long ProjectApplicationID { get; set; }

        public long? ProjectPLCID { get; set; }

        /// <summary>
        /// Full setting bindings nest a full definition again, so filling both sides repeats the
        /// nesting.
        /// </summary>
        public ICollection<TemplateParameterSettingModelBinding> TemplateParameterSettings
        {
            get;
            set;
        }

        public ICollection<InstallationParameterSettingModelBinding> InstallationParameterSettings
        {
            get;
            set;
        }
    }

    public class ParameterDefinitionModelBinding : ParameterDefinitionModelBindingPost
    {
        /// <summary>
        /// Assigns again the two values the base constructor already set.
        /// </summary>
        public ParameterDefinitionModelBinding(long appId,
                                               string name,
                                               string iecType,
                                               long paramID,
                                               IOType ioType,
                                               long? projectPlcId)
        : base(appId, name, iecType, paramID, ioType, projectPlcId)
        {
            ProjectApplicationID = appId;
            ProjectPLCID = projectPlcId;
        }

        public long Id { get; set; }
    }
}
