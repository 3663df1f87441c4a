// Stand-in for the host platform: one version of the relocation list: places that hold a function's address.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscRelocationList2 : IRiscRelocationList
    {
        void AddCallRelocation(int nOffset, int nSignatureId);
    }
}
