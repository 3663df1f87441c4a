using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FenveZa.OfflineCyclicData.Properties;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Options;

namespace FenveZa.OfflineCyclicData.Options
{
	/// <summary>
	/// A user control to display the RTMoE options.
	/// </summary>
	[TypeGuidAttribute("{1B714E3F-5B37-4A74-B0B0-484AF300EBF8}")]
	[StorageVersion( "1.1.90.92" )]
	public partial class RTMoEOptionsEditor2 : UserControl, IOptionEditor2
	{
		/// <summary>
		/// Creates a new instance.
		/// </summary>
		public RTMoEOptionsEditor2()
		{
			InitializeComponent();
			// Each option id must match a case in SaveOption; an id with no case is shown and
			// toggled but never persisted.
			AddOption("Project", 1, Resources.RTMoEOptionsEditor_AddNetworkOnNewProject, OptionManager.GetCreateNetworkOnNewProject());
			AddOption("Logging", 2, Resources.RTMoEOptionsEditor_EnhancedLogging, OptionManager.GetEnhancedLogging());
			AddOption("Compile", 3, Resources.RTMoEOptionsEditor_OutputFileToDisk, OptionManager.GetOutputSmlFileOnDownload());
			AddOption("Mapping Editor", 4, "Latch link monitoring state", OptionManager.GetLatchedLinkMonitoring());
		}

		private void AddOption(string group, int id, string title, bool current)
		{
			var item = new ListViewItem(title)
			{
				Checked = current,
				ToolTipText = title,
				Tag = new Option(id, current)
			};
			// Options sharing a group header land in one ListViewGroup; the first option of each
			// header creates the group, so groups appear in the order their first option is added.
			var field = this.optionslist.Groups.OfType<ListViewGroup>().FirstOrDefault(g => g.Header == group);
			if (field == null)
			{
				field = new ListViewGroup(group);
				this.optionslist.Groups.Add(field);
			}
			item.Group = field;
			this.optionslist.Items.Add(item);
		}

		private void HiddenDialogsOptionControl_Load(object sender, EventArgs e)
		{
			// The handler is attached only on Load, after the constructor has set Checked on every
			// item, so the initial state never goes through OptionslistItemChecked.
			optionslist.ItemChecked += this.OptionslistItemChecked;
		}
		
		void OptionslistItemChecked(object sender, ItemCheckedEventArgs e)
		{
			var option = e.Item.Tag as Option;
			if (option != null)
			{
				// Only the Option in the item's Tag is updated here; nothing reaches OptionManager
				// until Save runs.
				option.Value = e.Item.Checked;
			}
		}

		#region Implementation of IOptionEditor
		/// <summary>
		/// Is this control visible by default?
		/// </summary>
		/// <returns></returns>
		public bool IsVisible()
		{
			return true;
		}

		/// <summary>
		/// The name of the object.
		/// </summary>
		string IOptionEditor.Name
		{
			get { return "Real-time Ethernet"; }
		}
		
		/// <summary>
		/// Create a UI control for the option editor.
		/// </summary>
		/// <returns>Returns the new control for th option editor</returns>
		public Control CreateControl()
		{
			// The page returns itself rather than a new control, so every call yields the same
			// instance and its edited state.
			return this;
		}

		/// <summary>
		/// The description of this option page.
		/// </summary>
		public string Description
		{
			get { return "Project configuration settings for real-time ethernet devices"; }
		}

		/// <summary>
		/// The large icon for this options.
		/// </summary>
		public Icon LargeIcon
		{
			get { return Properties.CommonResources.RTEthernet; }
		}
		
		/// <summary>
		/// In which branch in the options the editor should be placed.
		/// A custom option page can be placed under an other main folder item.
		/// </summary>
		public OptionRoot OptionRoot
		{
			get { return OptionRoot.Programming; }
		}

		/// <summary>
		/// Data should be write into the object
		/// </summary>
		/// <param name="control">The control created in IOptionEditor.CreateControl()</param>
		/// <param name="stMessage">Message string if the method returns false</param>
		/// <param name="failedControl">The control whose editor value is not correct</param>
		/// <returns>True if the data is ok and can be saved</returns>
		public bool Save(Control control, ref string stMessage, ref Control failedControl)
		{
			// Every option is written back on Save, changed or not, and the page never rejects
			// input, so stMessage and failedControl stay untouched.
			foreach (var lvi in this.optionslist.Items.OfType<ListViewItem>())
			{
				var o = lvi.Tag as Option;
				if (o != null)
				{
					SaveOption(o);
				}
			}

			return true;
		}

		private static void SaveOption(Option o)
		{
			// Ids must match those passed to AddOption in the constructor; an unknown id is
			// silently ignored.
			switch (o.Id)
			{
				case 1:
					OptionManager.SetCreateNetworkOnNewProject(o.Value);
					break;
				case 2:
					OptionManager.SetEnhancedLogging(o.Value);
					break;
				case 3:
					OptionManager.SetOutputSmlFileOnDownload(o.Value);
					break;
				case 4:
					OptionManager.SetLatchedLinkMonitoring(o.Value);
					break;
			}
		}

		/// <summary>
		/// The small icon for this options.
		/// </summary>
		public Icon SmallIcon
		{
			// A new Icon is built on every read, so each caller holds its own instance.
			get { return new Icon(LargeIcon, new Size(16, 16)); }
		}
		#endregion

		internal class Option
		{
			internal int Id
			{
				get;
				private set;
			}
			internal bool Value
			{
				get;
				set;
			}
			internal Option(int id, bool value)
			{
				Id = id;
				Value = value;
			}
		}
	}
}
