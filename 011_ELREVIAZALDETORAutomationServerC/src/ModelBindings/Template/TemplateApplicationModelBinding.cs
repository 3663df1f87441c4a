/*
 * Template application bindings. The insert form requires a role name and a template PLC id and
 * may carry its settings and its template PLC, and the full form adds Id. The Simple form is a
 * separate flat shape: it uses the Simple setting binding, references a project application and
 * has an optional share collection id.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Parameter;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Template
{
    public class TemplateApplicationModelBindingForInsert
    {
        public TemplateApplicationModelBindingForInsert(string roleName,
                                                        long templatePLCID)
        {
            RoleName = roleName;
            TemplatePlcID = templatePLCID;
        }

        [Required]
        public string RoleName { get; set; }

        /// <summary>
        /// Uses the full setting binding, whose ParameterDefinition is a full
        /// ParameterDefinitionModelBinding.
        /// </summary>
        public ICollection<TemplateParameterSettingModelBinding> TemplateParameterSettings
        {
            get;
            set;
        }

        /// <summary>
        /// Set independently of TemplatePlc; the constructor fills only this id, so TemplatePlc
        /// stays null until assigned.
        /// </summary>
        [Required]
        public long TemplatePlcID { get; set; }

        public TemplatePLCModelBinding TemplatePlc { get; set; }

    }

    public class TemplateApplicationModelBinding : TemplateApplicationModelBindingForInsert
    {
        public TemplateApplicationModelBinding(string roleName,
                                               long templatePLCID) : base(roleName, templatePLCID)
        {
        }

        public long Id { get; set; }

 

    }

    /// <summary>
    /// Not derived from the insert form, so it carries none of that form's Required attributes.
    /// </summary>
    public class TemplateApplicationModelBindingSimple
    {
        public long Id { get; set; }
        public string RoleName { get; set; }

        public TemplatePLCModelBindingSimple TemplatePlc { get; set; }

        public Source.ProjectApplicationModelBindingSimple ProjectApplication
        {
            get;
            set;
        }

        public ICollection<TemplateParameterSettingModelBindingSimple> TemplateParameterSettings
        {
            get;
            set;
        }

        public long? ShareCollectionId { get; set; }
    }
}
