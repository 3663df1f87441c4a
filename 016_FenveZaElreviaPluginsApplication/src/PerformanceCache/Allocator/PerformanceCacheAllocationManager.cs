/*
 * Decides which signatures of an application may run in the performance cache. Initialize resets
 * the list and, if asked, fills it. To fill it, it reads the device's cache size and passes the
 * searched candidate signatures to PerformanceCacheAllocator. CanRunInCache then matches by
 * ObjectGuid, so AllocatedSignatures must be set first, as Initialize does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using FenveZa.Elrevia.PCAInterfaces;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.PerformanceCache.Allocator
{
  [TypeGuid("{916AD111-4665-477D-8944-8C1551C9902D}")]
  public class PerformanceCacheAllocationManager : IPerformanceCacheAllocationManager
  {
    #region

    /// <summary>
    /// Used as the cache byte limit when the device features report no PerformanceCacheSize.
    /// </summary>
    private const int defaultCacheSize = 50000;

    #endregion

    #region Properties

    public IEnumerable<ISignature7> AllocatedSignatures { get; set; }

    #endregion

    #region Public Methods

    public void Initialize(Guid appGuid, bool populateSignatures)
    {
      AllocatedSignatures = new List<ISignature7>();
      if (populateSignatures)
      {
        PopulateAllocatedSignatures(appGuid);
      }
    }

    public bool CanRunInCache(ISignature signature)
    {
      return AllocatedSignatures.Any(s => s.ObjectGuid == signature.ObjectGuid);
    }

    #endregion

    #region Private Methods

    public void PopulateAllocatedSignatures(Guid appGuid)
    {
      var test = new PerformanceCacheAllocator();
      // The cache size comes from the device object found above the application.
      var deviceObject = appGuid.FindObjectAbove<_3S.ElreVia.DeviceObject.IDeviceObject>();
      var deviceFeatures =
        DeviceHelper.DeviceInterpreter.GetCTDeviceExtendedFeatures(deviceObject.DeviceInfo);
      var cacheSize = deviceFeatures.PerformanceCacheSize;
      var cacheUsage = deviceFeatures.DefaultCacheUsage;

      AllocatedSignatures =
        test.AllocatePOUsToCache(appGuid, test.SearchSignatures(appGuid),
          cacheSize ?? defaultCacheSize);
    }
    #endregion
  }
}
