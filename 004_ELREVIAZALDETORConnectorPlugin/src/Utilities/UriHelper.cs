using System;
using System.Diagnostics;
using _3S.ElreVia.Core.Online;
using ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    internal static class UriHelper
    {
        /// <summary>
        /// Returns the first host label; for a host without a dot IndexOf gives -1 and Substring
        /// throws.
        /// </summary>
        internal static string GetTenantName(this Uri serverUrl)
        {
            var hostName = serverUrl.IdnHost; // This is the hostname without port specification.

            // Assumption: In ZALDETOR URLs hostname will always consist of [tenant].[cluster].[TLD].[domain].
            return hostName.Substring(0, hostName.IndexOf('.'));
        }

        /// <summary>
        /// Everything after the first label is returned, e.g. "a.b.example.com" gives
        /// "b.example.com"; a host without a dot is returned whole.
        /// </summary>
        internal static string GetClusterName(this Uri serverUrl)
        {
            var hostName = serverUrl.IdnHost; // This is the hostname without port specification.

            // Assumption: In ZALDETOR URLs hostname will always consist of [tenant].[cluster].[TLD].[domain].

            // get position after first '.' to skip tenant and start with next segment (cluster, TLD, domain)
            var clusterString = hostName.Substring(startIndex: hostName.IndexOf('.') + 1);

            // do not strip TLD and domain (mgmt. decision 2023-01-20)
            return clusterString;
        }

        internal static Uri CreateServerBaseUrl(this IGateway gw, bool https = true)
        {
            return ZaldetorGatewayDriver.ParamServerTenant[gw].CreateServerBaseUrl(ZaldetorGatewayDriver.ParamServerCluster[gw], https);
        }

        internal static Uri CreateServerBaseUrl(this string tenant, string clusterName, bool https = true)
        {
            ZaldetorGatewayDriver.ParamServerTenant.Validate(tenant);
            ZaldetorGatewayDriver.ParamServerCluster.Validate(clusterName);

            return new Uri((https ? "https" : "wss") + "://" + tenant + '.' + clusterName, UriKind.Absolute);
        }

        /// <summary>
        /// Starts the URL through the shell, which opens it in the default handler.
        /// </summary>
        internal static void OpenInBrowser(this string url) => Process.Start(url);
    }
}
