// Stand-in for the host platform: one version of the RISC back-end interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscBackEnd9 : IRiscBackEnd8
    {
        IRegister StackPointer { get; }

        int ParameterDisplacement { get; }

        void DefineBeforeCallBreakpoint(ICallExpression call);
    }
}
