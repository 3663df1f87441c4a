// Stand-in for the host platform: the property a visualization object carries on its meta object stub (what it is
// used as).
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualProperty : IObjectProperty
    {
        VisualUsageType UsageType { get; }
    }
}
