/*
 * Wraps a standard PLC logic object the same way as the application wrapper. The wrapped instance
 * is serialized as a field, and the IObject, language-model, online and display-name members
 * forward to it through cast properties. Its own rules restrict placement. It is accepted only
 * directly under a device that reports DriveUserProgram, lists this type's GUID among its
 * functional child types and has no PLC logic child yet. As a child it accepts a single
 * DupApplicationObject and nothing else.
 */
using _3S.ElreVia;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.PlcLogicObject;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using System;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    [TypeGuidAttribute("{6EC04EEC-5417-4bb6-8E68-47A2B147AA36}")]
    [StorageVersionAttribute("1.0.0.1")]
    public class DupPlcLogicObject : GenericObject2, IPlcLogicObject, ILanguageModelProvider, IOnlineApplicationObject, IHasLocalizedDisplayName
    {
        #region Backup Object

        /// <summary>
        /// The wrapped PLC logic object, stored under the serialization name BasePlcLogicObject and
        /// reached by every forwarding member.
        /// </summary>
        [DefaultSerializationAttribute("BasePlcLogicObject")]
        [StorageVersionAttribute("1.0.0.1")]
        [DefaultDuplicationAttribute(DuplicationMethod.Recreate)]
        private IPlcLogicObject _basePlcLogicObject;

        #endregion

        #region Class

        public DupPlcLogicObject()
        {
            // Created at construction, so the forwarding members can rely on a target being
            // present from the start.
            _basePlcLogicObject = ComponentManager.Singleton
                .CreateInstance<IPlcLogicObject>(ObjectGuids.Elrevia.PlcLogicObject);
        }

        #endregion

        #region BaseProperties

        /// <summary>
        /// The original PlcLogicObject
        /// </summary>
        private IPlcLogicObject BasePlcLogicObject => _basePlcLogicObject;

        /// <summary>
        /// Cast on every read; GetLanguageModel, the online members and LocalizedDisplayName rely
        /// on the wrapped object implementing these interfaces.
        /// </summary>
        private ILanguageModelProvider BaseLanguageModelProvider => _basePlcLogicObject as ILanguageModelProvider;

        private IOnlineApplicationObject BaseOnlineApplicationObject => _basePlcLogicObject as IOnlineApplicationObject;

        private IHasLocalizedDisplayName BaseHasLocalizedDisplayName => _basePlcLogicObject as IHasLocalizedDisplayName;

        #endregion

        #region IPlcLogicObject

        public string DeviceName => BasePlcLogicObject.DeviceName;

        #endregion
        #region IObject

        public IMetaObject MetaObject
        {
            get => BasePlcLogicObject.MetaObject;
            set => BasePlcLogicObject.MetaObject = value;
        }

        public Guid Namespace => BasePlcLogicObject.Namespace;

        public bool CheckName(string stName)
        {
            return BasePlcLogicObject.CheckName(stName);
        }

        /// <summary>
        /// Unlike the application wrapper, renaming follows whatever the wrapped object allows.
        /// </summary>
        public bool CanRename => BasePlcLogicObject.CanRename;

        public void HandleRenamed()
        {
            BasePlcLogicObject.HandleRenamed();
        }

        public string GetPositionText(long nPosition)
        {
            return BasePlcLogicObject.GetPositionText(nPosition);
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return BasePlcLogicObject.GetContentString(ref nPosition, ref nLength, bWord);
        }

        public IEmbeddedObject[] EmbeddedObjects => BasePlcLogicObject.EmbeddedObjects;

        public IUniqueIdGenerator UniqueIdGenerator => BasePlcLogicObject.UniqueIdGenerator;

        public bool AcceptsParentObject(IObject parentObject)
        {
            #region V3.5.2.0
            
            // The parent itself must be the device: no device above it is searched and the wrapped
            // object's rule is not consulted. A null parent fails the as-cast and is refused.
            IDeviceObject2 deviceObj = parentObject as IDeviceObject2;
            if (deviceObj == null)
                return false;
            
            if (CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(deviceObj) != CTProgramImageType.DriveUserProgram)
                return false;
            
            // TypeGuidAttribute.FromObject(this) gives this class's type GUID, which the device
            // must list among its functional child types.
            if (Array.IndexOf(deviceObj.FunctionalChildrenTypeGuids, TypeGuidAttribute.FromObject(this).Guid) < 0)
                return false;

            // Any existing child assignable to IPlcLogicObject, including another instance of this
            // class, blocks a second one.
            foreach (Guid subObjectGuid in parentObject.MetaObject.SubObjectGuids)
            {
                IMetaObjectStub metaObject = SystemInstances.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, subObjectGuid);
                if (typeof(IPlcLogicObject).IsAssignableFrom(metaObject.ObjectType))
                {
                    return false;
                }
            }
            return true;
            #endregion
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            #region V3.5.2.0
            // Restrict more than one ApplicationObject
            if (typeof(ICTApplication).IsAssignableFrom(childObjectType) &&
                ProjectHelper.GetTypeGuid(childObjectType) == ProjectHelper.GetTypeGuid(typeof(DupApplicationObject)))
            {
                // Accepted only while no existing child's type is assignable to ICTApplication.
                // With none present the count is 0 < 1 and the child is accepted; with one present
                // it is refused.
                return MetaObject.SubObjectGuids.Select(subGuid =>
                        SystemInstances.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, subGuid))
                    .Count(mt => typeof(ICTApplication).IsAssignableFrom(mt.ObjectType)) < 1;
            }
            // Every other child type is refused, even ones the wrapped object would accept.
            return false;
            #endregion
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return BasePlcLogicObject.CheckRelationships(parentObject, childObjects);
        }

        #endregion

        #region ILanguageModelProvider

        public string GetLanguageModel()
        {
            return BaseLanguageModelProvider.GetLanguageModel();
        }

        #endregion

        #region IOnlineApplicationObject

        public Guid ApplicationGuid => BaseOnlineApplicationObject.ApplicationGuid;

        public Guid DeviceGuid => BaseOnlineApplicationObject.DeviceGuid;

        public Guid ParentApplicationGuid => BaseOnlineApplicationObject.ParentApplicationGuid;

        /// <summary>
        /// Name is built by ProjectHelper.GetApplicationName from the wrapped online object instead
        /// of being forwarded directly.
        /// </summary>
        public string Name => ProjectHelper.GetApplicationName(BaseOnlineApplicationObject);

        #endregion

        #region IHasLocalizedDisplayName

        public string LocalizedDisplayName => BaseHasLocalizedDisplayName.LocalizedDisplayName;

        #endregion
    }
}
