using System;
using System.Collections.Generic;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.Elrevia.Customisation.SystemEventHandlers
{
    [SystemInterface("FenveZa.Elrevia.Customisation.SystemEventHandlers.PropertyCleanupManager")]
    [TypeGuid("{6C640F06-D48D-4638-9563-AAD1C73D4A47}")]
    class PropertyCleanupManager : BaseSystemEventHandler
    {
        #region constants
        /// <summary>
        /// Property GUIDs removed from every object of a project as it becomes the primary project.
        /// </summary>
        private static IEnumerable<Guid> PropertiesToRemove = new List<Guid>()
        {
            new Guid("{043b12d9-3d19-45c8-85be-477cc8e8560e}"), // MC_MoveAbsExefunctionBlockProperty
        };
        #endregion constants

        #region main Methods

        internal override void Init()
        {
            SystemInstances.Engine.Projects.BeforePrimaryProjectSwitched += Projects_BeforePrimaryProjectSwitched;
        }

        // The idea here is that we need to prevent the properties biven above from being stored in the project file so that
        // users channged from one IDE to another don't get errors when IDEs look for specific properties that other IDEs
        // have removed. This needs to be here rather than in the package into threre is no failure due to plugins not being 
        // loaded or initialised. This Handler will always be called as early as possible in the runtime of te IDE.
        private void Projects_BeforePrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (newProject == null)
            {
                return;
            }

            int handle = newProject.Handle;
            foreach (var item in SystemInstances.ObjectMgr.GetAllObjects(handle))
            {
                IMetaObject writableObj = null;

                try
                {
                    IMetaObjectStub objStub = SystemInstances.ObjectMgr.GetMetaObjectStub(handle, item);
                    foreach (var prop in PropertiesToRemove)
                    {
                        if (objStub.GetProperty(prop) != null)
                        {
                            // A writable copy is fetched once per object and reused for each
                            // property removed from it.
                            if (writableObj == null || !writableObj.IsToModify)
                            {
                                writableObj = SystemInstances.ObjectMgr.GetObjectToModify(objStub.ProjectHandle, objStub.ObjectGuid);
                            }

                            writableObj.RemoveProperty(prop);
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Runs even after an error, so removals already made on the writable copy are
                    // saved.
                    if (writableObj != null && writableObj.IsToModify)
                    {
                        SystemInstances.ObjectMgr.SetObject(writableObj, true, this);
                    }
                }
            }
        }
        #endregion main Methods
    }
}
