/*
 * Shows the DP groups in a checkable, renamable list above a list of slaves, and keeps both in
 * step with the controller it registers itself with. The controller pushes groups and slaves in
 * through DisplayGroups and DisplaySlaves, and hears of a chosen group through
 * ChangeSelectedGroup. The form filters the slave list by the controller's CurrentGroup. Group
 * membership is the bit mask in each slave's parameter telegram, which checking a group edits and
 * hands back through UpdatedSlave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditorProfibus.Config;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Groups
{
	/// <summary>
	/// The view of the DP groups: the eight groups above (their names can be edited), the slaves
	/// below. Selecting a group lists only its slaves; the check boxes of the groups show the groups
	/// of the selected slave, and checking one puts the slave into that group.
	/// </summary>
	internal class GroupForm : UserControl
	{
		private readonly GroupController _controller;
		private readonly ListView _groups = new ListView { View = View.Details, Dock = DockStyle.Top, Height = 180, FullRowSelect = true, MultiSelect = false, HideSelection = false, CheckBoxes = true, LabelEdit = true };
		private readonly ListView _slaves = new ListView { View = View.Details, Dock = DockStyle.Fill, FullRowSelect = true, MultiSelect = false, HideSelection = false };
		private List<SlaveConfig> _allSlaves = new List<SlaveConfig>();
		/// <summary>
		/// Set while the code itself sets Checked, so OnGroupChecked does not treat those changes
		/// as user edits.
		/// </summary>
		private bool _bFilling;

		internal GroupForm(GroupController controller)
		{
			_controller = controller;
			_controller.View = this;
			_groups.Columns.Add("Group name", 200);
			_slaves.Columns.Add("Slave", 200);
			_slaves.Columns.Add("Groups", 200);
			// The slave list is added first so that the group list docks at the top and the slave
			// list fills the space below it.
			Controls.Add(_slaves);
			Controls.Add(_groups);
			_groups.SelectedIndexChanged += (sender, e) => _controller.ChangeSelectedGroup(_groups.SelectedItems.Count > 0 ? (ProfibusGroup)_groups.SelectedItems[0].Tag : null);
			// A null label means the edit was cancelled, so the name is kept.
			_groups.AfterLabelEdit += (sender, e) => { if (e.Label != null) ((ProfibusGroup)_groups.Items[e.Item].Tag).groupName = e.Label; };
			_groups.ItemChecked += OnGroupChecked;
			_slaves.SelectedIndexChanged += (sender, e) => ShowGroupsOfSlave();
		}

		/// <summary>The slaves the list shows now.</summary>
		internal IEnumerable<SlaveConfig> ShownSlaves
		{
			get { return _slaves.Items.Cast<ListViewItem>().Select(i => (SlaveConfig)i.Tag); }
		}

		internal void DisplayGroups(List<ProfibusGroup> groups)
		{
			_bFilling = true;
			_groups.Items.Clear();
			foreach (ProfibusGroup group in groups)
				_groups.Items.Add(new ListViewItem(group.groupName) { Tag = group });
			_bFilling = false;
		}

		internal void DisplaySlaves(List<SlaveConfig> slaves)
		{
			_allSlaves = slaves.Where(s => s != null).ToList();
			RefreshSlaveView();
		}

		internal void RefreshSlaveView()
		{
			byte group = (byte)_controller.CurrentGroup;
			_slaves.Items.Clear();
			foreach (SlaveConfig slave in _allSlaves)
			{
				// A group of 0 shows every slave; otherwise, for example, a group of 0x04 shows a
				// slave with mask 0x05, whose column reads "Group1, Group3".
				if (group == 0 || (Groups(slave) & group) != 0)
					_slaves.Items.Add(new ListViewItem(new[] { slave.name, ((DPGroup)Groups(slave)).ToString() }) { Tag = slave });
			}
			// Clearing the items drops the selection, so this clears the group checks.
			ShowGroupsOfSlave();
		}

		internal void SelectSlave(Guid guid)
		{
			foreach (ListViewItem item in _slaves.Items)
				item.Selected = ((SlaveConfig)item.Tag).guid == guid;
			ShowGroupsOfSlave();
		}

		private static byte Groups(SlaveConfig slave)
		{
			// A slave with no parameter telegram counts as in no group, so it is hidden whenever a
			// group is selected.
			return slave.slavePrmData == null ? (byte)0 : slave.slavePrmData.group;
		}

		private SlaveConfig SelectedSlave
		{
			get { return _slaves.Items.Cast<ListViewItem>().Where(i => i.Selected).Select(i => (SlaveConfig)i.Tag).FirstOrDefault(); }
		}

		private void ShowGroupsOfSlave()
		{
			SlaveConfig slave = SelectedSlave;
			_bFilling = true;
			foreach (ListViewItem item in _groups.Items)
				item.Checked = slave != null && (Groups(slave) & (byte)((ProfibusGroup)item.Tag).groupNumber) != 0;
			_bFilling = false;
		}

		/// <summary>
		/// Puts the selected slave into the group or takes it out; the controller saves it with the groups.
		/// </summary>
		private void OnGroupChecked(object sender, ItemCheckedEventArgs e)
		{
			SlaveConfig slave = SelectedSlave;
			// Without a telegram there is no group byte to change.
			if (_bFilling || slave == null || slave.slavePrmData == null)
				return;
			byte group = (byte)((ProfibusGroup)e.Item.Tag).groupNumber;
			// Checking Group2 (0x02) on a mask of 0x05 gives 0x07; unchecking it again gives 0x05.
			slave.slavePrmData.group = e.Item.Checked ? (byte)(slave.slavePrmData.group | group) : (byte)(slave.slavePrmData.group & ~group);
			_controller.UpdatedSlave(slave);
			// Only the groups cell is updated, so the row stays in the list until the next
			// RefreshSlaveView.
			foreach (ListViewItem item in _slaves.Items)
				if (item.Tag == slave)
					item.SubItems[1].Text = ((DPGroup)slave.slavePrmData.group).ToString();
		}
	}
}
