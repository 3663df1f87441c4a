/*
 * A nested tree describing a template. Each level holds a list of the next level down: template,
 * revisions, PLCs, applications, then parameter settings. TemplateResponse returns only a
 * template's id and name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Template
{
    public class TemplateStructure
    {
        public long ID { get; set; }

        [Required]
        public string Name { get; set; }
        public List<TemplateStructureRevision> Revisions { get; set; }
        /// <summary>
        /// Null when the template has no share collection.
        /// </summary>
        public long? ShareCollectionId { get; set; }
    }

    public class TemplateStructureRevision
    {
        public long ID { get; set; }

        [Required]
        public string Description { get; set; }

        [Required]
        public string TagName { get; set; }
        public DateTime ModifiedAt { get; set; }
        public List<TemplateStructurePLC> PLCs { get; set; }
    }

    public class TemplateStructurePLC
    {
        public long ID { get; set; }

        [Required]
        public string RoleName { get; set; }

        [Required]
        public long ProjectPlcID { get; set; }
        /// <summary>
        /// Holds installed PLC ids only, not nested objects.
        /// </summary>
        public List<long> InstalledPlcIds { get; set; }
        public List<TemplateStructureApplication> Apps { get; set; }
    }

    public class TemplateStructureApplication
    {
        public long ID { get; set; }

        [Required]
        public string RoleName { get; set; }

        [Required] 
        public long ProjectApplicationID { get; set; }

        /// <summary>
        /// The lowest level of the tree; each setting refers to its definition by id.
        /// </summary>
        public List<TemplateStructureParameterSetting> ParamSettings { get; set; }
    }

    public class TemplateStructureParameterSetting
    {
        public long ID { get; set; }

        [Required]
        public long ParameterDefinitionID { get; set; }

        [Required]
        public string Value { get; set; }
        public string Comment { get; set; }
    }

    public class TemplateResponse
    {
        public long ID { get; set; }

        [Required]
        public string Name { get; set; }
    }
}
