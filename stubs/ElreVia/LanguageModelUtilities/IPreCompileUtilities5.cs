// Stand-in for the host platform: one version of the PreCompileUtilities interface: evaluation contexts, the
// signature that declares a variable, and a variable's initial value.
using System;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.LanguageModelUtilities
{
    public interface IPreCompileUtilities5 : IPreCompileUtilities2
    {
        IEvaluationContext CreateContext(Guid gdApplication, Guid gdObject);

        Guid GetDeclaringSignature(IEvaluationContext context, string stVariable);

        InitialValueResult DetermineInitialValue(IEvaluationContext context, string stVariable, out IExpression value, out IEvaluationContext valueContext);
    }
}
