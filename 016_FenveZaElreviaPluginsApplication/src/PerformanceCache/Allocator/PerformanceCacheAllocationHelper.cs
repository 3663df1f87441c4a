/*
 * Measures a signature's compiled code size and variable size from an ICompileContext. Each method
 * returns zero when the context or the objects it needs are absent.
 */
using System;
using _3S.ElreVia.Core.LanguageModel;
using FenveZa.Elrevia.PCAInterfaces;


namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.PerformanceCache.Allocator
{
  public static class PerformanceCacheAllocationHelper
  {
    public static int GetSignatureCodeSize(ICompileContext comcon, Guid objectGuid, out bool NullCompiledCode)
    {
      NullCompiledCode = false;
      if (comcon != null)
      {
        if (comcon.GetCompiledPOU(objectGuid)?.CompiledCode is ICompiledCode6 compiledCode)
        {
          return compiledCode.CodeSize;
        }

        // Set only when a context exists but yields no ICompiledCode6 for this guid. A null
        // context leaves the flag false.
        NullCompiledCode = true;
      }

      return 0;
    }

    public static int GetSignatureVariablesSize(ICompileContext comcon, Guid objectGuid)
    {
      var returnSize = 0;
      if (comcon?.GetSignature(objectGuid) is ISignature7 sig && comcon.CreateGlobalIScope() is IScope5 scope)
      {
        scope = scope.CreateLocalScope(sig);
        if (scope != null)
        {
          foreach (var v in sig.All)
          {
            if (v.CompiledType != null)
            {
              // The total covers only variables in sig.All whose compiled type is known, each
              // sized within the signature's local scope.
              returnSize += v.CompiledType.Size(scope);
            }
          }
        }
      }

      return returnSize;
    }
  }
}
