/*
 * Template bindings: the insert form requires a name and may carry revisions, and the full form
 * adds only the stored Id. The constructor sets just the name, leaving TemplateRevisions null
 * until assigned.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Template
{
    public class TemplateModelBindingForInsert
    {
        public TemplateModelBindingForInsert(string name)
        {
            Name = name;
        }

        [Required]
        public string Name { get; set; }

        public ICollection<TemplateRevisionModelBinding> TemplateRevisions
        {
            get;
            set;
        }
       
    }

    public class TemplateModelBinding : TemplateModelBindingForInsert
    {
        public TemplateModelBinding(string name) : base(name)
        {
        }

        public long Id { get; set; }
    }
}
