using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.TaskConfig;
using FenveZa.Elrevia.PCAInterfaces;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.PerformanceCache.Allocator
{

  [TypeGuid("{D10A5866-B00A-440E-956B-9C28510EF25F}")]
  public class PerformanceCacheAllocator : IPerformanceCacheAllocator
  {
    #region Declarations

    // A map to find a signature object from its unique handle
    Dictionary<int, IAllocatorSignatureObject> _precompileSignatures = new Dictionary<int, IAllocatorSignatureObject>();

    // The list of signatures currently nominated for allocatioon to the cache
    List<IAllocatorSignatureObject> _pousAllocatedToCache = new List<IAllocatorSignatureObject>();

    // The number of bytes currently allocated to the cache. This is a cheap way to determine if
    // a compiled signature will fit in the cache - simply check if the result here is less than
    // the maximum cache size.
    private int _cacheBytesUsed;

    // The maximum possible size of the cache
    private int _maxCacheBytes;

    #endregion

    private  List<string> _rootPOUNames;

    private List<string> GetRootPouNames(Guid appId)
    {
      var names = new List<string>();
      var allTasks = appId.FindAllObjectsBelow<ICTTaskObject>();
      var orderedTasks = GetTaskPriority(allTasks);
      foreach (var task in orderedTasks)
      {
        foreach (IPouObject p in task.POUs)
        {
          names.Add(p.Name);
        }
      }

      return names;
    }

    private List<ICTTaskObject> GetTaskPriority(IEnumerable<ICTTaskObject> unordered)
    {
      List<ICTTaskObject> returnList = new List<ICTTaskObject>();

      // add order for cyclic tasks
      foreach (var currTask in unordered)
      {
        var taskType = currTask.CTTaskDefinition.CTKindOfTask;

        switch (taskType)
        {
          // Only PRIO tasks provide roots. Cyclic and other kinds contribute no root POUs.
          case CTKindOfTask.PRIO:
            returnList.Add(currTask);
            break;

          default:
            break;
        }
      }

      return returnList;
    }

    //
    // Function to determine which signatures from a full list can be placed in cache
    // and to allocate those POUs in order of priority of 'execution time improvement
    //
    public List<ISignature7> AllocatePOUsToCache(Guid AppObjId, IEnumerable <ISignature7> sigs, int MaxCacheBytes)
    {
      #region Configure debug output

      var DEBUG_OUTPUT = false;

      // Debug logging follows canary mode only.
      DEBUG_OUTPUT = APEnvironment.InCanaryMode;
      #endregion

      _rootPOUNames = GetRootPouNames(AppObjId);

      _maxCacheBytes = MaxCacheBytes;
      _cacheBytesUsed = 0;

      _pousAllocatedToCache.Clear();

      // Any log left from an earlier run is deleted on every call, so appended entries always
      // start from an empty file.
      string debugFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
        "callstack.txt");
      if (System.IO.File.Exists(debugFile))
      {
        System.IO.File.Delete(debugFile);
      }

      // collate the POUs into a map which will reference POUWrapper objects.
      CollatePOUSignatures(AppObjId, sigs);

      // attempt to allocate cache space to POUs called from the RootPOUs
      // and count all the references to each signature (POUWrapper)
      foreach (string rootName in _rootPOUNames)
      {
        // Reference counts are reset for each root, so priority reflects call counts inside this
        // root's call tree only, not totals across all tasks.
        ClearSignatureReferenceCounts();
        IAllocatorSignatureObject rootSignature;
        var calledsigs = POUSCalledFromRoot(rootName, out rootSignature, AppObjId);
        if (rootSignature != null)
        {
          // The root goes into the same list as its callees, so it competes by the same priority
          // for cache space.
          calledsigs.Add(rootSignature);
          AddPOUsIntoCache(calledsigs);

          if (DEBUG_OUTPUT)
          {
            System.IO.File.AppendAllText(debugFile, rootSignature.Name + " (Code:" + rootSignature.CodeSizeBytes + ", Variables:" + rootSignature.VarSizeBytes + ")");
            if (calledsigs == null || calledsigs.Count == 0)
            {
              System.IO.File.AppendAllText(debugFile, " - no calls\r\n");
            }
            else
            {
              System.IO.File.AppendAllText(debugFile, " - calls ...\r\n");

              foreach (IAllocatorSignatureObject sigWr in calledsigs)
              {
                System.IO.File.AppendAllText(debugFile, "    " + sigWr.Name + " (Code:" + sigWr.CodeSizeBytes + ", Variables:" + sigWr.VarSizeBytes + ")\r\n");
              }
            }
          }
        }
      }

      // now add all the POU signatures which we just allocated into the cache
      List<ISignature7> targetList = new List<ISignature7>();
      foreach (IAllocatorSignatureObject p in _pousAllocatedToCache)
      {
        targetList.Add(p.Signature);
      }

      if (DEBUG_OUTPUT)
      {
        System.IO.File.AppendAllText(debugFile, "POUs placed in the cache ...\r\n");
        foreach (IAllocatorSignatureObject p in _pousAllocatedToCache)
        {
          System.IO.File.AppendAllText(debugFile, "    " + p.Name + " (Code:" + p.CodeSizeBytes + ", Variables:" + p.VarSizeBytes + " , Priority:" + p.CachePriority + " , Type:" + p.Signature.POUType + ")\r\n");
        }

        System.IO.File.AppendAllText(debugFile, "    Total Cache Used: " + _cacheBytesUsed + ")\r\n");
      }

      return targetList;
    }

    #region Private Functions

    private void CollatePOUSignatures(Guid AppObjId, IEnumerable<ISignature7> sigs)
    {
      // A fresh map is built on each call. Wrappers keep a reference to the map they were created
      // with, and use it to build qualified names.
      _precompileSignatures = new Dictionary<int, IAllocatorSignatureObject>();
      var appObjPc = SystemInstances.LanguageModelMgr.GetPrecompileContext(AppObjId) as IPreCompileContext14;
      var compileContext = SystemInstances.LanguageModelMgr.GetCompileContext(AppObjId);

      if (appObjPc != null)
      {
        foreach (var iSignatureSig in sigs)
        {
          // Only the first signature with a given precompile id is wrapped. Sub-signatures are
          // collected only for parents that are newly added.
          if (!_precompileSignatures.ContainsKey(iSignatureSig.PrecompileId))
          {
            _precompileSignatures.Add(iSignatureSig.PrecompileId,
              new AllocatorSignatureObject(_precompileSignatures, compileContext, iSignatureSig));

            var temp = appObjPc.GetSubSignatures(iSignatureSig.ObjectGuid);
            foreach (var signature in temp)
            {
              var childSignature = signature as ISignature7;
              // Can't see how we can have duplicates, but check incase
              if (!_precompileSignatures.ContainsKey(childSignature.PrecompileId))
              {
                _precompileSignatures.Add(childSignature.PrecompileId,
                  new AllocatorSignatureObject(_precompileSignatures, compileContext,
                    childSignature));
              }
            }
          }
        }
      }
    }

    // set back the 'called by count' in each allocated signature object.
    private void ClearSignatureReferenceCounts()
    {
      foreach (var signatureObject in _precompileSignatures.Values)
      {
        signatureObject.ReferenceCount = 0;
      }
    }

    // Retrieve the entire list of POUs called by a top-level POU name
    private List<IAllocatorSignatureObject> POUSCalledFromRoot(string RootName, out IAllocatorSignatureObject RootSignature,
      Guid app)
    {
      var calledsigs = new List<IAllocatorSignatureObject>();

      // find the POU in the list.
      RootSignature = SignatureFor(RootName);

      if (RootSignature != null)
      {
        AddCalledSignatures(calledsigs, RootSignature);
      }

      return calledsigs;
    }

    //
    // This method sorts the signature list in order of DiskSize * RefCount
    // then adds those POU's into the list 
    private void AddPOUsIntoCache(List<IAllocatorSignatureObject> POUs)
    {
      // Sorting ascending and then reversing gives the highest priority first, so the largest
      // reference count times code size gets the first claim on the remaining space. List.Sort is
      // not stable, so ties may come out in any order.
      POUs.Sort((x, y) => x.CachePriority.CompareTo(y.CachePriority));
      POUs.Reverse();
      foreach (IAllocatorSignatureObject POUWrapper in POUs)
      {
        if (SigToBeCollated(POUWrapper.Signature))
        {
          AddPOUIntoCache(POUWrapper);
        }
      }
    }

    //
    // Check that a POU is callable from the cache. (Top level call from task or
    // in the list of called POU signatures
    private bool SigToBeCollated(ISignature7 Sig)
    {
      var result = false;

      if (Sig.POUType == Operator.FB || Sig.POUType == Operator.Object || Sig.POUType == Operator.Prog || Sig.POUType == Operator.Method)
      {
        // A signature qualifies if something calls it, or if it is a program named by a task. Task
        // programs have no caller ids.
        if (Sig.PrecompileCallerIds.Any()|| IsRootPOUName(Sig))
        {
          result = true;
        }
      }

      return result;
    }

    //
    // Try to add the passed POU into the cache.
    //
    private void AddPOUIntoCache(IAllocatorSignatureObject POU)
    {
      // A signature reached from several roots is counted once, so its bytes are never charged to
      // the cache twice.
      if (_pousAllocatedToCache.Contains(POU))
      {
        return;
      }

      // This is a first-fit fill: an entry that does not fit is skipped, and later, smaller
      // entries can still use the space left. For example, with 1000 of 1200 bytes used, a
      // 300-byte entry is skipped and a 150-byte entry brings the total to 1150.
      var newSize = _cacheBytesUsed + POU.CodeAndVarSizeBytes;
      if (newSize > _maxCacheBytes)
      {
        return;
      }

      _cacheBytesUsed = newSize;

      _pousAllocatedToCache.Add(POU);
    }

    private bool IsRootPOUName(ISignature7 Sig)
    {
      var exportSigToPC = false;
      // Force programs to cache because some of them are apparently not
      // called (Tasks have the POU name definition)

      if (Sig.POUType == Operator.Prog)
      {
        foreach (var sName in _rootPOUNames)
        {
          // Names are compared without regard to case, to match how task POU names are written
          // against signature names.
          if (Sig.OrgName.ToLowerInvariant().Equals(sName.ToLowerInvariant()))
          {
            exportSigToPC = true;
            break;
          }
        }
      }

      return exportSigToPC;
    }

    //
    // Find a signature wrapper next on its ISignature7 name
    // returns null if not found
    private IAllocatorSignatureObject SignatureFor(string Name)
    {
      // Returns the first case-insensitive match in dictionary order. If names repeat, the choice
      // of signature among them is not defined.
      Name = Name.ToLower();
      foreach (var w in _precompileSignatures.Values)
      {
        if (w.Signature.OrgName.ToLower().Equals(Name))
        {
          return w;
        }
      }

      return null;
    }

    //
    // Add to the CalledSignatures list those signatures which are referenced by the
    // CalledFromSignature. This function is recursive.
    // ReferenceCounts which control the priority of allocating POUs to the cache are 
    // also incremented.
    private void AddCalledSignatures(List<IAllocatorSignatureObject> CalledSignatures, IAllocatorSignatureObject CalledFromSignature)
    {
      // Callee ids that are not in the map are ignored. Those signatures were never collected and
      // cannot be allocated.
      foreach (int i in CalledFromSignature.Signature.PrecompileCalleeIds)
      {
        if (_precompileSignatures.ContainsKey(i))
        {
          var w = _precompileSignatures[i];
          if (!CalledSignatures.Contains(w))
          {
            CalledSignatures.Add(w);
            AddCalledSignatures(CalledSignatures, w);
          }

          // The count goes up on every call edge, including repeats, but recursion happens only on
          // the first visit. This keeps cycles in the call graph from looping forever.
          w.ReferenceCount = w.ReferenceCount + 1;
        }
      }
    }

    #endregion

    

    /***
     * Get all signatures from hierarchy (application and all its included libraries  libraries and precompile context).
     * Used to determine cache allocation. 
     * 
     * */

    public IEnumerable<ISignature7> SearchSignatures(Guid appGuid)
    {
      var tmp = new List<ISignature7>();

      // get the precompile for the specific application
      var appObjPc = APEnvironment.LanguageModelMgr.GetPrecompileContext(appGuid) as IPreCompileContext14;

      if (appObjPc != null)
      {
        tmp.AddRange(from s in appObjPc.AllSignatures.OfType<ISignature7>() where PerformanceCacheHelper.CanRunInCache(s) select s);

        var visibleLibs = appObjPc.LibraryTable?.GetVisibleLibraries(appObjPc);
        if (visibleLibs != null)
        foreach (IPreCompileContext9 lib in visibleLibs)
        {

          var sigs = lib.AllSignatures?.OfType<ISignature7>().Where(s => PerformanceCacheHelper.CanRunInCache(s));
          if (sigs != null)
            tmp.AddRange(sigs);
        }
      }

      // add 'Std' functions.
      var stdPc = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty);
      if (stdPc != null)
      {
        tmp.AddRange(from s in stdPc.AllSignatures.OfType<ISignature7>() where PerformanceCacheHelper.CanRunInCache(s) select s);
      }

      // The result is sorted by name, so the allocation order does not depend on how the contexts
      // list their signatures.
      return from p in tmp orderby p.OrgName select p;
    }
  }
}
