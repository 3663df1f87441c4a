/*
 * Enforces a direction prefix on the names of cyclic links during renaming: subscribe links must
 * start with Subscribe_Prefix and all other links with Publish_Prefix. The ObjectRenaming handler
 * registered at initialisation throws ValidationException to reject a name without the prefix.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Utilities;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Links.Mappings;
using FenveZa.OfflineCyclicData.Properties;
using FenveZa.OfflineCyclicData.Sections;

namespace FenveZa.OfflineCyclicData.SystemEventHandlers
{
    [TypeGuid("{3CDB2E12-46EB-47EE-8B15-45FE3CF997B2}")]
    [SystemInterface("FenveZa.OfflineCyclicData.SystemEventHandlers.OnRename")]
    internal class OnRename : ISystemInstanceRequiresInitialization
    {
        #region ISystemInstanceRequiresInitialization Implementation

        public void OnAllSystemInstancesAvailable()
        {
            SystemInstances.ObjectMgr.ObjectRenaming += OnObjectRenaming;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The type is checked on the stub first, so the full object is read only for cyclic links.
        /// Example: renaming a subscribe link without the subscribe prefix throws, and the message
        /// names both the new name and the required prefix.
        /// </summary>
        private void OnObjectRenaming(object sender, ObjectRenamingEventArgs e)
        {
            var metaObjStub = SystemInstances.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(ICyclicLink).IsAssignableFrom(metaObjStub.ObjectType))
            {
                var prefix = ReturnPrefix(e.ProjectHandle, e.ObjectGuid);
                if (!e.NewName.StartsWith(prefix))
                {
                    throw new ValidationException($"{e.NewName} is an invalid name. The prefix {prefix} is required.");
                }
            }
        }

        /// <summary>
        /// Returns an empty string when the object can't be read as a cyclic link. Since every
        /// string starts with the empty string, such a rename then passes the check.
        /// </summary>
        private string ReturnPrefix(int projectHandle, Guid objectGuid)
        {
            var action = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
            if (action != null && action.Object is ICyclicLink)
            {
                return (action.Object as ICyclicLink).LinkDirection == LinkDirection.Subscribe
                    ? CommonResources.Subscribe_Prefix
                    : CommonResources.Publish_Prefix;
            }

            return string.Empty;
        }

        #endregion
    }
}
