/*
 * Defines the archive item type that Newtonsoft.Json can serialize, plus a result container for a
 * project's archive items. JsonItemImpl persists only its Id and category guid. On deserialization
 * the guid setter resolves the category through the shared category cache, and the display name is
 * fetched lazily from the category. Items order by category, then display name, then Id, and
 * equality means that comparison returns zero, which lets them live in SortedSet instances.
 * ProjectArchiveItems bundles such sets with entries for categories that have no implementation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;


using _3S.ElreVia.Core.Components;
using _3S.ElreVia.ProjectArchive;

using ELREVIA.ZALDETOR.AutomationServerCommon.Source;

using Newtonsoft.Json;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    /// <summary>
    /// Implements IProjectArchiveItem serializable with Json (newtonsoft) by simply using Category guid and Id
    /// </summary>
    public sealed class JsonItemImpl : IProjectArchiveItem, IComparable<JsonItemImpl>, IEquatable<JsonItemImpl>
    {
        /// <summary>
        /// Lazily computed by DisplayName and reset to null whenever Category or Id changes, so a
        /// stale name is never returned.
        /// </summary>
        private string _displayName;

        private IProjectArchiveCategory _category;
        private string _id;

        public JsonItemImpl()
        {
        }

        public JsonItemImpl(IProjectArchiveItem item)
        {
            Category = item.Category;
            Id = item.Id;
        }

        public JsonItemImpl(IProjectArchiveCategory category, string id)
        {
            Category = category;
            Id = id;
        }
        
        [JsonIgnore]
        public string DisplayName => _displayName ?? (_displayName = Category?.GetArchiveItemDisplayName(Id) ?? Id ?? "");

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        [JsonIgnore]
        public IProjectArchiveCategory Category {
            get => _category;
            set
            {
                // Reassigning the same instance keeps the cached display name.
                if (!ReferenceEquals(_category, value))
                {
                    _displayName = null;
                    _category = value;
                }
            }
        }

        public string Id
        {
            get => _id;
            set
            {
                if (_id != value)
                {
                    _displayName = null;
                    _id = value;
                }
            }
        }

        public Guid ArchiveCategoryGuid
        {
            // Serialized in place of the ignored Category. An empty guid on input yields a null
            // category through GetCategory.
            get => Category == null ? Guid.Empty : TypeGuidAttribute.FromObject(Category).Guid;
            set => Category = value.GetCategory();
        }

        public static JsonItemImpl FromInterface(IProjectArchiveItem item)
        {
            // Returns the instance unchanged when it already is a JsonItemImpl, so no copy is made
            // in that case.
            return item as JsonItemImpl ?? new JsonItemImpl(item);
        }


        public string ToJson()
        {
            const Formatting formatting = Formatting.None;
            return JsonConvert.SerializeObject(this, formatting);
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        public static JsonItemImpl FromJson(string json)
        {
            return JsonConvert.DeserializeObject<JsonItemImpl>(json);
        }

        public int CompareTo(JsonItemImpl other)
        {
            if (ReferenceEquals(this, other))
            {
                return 0;
            }

            if (ReferenceEquals(null, other))
            {
                return 1;
            }

            // A null category sorts first; two null categories tie and fall through to the display
            // name comparison.
            var categoryCompare = Category == null ? (other.Category == null ? 0 : -1) : other.Category == null ? 1 : Category.CompareTo(other.Category);
            if (categoryCompare != 0)
            {
                return categoryCompare;
            }

            var displayNameCompare = string.Compare(DisplayName, other.DisplayName, StringComparison.CurrentCulture);
            if (displayNameCompare != 0)
            {
                return displayNameCompare;
            }

            // Ordinal comparison of the Id is the final tie-breaker, so two items compare equal
            // only if their Ids match exactly.
            return string.Compare(Id, other.Id, StringComparison.Ordinal);
        }
        
        public bool Equals(JsonItemImpl other)
        {
            return CompareTo(other) == 0;
        }

        public override bool Equals(object obj)
        {
            // Any object that is not a JsonItemImpl becomes null, and CompareTo returns 1 for
            // null, so the result is false.
            return CompareTo(obj as JsonItemImpl) == 0;
        }

        public override int GetHashCode()
        {
            // Hashing only the Id agrees with equality, because equal items always have identical
            // Ids; a null Id hashes like "".
            return (_id ?? "").GetHashCode();
        }

        public override string ToString()
        {
            // The category name is shown when present, otherwise the category guid, and
            // "<unknown>" when there is no category.
            return "ArchiveItem('" + (Category?.Name ?? Category?.GetCategoryGuid().ToString() ?? "<unknown>") + "', '" + DisplayName + "')";
        }
    }

    /// <summary>
    /// Pairs a category name with a storage reference; ProjectArchiveItems exposes a collection of
    /// these as NotImplItems.
    /// </summary>
    public class MissingProjectArchiveImplItem
    {
        public string CategoryName { get; set; }

        public ProjectArchiveStorageRef ProjectArchiveStorageRef { get; set; }
    }

    public class ProjectArchiveItems
    {
        private readonly SortedSet<JsonItemImpl> _availableItems;
        private readonly SortedSet<JsonItemImpl> _defaultSelection;
        private readonly SortedSet<JsonItemImpl> _droppedAvailableItems;

        public ProjectArchiveItems(SortedSet<JsonItemImpl> availableItems, SortedSet<JsonItemImpl> filteredDefaultSelection, SortedSet<JsonItemImpl> droppedAvailableItems, IReadOnlyCollection<MissingProjectArchiveImplItem> notImplItems)
        {
            // All four collections are required, so the count properties below never see null from
            // construction.
            _availableItems = availableItems ?? throw new ArgumentNullException(nameof(availableItems));
            _defaultSelection = filteredDefaultSelection ?? throw new ArgumentNullException(nameof(filteredDefaultSelection));
            _droppedAvailableItems = droppedAvailableItems ?? throw new ArgumentNullException(nameof(droppedAvailableItems));
            NotImplItems = notImplItems ?? throw new ArgumentNullException(nameof(notImplItems));
        }

        public IReadOnlyCollection<MissingProjectArchiveImplItem> NotImplItems { get; }

        public IReadOnlyCollection<JsonItemImpl> AvailableItems => _availableItems;
        public IReadOnlyCollection<JsonItemImpl> DefaultSelection => _defaultSelection;
        public IReadOnlyCollection<JsonItemImpl> DroppedAvailableItems => _droppedAvailableItems;

        /// <summary>
        /// True when there is at least one available item or at least one entry without an
        /// implementation.
        /// </summary>
        public bool Any => AvailableItemCount + NotImplCount > 0;

        public int AvailableItemCount => AvailableItems?.Count ?? 0;

        public int NotImplCount => NotImplItems?.Count ?? 0;

        public bool SelectionIsEqualToDefault(IReadOnlyCollection<JsonItemImpl> selectedItems)
        {
            // SetEquals uses the default set's own comparer and ignores order and duplicates in
            // the argument. A null selection counts as empty, so it matches only an empty default
            // selection.
            return _defaultSelection.SetEquals(selectedItems ?? Array.Empty<JsonItemImpl>());
        }
    }
}
