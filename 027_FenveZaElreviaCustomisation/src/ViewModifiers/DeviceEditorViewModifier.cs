/*
 * Rebuilds the device editor's information tab into a header with the device image, manufacturer
 * logo and labelled details, then moves that tab to the front. ModifyView finds the host's private
 * tab control and hands each tab holding a device information control to CutomizeInformationTab.
 * That method parses the tab's "Field: Value" text, moves the device picture into a new header
 * panel, adds labels and one row per detail, and removes the original group boxes. The tab control
 * it stores must be set before any label is sized, since measuring text uses its graphics.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Views;
using FenveZa.Elrevia.Common.CustomControls;
using FenveZa.Elrevia.Customisation.Properties;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Customisation.ViewModifiers
{
	internal class DeviceEditorViewModifier : ViewModifierBase
	{
		#region Fields

		private Panel _informationTabDetailsPanel;
		private Panel _informationTabHeaderPanel;
		private Control _informationTabMainControl;
		/// <summary>
		/// The device image after any scaling; its height and width size and pad the picture box.
		/// </summary>
		private Image _informationTabOriginalImage;
		private PictureBox _informationTabDevicePictureBox;
		private PictureBox _informationTabManufacturerPictureBox;
		/// <summary>
		/// Stored by ModifyView and used both for text measuring and for reordering tabs.
		/// </summary>
		private TabControl _tabControl;

		#endregion

		#region Properties

		/// <summary>
		/// Only the device editor view is modified.
		/// </summary>
		public override List<Guid> SupportedViewGuids => new List<Guid> { ViewGuids.Elrevia.DeviceEditor };

		public override ViewModifyMode ViewModifyMode => ViewModifyMode.Scope;

		#endregion

		#region Private Methods

		/// <summary>
		/// Drawing a text will make the tab grow, so we still have to workaround this until ELREVIA provide better support in this area
		/// </summary>
		/// <returns></returns>
		private Graphics CreateGraphics() => _tabControl?.CreateGraphics();

		/// <summary>
		/// Sizes a label to its measured text plus padding. For example, text measured 120.3 wide
		/// with 2 pixels of padding on each side gives a width of 121 + 4 = 125.
		/// </summary>
		private void SetDockLabelSize(Label label)
		{
			SizeF textSize;
			using (Graphics gTab = CreateGraphics())
			{
				textSize = gTab.MeasureString(label.Text, label.Font);
			}
			// A maximum width of 0 leaves the width unlimited and only caps the height at the text
			// height plus top padding.
			label.MaximumSize = new Size(0, (int)textSize.Height + label.Padding.Top);
			label.Size = new Size((int)Math.Ceiling(textSize.Width) + label.Padding.Horizontal, label.MaximumSize.Height);
		}

		#region Information Tab

		private void CutomizeInformationTab(TabPage tabPage)
		{
			// The first control on the tab is the host's information control, whose private fields
			// are read by name.
			_informationTabMainControl = tabPage.Controls[0];
			RichTextBox infoTabDetails = ReflectionHelper.GetField<RichTextBox>(_informationTabMainControl, "_richTextBox", true);

			List<string> infoTabDetailValues = new List<string>();
			List<string> infoTabDetailFields = new List<string>();

			foreach (string sHeader in infoTabDetails.Lines)
			{
				// Each line of the text is expected as "Field: Value"; the line is split at the
				// first colon only, so the value keeps any further colons.
				string[] sHeaderFrgs = sHeader.Split(new[] { ':' }, 2);

				// Lines without a colon or with an empty field name are skipped, so field and
				// value lists stay aligned by index.
				if (sHeaderFrgs.Length < 2 || string.IsNullOrEmpty(sHeaderFrgs[0])) continue;
				infoTabDetailFields.Add(sHeaderFrgs[0].Trim());
				// Lines without a colon are skipped above, so a value fragment is always present.
				infoTabDetailValues.Add(sHeaderFrgs[1].Trim());
			}

			//Header Panel
			_informationTabHeaderPanel = new Panel() { Dock = DockStyle.Top, Height = 250 };
			// The header is docked to the top and brought to front so it docks after the controls
			// already there.
			_informationTabMainControl.Controls.Add(_informationTabHeaderPanel);
			_informationTabHeaderPanel.BringToFront();

			//Device Image Panel
			GroupBox imageGroupBox = ReflectionHelper.GetField<GroupBox>(_informationTabMainControl, "_imageGroupBox", true);
			imageGroupBox.Controls.Remove(_informationTabDevicePictureBox);
			// Adding the picture box to the header below takes it out of the image group box, so
			// removing that group box later leaves the picture box in place.
			_informationTabDevicePictureBox = ReflectionHelper.GetField<PictureBox>(_informationTabMainControl, "_imagePictureBox", true);
			_informationTabDevicePictureBox.SizeMode = PictureBoxSizeMode.Normal;

			_informationTabDevicePictureBox.Dock = DockStyle.Right;
			_informationTabDevicePictureBox.Width = 210;
			_informationTabHeaderPanel.Controls.Add(_informationTabDevicePictureBox);

			if (_informationTabDevicePictureBox.Image != null)
			{
				// Scale to maximum allowed height of 200 pixels
				if (_informationTabDevicePictureBox.Image.Height > 200)
				{
					// The image's own width is passed as the limit, so only the height constrains
					// it. A 400 by 300 image gives ratios 1 and 0.667 and becomes 266 by 200.
					_informationTabOriginalImage = ScaleImage(_informationTabDevicePictureBox.Image, _informationTabDevicePictureBox.Image.Width, 200);
					_informationTabDevicePictureBox.Image = _informationTabOriginalImage;
				}
				// Scale to maximum allowed width of 200 pixels
				else if (_informationTabDevicePictureBox.Image.Width > 200)
				{
					_informationTabOriginalImage = ScaleImage(_informationTabDevicePictureBox.Image, 200, _informationTabDevicePictureBox.Image.Height);
					_informationTabDevicePictureBox.Image = _informationTabOriginalImage;
				}
				else
				{
					_informationTabOriginalImage = _informationTabDevicePictureBox.Image;
				}
				_informationTabDevicePictureBox.MinimumSize = new Size(0, _informationTabOriginalImage.Height);
				// The left padding centres the image within a 200 pixel slot. An image 160 wide
				// gets 10 + 20 = 30 pixels.
				_informationTabDevicePictureBox.Padding = new Padding(10 + ((200 - _informationTabOriginalImage.Width) / 2), 50, 0, 0);
			}

			//Manufacturer Image Panel
			_informationTabManufacturerPictureBox = new PictureBox()
			{
				Size = new Size(200, 100),
				SizeMode = PictureBoxSizeMode.Normal,
				Padding = new Padding(5, 5, 5, 5),
				Dock = DockStyle.Right,
			};
			// Index 1 holds the manufacturer, so at least two parsed lines are needed here. Two
			// specific manufacturer names both select the same logo, and any other name leaves the
			// box without an image.
			if (infoTabDetailValues[1].Equals("FenveZa"))
			{
				_informationTabManufacturerPictureBox.Image = Resources.CTLogo;
			}
			else if (infoTabDetailValues[1].Equals("Velledex Industrial Automation"))
			{
				_informationTabManufacturerPictureBox.Image = Resources.CTLogo;
			}
			_informationTabHeaderPanel.Controls.Add(_informationTabManufacturerPictureBox);

			//Manufacturer and Device Details Panel
			_informationTabDetailsPanel = new Panel() { Dock = DockStyle.Fill };
			_informationTabHeaderPanel.Controls.Add(_informationTabDetailsPanel);
			// The fill panel is brought to front so it takes the space left after the right-docked
			// pictures.
			_informationTabDetailsPanel.BringToFront();

			// Each label is placed 15 pixels further down than the previous one (15, 30, 45, and
			// so on), whatever its own height.
			int position = 0;

			//Device Category
			LabelEx lbCategory = new LabelEx()
			{
				AutoSize = true,
				Font = new Font("Segoe UI", 36f, FontStyle.Bold, GraphicsUnit.Pixel)
			};
			SetDockLabelSize(lbCategory);
			// Sized before being added to the panel.
			_informationTabDetailsPanel.Controls.Add(lbCategory);
			lbCategory.Location = new Point(15, position += 15);

			//Device Name
			LabelEx lbName = new LabelEx()
			{
				Text = infoTabDetailValues[0],
				AutoSize = true,
				Font = new Font("Segoe UI", 22f, FontStyle.Bold, GraphicsUnit.Pixel),
				ForeColor = Color.LightGray
			};
			SetDockLabelSize(lbName);
			_informationTabDetailsPanel.Controls.Add(lbName);
			lbName.Location = new Point(15, position += 15);

			//Device Manufacturer
			LabelEx lbManufacturer = new LabelEx()
			{
				Text = "By " + infoTabDetailValues[1],
				Font = new Font("Segoe UI", 22f, FontStyle.Bold, GraphicsUnit.Pixel),
				ForeColor = Color.LightGray
			};
			SetDockLabelSize(lbManufacturer);
			_informationTabDetailsPanel.Controls.Add(lbManufacturer);
			lbManufacturer.Location = new Point(15, position += 15);

			//Empty white padding
			Label lblEmptyWhitePadding = new Label()
			{
				Text = string.Empty,
				BackColor = Color.White,
				Size = new Size(0, 20)
			};
			_informationTabDetailsPanel.Controls.Add(lblEmptyWhitePadding);
			lblEmptyWhitePadding.Location = new Point(15, position += 15);

			//Empty light gray padding
			Label lblEmptyGrayPadding = new Label()
			{
				Text = string.Empty,
				BackColor = Color.LightGray,
				Size = new Size(0, 1)
			};
			_informationTabDetailsPanel.Controls.Add(lblEmptyGrayPadding);
			lblEmptyGrayPadding.Location = new Point(15, position += 15);

			//Empty white padding
			lblEmptyWhitePadding = new Label()
			{
				Text = string.Empty,
				BackColor = Color.White,
				Size = new Size(0, 20)
			};
			_informationTabDetailsPanel.Controls.Add(lblEmptyWhitePadding);
			lblEmptyWhitePadding.Location = new Point(15, position += 15);

			//Device Details
			for (int i = 2; i < infoTabDetailValues.Count; i++)
			{
				Panel p = new Panel() { Dock = DockStyle.Top };
				_informationTabDetailsPanel.Controls.Add(p);
				// Each row panel is brought to front so it docks after the earlier rows and sits
				// beneath them.
				p.BringToFront();

				LabelEx labelType = new LabelEx()
				{
					Text = infoTabDetailFields[i].ToUpper() + ":",
					AutoSize = true,
					Font = new Font("Segoe UI", 12f, FontStyle.Bold, GraphicsUnit.Pixel),
					ForeColor = Color.FromArgb(25, 25, 25),
					TextAlign = ContentAlignment.BottomLeft,
				};
				p.Controls.Add(labelType);
				labelType.Location = new Point(15, position += 15);

				LabelEx labelValue = new LabelEx()
				{
					Text = infoTabDetailValues[i],
					AutoEllipsis = true,
					Font = new Font("Segoe UI", 14f, FontStyle.Regular, GraphicsUnit.Pixel),
					ForeColor = Color.Gray,
					TextAlign = ContentAlignment.BottomLeft
				};
				p.Controls.Add(labelValue);
				labelValue.Location = new Point(15, position += 15);

				using (Graphics graphics = CreateGraphics())
				{
					// The row height comes from the measured height of its value text.
					p.Height = (int)graphics.MeasureString(labelValue.Text, labelValue.Font).Height;
				}
			}

			//Update Controls
			_informationTabMainControl.Padding = new Padding(0);
			// The original image and general group boxes are removed, so only the new header
			// remains.
			_informationTabMainControl.Controls.Remove(imageGroupBox);

			GroupBox _generalGroupBox = ReflectionHelper.GetField<GroupBox>(_informationTabMainControl, "_generalGroupBox", true);
			_informationTabMainControl.Controls.Remove(_generalGroupBox);

			//Update Tabs
			_tabControl.TabPages.Remove(tabPage);
			// Moves the customised tab to the first position and selects it.
			_tabControl.TabPages.Insert(0, tabPage);
			_tabControl.SelectedTab = tabPage;
		}

		private Image ScaleImage(Image image, int maxWidth, int maxHeight)
		{
			// The smaller of the two ratios keeps the aspect ratio and fits both limits.
			double ratioX = (double)maxWidth / image.Width;
			double ratioY = (double)maxHeight / image.Height;
			double ratio = Math.Min(ratioX, ratioY);

			int newWidth = (int)(image.Width * ratio);
			int newHeight = (int)(image.Height * ratio);

			Bitmap newImage = new Bitmap(newWidth, newHeight);
			Graphics.FromImage(newImage).DrawImage(image, 0, 0, newWidth, newHeight);

			return newImage;
		}

		#endregion

		#endregion

		#region Overrides

		protected override void OnDispose(bool disposing) { }

		public override void ModifyView(IView view)
		{
			TabControl tabControl = ReflectionHelper.GetField<TabControl>(view, "_tabControl", true);
			_tabControl = tabControl;
			foreach (TabPage tabPage in tabControl.TabPages)
			{
				// Tabs are matched by the content control's type name, not by a guid.
				if (tabPage.Controls[0].GetType().ToString().Contains("DeviceInformationControl"))
				{
					CutomizeInformationTab(tabPage);
				}
			}
		}

		#endregion
	}
}
