using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.ProjectArchive;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

namespace ELREVIA.ZALDETOR.Connector.Plugin.UI
{
    /// <summary>
    /// Lists the project archive items of a project, one group a category, each with a check box:
    /// the items checked are the ones sent with a commit or taken on a checkout.
    /// </summary>
    internal class ArchiveItemListView : ListView
    {
        public ArchiveItemListView()
        {
            CheckBoxes = true;
            View = View.Details;
            Columns.Add("Item", 400);
        }

        /// <summary>Which default the categories give when nothing is preselected: the one for saving an archive (true) or for loading one.</summary>
        public bool DefaultSelectionForSave { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Dictionary<IProjectArchiveCategory, List<JsonItemImpl>> AvailableArchiveItems { get; set; }

        /// <summary>The items to check when filled; null leaves the choice to the categories' defaults.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IReadOnlyCollection<JsonItemImpl> PreselectedArchiveItems { get; set; }

        [Browsable(false)]
        public IReadOnlyCollection<JsonItemImpl> SelectedArchiveItems =>
            CheckedItems.Cast<ListViewItem>().Select(i => (JsonItemImpl)i.Tag).ToList();

        /// <summary>Shows the available items, checked as preselected or by default.</summary>
        public void Fill()
        {
            BeginUpdate();
            try
            {
                Items.Clear();
                Groups.Clear();
                if (AvailableArchiveItems == null)
                    return;
                var categories = AvailableArchiveItems.Keys.ToList();
                categories.Sort((x, y) => x.CompareTo(y));
                foreach (var category in categories)
                {
                    var group = new ListViewGroup(category.Name);
                    Groups.Add(group);
                    foreach (var item in AvailableArchiveItems[category])
                    {
                        Items.Add(new ListViewItem(item.DisplayName, group)
                        {
                            Tag = item,
                            Checked = PreselectedArchiveItems != null
                                ? PreselectedArchiveItems.Contains(item)
                                : item.IsSelectedByDefault(DefaultSelectionForSave),
                        });
                    }
                }
            }
            finally
            {
                EndUpdate();
            }
        }
    }
}
