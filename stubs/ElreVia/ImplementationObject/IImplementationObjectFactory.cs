// Stand-in for the host platform: makes a new implementation part of a POU in one language.
namespace _3S.ElreVia.ImplementationObject
{
    public interface IImplementationObjectFactory
    {
        IImplementationObject Create();
    }
}
