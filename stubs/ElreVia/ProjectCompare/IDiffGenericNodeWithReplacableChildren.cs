// Stand-in for the host platform: a diff node whose children are replaced in the object when a difference is accepted.
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.ProjectCompare
{
    public interface IDiffGenericNodeWithReplacableChildren
    {
        void AssignChildReplacements(IObject modifiableObject, IEnumerable<IDiffGenericChildReplacement> replacements);
    }
}
