using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditorProfibus.Config;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Groups
{
	/// <summary>
	/// The view of the DP groups: the eight groups above, the slaves below. With a group selected
	/// only its slaves are listed, each with a check box for its membership; without one all slaves.
	/// </summary>
	internal class GroupForm : UserControl
	{
		private readonly GroupController _controller;
		private readonly ListView _groups = new ListView { View = View.Details, Dock = DockStyle.Top, Height = 180, FullRowSelect = true, MultiSelect = false, HideSelection = false };
		private readonly ListView _slaves = new ListView { View = View.Details, Dock = DockStyle.Fill, FullRowSelect = true, MultiSelect = false, HideSelection = false, CheckBoxes = true };
		private List<SlaveConfig> _allSlaves = new List<SlaveConfig>();
		private bool _bFilling;

		internal GroupForm(GroupController controller)
		{
			_controller = controller;
			_controller.View = this;
			_groups.Columns.Add("Group", 80);
			_groups.Columns.Add("Name", 200);
			_slaves.Columns.Add("Slave", 200);
			_slaves.Columns.Add("Groups", 200);
			Controls.Add(_slaves);
			Controls.Add(_groups);
			_groups.SelectedIndexChanged += (sender, e) => _controller.ChangeSelectedGroup(_groups.SelectedItems.Count > 0 ? (ProfibusGroup)_groups.SelectedItems[0].Tag : null);
			_slaves.ItemChecked += OnSlaveChecked;
		}

		/// <summary>The slaves the list shows now.</summary>
		internal IEnumerable<SlaveConfig> ShownSlaves
		{
			get { return _slaves.Items.Cast<ListViewItem>().Select(i => (SlaveConfig)i.Tag); }
		}

		internal void DisplayGroups(List<ProfibusGroup> groups)
		{
			_groups.Items.Clear();
			foreach (ProfibusGroup group in groups)
				_groups.Items.Add(new ListViewItem(new[] { (group.index + 1).ToString(), group.groupName }) { Tag = group });
		}

		internal void DisplaySlaves(List<SlaveConfig> slaves)
		{
			_allSlaves = slaves.Where(s => s != null).ToList();
			RefreshSlaveView();
		}

		internal void RefreshSlaveView()
		{
			byte group = (byte)_controller.CurrentGroup;
			_bFilling = true;
			_slaves.Items.Clear();
			foreach (SlaveConfig slave in _allSlaves)
			{
				byte member = slave.slavePrmData == null ? (byte)0 : slave.slavePrmData.group;
				if (group != 0 && (member & group) == 0)
					continue;
				_slaves.Items.Add(new ListViewItem(new[] { slave.name, ((DPGroup)member).ToString() }) { Tag = slave, Checked = group != 0 });
			}
			_slaves.CheckBoxes = group != 0;
			_bFilling = false;
		}

		internal void SelectSlave(Guid guid)
		{
			foreach (ListViewItem item in _slaves.Items)
				item.Selected = ((SlaveConfig)item.Tag).guid == guid;
		}

		/// <summary>
		/// Unchecking a slave takes it out of the selected group; the controller saves it with the groups.
		/// </summary>
		private void OnSlaveChecked(object sender, ItemCheckedEventArgs e)
		{
			byte group = (byte)_controller.CurrentGroup;
			SlaveConfig slave = (SlaveConfig)e.Item.Tag;
			if (_bFilling || group == 0 || slave.slavePrmData == null)
				return;
			slave.slavePrmData.group = e.Item.Checked ? (byte)(slave.slavePrmData.group | group) : (byte)(slave.slavePrmData.group & ~group);
			_controller.UpdatedSlave(slave);
		}
	}
}
