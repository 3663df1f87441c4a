// Stand-in for the host platform: a handler of a change of one project (its selection, its active application).
namespace _3S.ElreVia.Core
{
    public delegate void ProjectChangedEventHandler(IProject project);
}
