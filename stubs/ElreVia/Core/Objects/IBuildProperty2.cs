// Stand-in for the host platform: the build options of an object (one version of the interface).
namespace _3S.ElreVia.Core.Objects
{
    public interface IBuildProperty2 : IObjectProperty
    {
        /// <summary>The object is linked into the application even where nothing calls it.</summary>
        bool LinkAlways { get; set; }
    }
}
