using System;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Utils
{
    public static class VisuUrlUtilities
    {
        /// <summary>
        /// Expects a host like "123-abc.visu-example.com" and takes the number before the first
        /// '-'. A null host throws NullReferenceException.
        /// </summary>
        public static long GetPlcId(string host)
        {
            if (!long.TryParse(host.Split('.')[0].Split('-')[0], out var plcId))
            {
                throw new ArgumentException("Could not parse plc id from domain.");
            }

            return plcId;
        }

        public static string GetRandomisedTenantId(string host)
        {
            var hostSplitDomain = host.Split('.');

            // Split always returns at least one element, so this branch never returns.
            if (hostSplitDomain.Length < 1)
            {
                return null;
            }

            var plcIdSplitRandomTenant = hostSplitDomain[0].Split('-');

            // Returns only the part after the first '-'. Any later '-' segments are dropped.
            if (plcIdSplitRandomTenant.Length < 2)
            {
                return null;
            }

            return plcIdSplitRandomTenant[1];
        }

        /// <summary>
        /// Builds the visu domain based on the given server host/domain, plc id and a "random tenant id".
        /// E.g. server host: def.url.com will become plcId-tenantId.visu-url.com
        /// </summary>
        /// <param name="serverHost">Server host.</param>
        /// <param name="plcId">Plc identifier.</param>
        /// <param name="randomTenantIdentifier">The random tenant identifier.</param>
        public static string BuildVisuDomain(string serverHost, long plcId, string randomTenantIdentifier)
        {
            // Drops the first label of the server host. "def.url.com" with id 5 and tenant "x"
            // gives "5-x.visu-url.com". A host without a dot gives "5-x.visu-".
            var hosts = serverHost.Split('.');
            var urlPart = new string[hosts.Length - 1];
            Array.Copy(hosts, 1, urlPart, 0, urlPart.Length);
            return $"{plcId}-{randomTenantIdentifier}.visu-{string.Join(".", urlPart)}";
        }
    }
}
