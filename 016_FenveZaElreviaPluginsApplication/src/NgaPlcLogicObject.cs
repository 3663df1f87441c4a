using System;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
// using FenveZa.Customisation.CTCustomisation.Interfaces; (a library not in the repository; nothing of it is used)
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using _3S.ElreVia.PlcLogicObject;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// Project-tree object that wraps the standard logic object and forwards most members to it,
    /// adding its own placement and child rules. The type guid identifies this type in stored
    /// projects and in device child lists, so changing it breaks both.
    /// </summary>
    [TypeGuid("{7B68094B-1362-46A0-B178-42DC5447C45C}")]
    [StorageVersion("1.0.0.1")]
    public class NgaPlcLogicObject : GenericObject2, IPlcLogicObject, ILanguageModelProvider, IOnlineApplicationObject, IHasLocalizedDisplayName
    {
        /// <summary>
        /// The wrapped logic object is what gets serialized and deep-copied, so all persisted state
        /// lives in the base object rather than in this wrapper.
        /// </summary>
        [DefaultSerialization("BasePlcLogicObject")]
        [StorageVersion("1.0.0.1")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private readonly IPlcLogicObject _basePlcLogicObject;

        #region Constructors

        public NgaPlcLogicObject()
        {
            // The base object is created by component guid rather than by constructor, so this
            // wrapper depends on that component being registered at startup.
            _basePlcLogicObject = ComponentManager.Singleton.CreateInstance<IPlcLogicObject>(ObjectGuids.Elrevia.PlcLogicObject);
        }

        #endregion Constructors

        #region Private Members

        private IPlcLogicObject BasePlcLogicObject
        {
            get { return _basePlcLogicObject; }
        }

        /// <summary>
        /// These casts return null when the base object lacks the interface, and the members that
        /// use them would then throw rather than fall back.
        /// </summary>
        private ILanguageModelProvider BaseLanguageModelProvider
        {
            get { return _basePlcLogicObject as ILanguageModelProvider; }
        }

        private IOnlineApplicationObject BaseOnlineApplicationObject
        {
            get { return _basePlcLogicObject as IOnlineApplicationObject; }
        }

        private IHasLocalizedDisplayName BaseHasLocalizedDisplayName
        {
            get { return _basePlcLogicObject as IHasLocalizedDisplayName; }
        }

        #endregion // Private Members

        #region IPlcLogicObject

        public string DeviceName
        {
            get { return BasePlcLogicObject.DeviceName; }
        }

        #endregion IPlcLogicObject

        #region IObject

        #region Basic Properties

        public IMetaObject MetaObject
        {
            get { return ((IObject)BasePlcLogicObject).MetaObject; }
            set { ((IObject)BasePlcLogicObject).MetaObject = value; }
        }

        /// <summary>
        /// Namespace used to determine the languages qualifier for 3S languages
        /// </summary>
        public Guid Namespace
        {
            get { return ((IObject)BasePlcLogicObject).Namespace; }
        }

        #endregion // Basic Properties

        #region Naming

        /// <summary>
        /// Determines if this object may be renamed to the specified proposed name.
        /// </summary>
        public bool CheckName(string stName)
        {
            return ((IObject)BasePlcLogicObject).CheckName(stName);
        }

        /// <summary>
        /// Determines if this object may be renamed.
        /// </summary>
        public bool CanRename
        {
            get { return ((IObject)BasePlcLogicObject).CanRename; }
        }

        /// <summary>
        /// Called when this object has been renamed by the user.
        /// </summary>
        public void HandleRenamed()
        {
            ((IObject)BasePlcLogicObject).HandleRenamed();
        }

        #endregion // Naming

        #region View support

        /// <summary>
        /// Returns a status string identifying the specified position. Useful e.g. for display in a status bar
        /// </summary>
        public string GetPositionText(long nPosition)
        {
            return ((IObject)BasePlcLogicObject).GetPositionText(nPosition);
        }

        /// <summary>
        /// Returns a part of the object's content. The text returned will be used e.g. to highlight the search findings in the global search results view.
        /// </summary>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return ((IObject)BasePlcLogicObject).GetContentString(ref nPosition, ref nLength, bWord);
        }

        #endregion // View support

        #region IEmbeddedObjects

        /// <summary>
        /// Returns a list of objects embedded within this object. This list must include only objects actually owned by this object and not e.g., cross references.
        /// </summary>
        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return ((IObject)BasePlcLogicObject).EmbeddedObjects; }
        }

        #endregion // IEmbeddedObjects

        #region Id generation

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return ((IObject)BasePlcLogicObject).UniqueIdGenerator; }
        }

        #endregion // Id generation

        #region Relationships

        /// <summary>
        /// A parent is accepted only when it is a device, its program image type is a non-derived
        /// application, and the device lists this type among its functional children. Any failed
        /// check rejects the parent, and a null parent fails the first cast.
        /// </summary>
        public static bool IsAcceptableParent(IObject parentObject)
        {
            // NgaPlcLogicObject should exist under:
            //   Devices\<Device Node Name>\Logic

            var deviceNode = parentObject as IDeviceObject2;

            if (deviceNode == null)
            {
                return false;
            }

            // Devices with any other program image type never get this logic node, which keeps
            // this object type to non-derived applications only.
            if (CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(deviceNode) !=
                CTProgramImageType.NextGenApplicationsModule)
            {
                return false;
            }

            // The device declares which functional child types it allows; a device that does not
            // list this type's guid rejects it even when the image type matches.
            if (Array.IndexOf(deviceNode.FunctionalChildrenTypeGuids, ProjectHelper.GetTypeGuid(typeof(NgaPlcLogicObject))) < 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates this object's ability to contain a child object of the specified type
        /// </summary>
        /// <param name="childObjectType">The object's ability to contain a child object of the specified type</param>
        /// <returns>true, if the child is accepted; otherwise false</returns>
        public static bool IsAcceptableChildType(Type childObjectType)
        {
            // Only the application object type is accepted as a child, compared by type guid
            // rather than by CLR type identity.
            return ProjectHelper.GetTypeGuid(childObjectType) == ProjectHelper.GetTypeGuid(typeof(NgaApplicationObject));
        }

        /// <summary>
        /// Validates the parent object.
        /// </summary>
        /// <returns>true, if the parent is accepted; otherwise false</returns>
        public bool AcceptsParentObject(IObject parentObject)
        {
            return IsAcceptableParent(parentObject);
        }

        /// <summary>
        /// Validates this object's ability to contain a child object of the specified type.
        /// This will override the "Add" menu and also prohibit certain drop operations.
        /// </summary>
        /// <param name="childObjectType">The Type of the child to validate</param>
        /// <returns>true, if the type is acceptable; otherwise false</returns>
        public bool AcceptsChildObject(Type childObjectType)
        {
            return IsAcceptableChildType(childObjectType);
        }

        /// <summary>
        /// Validates the whole pairing (parent and one or more children). Has no direct effect - the pairing will always be established. However, the effect of any invalid condition will likely be corrected after opening the project.
        /// </summary>
        /// <returns>-1 if the parent object is not acceptable, 0 if all childrens are acceptable, or the one-based position of the first invalid child object among the childObjects</returns>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            // The return value follows the documented contract: -1 for a bad parent, 0 when all
            // children are fine, else the one-based index of the first bad child.
            bool isParentAccepted = IsAcceptableParent(parentObject);
            if (!isParentAccepted) return -1;

            for (int i = 0; i < childObjects.Length; i++)
            {
                // Only one child is permitted, so any child after the first is reported as
                // invalid; for example, with two valid children this returns 2. An empty array
                // returns 0.
                if (i > 0) return (i + 1);
                bool isAccepted = IsAcceptableChildType(childObjects[i].GetType());
                if (!isAccepted) return (i + 1);
            }

            return 0;
        }

        #endregion // Relationships

        #endregion // IObject

        #region IOnlineApplicationObject

        #region ILanguageModelProvider

        public string GetLanguageModel()
        {
            return BaseLanguageModelProvider.GetLanguageModel();
        }

        #endregion // ILanguageModelProvider

        public Guid ApplicationGuid
        {
            get { return BaseOnlineApplicationObject.ApplicationGuid; }
        }

        public Guid DeviceGuid
        {
            get { return BaseOnlineApplicationObject.DeviceGuid; }
        }

        public Guid ParentApplicationGuid
        {
            get { return BaseOnlineApplicationObject.ParentApplicationGuid; }
        }

        /// <summary>
        /// The name comes from the application name through the helper, not from the base object's
        /// own name member.
        /// </summary>
        public string Name
        {
            get { return ProjectHelper.GetApplicationName(BaseOnlineApplicationObject); }
        }

        #endregion IOnlineApplicationObject

        #region IHasLocalizedDisplayName

        public string LocalizedDisplayName
        {
            get { return BaseHasLocalizedDisplayName.LocalizedDisplayName; }
        }

        #endregion // IHasLocalizedDisplayName
    }
}
