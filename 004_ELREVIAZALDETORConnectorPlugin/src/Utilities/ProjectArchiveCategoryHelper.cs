/*
 * Extension helpers that resolve project archive categories from guids and collect a project's
 * archive items as JsonItemImpl instances. Categories built from a guid are kept in a static
 * dictionary. ClearCategoriesCache empties it, and GetCategoryGuid reads a guid back from a
 * category's type attribute. GetItemsForProject asks every category the environment creates for
 * the project's item ids. GetDefaultItemsForProject filters those items by default selection, and
 * GetDownloadInformationItemsForProject returns only the download-information category's items.
 * When a category fails to list its items, the failure is reported as a message and does not
 * propagate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using _3S.ElreVia;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.ProjectArchive;

using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.UI;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    public static class ProjectArchiveCategoryHelper
    {
        /// <summary>
        /// Guid for the archive item category indicating downloadable code/binary item, does not really belong here, but is needed here
        /// </summary>
        public static readonly Guid DownloadInformationGuid = new Guid("B0B53F83-AF78-49aa-8133-0063F476BD7C");

        /// <summary>
        /// Cache keyed by category guid, so repeated lookups of one guid return the same category
        /// instance until ClearCategoriesCache runs.
        /// </summary>
        private static readonly Dictionary<Guid, IProjectArchiveCategory> _categories = new Dictionary<Guid, IProjectArchiveCategory>();

        private static IProjectArchiveCategory GetCategoryInternal(Guid categoryGuid)
        {
            // On a miss the environment creates the category and the result is stored, so the next
            // call with this guid skips creation.
            if (!_categories.TryGetValue(categoryGuid, out var category))
            {
                category = APEnvironment.CreateProjectArchiveCategory(categoryGuid);
                _categories.Add(categoryGuid, category);
            }

            return category;
        }
        

        /// <summary>
        /// Gets the (cached) category for the guid, or null if the guid is empty
        /// </summary>
        public static IProjectArchiveCategory GetCategory(this Guid categoryGuid)
        {
            // An empty guid never reaches the cache or the environment; callers such as the
            // ArchiveCategoryGuid setter then get a null category.
            if (categoryGuid == Guid.Empty)
            {
                return null;
            }

            return GetCategoryInternal(categoryGuid);
        }

        public static bool IsEmpty => _categories.Count == 0;

        public static void ClearCategoriesCache() => _categories.Clear();

        /// <summary>
        /// Gets the guid for an IProjectArchiveCategory instance
        /// </summary>
        public static Guid GetCategoryGuid(this IProjectArchiveCategory category)
        {
            return TypeGuidAttribute.FromObject(category).Guid;
        }

        public static bool IsDownloadInformation(this JsonItemImpl item)
        {
            return item.ArchiveCategoryGuid == DownloadInformationGuid;
        }

        public static bool IsDownloadInformation(this IProjectArchiveCategory category)
        {
            return category.GetCategoryGuid() == DownloadInformationGuid;
        }

        public static bool IsSelectedByDefault(this IProjectArchiveItem item, bool saveArchive)
        {
            var category = item.Category;
            // Categories implementing IProjectArchiveCategory3 decide per item id and per save
            // mode; all other categories apply one category-wide flag to every item.
            if (category is IProjectArchiveCategory3 v3)
            {
                return v3.IsArchiveItemSelectedByDefault(item.Id, saveArchive);
            }
            else
            {
                return category.SelectByDefault;
            }
        }


        public static IEnumerable<JsonItemImpl> GetDefaultItemsForProject(this int projectHandle, bool saveArchive)
        {
            // The query is deferred, so each enumeration of the result calls GetItemsForProject
            // again and queries every category anew.
            return projectHandle
                .GetItemsForProject()
                .SelectMany(kvp => kvp.Value)
                .Where(i => i.IsSelectedByDefault(saveArchive));
        }

        public static Dictionary<IProjectArchiveCategory, List<JsonItemImpl>> GetItemsForProject(this IProject project)
        {
            return GetItemsForProject(project.Handle);
        }

        public static Dictionary<IProjectArchiveCategory, List<JsonItemImpl>> GetItemsForProject(this int projectHandle)
        {
            var availableItems = new Dictionary<IProjectArchiveCategory, List<JsonItemImpl>>();
            // A category is left out of the dictionary when it returns null or no ids, so every
            // value list holds at least one item.
            foreach (var category in APEnvironment.CreateProjectArchiveCategories())
            {
                try
                {
                    var projectArchiveItems = category
                        .GetArchiveItemIds(projectHandle)
                        ?.Select(id => new JsonItemImpl(category, id))
                        .ToList();
                    if (projectArchiveItems != null && projectArchiveItems.Any())
                    {
                        availableItems.Add(category, projectArchiveItems);
                    }
                }
                catch (Exception e)
                {
                    // The failing category is skipped after the message is added, and the loop
                    // continues with the remaining categories.
                    ZALDETORMessage.CreateAndAddExceptionMessage(string.Format(Resources.ProjectArchiveItemCollectionFailed, category.Name), e, projectHandle);
                }
            }
            return availableItems;
        }

        public static IReadOnlyCollection<JsonItemImpl> GetDownloadInformationItemsForProject(this IProject project)
        {
            return GetDownloadInformationItemsForProject(project.Handle);
        }

        public static IReadOnlyCollection<JsonItemImpl> GetDownloadInformationItemsForProject(this int projectHandle)
        {
            // Returns the items of the first download-information category that answers. If that
            // category throws, the failure is reported and the search continues; if no category
            // matches, the result is an empty array.
            foreach (var category in APEnvironment.CreateProjectArchiveCategories())
            {
                if (category.IsDownloadInformation())
                {
                    try
                    {
                        return category
                                   .GetArchiveItemIds(projectHandle)
                                   ?.Select(id => new JsonItemImpl(category, id))
                                   .ToArray() ??
                               Array.Empty<JsonItemImpl>();
                    }
                    catch (Exception e)
                    {
                        ZALDETORMessage.CreateAndAddExceptionMessage(string.Format(Resources.ProjectArchiveItemCollectionFailed, category.Name), e, projectHandle);
                    }
                }
            }

            return Array.Empty<JsonItemImpl>();
        }

        public static JsonItemImpl ToJsonItemImpl(this IProjectArchiveItem item)
        {
            if (item is JsonItemImpl j)
            {
                return j;
            }

            return new JsonItemImpl(item);
        }

        /// <summary>
        /// Compare two item categories, for sorting and finding in sorted sets
        /// Compares the name of the category first, falls back to comparing guids
        /// </summary>
        public static int CompareTo(this IProjectArchiveCategory x, IProjectArchiveCategory y)
        {
            // The same instance, including two nulls, compares equal. A null category sorts before
            // any non-null one.
            if (ReferenceEquals(x, y))
            {
                return 0;
            }

            if (x == null)
            {
                return -1;
            }
                
            if (y == null)
            {
                return 1;
            }

            // Categories with equal names are ordered by guid, so distinct categories sharing a
            // name still get a stable order in sorted sets.
            var nameCompare = string.Compare(x.Name, y.Name, StringComparison.CurrentCulture);
            if (nameCompare != 0)
            {
                return nameCompare;
            }

            return x
                   .GetCategoryGuid()
                   .CompareTo(y.GetCategoryGuid());
        }

        /// <summary>
        /// Calculates full path from project folder and name
        /// </summary>
        internal static string CalculateProjectPath(this string stProjectFolder, string stProjectName)
        {
            //absolute path of project
            string stProject = System.IO.Path.Combine(stProjectFolder, stProjectName);

            //ensure project extension for project/library files, add it for other files
            string extension = System.IO.Path.GetExtension(stProjectName).ToLowerInvariant();
            // The extension check ignores case. For example, "Lib.LIBRARY" in folder "root"
            // becomes "root/Lib.project" (separator per platform), while "Plc" becomes
            // "root/Plc.project" and "a.txt" becomes "a.txt.project".
            if (extension == ".project" || extension == ".library")
            {
                stProject = System.IO.Path.ChangeExtension(stProject, ".project");
            }
            else
            {
                stProject += ".project";
            }

            return stProject;
        }
    }
}
