/*
 * Revision bindings: the insert form requires a description and a tag name and holds a template id
 * and optional template PLCs, and the full form adds Id. The constructor sets the three scalar
 * fields and leaves the collection null.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Template
{
    public class TemplateRevisionModelBindingForInsert
    {
        public TemplateRevisionModelBindingForInsert(string description,
                                                     string tagName,
                                                     long templateID)
        {
            Description = description;
            TagName = tagName;
            TemplateID = templateID;
        }

        [Required]
        public string Description { get; set; }
        [Required]
        public string TagName { get; set; }
        /// <summary>
        /// Marked virtual, so derived types can override it; it is the only virtual member here.
        /// </summary>
        public virtual ICollection<TemplatePLCModelBinding> TemplatePLCs { get; set; }
        /// <summary>
        /// Has no Required attribute, so a default of 0 passes validation.
        /// </summary>
        public long TemplateID { get; set; }
    }

    public class TemplateRevisionModelBinding : TemplateRevisionModelBindingForInsert
    {
        public TemplateRevisionModelBinding(string description,
                                            string tagName,
                                            long templateID)
                : base(description, tagName, templateID)
        {
        }

        public long Id { get; set; }
    }
}
