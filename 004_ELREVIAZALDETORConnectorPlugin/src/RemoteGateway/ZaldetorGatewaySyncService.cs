/*
 * Brings the locally configured gateways of one tenant and cluster in line with the gateway list
 * held by the server. SynchronizeGatewaysAsync fetches the server nodes and keeps only Zaldetor
 * and Gateway nodes, keyed by id. It then walks the local gateways of this driver: one whose
 * stored id is on the server is updated in place, and one whose id is gone is disconnected and
 * removed. Every server node that no local gateway claimed is added as a new gateway. Any change
 * triggers a reload of open device editors that show a communication page, and the returned pairs
 * link each kept or added local gateway to its server node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceCommunicationEditor;
using _3S.ElreVia.Core.Views;
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Communication;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using ELREVIA.ZALDETOR.Connector.Plugin.UI;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using ColorFor = ELREVIA.ZALDETOR.Connector.Plugin.UI.ZALDETORMessage.ColorFor;
using Resources = ELREVIA.ZALDETOR.Connector.Plugin.Properties.Resources;

namespace ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway
{
    [TypeGuid("{97228BD9-6B2E-49EF-9C8E-91E7D3D79EF4}")]
    public class ZaldetorGatewaySyncService : IZaldetorGatewaySyncService
    {
        internal readonly IEngine10 Engine;
        internal readonly IOnlineManager13 OnlineMgr;
        internal readonly ICASEdgeGatewayService EdgeGatewayService;
        internal readonly IServerWebSocketConnectionPool ServerWebSocketConnectionPool;
        internal readonly CreateAndAddMessageDelegate CreateAndAddMessage;

        /// <summary>
        /// Dependencies come in as arguments here, and the public constructor below takes them all
        /// from APEnvironment.
        /// </summary>
        internal ZaldetorGatewaySyncService(
            IEngine10 engine,
            IOnlineManager13 onlineMgr,
            ICASEdgeGatewayService edgeGatewayService,
            IServerWebSocketConnectionPool serverWebSocketConnectionPool,
            CreateAndAddMessageDelegate createAndAddMessage
        )
        {
            Engine = engine;
            OnlineMgr = onlineMgr;
            EdgeGatewayService = edgeGatewayService;
            ServerWebSocketConnectionPool = serverWebSocketConnectionPool;
            CreateAndAddMessage = createAndAddMessage;
        }

        public ZaldetorGatewaySyncService()
            : this(
                APEnvironment.Engine,
                APEnvironment.OnlineMgr,
                APEnvironment.EdgeGatewayService,
                APEnvironment.ServerWebSocketConnectionPool,
                ZALDETORMessage.CreateAndAddMessage
            )
        {
        }

        /// <summary>
        /// Because this is a readonly struct, it can be passed with in to UpdateExistingGateway
        /// without the compiler making defensive copies.
        /// </summary>
        private readonly struct GatewayInfo
        {
            internal readonly string Tenant;
            internal readonly string Cluster;
            internal readonly long Id;

            public GatewayInfo(string tenant, string cluster, long id)
            {
                Tenant = tenant;
                Cluster = cluster;
                Id = id;
            }
        }

        /// <summary>
        /// The progress callback may be null. It announces a task of two steps and reports one step
        /// for fetching and one for reconciling.
        /// </summary>
        public async Task<IReadOnlyList<Tuple<IGateway, CommunicationNodeModelBinding>>> SynchronizeGatewaysAsync(Uri serverUrl, IProgressCallback progress)
        {
            // Retrieve gateway info
            progress?.NextTask(Resources.SynchronizingGateways, 2);
            progress?.TaskProgress(Resources.SynchronizingGatewaysFetchList);
            List<CommunicationNodeModelBinding> serverGateways = await EdgeGatewayService.GetKnownGatewaysFromServer(serverUrl);

            List<Tuple<IGateway, CommunicationNodeModelBinding>> result = new List<Tuple<IGateway, CommunicationNodeModelBinding>>();
            
            // Process info
            progress?.TaskProgress(Resources.SynchronizingGatewaysSyncConfigs);
            // Only local gateways whose stored tenant and cluster equal these values take part,
            // compared case-sensitively by string.Equals, and gateways of other servers are left
            // alone.
            string tenant = UriHelper.GetTenantName(serverUrl);
            string cluster = UriHelper.GetClusterName(serverUrl);

            // Only Zaldetor and Gateway nodes are kept. ToDictionary throws if the server returns two
            // such nodes with the same ID.
            var serverGatewaysById = serverGateways
                .Where(g => g.NodeType == CommunicationNodeType.Zaldetor || g.NodeType == CommunicationNodeType.Gateway)
                .ToDictionary(n => n.ID);

            // Collects the server nodes matched to a local gateway; the Except call after the loop
            // uses it to find the nodes that still need a local gateway.
            var existingGateways = new HashSet<CommunicationNodeModelBinding>();

            bool madeAnyChanges = false;
            // The filter is lazy and runs while the loop below enumerates, so driver, tenant and
            // cluster are checked one gateway at a time.
            var ourGateways = OnlineMgr.GetGateways().Where(g =>
            {
                if (g.DriverGuid != ZaldetorGatewayDriver.DriverGuid)
                {
                    return false;
                }

                return tenant.Equals(ZaldetorGatewayDriver.ParamServerTenant[g]) && cluster.Equals(ZaldetorGatewayDriver.ParamServerCluster[g]);
            });
            foreach (IGateway ourGateway in ourGateways)
            {
                var ourId = ZaldetorGatewayDriver.ParamGatewayId[ourGateway];
                // If two local gateways store the same id, both match the same server node, and
                // each one is updated and added to the result.
                if (serverGatewaysById.TryGetValue(ourId, out CommunicationNodeModelBinding serverGateway))
                {
                    GatewayInfo info = new GatewayInfo(tenant, cluster, ourId);
                    madeAnyChanges |= UpdateExistingGateway(serverGateway, serverGatewaysById, ourGateway, info, existingGateways, result);
                }
                else
                {
                    CreateAndAddMessage(
                        string.Format(
                            Resources.SynchronzingGatewaysDropping,
                            ourGateway.Name,
                            ourId
                        ),
                        null,
                        null,
                        ColorFor.NormalText);
                    // The gateway is force-disconnected through the connection pool before
                    // OnlineMgr removes it by its GUID.
                    ServerWebSocketConnectionPool.ForceDisconnectGateway(ourGateway);
                    OnlineMgr.RemoveGateway(ourGateway.GatewayGuid);
                    madeAnyChanges = true;
                }
            }

            // Each server node left unmatched becomes a new gateway, and its parameters, including
            // the uplink list, come from the server data.
            foreach (CommunicationNodeModelBinding missingServerGateway in serverGatewaysById.Values.Except(existingGateways))
            {
                string newGatewayName = ComposeDisplayName(missingServerGateway.Name, tenant, missingServerGateway.ID);

                CreateAndAddMessage(
                        string.Format(
                            Resources.SynchronizingGatewaysAdding,
                            newGatewayName
                        ),
                        null,
                        null,
                        ColorFor.NormalText);

                string uplinkGateway = TryGetEdgeName(missingServerGateway, serverGatewaysById);
                IGatewayParams newDriverParams = CreateGatewayParams(tenant, cluster, missingServerGateway, uplinkGateway);
                IGateway newGateway = OnlineMgr.AddGateway(newGatewayName, ZaldetorGatewayDriver.DriverGuid, newDriverParams);
                madeAnyChanges = true;
                result.Add(Tuple.Create(newGateway, missingServerGateway));
            }

            // Editors are reloaded only when a gateway was added, removed or had its parameters
            // replaced, so a run with no differences leaves open editors untouched.
            if (madeAnyChanges)
            {
                RefreshOpenDeviceEditorPages();
            }

            return result;
        }

        /// <summary>
        /// A null editor manager, base editor list or page list counts as empty. A frame is
        /// reloaded once if any of its base editors carries a communication editor page.
        /// </summary>
        private void RefreshOpenDeviceEditorPages()
        {
            var deviceEditors = (Engine.EditorManager?.GetEditors() ?? Array.Empty<IEditor>()).OfType<IDeviceEditorFrame2>();
            foreach (var deviceEditor in deviceEditors)
            {
                var baseEditors = deviceEditor.BaseDeviceEditors;
                if (baseEditors is null)
                {
                    continue;
                }

                var pages = baseEditors.Where(e => (e.Pages ?? Array.Empty<IEditorPage>()).OfType<IDeviceCommunicationEditor>().Any());
                if (pages.Any())
                {
                    deviceEditor.Editor.Reload();
                }
            }
        }

        /// <summary>
        /// Returns true only when the driver parameters were replaced. The server node is recorded
        /// in existingGateways and paired in result in every case, which keeps it from being added
        /// again as a new gateway.
        /// </summary>
        private bool UpdateExistingGateway(
            CommunicationNodeModelBinding serverGateway,
            Dictionary<long, CommunicationNodeModelBinding> allServerGatewaysById,
            IGateway ourGateway,
            in GatewayInfo info,
            HashSet<CommunicationNodeModelBinding> existingGateways,
            List<Tuple<IGateway, CommunicationNodeModelBinding>> result)
        {
            string tenant = info.Tenant;
            string cluster = info.Cluster;
            long id = info.Id;
            bool madeChanges = false;

            var origName = serverGateway.Name;
            string uplinkGateway = TryGetEdgeName(serverGateway, allServerGatewaysById);

            var composedName = ourGateway.Name;

            // Compare name on server to both the standalone (ourName) and compatible (ourName+" (ZALDETOR)") names.
            var ourName = ZaldetorGatewayDriver.ParamNameOnServer[ourGateway];
            var ourUplink = ZaldetorGatewayDriver.ParamUplinkEdgeGateway[ourGateway];

            bool transportParamsDifferFromServer = false;
            // A different name on the server, or a local name still in the " (ZALDETOR)" form, causes
            // an update. The display name is rewritten only when it still has the generated form.
            // A name the user changed is kept, and only the stored parameters change.
            if (origName != ourName || IsCompatName(composedName, ourName))
            {
                // Example with tenant "t1" and id 42, where the stored name is "Press" and the
                // server now calls the gateway "Mixer": a local name "Press (t1/42)" or "Press
                // (ZALDETOR)" becomes "Mixer (t1/42)". A user-chosen name such as "Line A" stays,
                // and only the update message is written.
                if (composedName == ComposeDisplayName(ourName, tenant, id) || IsCompatName(composedName, ourName))
                {
                    CreateAndAddMessage(
                        string.Format(
                            Resources.SynchronizingGatewaysRename,
                            ourGateway.Name,
                            origName
                        ),
                        null,
                        null,
                        ColorFor.NormalText);
                    ourGateway.Name = ComposeDisplayName(origName, tenant, id);
                }
                else
                {
                    CreateAndAddMessage(
                        string.Format(
                            Resources.SynchronizingGatewaysUpdate,
                            ourGateway.Name,
                            origName
                        ),
                        null,
                        null,
                        ColorFor.NormalText);
                }

                // The parameters are rebuilt even when only the " (ZALDETOR)" form was replaced
                // and the server name is unchanged.
                transportParamsDifferFromServer = true;
            }

            // The server side is the sorted, comma-joined list from TryGetEdgeName, the same form
            // CreateGatewayParams stores, so a node with uplinks "B" and "A" matches a stored "A,
            // B".
            if (uplinkGateway != ourUplink)
            {
                transportParamsDifferFromServer = true;
                CreateAndAddMessage(
                        string.Format(
                            Resources.SynchronizingGatewaysEdgeUpdate,
                            ourGateway.Name,
                            ourUplink,
                            uplinkGateway
                        ),
                        null,
                        null,
                        ColorFor.NormalText);
            }

            if (transportParamsDifferFromServer)
            {
                // All five parameters are rebuilt from the server node, so the whole parameter set
                // is replaced and not single values.
                IGatewayParams driverParams = CreateGatewayParams(tenant, cluster, serverGateway, uplinkGateway);
                ourGateway.DriverParameters = driverParams;
                madeChanges = true;
            }

            existingGateways.Add(serverGateway);
            result.Add(Tuple.Create(ourGateway, serverGateway));
            return madeChanges;
        }

        /// <summary>
        /// A null edge name is stored as an empty string, the same value TryGetEdgeName returns for
        /// a gateway without uplinks.
        /// </summary>
        private IGatewayParams CreateGatewayParams(string tenant, string cluster, CommunicationNodeModelBinding serverGateway, string edgeName)
        {
            IGatewayParams driverParams = OnlineMgr.CreateGatewayParams();
            ZaldetorGatewayDriver.ParamServerTenant.Set(driverParams, tenant);
            ZaldetorGatewayDriver.ParamServerCluster.Set(driverParams, cluster);
            ZaldetorGatewayDriver.ParamGatewayId.Set(driverParams, serverGateway.ID);
            ZaldetorGatewayDriver.ParamNameOnServer.Set(driverParams, serverGateway.Name);
            ZaldetorGatewayDriver.ParamUplinkEdgeGateway.Set(driverParams, edgeName ?? "");
            return driverParams;
        }

        /// <summary>
        /// string.StartsWith(string) compares culture-sensitively, while the length test requires
        /// exactly origName followed by the eleven-character suffix.
        /// </summary>
        private static bool IsCompatName(string composedName, string origName)
        {
            // Matches a name that is exactly origName followed by " (ZALDETOR)". The 11 is the length of
            // that suffix: "Line1 (ZALDETOR)" matches origName "Line1".
            if (composedName.Length == origName.Length + 11
                && composedName.StartsWith(origName)
                && composedName.EndsWith(" (ZALDETOR)"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The D format writes the id as plain digits, so name "Press", tenant "t1" and id 42 give
        /// "Press (t1/42)". This is also the form UpdateExistingGateway treats as generated.
        /// </summary>
        private static string ComposeDisplayName(string name, string tenant, long id) => $"{name} ({tenant}/{id:D})";

        /// <summary>
        /// Returns an empty string when there are no uplinks. Otherwise the names of uplink nodes
        /// known by id are deduplicated, sorted ordinally and joined with ", ", so uplinks to "B",
        /// "A" and "B" give "A, B".
        /// </summary>
        private static string TryGetEdgeName(
            CommunicationNodeModelBinding serverGateway,
            IReadOnlyDictionary<long, CommunicationNodeModelBinding> serverGatewaysById
        )
        {
            if (serverGateway.UpLinks is null || serverGateway.UpLinks.Count == 0)
            {
                return "";
            }

            return string.Join(", ",
                TryGetUpLinkNames(serverGateway.UpLinks, serverGatewaysById)
                    .Distinct(StringComparer.Ordinal)
                    .OrderBy(s => s, StringComparer.Ordinal)
            );
        }

        /// <summary>
        /// An uplink yields nothing if it has no node id, if its id is missing from the dictionary
        /// (including nodes of other types filtered out earlier), or if its node name is blank. A
        /// gateway with uplinks can therefore still get an empty edge name.
        /// </summary>
        private static IEnumerable<string> TryGetUpLinkNames(
            IEnumerable<UpLinkCommunicationTransportModelBinding> upLinks,
            IReadOnlyDictionary<long, CommunicationNodeModelBinding> serverGatewaysById
        )
        {
            foreach (UpLinkCommunicationTransportModelBinding upLink in upLinks)
            {
                if (upLink.UpLinkNodeId is long id)
                {
                    if (serverGatewaysById.TryGetValue(id, out CommunicationNodeModelBinding upLinkGateway))
                    {
                        if (!string.IsNullOrWhiteSpace(upLinkGateway.Name))
                        {
                            yield return upLinkGateway.Name;
                        }
                    }
                }
            }
        }
    }
}
