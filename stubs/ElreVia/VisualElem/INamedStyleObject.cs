// Stand-in for the host platform: a value taken from the visualization style by its name.
namespace _3S.ElreVia.VisualElem
{
    public interface INamedStyleObject
    {
        string CanonicalName { get; }

        object FallbackValue { get; }
    }
}
