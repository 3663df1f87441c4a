/*
 * Template PLC bindings. The insert form requires a role name and a revision id and can carry
 * template applications, installed PLCs and the project PLC, and the full form adds Id. The Simple
 * form is a separate flat shape with an id, a role name and device identification.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation;
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Template
{
    /// <summary>
    /// ModelBinding used to create a new TemplatePLC
    /// </summary>
    public class TemplatePLCModelBindingForInsert
    {
        public TemplatePLCModelBindingForInsert(string roleName,
                                                long templateRevisionId)
        {
            RoleName = roleName;
            TemplateRevisionID = templateRevisionId;
        }

        [Required]
        public string RoleName { get; set; }
        /// <summary>
        /// Both collections and ProjectPlc start null; the constructor fills only the two scalar
        /// fields.
        /// </summary>
        public ICollection<TemplateApplicationModelBinding> TemplateApplications { get; set; }
        public ICollection<InstalledPLCModelBinding> InstalledPLCs { get; set; }

        public Source.PLC ProjectPlc { get; set; }

        [Required]
        public long TemplateRevisionID { get; set; }
    }

    /// <summary>
    /// Full archive model of TemplatePLC
    /// </summary>
    public class TemplatePLCModelBinding : TemplatePLCModelBindingForInsert
    {
        public TemplatePLCModelBinding(string roleName,
                                       long templateRevisionId) : base(roleName, templateRevisionId)
        {
            RoleName = roleName;
            TemplateRevisionID = templateRevisionId;
        }

        public long Id { get; set; }
    }

    /// <summary>
    /// Unrelated to the insert form, so it carries no Required attributes and no collections.
    /// </summary>
    public class TemplatePLCModelBindingSimple
    {
        public long Id
        {
            get;
            set;
        }
        public string RoleName
        {
            get;
            set;
        }
        public DeviceIdentification DeviceIdentification { get; set; }
    }
}
