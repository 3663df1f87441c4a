// Stand-in for the host platform: how a frame interface's property reaches a variable: a new one, an
// existing one, a new VAR_IN_OUT.
namespace _3S.ElreVia.VisualObject
{
    public enum MappingType
    {
        CreateNew,
        MapToExisting,
        CreateNewVarInOut,
        /// <summary>The property gets a fixed value (no variable).</summary>
        Static,
        /// <summary>The property gets a value that the element's generic value holds.</summary>
        Generic
    }
}
