/*
 * Shows WPF and WinForms dialogs modally with the owner given at construction, bridging the two UI
 * stacks: a WinForms owner is applied to WPF windows by its handle, and a WPF owner is wrapped as
 * an IWin32Window for forms.
 */
using System.Windows;
using FenveZa.ElreVia.DralaTia.WpfHelpers;
using System.Windows.Forms;

namespace FenveZa.MachineControlStudio.OnlineRuleService.Environment
{
	/// <summary>
	/// Helper for IDeviceCommandEnvironment and IAppCommandEnvironment.
	/// </summary>
	internal class UiOwnerHelper
	{
		private Window _parentWindow;
		private IWin32Window _parentForm;

		public UiOwnerHelper(Window parentWindow)
		{
			_parentWindow = parentWindow;
			_parentForm = null;
		}
		public UiOwnerHelper(IWin32Window parentWindow)
		{
			_parentWindow = null;
			_parentForm = parentWindow;
		}

		public bool? ShowDialog(System.Windows.Window wpfWindow)
		{
			if (_parentWindow == null)
			{
				if (_parentForm != null)
				{
					WindowHelper.SetOwnerFromHWnd(wpfWindow, _parentForm.Handle);
				}
			}
			else
			{
				wpfWindow.Owner = _parentWindow;
			}
			return wpfWindow.ShowDialog();
		}
		public DialogResult ShowDialog(System.Windows.Forms.Form winFormsDialog)
		{
			if (_parentWindow == null)
			{
				if (_parentForm == null)
				{
					return winFormsDialog.ShowDialog();
				}
				else
				{
					return winFormsDialog.ShowDialog(_parentForm);
				}
			}
			else
			{
				// Check if window handle has been created, if not need to do it now.
				if (_parentForm == null)
				{
					// The adapter is stored in _parentForm, so later WinForms dialogs reuse it;
					// from then on both owner fields are set, but the WPF path still checks
					// _parentWindow first.
					_parentForm = new Win32WindowAdapter(_parentWindow);
				}

				return winFormsDialog.ShowDialog(_parentForm);
			}
		}

	}
}
