using _3S.ElreVia;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Online;
using System;
using System.Collections.Generic;

namespace FenveZa.Elrevia.Plugins.Image.Implementation
{
    /// <summary>
    /// Keeps one allocator per application and resets it whenever that application is downloaded or
    /// booted offline.
    /// </summary>
    internal class RamAllocationManager
    {
        /// <summary>
        /// The extended menu RAM allocators (1 per application) that keep track of what addresses we can use at a given time
        /// </summary>
        private static Dictionary<Guid, ExtendedMenuRamAllocator> _extendedMenuRamAllocator;

        /// <summary>
        /// The handlers are attached only when the online manager supports IOnlineManager11;
        /// otherwise allocators are never reset automatically.
        /// </summary>
        static RamAllocationManager()
        {
            _extendedMenuRamAllocator = new Dictionary<Guid, ExtendedMenuRamAllocator>();
            var mgr = SystemInstances.OnlineMgr as IOnlineManager11;
            if (mgr != null)
            {
                mgr.AfterApplicationDownload2 += new AfterApplicationDownload2EventHandler(ClearExtendedRamAllocator);
                mgr.AfterOfflineBootApplication += new AfterOfflineBootApplicationEventHandler(ClearExtendedRamAllocator);
            }
        }

        /// <summary>
        /// Applications that never requested an allocator have nothing to reset.
        /// </summary>
        private static void ClearExtendedRamAllocator(object sender, OnlineEventArgs e)
        {
            if (_extendedMenuRamAllocator.ContainsKey(e.GuidObject))
                _extendedMenuRamAllocator[e.GuidObject].Clear();
        }

        /// <summary>
        /// Get the extended menu RAM allocator for the application with the given guid
        /// </summary>
        internal static ExtendedMenuRamAllocator GetAllocatorForApplication(Guid applicationGuid)
        {
            //Add a new item to the collection if the application hasn't been seen before
            if (!_extendedMenuRamAllocator.ContainsKey(applicationGuid))
                _extendedMenuRamAllocator.Add(applicationGuid, new ExtendedMenuRamAllocator());

            // The dictionary is static and has no locking, so calls are expected to come from one
            // thread.
            return _extendedMenuRamAllocator[applicationGuid];
        }

    }
}
