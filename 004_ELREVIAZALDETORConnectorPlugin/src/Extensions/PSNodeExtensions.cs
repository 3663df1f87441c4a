/*
 * Walks the project tree to build commit application models and supplies node helpers for that
 * walk. CommitApplications recurses through visible, non-transient children: each application
 * becomes an entry whose own children are searched for child applications, while PLC logic and
 * folder nodes add no entry and pass up the applications found beneath them. The GetNodes overload
 * lazily lists nodes in depth-first pre-order, skipping PLC device subtrees by default, and
 * IsPlcDevice decides that case through the device repository and a PLC catalogue filter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.PlcLogicObject;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using ELREVIA.ZALDETOR.AutomationServerCommon.Utils;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Extensions
{
    /// <summary>
    /// A set of extension methods for working with IPSNode.
    /// </summary>
    static class PSNodeExtensions
    {
        /// <summary>
        /// Key under which IsPlcDevice reads the device property from a node's meta object stub.
        /// </summary>
        static readonly Guid GUID_DEVICEPROPERTY = new Guid("CDADFC2B-8598-4621-AD56-5B1DF7DB910F");

        /// <summary>
        /// Generate a commit application model based on this tree item. 
        /// 
        /// This applications don't include a source as the tree doesn't contain that data.
        /// 
        /// This will traverse the tree collecting applications.
        /// </summary>
        /// <param name="ipsNode"></param>
        /// <returns></returns>
        public static List<CommitApplication> CommitApplications(this IPSNode ipsNode)
        {
            var applications = new List<CommitApplication>();

            // Only direct children are listed here, so nodes under a hidden or transient node are
            // never reached.
            var childNodes = ipsNode
                .GetNodes()
                .Where(node => !node.IsTransient() && !node.IsHidden());

            foreach (var node in childNodes)
            {
                if (typeof(IApplicationObject).IsAssignableFrom(node.ObjectType))
                {
                    var app = APEnvironment.ObjectMgr.GetObjectToRead(node.ProjectHandle, node.ObjectGuid).Object as IApplicationObject4;
                    Trace.Assert(app != null);

                    var appInfoProps = app.GetAppInfoProperties();

                    string lmmChecksumHash;
                    // A build checksum is set only when the language model is up to date and has
                    // download ids; otherwise it stays null.
                    if (APEnvironment.LanguageModelMgr.IsUpToDate(app.MetaObject.ObjectGuid, out bool isLmInitial))
                    {
                        Guid id1 = Guid.Empty, id2 = Guid.Empty;
                        APEnvironment.LanguageModelMgr.GetDownloadIds(app.MetaObject.ObjectGuid, ref id1, ref id2);

                        // Two empty ids mean nothing has been downloaded, so no checksum is formed
                        // from them.
                        if (id1 == Guid.Empty && id2 == Guid.Empty)
                        {
                            lmmChecksumHash = null;
                        }
                        else
                        {
                            lmmChecksumHash = ChecksumHelper.HexStringForLmmGuids(id1, id2);
                        }

                    }
                    else
                    {
                        lmmChecksumHash = null;
                    }

                    var commitApplication = new CommitApplication()
                    {
                        ObjectGuid = app.MetaObject.ObjectGuid,
                        Name = app.ApplicationName,
                        Author = appInfoProps.Author,
                        Version = appInfoProps.Version,
                        Description = appInfoProps.Description,
                        BuildChecksum = lmmChecksumHash,
                        ChildApplications = node.CommitApplications(),
                    };

                    applications.Add(commitApplication);
                }
                else if (typeof(IPlcLogicObject).IsAssignableFrom(node.ObjectType) ||
                    typeof(IFolderObject).IsAssignableFrom(node.ObjectType))
                {
                    // Example: called on a device whose subtree is PlcLogic, then App A, then App
                    // B, this yields one entry A with child B, because the PlcLogic level is
                    // flattened.
                    applications.AddRange(node.CommitApplications());
                }
            }

            return applications;
        }

        /// <summary>
        /// Results come in depth-first pre-order, with each node followed by its descendants when
        /// recurse is set.
        /// </summary>
        public static IEnumerable<IPSNode> GetNodes(this IPSNode self, 
            bool includeSelf, 
            bool recurse, 
            bool recurseStopOnPlc = true)
        {
            if (includeSelf)
            {
                yield return self;
            }

            foreach (var childNode in self.GetNodes())
            {
                // Skipping here drops the PLC device and its whole subtree.
                if (recurseStopOnPlc && childNode.IsPlcDevice())
                {
                    continue;
                }

                yield return childNode;

                if (recurse)
                {
                    // The nested call uses the default recurseStopOnPlc of true, so PLC devices
                    // below the first level are skipped even when the caller passed false.
                    foreach (var childofChild in childNode.GetNodes(false, true))
                    {
                        yield return childofChild;
                    }
                }

            }
        }

        /// <summary>
        /// Returns true only when the node is a device object, carries the device property, the
        /// repository knows the device and a PLC filter can be created and matches it.
        /// </summary>
        public static bool IsPlcDevice(this IPSNode self)
        {
            if (typeof(IDeviceObject).IsAssignableFrom(self.ObjectType))
            {
                var devProp= APEnvironment.ObjectMgr.GetMetaObjectStub(self.ProjectHandle, self.ObjectGuid).GetProperty(GUID_DEVICEPROPERTY) as IDeviceProperty;
                if (devProp != null)
                {
                    IDeviceDescription devDescription = APEnvironment.DeviceRepository.GetDevice(devProp.DeviceIdentification);
                    IDeviceCatalogueFilter plcFilter = APEnvironment.TryCreatePlcFilter();
                    return plcFilter != null && devDescription != null && plcFilter.Match(devDescription);
                }
            }
            return false;
        }
        /// <summary>
        /// Each call fetches the meta object stub again rather than caching it.
        /// </summary>
        public static bool IsHidden(this IPSNode self)
        {
            return APEnvironment.ObjectMgr.GetMetaObjectStub(self.ProjectHandle, self.ObjectGuid).IsHidden();
        }
        public static bool IsTransient(this IPSNode self)
        {
            return APEnvironment.ObjectMgr.GetMetaObjectStub(self.ProjectHandle, self.ObjectGuid).IsTransient();
        }
    }
}
