// Stand-in for the host platform: the build options an object carries as a property of its meta object.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{24568A24-C491-472C-A21F-EE5D33859FAB}")]
    public class BuildProperty : IBuildProperty2, IBuildProperty
    {
        public bool LinkAlways { get; set; }

        public string CompilerDefines { get; set; }
    }
}
