// Stand-in for the host platform: a place in the compiled code that holds the address of an external function.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IExternalReference
    {
        string Name { get; }

        IDataLocation PointerLocation { get; }
    }
}
