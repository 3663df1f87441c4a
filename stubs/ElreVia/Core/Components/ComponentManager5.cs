// Stand-in for the host platform: the version of the component manager that the program's start
// creates; creating it makes it the singleton.
namespace _3S.ElreVia.Core.Components
{
    public class ComponentManager5 : ComponentManager
    {
        public ComponentManager5()
        {
        }
    }
}
