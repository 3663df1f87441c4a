/*
 * Decides whether an auto-code folder is hidden in the project tree. Each overload resolves its
 * input to an object through APEnvironment.ObjectMgr and passes it to the IObject overload, which
 * hides a folder only when it has no children or every child is itself hidden.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using System;
using System.Linq;

namespace FenveZa.MachineControlStudio.AutoCode.AutoCodeObjects
{
    [TypeGuid("{9BA1CD76-DC7F-46EB-BC77-DD013CB9A6D9}")]
    public class AutoCodeFolderObjectHiddenObjectAdornerAdorner : IHiddenObjectAdorner
    {
        #region IHiddenObjectAdorner
        public bool ShouldBeHidden(IMetaObjectStub mos)
        {
            return ShouldBeHidden(
                APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle,
                mos.ObjectGuid).Object);
        }

        /// <summary>
        /// Objects that are not an AutoCodeFolderObject are never hidden here. For example, a
        /// folder holding a hidden AutoCodeGVLObject and an AutoCodePOUObject whose IsHidden is
        /// false stays visible, because All fails on the second child.
        /// </summary>
        public bool ShouldBeHidden(IObject obj)
        {
            if (!ProjectHelper.IsObjectOfType<AutoCodeFolderObject>(obj))
            {
                return false;
            }

            if (!obj.MetaObject.SubObjectGuids.Any())
            {
                return true;
            }

            return obj.MetaObject.SubObjectGuids.All(g =>
                {
                    var o = APEnvironment.ObjectMgr.GetObjectToRead(obj.MetaObject.ProjectHandle, g).Object;
                    // A child counts as hidden through the IsHidden flag of an IAutoCodeObject or
                    // by being an IHiddenObject. Any other child keeps the folder visible.
                    return (o as IAutoCodeObject)?.IsHidden == true || ProjectHelper.IsObjectOfType<IHiddenObject>(o);
                });
        }

        public bool ShouldBeHidden(int projectHandle, Guid objectGuid)
        {
            return ShouldBeHidden(
                APEnvironment.ObjectMgr.GetObjectToRead(projectHandle,
                objectGuid).Object);
        }
        #endregion
    }
}
