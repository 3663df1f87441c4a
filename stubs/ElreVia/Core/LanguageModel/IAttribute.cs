// Stand-in for the host platform: a pragma attribute that the compiler knows.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IAttribute
    {
        string Name { get; }
    }
}
