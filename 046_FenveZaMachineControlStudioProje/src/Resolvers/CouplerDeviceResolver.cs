/*
 * Compares the modules fitted on a scanned coupler with the module devices under the matching
 * project coupler and applies the differences to the project. The constructor pairs both lists by
 * position into module entries, and each entry derives its own action from its descriptions.
 * CanResolve requires that no entry be out of scope. Resolve then carries out removals,
 * replacements and additions as one undoable compound action, using the project coupler given to
 * the constructor.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;
using static _3S.ElreVia.Core.SystemInstances;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.NetworkScanner;

namespace FenveZa.MachineControlStudio.ProjectBuilder.Resolvers
{
    public class CouplerDeviceResolver : DeviceResolver, ICouplerDeviceResolver
    {
        /// <summary>
        /// One entry per position: first one per online module in fitted order, then one for each
        /// project module beyond that count.
        /// </summary>
        private List<CouplerModuleDeviceResolver> _moduleResolvers;

        public IEnumerable<ICouplerModuleDeviceResolver> ModuleResolvers => _moduleResolvers;

        private IDeviceObject _projectCoupler;

        public CouplerDeviceResolver(IDeviceObject projectCoupler, INetworkCoupler coupler)
        {
            _moduleResolvers = new List<CouplerModuleDeviceResolver>();

            _projectCoupler = projectCoupler;
            // Each online module starts with only its online side set, so until it is paired it
            // resolves as an unknown device to add.
            foreach (var module in coupler.FittedModules)
            {
                _moduleResolvers.Add(new CouplerModuleDeviceResolver(module));
            }

            int handle = projectCoupler.MetaObject.ProjectHandle;
            List<IDeviceObject> projectdevices = new List<IDeviceObject>();
            // Only children whose identification type equals the cache's module type count as
            // modules. The order of SubObjectGuids decides the pairing.
            foreach (var guid in projectCoupler.MetaObject.SubObjectGuids)
            {
                IDeviceObject curDevice = ObjMrg.GetObjectToRead(handle, guid).Object as IDeviceObject;
                if (curDevice?.DeviceIdentification != null && curDevice.DeviceIdentification.Type == coupler.Cache.ModuleType)
                    projectdevices.Add(curDevice);
            }
            for (int i = 0; i < projectdevices.Count; ++i)
            {
                var id = projectdevices[i].DeviceIdentification.Id;
                var guid = projectdevices[i].MetaObject.ObjectGuid;
                // The project description is looked up in the coupler's cache by the project
                // device's id, not read from the device object.
                var devdesc = ((IDictionary<string, IDeviceDescription>)coupler.Cache)[id];

                // Pairing is purely positional. With 3 online and 5 project modules, entries 0 to
                // 2 get both sides and two project-only entries are appended. With 5 online and 3
                // project modules, the last two entries stay online-only.
                if( _moduleResolvers.Count > i )
                {
                    _moduleResolvers[i].ProjectDeviceDescription = devdesc;
                    _moduleResolvers[i].ProjectDeviceGuid = guid;
                }
                else
                {
                    _moduleResolvers.Add(new CouplerModuleDeviceResolver(id, devdesc) { ProjectDeviceGuid = guid });
                }
            }
        }

        public override bool CanResolve()
        {
            // Stricter than the base check: resolvable only if every entry is, and an empty list
            // counts as resolvable.
            return _moduleResolvers.TrueForAll(r => r.ProjectResolutionAction != ProjectResolutionAction.Out_of_Scope);
        }

        public override bool Resolve()
        {
            int handle = _projectCoupler.MetaObject.ProjectHandle;
            Guid parent = _projectCoupler.MetaObject.ObjectGuid;

            var undoman = ObjMrg.GetUndoManager(handle);

            try
            {
                // The finally block closes the compound action even when an unknown action makes
                // the loop throw.
                undoman.BeginCompoundAction("DeviceResolver_Resolve");
                // Devices to add, with the project device they replace (if any)
                List<Tuple<Guid, IDeviceDescription, int>> moduleUnknownReplace = new List<Tuple<Guid, IDeviceDescription, int>>();
                // Insertion index of the next kept or added module; removed and out-of-scope
                // entries do not advance it. For entries Ok, Replace_module, Remove_module,
                // Add_unknown_device, the replacement gets index 4 and the addition gets index 5.
                int index = 3;

                foreach (var moduleResolver in _moduleResolvers)
                {
                    switch (moduleResolver.ProjectResolutionAction)
                    {
                        case ProjectResolutionAction.Ok:
                            index++;
                            break;
                        case ProjectResolutionAction.Add_unknown_device:
                            moduleUnknownReplace.Add(new Tuple<Guid, IDeviceDescription, int>(Guid.Empty, moduleResolver.OnlineDeviceDescription, index));
                            index++;
                            break;
                        case ProjectResolutionAction.Remove_module:
                            // Project-only modules are removed at once, inside the loop.
                            if (moduleResolver.ProjectDeviceGuid != Guid.Empty)
                                ObjMrg.RemoveObject(handle, moduleResolver.ProjectDeviceGuid);
                            break;
                        case ProjectResolutionAction.Replace_unknown_device:
                        case ProjectResolutionAction.Replace_module:
                            var projectGuid = Guid.Empty;
                            if (moduleResolver.ProjectDeviceGuid != Guid.Empty)
                                projectGuid = moduleResolver.ProjectDeviceGuid;
                            moduleUnknownReplace.Add(new Tuple<Guid, IDeviceDescription, int>(projectGuid, moduleResolver.OnlineDeviceDescription, index));
                            index++;
                            break;
                        case ProjectResolutionAction.Out_of_Scope:
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }

                // remove project devices that are being replaced
                foreach (var module in moduleUnknownReplace)
                {
                    // All replaced project devices are removed before any addition, so the
                    // recorded indices apply to a child list that no longer holds them.
                    if (module.Item1 != Guid.Empty)
                        ObjMrg.RemoveObject(handle, module.Item1);
                }

                foreach (var module in moduleUnknownReplace)
                {
                    if (module.Item2 != null)
                        AddDevice(handle, parent, module.Item2, module.Item3);
                }
            }
            finally
            {
                undoman.EndCompoundAction();
            }

            // Reports success whatever was done; failures surface only as exceptions.
            return true;
        }
    }
}
