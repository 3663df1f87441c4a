/*
 * Describes a mapped program unit by its name, POUType, SubPOUObjectType, parent name and a
 * property-setter flag.
 */
namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    public interface IMappedPOU
    {
        string Name { get; }

        POUType PouType { get; }

        SubPOUObjectType SubPouType { get; }

        string ParentPouName { get; }

        bool IsPropertySetter { get; }
    }
}
