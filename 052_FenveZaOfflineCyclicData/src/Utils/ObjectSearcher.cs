using System;

using _3S.ElreVia.Core.Objects;
using static _3S.ElreVia.Core.SystemInstances;
using _3S.ElreVia.DeviceObject;

using FenveZa.OfflineCyclicData;

namespace FenveZa.OfflineCyclicData.Utils
{
    /// <summary>
    /// This class contains functions to find sub and related objects specified by type in the project tree. 
    /// </summary>
    internal class ObjectSearcher
    {
        /// <summary>
        ///  Search for an object above the given object in the tree.
        /// </summary>
        /// <typeparam name="T"> Type of object. </typeparam>
        /// <param name="startObject"> Start Object </param>
        /// <returns> Object above in tree </returns> 
        public static T FindObjectAbove<T>(IObject startObject)
        {
            // A null start object, a missing meta object, or an unreadable parent all give
            // default(T) rather than throwing.
            if (startObject == null) return default(T);

            var metaObject = startObject.MetaObject;
            if (metaObject == null) return default(T);

            var projectHandle = metaObject.ProjectHandle;
            var parentGuid = metaObject.ParentObjectGuid;

            // Checks parents only, never the start object itself, and stops at the root where the
            // parent is Guid.Empty.
            while (parentGuid != Guid.Empty)
            {
                var parent = ObjectMgr.GetObjectToRead(projectHandle, parentGuid);
                if (parent == null) return default(T);

                if (parent.Object is T)
                {
                    return (T)parent.Object;
                }
                parentGuid = parent.ParentObjectGuid;
            }

            return default(T);
        }

        /// <summary>
        /// Trys to search for object down or up in the tree. This function start on given Object and seek downwards. 
        /// If there is no suitable object then seek above for an object of specified type and search downwards again.
        /// </summary>
        public static TDownType LookUpDownSearch<TUpType, TDownType>(int handle, Guid objGuid) where TUpType : IObject
        {
            // The object itself is checked first; if it is already TUpType, the search runs only
            // downward from it.
            IMetaObject metaObject = ObjectMgr.GetObjectToRead(handle, objGuid);

            if (metaObject.Object is TUpType)
            {
                var searchResult = FindObjectBelow<TDownType>(handle, objGuid);
                if (searchResult != Guid.Empty)
                {
                    return (TDownType)(ObjectMgr.GetObjectToRead(handle, searchResult)).Object;
                }
            }
            else
            {
                // search on top
                var fwObject = FindObjectAbove<TUpType>(metaObject.Object);
                // With no TUpType ancestor the result is default(TDownType).
                if (fwObject != null)
                {
                    var searchResult = FindObjectBelow<TDownType>(handle, fwObject.MetaObject.ObjectGuid);
                    if (searchResult != Guid.Empty)
                    {
                        return (TDownType)(ObjectMgr.GetObjectToRead(handle, searchResult)).Object;
                    }
                }
            }

            return default(TDownType);
        }

        /// <summary>
        /// Find an sub object on given object context.
        /// </summary>
        /// <typeparam name="T">Type of object</typeparam>
        /// <param name="hProject">Project in which to operate</param>
        /// <param name="gdObject">Object context</param>
        /// <returns>Guid of the object below given context, or Guid.Empty</returns>
        public static Guid FindObjectBelow<T>(int hProject, Guid gdObject)
        {
            // Depth-first pre-order search: for each child, its whole subtree is searched before
            // the next sibling, and the first match wins.
            var objStub = ObjectMgr.GetMetaObjectStub(hProject, gdObject);

            foreach (var childGuid in objStub.SubObjectGuids)
            {
                IMetaObjectStub child = ObjectMgr.GetMetaObjectStub(hProject, childGuid);

                // Matches by assignability, so subtypes of T are found too.
                if (typeof(T).IsAssignableFrom(child.ObjectType))
                {
                    return childGuid;
                }

                Guid foundGuid = FindObjectBelow<T>(hProject, childGuid);

                if (foundGuid != Guid.Empty)
                {
                    return foundGuid;
                }
            }

            return Guid.Empty;
        }
        
        /// <summary>
        /// Unlike FindObjectAbove, this starts with the given object itself, so it can return
        /// parentGuid unchanged.
        /// </summary>
        public static Guid FindRtEthernetDevice(int projectHandle, Guid parentGuid)
        {
            bool hasParent = true;
            do
            {
                // The loop ends when a read returns null, which is expected at or above the root;
                // a read of Guid.Empty has to return null for that to happen.
                IMetaObject parent = ObjectMgr.GetObjectToRead(projectHandle, parentGuid);
                if (parent != null)
                {
                    IDeviceObject deviceObject = parent.Object as IDeviceObject;

                    if (deviceObject != null)
                    {
                        if (deviceObject.DeviceIdentification.Type == ModuleTypes.RtEthernet)
                        {
                            return parent.ObjectGuid;
                        }
                    }
                    parentGuid = parent.ParentObjectGuid;
                }
                else
                {
                    hasParent = false;
                }
            }
            while (hasParent);

            return Guid.Empty;
        }
    }

}
