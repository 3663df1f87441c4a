// Stand-in for the host platform: the build options of an object (the first version of the interface).
namespace _3S.ElreVia.Core.Objects
{
    public interface IBuildProperty : IObjectProperty
    {
        /// <summary>The object's compiler defines, separated by commas.</summary>
        string CompilerDefines { get; }
    }
}
