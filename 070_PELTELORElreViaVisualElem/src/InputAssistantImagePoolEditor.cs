/*
 * Wraps the inherited image-pool input assistant behind IInputAssistantImagePoolEditor, passing
 * initialization and dialog calls straight to the base class. Callers give it a TextBox through
 * SetWorkingTextBox, which also attaches the base key-press handler. Callers can also subscribe to
 * an IntelliSense-done notification and to the base key-press-done handler.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;


using Microsoft.Win32;

using _3S.ElreVia.Controls;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
// using _3S.ElreVia.Core.Navigation; (host namespace that nothing here uses; the stand-in has no type in it)

using _3S.ElreVia.Core;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.Controls.Controls;
// using _3S.ElreVia.ComponentModelWin; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// InputAssistantImagePoolEditor
	/// </summary>
	[TypeGuid("{6FA8CF70-2E73-4E2A-9460-AEB2C7F11669}")]
	public class InputAssistantImagePoolEditor : InputAssistantImagePoolTreeTableViewEditor, IInputAssistantImagePoolEditor
	{
		/// <summary>
		/// Holds the handlers added by RegisterIntelliSenseDoneEvent; it is raised with this editor
		/// as sender and EventArgs.Empty.
		/// </summary>
		private EventHandler _intelliSenseDone;

		public InputAssistantImagePoolEditor()
			: base()
		{
		}

		public InputAssistantImagePoolEditor(int nProjectHandle, Guid objectGuid)
			: base(nProjectHandle, objectGuid)
		{
		}

		/// <summary>
		/// Called after intelli sense is done
		/// </summary>
		protected override void OnIntelliSenseDone(object sender, IntelliSenseEventArgs e)
		{
			// Base handling runs first, so subscribers are notified only after it finishes.
			base.OnIntelliSenseDone(sender, e);

			// Stays null until a handler is registered.
			if (_intelliSenseDone != null)
				_intelliSenseDone(this, EventArgs.Empty);
		}

		public TextBox TextBoxWorking
		{
			get { return _textBox; }
			set
			{
				// A null value is ignored, so the previously set text box stays in use.
				if (value != null)
					_textBox = value;
			}
		}

		public void Initialize(int nProjectHandle, Guid objectGuid)
		{
			base.Initialize(nProjectHandle, objectGuid);
		}

		public string OpenImagePoolInputAssistantDialog(IWin32Window owner, Control control, string stValue)
		{
			return base.OpenImagePoolInputAssistantDialog(owner, control, stValue);
		}

		public void SetWorkingTextBox(TextBox tbox)
		{
			this.TextBoxWorking = tbox;

			// Each call adds another subscription, so passing null or the same box again makes
			// _textBox_KeyPress run more than once per key.
			_textBox.KeyPress += new KeyPressEventHandler(_textBox_KeyPress);
		}

		public void RegisterIntelliSenseDoneEvent(EventHandler eventH)
		{
			_intelliSenseDone += eventH;
		}

		public void UnregisterIntelliSenseDoneEvent(EventHandler eventH)
		{
			_intelliSenseDone -= eventH;
		}

		public void RegisterTextBoxKeyPressDoneEvent(EventHandler eventH)
		{
			textBoxKeyPressDoneEventHandler += eventH;
		}

		public void UnregisterTextBoxKeyPressDoneEvent(EventHandler eventH)
		{
			textBoxKeyPressDoneEventHandler -= eventH;
		}
	}
}
