/*
 * Keeps mapping names in cyclic links in step with renamed coupler modules. Once all system
 * instances are available, it subscribes to the object manager's rename event. On each rename of a
 * device whose categories contain 42007, it scans the read-only links for mappings owned by the
 * renamed object. Each affected link is opened for modification, and the old name is replaced by
 * the new one in those mappings' names. The link is then handed back with a flag saying whether
 * the edit completed.
 */
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.Common;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Links.Mappings;


namespace FenveZa.OfflineCyclicData.SystemEventHandlers
{
    [TypeGuid("{5AE7FE20-2E8D-4BA8-9F56-C616ECFBC3BD}")]
    [SystemInterface("FenveZa.OfflineCyclicData.SystemEventHandlers.MappingUpdater")]
    internal class MappingUpdater : ISystemInstanceRequiresInitialization
    {
        #region Helpers

        private static ILinkManager LinkMgr
        {
            get
            {
                return CyclicSysInstances.LinkManager;
            }
        }

        private static IMappingHelper MappingHelper
        {
            get
            {
                return CyclicSysInstances.MappingHelper;
            }
        }

        private static IObjectManager22 ObjMgr
        {
            get
            {
                return APEnvironment.ObjectMgr;
            }
        }

        #endregion

        #region ISystemInstanceRequiresInitialization Members

        public void OnAllSystemInstancesAvailable()
        {
            // Renames are tracked only from this subscription on; earlier renames are not seen.
            ObjMgr.ObjectRenamed += ObjMgr_ObjectRenamed;
        }

        private void ObjMgr_ObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            // Renames of objects that are not coupler modules are ignored entirely.
            if (IsCouplerModule(e.ProjectHandle, e.ObjectGuid))
            {
                foreach (ICyclicLink link in LinkMgr.GetReadOnlyLinks())
                {
                    // The read-only links only identify which links are affected; the edit is made
                    // on a separate copy fetched for modification.
                    if (link.Mappings.Any(m => m.Owner == e.ObjectGuid))
                    {
                        // Update owner names in mappings
                        IMetaObject metaObject = ObjMgr.GetObjectToModify(e.ProjectHandle, link.MetaObject.ObjectGuid);
                        bool success = true; // Don't save if there was an exception.
                        try
                        {
                            (metaObject.Object as ICyclicLink).Mappings.ToList().ForEach(m =>
                            {
                                if (m.Owner == e.ObjectGuid)
                                {
                                    // Replace swaps every occurrence of the old name as a
                                    // substring, for example "Mod1.Input" becomes "Mod2.Input"
                                    // when Mod1 is renamed to Mod2.
                                    m.Name = m.Name.Replace(e.OldName, e.NewName);
                                }
                            });
                        }
                        catch
                        {
                            success = false;
                        }
                        finally
                        {
                            // Putting this in finally means the object taken for modification is
                            // always returned; success false hands it back without saving the
                            // partial edit.
                            ObjMgr.SetObject(metaObject, success, this);
                        }
                    }
                }
            }
        }

        private static bool IsCouplerModule(int handle, System.Guid objectGuid)
        {
            IMetaObjectStub s = ObjMgr.GetMetaObjectStub(handle, objectGuid);

            // Only device objects are loaded; any other object type returns false from the stub
            // check alone.
            if (typeof(IDeviceObject).IsAssignableFrom(s.ObjectType))
            {
                IMetaObject objModule = ObjMgr.GetObjectToRead(handle, objectGuid);
                IDeviceObject15 module = objModule.Object as IDeviceObject15;
                if (module != null)
                {
                    // A device that does not expose IDeviceObject15 falls through and returns
                    // false.
                    return module.DeviceInfo.Categories.Contains(42007);
                }
            }

            return false;
        }
        #endregion
    }
}
