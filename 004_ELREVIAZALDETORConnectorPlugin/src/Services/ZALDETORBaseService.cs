/*
 * Exposes URL normalization to the host under the ICASBaseService system interface: any server URL
 * passed in is returned as produced by CheckAndFixUrl.
 */
using System;
using _3S.ElreVia.Core.Components;
using ELREVIA.ZALDETOR.Connector.Plugin.Base;
using ELREVIA.ZALDETOR.Connector.Plugin.Extensions;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
    [SystemInterface("_3S.AutomationServer.Client.ICASBaseService")]
    [TypeGuid("{A043EE4E-CE6B-4C31-B3A1-BB6340B707E6}")]
    public class ZALDETORBaseService : ICASBaseService
    {
        public Uri GetServerBaseUrl(Uri anyUrl)
        {
            return anyUrl.CheckAndFixUrl();
        }
    }
}
