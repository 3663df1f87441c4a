using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using static _3S.ElreVia.Core.SystemInstances;
using _3S.ElreVia.Core.Views;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Customisation.ViewModifiers
{
	/// <summary>
	/// This class customizes the appearance of the start page view.
	/// </summary>
	[TypeGuid("{D45576B4-40FF-4930-B672-1E882571CD9C}")]
	internal class StartPageViewModifier : ViewModifierBase
	{
		#region Constants

		/// <summary>
		///     The standard link color as defined by Braranex FenveZa.
		/// </summary>
		private readonly Color _linkColor = Color.FromArgb(0, 122, 204);

		/// <summary>
		///     The standard title color as defined by Braranex FenveZa.
		/// </summary>
		private readonly Color _titleColor = Color.FromArgb(85, 85, 85);

		#endregion

		/// <summary>
		/// This link launches the procedure to create a new MCS project from an EtherNet/IP network scan.
		/// </summary>
		private LinkLabel _newProjectFromNetworkScanLinkLabel;

		/// <summary>
		/// This represents the Image associated with the <see cref="_newProjectFromNetworkScanLinkLabel"/>.
		/// </summary>
		private PictureBox _newProjectFromNetworkScanPictureBox;

		/// <summary>
		/// Extra vertical shift for the pick-list panels. It is never assigned here, so it stays 0.
		/// </summary>
		private int _topOffset;

		/// <summary>
		///     The supported view guids.
		/// </summary>
		/// <returns>
		///     The <see cref="List{T}" />.
		/// </returns>
		public override List<Guid> SupportedViewGuids
		{
			get
			{
				// Note:
				// Register the Start Page Editor as supported by this view modifier.
				return new List<Guid> {ViewGuids.Elrevia.StartPageView};
			}
		}

		/// <summary>
		///     The view modify mode.
		/// </summary>
		/// <returns>
		///     The <see cref="ViewModifyMode" />.
		/// </returns>
		public override ViewModifyMode ViewModifyMode
		{
			// Runs while the view is opening, before it is shown, so the restyling is in place on
			// first display.
			get { return ViewModifyMode.OnBeforeShow; }
		}

		/// <summary>
		///     Handles the LinkClicked event of the <see cref="_newProjectFromNetworkScanLinkLabel" />.
		/// </summary>
		/// <param name="sender"><inheritdoc/></param>
		/// <param name="e">The original arguments.</param>
		private void NewProjectFromNetworkScanLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				APEnvironment.CommandManager.ExecuteStandardCommand(CommandGuids.Mcs.FileNewProjectFromNetworkScanCommand, false);
			}
			catch (SilentOperationCancelledException)
			{
				// Gracefully pass over SilentOperationCancelledExceptions, they do not need to be handled
			}
			catch (InvalidCastException)
			{
				// A cast failure is reported with the library's generic not-supported message
				// instead of the cast error text.
				APEnvironment.Engine.MessageService.Error(new NotSupportedException().Message);	// generic workaround to get message from lib
			}
			catch (Exception exc)
			{
				APEnvironment.Engine.MessageService.Error(exc.Message);
			}
		}

		/// <summary>
		///     Updates the Add-in's 'Recent' pick list.
		/// </summary>
		/// <param name="task"><inheritdoc/></param>
		private void UpdateRecentPickList(Control task)
		{
			try
			{
				var pickListPanels = task.GetField<List<Panel>>("_pickListPanels");
				if (pickListPanels == null)
				{
					return;
				}

				var bigPanel1 = task.GetField<Panel>("_bigPanel1");
				if (bigPanel1 == null)
				{
					return;
				}

				var pickListLinkLabels = new List<LinkLabel>();
				foreach (var bp in pickListPanels)
				{
					// Moves each recent-project panel down by the left panel's top padding,
					// matching the shift given to the master pick-list panel in UpdateView.
					bp.Top += bigPanel1.Padding.Top + _topOffset;

					// Only the first LinkLabel in each panel is recoloured.
					var pickListLinkLabel = bp.Controls.OfType<Control>().FirstOrDefault(control => control is LinkLabel) as LinkLabel;
					if (pickListLinkLabel != null)
					{
						pickListLinkLabels.Add(pickListLinkLabel);
					}
				}

				foreach (var fll in pickListLinkLabels)
				{
					fll.LinkColor = _linkColor;
					// Visited and active colours are set to the same value, so links never change
					// colour after a click.
					fll.VisitedLinkColor = fll.LinkColor;
					fll.ActiveLinkColor = fll.LinkColor;
				}
			}
			catch
			{
				// Don't need to handle, control may not exist.
			}
		}

		/// <summary>
		///     Updates the Add-in's user view.
		/// </summary>
		/// <param name="task"><inheritdoc/></param>
		private void UpdateView(Control task)
		{
			// Every required control is looked up before anything changes. If any is missing, the
			// method returns with the page untouched, so it is never partly restyled.
			try
			{
				var topPanel = task.GetField<Panel>("_topPanel");
				if (topPanel == null)
				{
					return;
				}

				var bigPanel1 = task.GetField<Panel>("_bigPanel1");
				if (bigPanel1 == null)
				{
					return;
				}

				var controls = bigPanel1.Controls.OfType<Control>().ToList();
				if (!controls.Any())
				{
					return;
				}

				var label1 = controls.FirstOrDefault(control => control.Name == "label1") as Label;
				if (label1 == null)
				{
					return;
				}

				var label3 = controls.FirstOrDefault(control => control.Name == "label3") as Label;
				if (label3 == null)
				{
					return;
				}

				var linkLabel2 = controls.FirstOrDefault(control => control.Name == "linkLabel2") as LinkLabel;
				if (linkLabel2 == null)
				{
					return;
				}

				var pictureBox2 = controls.FirstOrDefault(control => control.Name == "pictureBox2") as PictureBox;
				if (pictureBox2 == null)
				{
					return;
				}

				var linkLabel3 = controls.FirstOrDefault(control => control.Name == "linkLabel3") as LinkLabel;
				if (linkLabel3 == null)
				{
					return;
				}

				var pictureBox3 = controls.FirstOrDefault(control => control.Name == "pictureBox3") as PictureBox;
				if (pictureBox3 == null)
				{
					return;
				}

				var closePageAfterProjectLoadCheckBox = task.GetField<CheckBox>("_closePageAfterProjectLoadCheckBox");
				if (closePageAfterProjectLoadCheckBox == null)
				{
					return;
				}

				var showPageOnStartupCheckBox = task.GetField<CheckBox>("_showPageOnStartupCheckBox");
				if (showPageOnStartupCheckBox == null)
				{
					return;
				}

				var masterPickListItemPanel = task.GetField<Panel>("_masterPickListItemPanel");
				if (masterPickListItemPanel == null)
				{
					return;
				}

				var bigPanel2 = task.GetField<Panel>("_bigPanel2");
				if (bigPanel2 == null)
				{
					return;
				}

				var label2 = bigPanel2.Controls.OfType<Control>().FirstOrDefault(control => control.Name == "label2") as Label;
				if (label2 == null)
				{
					return;
				}

				var webBrowser = task.GetField<Control>("_webBrowser");
				if (webBrowser == null)
				{
					return;
				}

				topPanel.Visible = false;

				bigPanel1.Dock = DockStyle.Left;
				bigPanel1.Padding = new Padding(25, 25, 0, 0);
				bigPanel1.Width = 280;
				bigPanel1.BackColor = Color.GhostWhite;

				label1.ForeColor = _titleColor;
				var f = label1.Font;
				label1.Font = new Font(f.FontFamily, 10, FontStyle.Bold);

				var oldTop = 0;
				var newProjectFromNetworkScanCommand = APEnvironment.CommandManagerOrNull?.GetCommand(CommandGuids.Mcs.FileNewProjectFromNetworkScanCommand);
				if (newProjectFromNetworkScanCommand != null)
				{
					var linkLabelLocation = linkLabel2.Location;
					var imageLocation = pictureBox2.Location;
					// Shifts the existing links and icons down by one row spacing, freeing
					// linkLabel2's old place for the new link. For example, with linkLabel2 at Top
					// 40 and linkLabel3 at Top 64, everything moves down 24.
					oldTop = linkLabel3.Top - linkLabel2.Top;

					linkLabel2.Top += oldTop;
					linkLabel3.Top += oldTop;
					pictureBox2.Top += oldTop;
					pictureBox3.Top += oldTop;

					// Takes over the old location of linkLabel2 and its icon, captured before the
					// shift.
					_newProjectFromNetworkScanLinkLabel = new LinkLabel
					{
						Font = linkLabel2.Font,
						Height = 16,
						LinkBehavior = linkLabel2.LinkBehavior,
						Location = linkLabelLocation,
						TabStop = true,
						Text = newProjectFromNetworkScanCommand.Name,
						TextAlign = ContentAlignment.MiddleLeft,
						Width = 180
					};

					_newProjectFromNetworkScanLinkLabel.LinkClicked += NewProjectFromNetworkScanLinkLabel_LinkClicked;

					_newProjectFromNetworkScanPictureBox = new PictureBox
					{
						Image = newProjectFromNetworkScanCommand.SmallIcon.ToBitmap(),
						Location = imageLocation
					};

					bigPanel1.Controls.Add(_newProjectFromNetworkScanLinkLabel);
					bigPanel1.Controls.Add(_newProjectFromNetworkScanPictureBox);
				}

				label3.ForeColor = _titleColor;

				f = label3.Font;
				label3.Font = new Font(f.FontFamily, 10, FontStyle.Bold);

				// oldTop stays 0 when the network-scan command is unavailable, so the section
				// below is only pushed down when the new link was inserted.
				label3.Top += oldTop;
				// Adds the padding because bigPanel1 now has 25 of top padding.
				masterPickListItemPanel.Top += bigPanel1.Padding.Top + _topOffset + oldTop;

				closePageAfterProjectLoadCheckBox.BackColor = bigPanel1.BackColor;
				showPageOnStartupCheckBox.BackColor = bigPanel1.BackColor;

				bigPanel2.Dock = DockStyle.Fill;
				label2.Visible = false;
				webBrowser.Dock = DockStyle.Fill;

				// Runs after the new controls are added, so the new link and icon are also
				// recoloured and shifted left.
				foreach (var ll in bigPanel1.Controls.OfType<LinkLabel>())
				{
					ll.LinkColor = _linkColor;
					ll.VisitedLinkColor = _linkColor;
					ll.ActiveLinkColor = _linkColor;
					// Offsets the 25 left padding, so link and icon positions stay where they were
					// before the padding was added.
					ll.Left = ll.Left - bigPanel1.Padding.Left;
				}

				foreach (var pb in bigPanel1.Controls.OfType<PictureBox>())
				{
					pb.Left = pb.Left - bigPanel1.Padding.Left;
				}
			}
			catch
			{
				// Don't need to handle, control may not exist.
			}
		}

		/// <summary>
		///     Refreshes the View.
		/// </summary>
		/// <param name="viewCtrl">The view control.</param>
		private void RefreshView(Control viewCtrl)
		{
			// Changing the height and restoring it forces a layout pass, so the moved controls are
			// redrawn in place.
			viewCtrl.Height += 1;
			viewCtrl.Height -= 1;
			viewCtrl.Refresh();
		}

		/// <summary>
		/// contains the actual implementation of the <see cref="SystemComponentBase.Dispose()"/> method. 
		/// </summary>
		/// <param name="disposing">
		/// Indicates if the object is <see cref="Disposing"/> or <see cref="Finalizing"/><br/>
		/// <list type="table">
		/// <listheader>
		/// <term>Value</term>
		/// <description>Description</description>
		/// </listheader>
		/// <item>
		/// <term><c>true</c></term>
		/// <description>The object is currently <see cref="Disposing"/>.</description>
		/// </item>
		/// <item>
		/// <term><c>false</c></term>
		/// <description>The object is currently <see cref="Finalizing"/>.</description>
		/// </item>
		/// </list>
		/// </param>
		protected override void OnDispose(bool disposing)
		{
			if (disposing)
			{
				if (_newProjectFromNetworkScanLinkLabel != null)
				{
					_newProjectFromNetworkScanLinkLabel.LinkClicked -= NewProjectFromNetworkScanLinkLabel_LinkClicked;
					_newProjectFromNetworkScanLinkLabel.Dispose();
					_newProjectFromNetworkScanLinkLabel = null;
				}
				if (_newProjectFromNetworkScanPictureBox != null)
				{
					_newProjectFromNetworkScanPictureBox.Dispose();
					_newProjectFromNetworkScanPictureBox = null;
				}
			}
		}

		#region Methods

		/// <summary>
		///     The modify view.
		/// </summary>
		/// <param name="view">
		/// <inheritdoc/>
		/// </param>
		public override void ModifyView(IView view)
		{
			// UpdateView runs first because it sets bigPanel1's padding, which
			// UpdateRecentPickList reads.
			UpdateView(view.Control);
			UpdateRecentPickList(view.Control);
			RefreshView(view.Control);
		}

		#endregion
	}
}
