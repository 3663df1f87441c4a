// Stand-in for the host platform: a function of one argument.
namespace _3S.ElreVia.Utilities
{
    public delegate R Fun1<A, R>(A a);
}
