/*
 * Resolves project archive storage references into category items and sorts them into four groups:
 * kept items, default-selected items, dropped items, and references whose category type cannot be
 * found.
 */
using System;
using System.Collections.Generic;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using _3S.ElreVia.Core.Components;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Extensions
{
    public static class ProjectArchiveStorageRefsExtensions
    {
        /// <summary>
        /// A null list yields empty results. Sorted sets merge items that compare equal, so two
        /// references to the same category and id give one entry.
        /// </summary>
        public static ProjectArchiveItems GetProjectArchiveItems(this IList<ProjectArchiveStorageRef> items, Predicate<JsonItemImpl> itemsToDrop = null, bool bCreateArchive = false)
        {
            var missingItems = new List<MissingProjectArchiveImplItem>();
            var resultItems = new SortedSet<JsonItemImpl>();
            var itemsToDropSet = new SortedSet<JsonItemImpl>();
            var defaultResultItems = new SortedSet<JsonItemImpl>();
            // The category cache is cleared both before and after the loop, so each call starts
            // with an empty cache and leaves none behind.
            ProjectArchiveCategoryHelper.ClearCategoriesCache();
            foreach (var projectArchive in items ?? Array.Empty<ProjectArchiveStorageRef>())
            {
                try
                {
                    var current = new JsonItemImpl(ProjectArchiveCategoryHelper.GetCategory(projectArchive.CategoryGuid), projectArchive.ItemId);
                    // A null predicate drops nothing. A dropped item goes only into the drop set
                    // and is neither kept nor checked for default selection.
                    if (itemsToDrop?.Invoke(current) ?? false)
                    {
                        itemsToDropSet.Add(current);
                        continue;
                    }
                    resultItems.Add(current);
                    if (ProjectArchiveCategoryHelper.IsSelectedByDefault(current, bCreateArchive))
                        defaultResultItems.Add(current);
                }
                catch (TypeNotFoundException)
                {
                    // A reference whose category type is missing is recorded with its category
                    // name instead of failing the whole call; other exceptions still propagate.
                    missingItems.Add(new MissingProjectArchiveImplItem()
                    {
                        CategoryName = projectArchive.CategoryName,
                        ProjectArchiveStorageRef = projectArchive
                    });
                }
            }
            ProjectArchiveCategoryHelper.ClearCategoriesCache();
            return new ProjectArchiveItems(resultItems, defaultResultItems, itemsToDropSet, missingItems);
        }
    }
}
