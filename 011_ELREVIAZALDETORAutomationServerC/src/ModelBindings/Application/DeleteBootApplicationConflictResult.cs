/*
 * Result of a boot application delete that hit conflicts: the conflicting entity names and their
 * entity type.
 */
using System.Collections.Generic;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Application
{
    public class DeleteBootApplicationConflictResult
    {
        public IList<string> ConflictingEntities { get; set; }

        public DeleteBootAppEntityType EntityType { get; set; }
    }
}
