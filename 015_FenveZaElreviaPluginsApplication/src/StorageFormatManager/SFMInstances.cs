/*
 * Lazily fetches and caches the host's storage format manager, and defines the event arguments
 * that describe one object's storage format upgrade.
 */
using _3S.ElreVia.Core.Components;
using System;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.StorageFormatManager
{
    /// <summary>
    /// Simple instance holder for the CT implementation of the ElreVia
    /// StorageFormatManager.
    /// </summary>
    public static class SFMInstances
    {
        /// <summary>
        /// Both getters share this field, so once either one stores an instance, the other returns
        /// that same instance.
        /// </summary>
        private static IStorageFormatManager _storageFormatManager;

        // Return object of GetSystemInstance will always return an object and not null.
        public static IStorageFormatManager StorageFormatManager
        {
            get { return _storageFormatManager ?? (_storageFormatManager = ComponentManager.Singleton.GetSystemInstance<IStorageFormatManager>()); }
        }

        public static IStorageFormatManager StorageFormatManagerOrNull
        {
            // If no instance is available, the field stays null, and each later call to either
            // getter tries the lookup again.
            get { return _storageFormatManager ?? (_storageFormatManager = ComponentManager.Singleton.TryGetSystemInstance<IStorageFormatManager>()); }
        }
    }

    /// <summary>
    /// Describes one object's storage format upgrade: which object it is, in which project, what
    /// action was taken and whether it completed.
    /// </summary>
    public class StorageFormatUpgradeEventArgs : EventArgs
    {
        public Guid UpgradeObject { get; }
        public int ProjectHandle { get; }
        public SFUpgradeAction UpgradeAction { get; }
        public bool HasUpgraded { get; }

        /// <summary>
        /// HasUpgraded keeps its default of false with this constructor.
        /// </summary>
        public StorageFormatUpgradeEventArgs(Guid objId, int pHandle, SFUpgradeAction action)
        {
            UpgradeObject = objId;
            ProjectHandle = pHandle;
            UpgradeAction = action;
        }
        /// <summary>
        /// Chains to the three-argument constructor, then sets HasUpgraded.
        /// </summary>
        public StorageFormatUpgradeEventArgs(Guid objId, int pHandle, SFUpgradeAction action, bool hasUpgraded) : this(objId,pHandle, action)
        {
            HasUpgraded = hasUpgraded;
        }
    }
}
