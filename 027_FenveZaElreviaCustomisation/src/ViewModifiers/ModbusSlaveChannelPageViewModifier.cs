/*
 * Adds an extra button to the channel page of the Modbus TCP slave device editor when the view is
 * created. The new button sits left of the page's own add button and follows its enabled state.
 * Clicking it reads the page's private channel list and its maximum through reflection. At the
 * limit, it tells the user and disables both buttons.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core.Components;
using static _3S.ElreVia.Core.SystemInstances;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceEditor;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Commands;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Customisation.ViewModifiers
{
	internal class ModbusSlaveChannelPageViewModifier : ViewModifierBase
	{
		private Button _addButton;
		private Button _addParamButton;
		private Button _editButton;
		private IEditorPage _editorPage;

		public override List<Guid> SupportedViewGuids
		{
			get { return new List<Guid> { ViewGuids.Elrevia.DeviceEditor }; }
		}

		public override ViewModifyMode ViewModifyMode
		{
			get { return ViewModifyMode.OnCreate; }
		}

		/// <summary>
		/// Disabling the page's add button, here or in the click handler below, also disables the
		/// extra button.
		/// </summary>
		private void _addButton_EnabledChanged(object sender, EventArgs e)
		{
			_addParamButton.Enabled = _addButton.Enabled;
		}

		private void _addParamButton_Click(object sender, EventArgs e)
		{
			// This runs the page's own private method before the count is compared with
			// MaxChannels.
			_editorPage.InvokeMethod("GetMaxChannels");

			// Note:
			// Check if ChannelCollection.Channels.Count equals ChannelCollection.MaxChannels
			if (_editorPage.GetField<List<object>>("_channels").Count == _editorPage.GetField<object>("channelData").GetProperty<uint>("MaxChannels"))
			{
				APEnvironment.Engine.Frame.MessageService.Information("Maximum number of channels reached.");
				_addButton.Enabled = false;
			}
		}

		/// <summary>
		/// The extra button belongs to this class and is disposed. The page owns its own buttons,
		/// so they are only unhooked and dropped.
		/// </summary>
		protected override void OnDispose(bool disposing)
		{
			if (disposing)
			{
				if (_addParamButton != null)
				{
					_addParamButton.Dispose();
					_addParamButton = null;
				}

				if (_addButton != null)
				{
					_addButton.EnabledChanged -= _addButton_EnabledChanged;
					_addButton = null;
				}
				_editButton = null;
			}
		}

		public override void ModifyView(IView view)
		{
			var divm = view as IDeviceEditorFrame2;
			// Editor and page are found by their full type-name strings. A frame of another kind,
			// or a missing editor or page, leaves the view unchanged.
			var baseEditor = divm?.BaseDeviceEditors.FirstOrDefault(bde => bde.GetType().ToString() == "_3S.ElreVia.DeviceEditorModbus.ModbusTCPSlaveEditorBase");
			_editorPage = baseEditor?.Pages.FirstOrDefault(bde => bde.GetType().ToString() == "_3S.ElreVia.DeviceEditorModbus.ModbusSlaveChannelPage");
			if (_editorPage != null)
			{
				_addButton = _editorPage.Control.Controls["_btNewChannel"] as Button;
				_editButton = _editorPage.Control.Controls["_btDelete"] as Button;
				// Both host buttons must exist, because the new button's size, top, anchor and
				// position come from them.
				if (_addButton != null && _editButton != null)
				{
					_addParamButton = new Button
					{
						Size = _addButton.Size,
						AutoSize = true,
						Top = _addButton.Top,
						Text = "Add Drive Parameter...",
						Anchor = _addButton.Anchor
					};
					// The gap between the host buttons is repeated to the left of the add button.
					// For example, add at Left 300 and Right 380, delete at Left 390, width 120:
					// 300 - 120 - 10 = 170.
					_addParamButton.Left = _addButton.Left - _addParamButton.Width - (_editButton.Left - _addButton.Right);
					_addParamButton.Click += _addParamButton_Click;

					_addButton.EnabledChanged += _addButton_EnabledChanged;

					_editorPage.Control.Controls.Add(_addParamButton);
				}
			}
		}
	}
}
