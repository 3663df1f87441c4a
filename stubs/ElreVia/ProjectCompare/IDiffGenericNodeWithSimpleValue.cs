// Stand-in for the host platform: a node whose value can be copied into the object being modified.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.ProjectCompare
{
    public interface IDiffGenericNodeWithSimpleValue
    {
        object Value { get; }

        void AssignValue(IObject modifiableObject, object value);
    }
}
