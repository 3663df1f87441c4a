using System;
using System.Collections;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor.PropertyViewCommon
{
    /// <summary>
    /// What the access-rights dialog of an element starts from: the element's entries (group and right) and whether
    /// the project has a user management for them. The host stand-in has no visualization user management object, so
    /// no project has one, and the editor opens no dialog.
    /// </summary>
    class InputForAccessRightsDialog
    {
        private readonly ArrayList _groupsAndRights;

        public InputForAccessRightsDialog(ArrayList groupsAndRights, Guid ownerGuid, bool bShowErrorProvider)
        {
            _groupsAndRights = groupsAndRights ?? new ArrayList();
            ShowErrorProvider = bShowErrorProvider;
        }

        public bool ShowErrorProvider { get; }

        public bool NoUserMgmtConfigured => true;

        /// <summary>A copy of the element's entries, which the dialog edits.</summary>
        public ArrayList GetEntriesForPropertyDialog() => new ArrayList(_groupsAndRights);
    }

    /// <summary>The access rights of an element: its entries, or the defaults (no restriction).</summary>
    class AccessRightsDialog : Form
    {
        private readonly CheckBox _chkDefault = new CheckBox { Name = "_chkDefault", Text = Strings.UserMgmt_Default, Dock = DockStyle.Top };
        private readonly ListBox _lbEntries = new ListBox { Name = "_lbEntries", Dock = DockStyle.Fill };

        public AccessRightsDialog(ArrayList groupsAndRights, bool bShowErrorProvider, bool bUseGroupHierarchy)
        {
            GroupsAndRights = groupsAndRights;
            _lbEntries.Items.AddRange(groupsAndRights.ToArray());
            Button btnOK = new Button { Name = "_btnOK", Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(_lbEntries);
            Controls.Add(_chkDefault);
            Controls.Add(btnOK);
            AcceptButton = btnOK;
        }

        public ArrayList GroupsAndRights { get; }

        public bool SetNodeToDefault() => _chkDefault.Checked;
    }

    static class OptionsHelperAccessRights
    {
        /// <summary>Whether a group's rights pass to the groups below it (the user's option).</summary>
        public static bool UseGroupHierarchy => OptionHelper.UseGroupHierarchy;
    }
}
