/*
 * Dialog for choosing one cross-communication link: producers in the upper list and consumers in
 * the lower list, both built from the CrossCommunication objects passed in through AvailableCC.
 * Check events write the bEnabled flags straight into those objects and then rebuild both lists,
 * so the lists are always derived from the objects and hold no state of their own. OK is enabled
 * only while at least one producer and one consumer are enabled. SelectionResult copies the
 * enabled entries into a new CrossCommunication.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	public class SercosSelectCCForm : Form
	{
		List<CrossCommunication> _liAvailableCC;

		private IContainer components;
		private Button _btOK;
		private Button _btCancel;
		private MultiCheckedListView _lvConsumer;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private ColumnHeader columnHeader3;
		private SplitContainer splitContainer1;
		private Label label2;
		private MultiCheckedListView _lvProducer;
		private ColumnHeader columnHeader4;
		private ColumnHeader columnHeader5;
		private ColumnHeader columnHeader6;
		private Label label1;

		public SercosSelectCCForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Set before the form is shown, because Shown builds the lists from it; the check handlers
		/// change its objects in place.
		/// </summary>
		internal List<CrossCommunication> AvailableCC
		{
			set
			{
				_liAvailableCC = value;
			}
		}

		/// <summary>
		/// Merges the enabled entries. If several producers are enabled, the last one overwrites
		/// the fields of earlier ones; every enabled consumer is appended as a fresh copy.
		/// </summary>
		internal CrossCommunication SelectionResult
		{
			get
			{
				CrossCommunication newCC = new CrossCommunication();
				foreach (CrossCommunication objCurrentCC in _liAvailableCC)
				{
					if (objCurrentCC.Producer.bEnabled)
					{
						newCC.Producer.bEnabled = true;
						newCC.Producer.IDN.Bin = objCurrentCC.Producer.IDN.Bin;
						newCC.Producer.usTopologicalAddress = objCurrentCC.Producer.usTopologicalAddress;
						newCC.Producer.stIDNName = objCurrentCC.Producer.stIDNName;
						newCC.Producer.stName = objCurrentCC.Producer.stName;
						newCC.Producer.ObjectGuid = objCurrentCC.Producer.ObjectGuid;
					}
					foreach (CCSetting consumer in objCurrentCC.Consumer)
					{
						if (consumer.bEnabled)
						{
							CCSetting newSetting = new CCSetting();
							newSetting.bEnabled = true;
							newSetting.IDN.Bin = consumer.IDN.Bin;
							newSetting.usTopologicalAddress = consumer.usTopologicalAddress;
							newSetting.ObjectGuid = consumer.ObjectGuid;
							newSetting.stIDNName = consumer.stIDNName;
							newSetting.stName = consumer.stName;
							newCC.Consumer.Add(newSetting);

						}
					}
				}
				return newCC;
			}
		}

		/// <summary>
		/// Works in two passes: first it records whether a producer and a consumer are enabled and
		/// collects their GUIDs, then it rebuilds both lists and disables conflicting items.
		/// Entries with an empty GUID get no item. Any exception leaves the lists as far as they
		/// had been built.
		/// </summary>
		private void RefreshLists()
		{
			_lvConsumer.Items.Clear();
			_lvProducer.Items.Clear();
			try
			{
				bool bProducerSet = false;
				bool bConsumerSet = false;

				List<Guid> objSetConsumer = new List<Guid>();

				Guid objSetProducer = Guid.Empty;

				foreach (CrossCommunication objCurrentCC in _liAvailableCC)
				{
					if (objCurrentCC.Producer.bEnabled)
					{
						bProducerSet = true;
						objSetProducer = objCurrentCC.Producer.ObjectGuid;
					}
					foreach (CCSetting consumer in objCurrentCC.Consumer)
					{
						if (consumer.bEnabled)
						{
							bConsumerSet = true;
							objSetConsumer.Add(consumer.ObjectGuid);
						}
					}
				}

				if (!bProducerSet || !bConsumerSet)
				{
					_btOK.Enabled = false;
				}
				else
				{
					_btOK.Enabled = true;
				}

				foreach (CrossCommunication objCurrentCC in _liAvailableCC)
				{
					foreach (CCSetting consumer in objCurrentCC.Consumer)
					{
						if (consumer.ObjectGuid != Guid.Empty)
						{
							ListViewItem aItem = new ListViewItem(new string[] {consumer.stName,
						consumer.IDN.ToString(), consumer.stIDNName});
							// The Tag links each item to its CrossCommunication, so the check
							// handlers can find the object to change.
							_lvConsumer.Items.Add(aItem).Tag = objCurrentCC;

							if (consumer.bEnabled)
							{
								aItem.Checked = true;
							}

							// A consumer is disabled when its own entry's producer is enabled, or
							// when it is the device already chosen as producer, so one device
							// cannot be both.
							if (objCurrentCC.Producer.bEnabled || ((objSetProducer == consumer.ObjectGuid) && (objSetProducer != Guid.Empty)))
							{
								_lvConsumer.SetIndexDisabledState(aItem.Index, true);
							}
							else
							{
								_lvConsumer.SetIndexDisabledState(aItem.Index, false);
							}
						}
					}
					if (objCurrentCC.Producer.ObjectGuid != Guid.Empty)
					{
						ListViewItem aItem = new ListViewItem(new string[] {objCurrentCC.Producer.stName,
						objCurrentCC.Producer.IDN.ToString(), objCurrentCC.Producer.stIDNName});

						if (objCurrentCC.Producer.bEnabled)
						{
							aItem.Checked = true;
						}
						_lvProducer.Items.Add(aItem).Tag = objCurrentCC;

						// Once a producer is chosen every other producer is disabled, and a device
						// already enabled as consumer cannot become producer.
						bool bDisable = false;
						if (bProducerSet)
						{
							if (!objCurrentCC.Producer.bEnabled)
							{
								bDisable = true;
							}
						}
						foreach (Guid objGuid in objSetConsumer)
						{
							if (objGuid == objCurrentCC.Producer.ObjectGuid)
							{
								bDisable = true;
							}
						}

						if (bDisable)
						{
							_lvProducer.SetIndexDisabledState(aItem.Index, true);
						}
						else
						{
							_lvProducer.SetIndexDisabledState(aItem.Index, false);
						}
					}
				}
			}
			catch
			{
			}
		}

		private void SercosSelectCCForm_Shown(object sender, EventArgs e)
		{
			RefreshLists();
		}

		private void _lvProducer_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// The new state is written before the lists are rebuilt. RefreshLists runs even when
			// the state is unchanged.
			if (e.NewValue != e.CurrentValue)
			{
				try
				{
					CrossCommunication objCurrentCC = (CrossCommunication)_lvProducer.Items[e.Index].Tag;
					if (objCurrentCC != null)
					{
						objCurrentCC.Producer.bEnabled = e.NewValue == CheckState.Checked;
					}
				}
				catch
				{
				}
			}
			RefreshLists();
		}

		private void _lvConsumer_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (e.NewValue != e.CurrentValue)
			{
				try
				{
					CrossCommunication objCurrentCC = (CrossCommunication)_lvConsumer.Items[e.Index].Tag;
					if (objCurrentCC != null)
					{
						if (objCurrentCC.Consumer.Count > 0)
						{
							// Only the first consumer entry of the tagged object is updated.
							objCurrentCC.Consumer[0].bEnabled = e.NewValue == CheckState.Checked;
						}
					}
				}
				catch
				{
				}
			}
			RefreshLists();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SercosSelectCCForm));
			this._btOK = new Button();
			this._btCancel = new Button();
			this.splitContainer1 = new SplitContainer();
			this._lvProducer = new MultiCheckedListView();
			this.columnHeader4 = new ColumnHeader();
			this.columnHeader5 = new ColumnHeader();
			this.columnHeader6 = new ColumnHeader();
			this.label2 = new Label();
			this._lvConsumer = new MultiCheckedListView();
			this.columnHeader1 = new ColumnHeader();
			this.columnHeader2 = new ColumnHeader();
			this.columnHeader3 = new ColumnHeader();
			this.label1 = new Label();
			((ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _btOK
			// 
			resources.ApplyResources(this._btOK, "_btOK");
			this._btOK.DialogResult = DialogResult.OK;
			this._btOK.Name = "_btOK";
			this._btOK.UseVisualStyleBackColor = true;
			// 
			// _btCancel
			// 
			resources.ApplyResources(this._btCancel, "_btCancel");
			this._btCancel.DialogResult = DialogResult.Cancel;
			this._btCancel.Name = "_btCancel";
			this._btCancel.UseVisualStyleBackColor = true;
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.BorderStyle = BorderStyle.Fixed3D;
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Panel1.Controls.Add(this._lvProducer);
			this.splitContainer1.Panel1.Controls.Add(this.label2);
			this.splitContainer1.Panel2.Controls.Add(this._lvConsumer);
			this.splitContainer1.Panel2.Controls.Add(this.label1);
			// 
			// _lvProducer
			// 
			resources.ApplyResources(this._lvProducer, "_lvProducer");
			this._lvProducer.CheckOnClick = true;
			this._lvProducer.Columns.AddRange(new ColumnHeader[] {
				this.columnHeader4,
				this.columnHeader5,
				this.columnHeader6});
			this._lvProducer.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this._lvProducer.Name = "_lvProducer";
			this._lvProducer.OwnerDraw = true;
			this._lvProducer.UseCompatibleStateImageBehavior = false;
			this._lvProducer.View = View.Details;
			this._lvProducer.ItemCheck += new ItemCheckEventHandler(this._lvProducer_ItemCheck);
			// 
			// columnHeader4
			// 
			resources.ApplyResources(this.columnHeader4, "columnHeader4");
			// 
			// columnHeader5
			// 
			resources.ApplyResources(this.columnHeader5, "columnHeader5");
			// 
			// columnHeader6
			// 
			resources.ApplyResources(this.columnHeader6, "columnHeader6");
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// _lvConsumer
			// 
			resources.ApplyResources(this._lvConsumer, "_lvConsumer");
			this._lvConsumer.CheckOnClick = true;
			this._lvConsumer.Columns.AddRange(new ColumnHeader[] {
				this.columnHeader1,
				this.columnHeader2,
				this.columnHeader3});
			this._lvConsumer.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this._lvConsumer.Name = "_lvConsumer";
			this._lvConsumer.OwnerDraw = true;
			this._lvConsumer.UseCompatibleStateImageBehavior = false;
			this._lvConsumer.View = View.Details;
			this._lvConsumer.ItemCheck += new ItemCheckEventHandler(this._lvConsumer_ItemCheck);
			// 
			// columnHeader1
			// 
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			// 
			// columnHeader2
			// 
			resources.ApplyResources(this.columnHeader2, "columnHeader2");
			// 
			// columnHeader3
			// 
			resources.ApplyResources(this.columnHeader3, "columnHeader3");
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// SercosSelectCCForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this._btCancel);
			this.Controls.Add(this._btOK);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SercosSelectCCForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Shown += new EventHandler(this.SercosSelectCCForm_Shown);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel1.PerformLayout();
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.Panel2.PerformLayout();
			((ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
