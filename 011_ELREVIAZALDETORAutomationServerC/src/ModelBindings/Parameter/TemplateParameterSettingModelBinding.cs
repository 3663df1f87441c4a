/*
 * Template parameter-setting bindings built on two abstract bases. The insert base holds a value,
 * a comment and a template application id, and the second base adds the stored Id. The concrete
 * classes differ in the parameter definition they carry: the insert and full forms reference a
 * full ParameterDefinitionModelBinding, while the Simple form references the lighter
 * ParameterDefinitionModelBindingSimple.
 */
using System.ComponentModel.DataAnnotations;


namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Parameter
{
    public abstract class AbstractTemplateParameterSettingModelBindingForInsert
    {
        /// <summary>
        /// The constructor is public, but because the class is abstract it runs only as the base
        /// call of a derived constructor.
        /// </summary>
        public AbstractTemplateParameterSettingModelBindingForInsert(string value,
                                                             long templateApplicationID)
        {
            Value = value;
            TemplateApplicationID = templateApplicationID;
        }

        /// <summary>
        /// Value has no Required attribute, so validation accepts null here.
        /// </summary>
        public string Value { get; set; }
        public string Comment { get; set; }
        public long TemplateApplicationID { get; set; }
    }

    public abstract class AbstractTemplateParameterSettingModelBinding
        : AbstractTemplateParameterSettingModelBindingForInsert
    {
        public AbstractTemplateParameterSettingModelBinding(string value,
                                                            long templateApplicationID)
                : base(value, templateApplicationID)
        {
        }

        public long Id { get; set; }

    }
    /// <summary>
    /// Derives from the insert base, so it has no Id.
    /// </summary>
    public class TemplateParameterSettingModelBindingForInsert: AbstractTemplateParameterSettingModelBindingForInsert
    {
        public TemplateParameterSettingModelBindingForInsert(string value,
                                                     long templateApplicationID) : base(value, templateApplicationID)
        {
        }

        public ParameterDefinitionModelBinding ParameterDefinition
        {
            get;
            set;
        }
    }

    public class TemplateParameterSettingModelBinding
        : AbstractTemplateParameterSettingModelBinding
    {
        public TemplateParameterSettingModelBinding(string value,
                                                    long templateApplicationID)
                : base(value, templateApplicationID)
        {
        }

        public ParameterDefinitionModelBinding ParameterDefinition
        {
            get;
            set;
        }

    }

    /// <summary>
    /// Same shape as TemplateParameterSettingModelBinding but with the smaller definition type,
    /// which keeps nested payloads flat.
    /// </summary>
    public class TemplateParameterSettingModelBindingSimple
        : AbstractTemplateParameterSettingModelBinding
    {
        public TemplateParameterSettingModelBindingSimple(string value,
                                                    long templateApplicationID)
                : base(value, templateApplicationID)
        {
        }

        public ParameterDefinitionModelBindingSimple ParameterDefinition
        {
            get;
            set;
        }
    }
}
