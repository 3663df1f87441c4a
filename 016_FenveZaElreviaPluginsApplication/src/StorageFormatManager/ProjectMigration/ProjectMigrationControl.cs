/*
 * Options page that shows the three project migration settings as check boxes. OnLoad copies the
 * stored ProjectMigrationOptions values into the boxes, and Save writes the checked states back
 * and always reports success. The auto update box's change handler keeps the other two boxes
 * consistent with it.
 */
using System;
using System.Windows.Forms;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.StorageFormatManager.ProjectMigration
{
	/// <summary>
	/// Project Migration options control
	/// </summary>
	public partial class ProjectMigrationControl : UserControl
	{
		/// <summary>
		/// Project Migration options control class constructor
		/// </summary>
		public ProjectMigrationControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Save options
		/// </summary>
		/// <param name="stMessage"></param>
		/// <param name="failedControl"></param>
		/// <returns></returns>
		public bool Save(ref string stMessage, ref System.Windows.Forms.Control failedControl)
		{
			ProjectMigrationOptions.EnableAutoStorageFormatUpdate = cbEnableAutoSFUpdate.Checked;
			ProjectMigrationOptions.EnableAutoProjectBackup = cbEnableAutoBackup.Checked;
			ProjectMigrationOptions.HideLossOfDataWarnings = cbHideLossOfDataWarnings.Checked;
			return true;
		}

		/// <summary>
		/// On load override
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			ReloadUiValues();            
		}

		/// <summary>
		/// Auto update and hiding loss-of-data warnings cannot both be on, and backup is only
		/// available together with auto update. Turning auto update on clears and locks the warning
		/// box and unlocks backup. Turning it off clears and locks backup and unlocks the warning
		/// box.
		/// </summary>
		private void EnableAutoStorageFormatUpdate_CheckedChanged(object sender, EventArgs e)
		{
			if (cbEnableAutoSFUpdate.Checked)
			{
				if (cbHideLossOfDataWarnings.Checked)
				{
					cbHideLossOfDataWarnings.Checked = false;
				}

				cbHideLossOfDataWarnings.Enabled = false;
				cbEnableAutoBackup.Enabled = true;
			}
			else
			{
				if (cbEnableAutoBackup.Checked)
				{
					cbEnableAutoBackup.Checked = false;
				}
				
				cbHideLossOfDataWarnings.Enabled = true;
				cbEnableAutoBackup.Enabled = false;
			}
		}

		private void ReloadUiValues()
		{
			// Auto update is loaded first, so its handler has already set the enabled states
			// before the other two values are applied. A stored false fires no handler, so the
			// designer's states stay: backup locked, warnings free.
			cbEnableAutoSFUpdate.Checked = ProjectMigrationOptions.EnableAutoStorageFormatUpdate;
			cbEnableAutoBackup.Checked = ProjectMigrationOptions.EnableAutoProjectBackup;
			cbHideLossOfDataWarnings.Checked = ProjectMigrationOptions.HideLossOfDataWarnings;
		}
	}
}
