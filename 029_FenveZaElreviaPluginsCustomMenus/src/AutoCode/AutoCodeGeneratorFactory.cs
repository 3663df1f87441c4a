/*
 * Creates the AutoCode generator for a custom menu collection object, first giving a new Guid to
 * each menu whose MenuGuid is empty. The scan reads the collection and records such menus by
 * collection index and menu number. It then takes the same object for modification and assigns the
 * Guids there. The object is passed back to SetObject whether or not an assignment fails.
 */
using _3S.ElreVia.Core.Components;
using FenveZa.MachineControlStudio.AutoCode;
using Guid = System.Guid;
using String = System.String;
using FenveZa.MachineControlStudio.Common;
using _3S.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;

namespace FenveZa.Elrevia.Plugins.CustomMenus.AutoCode
{
    /// <summary>
    /// AutoCode related factory class, for creating instances of the AutoCodeGenerator Implementation class. Only one per project.
    /// </summary>
    [TypeGuid("{26F933DD-4F00-4181-A635-137C00E3E011}")]
    public class AutoCodeGeneratorFactory : IAutoCodeGeneratorFactory
    {
        /// <inheritdoc/>
        public IAutoCodeGenerator CreateCodeGenerator(IObject masterObject)
        {
            // This runs before the generator is created because the generator keys its GVL entries
            // by MenuGuid. Two menus left at Guid.Empty would make the dictionary Add in
            // GetParameterAccessEntries throw on a duplicate key.
            CheckCustomMenuGuids(masterObject.MetaObject.ProjectHandle, masterObject.MetaObject.ObjectGuid);

            return new AutoCodeGenerator();
        }

        /// <inheritdoc/>
        public void Dispose()
        {

        }

        /// <summary>
        /// Check for Guids of custom menus in the project to ensure valid parameter references on download
        /// </summary>
        /// <param name="projectHandle">Currently active project</param>
        /// <param name="customMenuCollectionId">Guid of custom menus above the checked programmable object</param>
        private void CheckCustomMenuGuids(int projectHandle, Guid customMenuCollectionId)
        {
            ICustomMenuCollections customMenuCollections = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, customMenuCollectionId)?.Object as ICustomMenuCollections;
            if (customMenuCollections != null)
            {
                Guid customMenuCollectionsGuid = customMenuCollections.MetaObject.ObjectGuid;
                // Maps a collection index to the menu numbers of its menus that lack a Guid. For
                // example, collection 0 with menus 3 and 7 unset gives {0: [3, 7]}.
                var dict = new Dictionary<int, List<int>>();
                foreach (ICustomMenuCollection collection in customMenuCollections.MenuCollectionsList)
                {
                    // foreach gives no position, so IndexOf supplies the index that
                    // GetMenuCollection later uses to find the collection again.
                    int collectionIndex = customMenuCollections.MenuCollectionsList.IndexOf(collection);
                    foreach (ICustomMenu menu in collection.MenusList)
                    {
                        if (menu.MenuGuid == Guid.Empty)
                        {
                            if (dict.ContainsKey(collectionIndex))
                            {
                                dict[collectionIndex].Add(menu.MenuNumber);
                            }
                            else
                                dict.Add(collectionIndex, new List<int>() { menu.MenuNumber });
                        }
                    }
                }

                if (dict.Count > 0)
                {
                    // The object read above is only scanned. The changes go through the object
                    // obtained for modification, looked up by the same Guid.
                    IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, customMenuCollectionsGuid);

                    ICustomMenuCollections collections = metaObj.Object as ICustomMenuCollections;

                    bool saved = false;
                    try
                    {
                        foreach (KeyValuePair<int, List<int>> collection in dict)
                        {
                            foreach (int menuNum in collection.Value)
                            {
                                collections.GetMenuCollection(collection.Key).GetMenu(menuNum).MenuGuid = Guid.NewGuid();
                            }
                        }
                        saved = true;
                    }
                    finally
                    {
                        // This runs even if an assignment throws. In that case saved stays false,
                        // so partial changes are handed back unsaved.
                        APEnvironment.ObjectMgr.SetObject(metaObj, saved, this);
                    }
                }
            }
        }
    }
}
