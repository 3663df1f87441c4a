// Stand-in for the host platform: one version of the RISC back-end interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscBackEnd10 : IRiscBackEnd9
    {
        bool FPUSupport { get; }

        int GetExternalInputSize(int iIndexInput, IVariable varInput);

        int StringConstantAlignment { get; }

        void CodeLoadStringByteArray(string st, byte[] bytes, TypeClass tc, IRegister RegDest);
    }
}
