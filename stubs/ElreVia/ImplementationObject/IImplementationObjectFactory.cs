// Stand-in for the host platform: makes a new implementation part of a POU in one language.
namespace _3S.ElreVia.ImplementationObject
{
    public interface IImplementationObjectFactory
    {
        /// <summary>The name of the language.</summary>
        string Name { get; }

        IImplementationObject Create();
    }
}
