using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ImagePool;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The dialog of a visualization's background (written from the editor's call, OpenBackgroundEditor): a colour
	/// and an image (an id of the project's image pools), each used or not. It starts from the settings given; a colour
	/// chosen here replaces a named colour of the style; the gradient is kept as it is.
	/// </summary>
	internal class BackgroundEditor : Form
	{
		private readonly CheckBox _cbUseColor = new CheckBox { Name = "_cbUseColor", Text = "Use background color", AutoSize = true };

		private readonly Button _btnColor = new Button { Name = "_btnColor", Text = "Color...", Width = 120 };

		private readonly CheckBox _cbUseImage = new CheckBox { Name = "_cbUseImage", Text = "Use background image", AutoSize = true };

		private readonly ComboBox _cbImage = new ComboBox { Name = "_cbImage", Width = 240, DropDownStyle = ComboBoxStyle.DropDown };

		private object[] _namedColor;

		private int _nColor;

		public BackgroundEditor()
		{
			Text = "Background";
			Size = new Size(300, 230);
			StartPosition = FormStartPosition.CenterParent;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			_btnColor.Click += OnChooseColor;
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Name = "_btnOK" };
			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Name = "_btnCancel" };
			var content = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(8) };
			content.Controls.AddRange(new Control[] { _cbUseColor, _btnColor, _cbUseImage, _cbImage });
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			Controls.Add(content);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>Takes the settings shown, and offers the images of the project's image pools.</summary>
		public void Initialize(Control editor, int nProjectHandle, Guid objectGuid, IBackgroundSettings background)
		{
			_cbUseColor.Checked = background.UseBackgroundColor;
			_nColor = background.BackgroundColor;
			_btnColor.BackColor = Color.FromArgb(255, Color.FromArgb(_nColor));
			_cbUseImage.Checked = background.UseBackgroundBitmap;
			_cbImage.Text = background.BackgroundBitmapId;
			IBackgroundSettings2 background2 = background as IBackgroundSettings2;
			_namedColor = background2?.NamedBackgroundColor;
			UseBackgroundGradient = background2?.UseBackgroundGradient ?? false;
			BackgroundGradient = background2?.BackgroundGradient;
			foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
				if (guid == objectGuid || mos == null || !typeof(IImagePoolObject).IsAssignableFrom(mos.ObjectType))
					continue;
				IImagePoolObject pool = (IImagePoolObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid).Object;
				for (int i = 0; i < pool.Count; i++)
					_cbImage.Items.Add(mos.Name + "." + pool[i].ID);
			}
		}

		/// <summary>Opened at the colour (a message about the background's colour).</summary>
		public void SelectColorPicker()
		{
			ActiveControl = _btnColor;
		}

		/// <summary>Opened at the image (a message about the background's image).</summary>
		public void SelectImageEditorControl()
		{
			ActiveControl = _cbImage;
		}

		public bool UseBackgroundColor => _cbUseColor.Checked;

		public int BackgroundColor => _nColor;

		/// <summary>The style's named colour, unless a colour was chosen here.</summary>
		public object[] BackgroundNamedColor => _namedColor;

		public bool UseBackgroundBitmap => _cbUseImage.Checked;

		public string BackgroundBitmapId => _cbImage.Text;

		public bool UseBackgroundGradient { get; private set; }

		public _3S.ElreVia.VisualEditor.IGradientInfo BackgroundGradient { get; private set; }

		private void OnChooseColor(object sender, EventArgs e)
		{
			using (ColorDialog dialog = new ColorDialog { Color = _btnColor.BackColor, FullOpen = true })
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					_nColor = dialog.Color.ToArgb();
					_btnColor.BackColor = dialog.Color;
					_cbUseColor.Checked = true;
					_namedColor = null;
				}
			}
		}
	}
}
