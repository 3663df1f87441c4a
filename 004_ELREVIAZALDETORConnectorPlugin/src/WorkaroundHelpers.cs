using System;
using System.Collections.Concurrent;
using System.Reflection;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;

namespace ELREVIA.ZALDETOR.Connector.Plugin
{
    internal static class WorkaroundHelpers
    {
        private const string OfflineSupportTypeName = "_3S.ElreVia.Core.Online.ISyncOnlineFileProviderWithOfflineSupport";
        private const string PrepareTransferOfflineName = "PrepareTransferOffline";

        private static readonly Type[] PrepareTransferOfflineParameterList = { typeof(Guid), typeof(Guid) };
        private static readonly Guid SyncVisuDownloadProviderGuid = new Guid("{D15EA80E-C894-452E-BEAA-EE6A633444EA}");

        private static readonly ConcurrentDictionary<Type, MethodInfo> MethodInfoCache = new ConcurrentDictionary<Type, MethodInfo>();

        /// <summary>
        /// Returns null when the provider lacks the method, otherwise the method's bool result.
        /// </summary>
        internal static bool? TryCallPrepareTransferOffline(this ISyncOnlineFileProvider provider, Guid deviceGuid, Guid appGuid)
        {
            var methodInfo = provider.TryFindMethodInfo();
            if (methodInfo == null) { return null; }

            return (bool)methodInfo.Invoke(provider, new object[] { deviceGuid, appGuid });
        }

        /// <summary>
        /// ELREVIA seems to have deleted the Interface "_3S.ElreVia.Core.Online.SyncOnlineFileProvider.ISyncOnlineFileProviderWithOfflineSupport"
        /// with recent updates.
        ///
        /// We need to invoke the method dynamically to avoid compilation errors.
        /// </summary>
        internal static MethodInfo TryFindMethodInfo(this ISyncOnlineFileProvider provider)
        {
            // check cache first
            var type = provider.GetType();
            // Null results are cached too, so types without the interface are not searched again.
            if (MethodInfoCache.TryGetValue(type, out var result))
            {
                return result;
            }

            // not found in cache
            result = type.GetInterface(OfflineSupportTypeName)
                    ?.GetMethod(PrepareTransferOfflineName, PrepareTransferOfflineParameterList);

            // store for later
            MethodInfoCache[type] = result;

            return result;
        }

        /// <summary>
        /// Visu download provider used to not have <seealso cref="TryFindMethodInfo"/>.
        /// </summary>
        internal static bool IsUnfixedVisuSyncProvider(this ISyncOnlineFileProvider provider) =>
            provider.TryFindMethodInfo() is null && TypeGuidAttribute.FromObject(provider)?.Guid == SyncVisuDownloadProviderGuid;
    }
}
