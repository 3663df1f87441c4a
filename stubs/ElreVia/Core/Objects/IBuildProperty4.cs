// Stand-in for the host platform: the build options of an object (one version of the interface).
namespace _3S.ElreVia.Core.Objects
{
    public interface IBuildProperty4 : IBuildProperty2
    {
        /// <summary>The object is left out of the build of its own application.</summary>
        bool ExcludeFromBuildLocal { get; set; }
    }
}
