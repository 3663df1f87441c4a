/*
 * Wraps one ISignature7 with the sizes and reference count used to rank it for the performance
 * cache. The constructor asks PerformanceCacheAllocationHelper for the code size and, except for
 * the Object and FB POU types, the variable size. Both sizes stay zero when there is no compile
 * context. The shared dictionary, keyed by precompile id, lets Name prefix the parent signature's
 * name.
 */
using System.Collections.Generic;
using _3S.ElreVia.Core.LanguageModel;
using FenveZa.Elrevia.PCAInterfaces;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.PerformanceCache.Allocator
{
  public class AllocatorSignatureObject : IAllocatorSignatureObject
  {
    #region Declarations

    private Dictionary<int, IAllocatorSignatureObject> _allSignitures;

    #endregion

    #region Properties

    public ISignature7 Signature { get; }

    public int CodeSizeBytes { get; }

    public int VarSizeBytes { get; }

    public int ReferenceCount { get; set; }

    public int CodeAndVarSizeBytes => CodeSizeBytes + VarSizeBytes;

    /// <summary>
    /// Favours code that is both big and often referenced: 3 references of 200 bytes give 600.
    /// </summary>
    public int CachePriority => ReferenceCount * CodeSizeBytes;

    public string Name
    {
      get
      {
        var name = string.Empty;
        if (Signature != null)
        {
          name = Signature.OrgName;
          // If the parent is in the shared map, the name becomes the parent's OrgName, a dot, then
          // this OrgName. Otherwise OrgName stands alone.
          if (_allSignitures.ContainsKey(Signature.PrecompileParentId))
          {
            name = $"{_allSignitures[Signature.PrecompileParentId].Signature.OrgName}.{name}";
          }
        }

        return name;
      }
    }

    #endregion

    public AllocatorSignatureObject(Dictionary<int, IAllocatorSignatureObject> allSignatures,
      ICompileContext compileContext, ISignature7 signatureToWrap)
    {
      _allSignitures = allSignatures;
      Signature = signatureToWrap;
      ReferenceCount = 0;
      if (compileContext != null)
      {
        CodeSizeBytes = PerformanceCacheAllocationHelper.GetSignatureCodeSize(compileContext,
          Signature.ObjectGuid, out var isNullCompiledCode);
        if (Signature.POUType != Operator.Object && Signature.POUType != Operator.FB)
        {
          VarSizeBytes =
            PerformanceCacheAllocationHelper.GetSignatureVariablesSize(compileContext, Signature.ObjectGuid);
        }
      }
    }
  }
}
