// Stand-in for the host platform: one version of the RISC back-end interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscBackEnd6 : IRiscBackEnd5
    {
        IRegister GenerateExternalFunctionCall(ICallExpression call, ISignature signToCall, IExpression expCallTarget);
    }
}
