// Stand-in for the host platform: the implementation part of a POU, in any language.
namespace _3S.ElreVia.ImplementationObject
{
    public interface IImplementationObject
    {
    }
}
