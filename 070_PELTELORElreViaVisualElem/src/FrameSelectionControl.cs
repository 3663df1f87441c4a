using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The settings of a frame selection action as the input configuration shows them: the kind of selection (local: a
	/// frame element and one of its visualizations; global: the visualization every frame shows; step-local: a frame
	/// element's next, previous, first or last visualization), each with its own control, the chosen one enabled.
	/// </summary>
	public class FrameSelectionControl : UserControl, IInputActionControl
	{
		private readonly RadioButton _rbLocally = new RadioButton { Name = "_rbLocally", Text = "Local" };
		private readonly RadioButton _rbGlobally = new RadioButton { Name = "_rbGlobally", Text = "Global" };
		private readonly RadioButton _rbStepLocally = new RadioButton { Name = "_rbStepLocally", Text = "Step local" };

		public FrameSelectionControl()
		{
			int x = 8;
			foreach (RadioButton rb in new[] { _rbLocally, _rbGlobally, _rbStepLocally })
			{
				rb.Location = new Point(x, 8);
				rb.Size = new Size(100, 22);
				rb.CheckedChanged += (s, e) => UpdateEnabled();
				Controls.Add(rb);
				x += 110;
			}
			int y = 36;
			foreach (Control page in new Control[] { LocalSelection, GlobalSelection, StepLocalSelection })
			{
				page.Location = new Point(8, y);
				Controls.Add(page);
				y += page.Height + 8;
			}
			Size = new Size(Math.Max(LocalSelection.Width, Math.Max(GlobalSelection.Width, StepLocalSelection.Width)) + 16, y);
			ConfigurationType = FrameSelectionConfigurationType.Locally;
		}

		internal FrameSelectionLocallyControl LocalSelection { get; } = new FrameSelectionLocallyControl { Name = "_localSelection" };

		internal FrameSelectionGloballyControl GlobalSelection { get; } = new FrameSelectionGloballyControl { Name = "_globalSelection" };

		internal FrameSelectionStepLocally StepLocalSelection { get; } = new FrameSelectionStepLocally { Name = "_stepLocalSelection" };

		internal FrameSelectionConfigurationType ConfigurationType
		{
			get
			{
				if (_rbGlobally.Checked)
					return FrameSelectionConfigurationType.Globally;
				return _rbStepLocally.Checked ? FrameSelectionConfigurationType.StepLocally : FrameSelectionConfigurationType.Locally;
			}
			set
			{
				_rbLocally.Checked = value == FrameSelectionConfigurationType.Locally;
				_rbGlobally.Checked = value == FrameSelectionConfigurationType.Globally;
				_rbStepLocally.Checked = value == FrameSelectionConfigurationType.StepLocally;
			}
		}

		/// <summary>The visualization the action's element is in.</summary>
		internal Guid CallingObject
		{
			set { GlobalSelection.CallingObject = value; }
		}

		internal void InitializeIntellisense(int nProjectHandle, Guid gdOwningObject)
		{
			GlobalSelection.InitializeIntellisense(nProjectHandle, gdOwningObject);
		}

		private void UpdateEnabled()
		{
			LocalSelection.Enabled = _rbLocally.Checked;
			GlobalSelection.Enabled = _rbGlobally.Checked;
			StepLocalSelection.Enabled = _rbStepLocally.Checked;
		}

		public void InitializeBounds(Rectangle nodeBounds, Rectangle viewBounds)
		{
			Location = new Point(20, 30);
			BorderStyle = BorderStyle.FixedSingle;
		}

		/// <summary>Positions are the global selection's fields (the other kinds have none).</summary>
		public void SetPositionOffset(long lPositionOffset, Control control)
		{
			GlobalSelection.SetPositionOffset(lPositionOffset, control);
		}

		public long GetPositionOffset(Control control)
		{
			return GlobalSelection.GetPositionOffset(control);
		}
	}
}
