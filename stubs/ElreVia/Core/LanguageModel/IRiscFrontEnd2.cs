// Stand-in for the host platform: one version of the RISC front-end interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscFrontEnd2 : IRiscFrontEnd
    {
        /// <summary>Generates the expression's code; the register holds its value.</summary>
        IRegister Generate(IExpression expr);
    }
}
