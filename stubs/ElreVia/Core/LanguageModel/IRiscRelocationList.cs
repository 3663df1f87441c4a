// Stand-in for the host platform: the places of the code that hold an address in a data area.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscRelocationList
    {
        void AddRelocation(int iArea, int nOffset);
    }
}
