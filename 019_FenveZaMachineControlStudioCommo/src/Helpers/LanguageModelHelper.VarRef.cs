using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;

namespace FenveZa.MachineControlStudio.Common.Helpers
{
  public static partial class LanguageModelHelper
  {
    /// <summary>
    /// The variable reference of an expression in the application; throws when the expression
    /// names no variable of it.
    /// </summary>
    public static IVarRef GetVarRef(string expression, Guid applicationId)
    {
      return SystemInstances.LanguageModelMgr.GetVarReference(applicationId, expression);
    }
  }
}
