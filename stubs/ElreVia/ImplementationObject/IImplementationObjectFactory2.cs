// Stand-in for the host platform: one version of the ImplementationObjectFactory interface.
namespace _3S.ElreVia.ImplementationObject
{
    public interface IImplementationObjectFactory2 : IImplementationObjectFactory
    {
        /// <summary>Whether the language can be used (it is licensed and installed).</summary>
        bool IsAvailable { get; }
    }
}
