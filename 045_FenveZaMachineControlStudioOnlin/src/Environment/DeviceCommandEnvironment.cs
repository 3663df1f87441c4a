/*
 * Gives commands run against a device the device object and a way to show modal dialogs parented
 * to a WPF or WinForms owner through UiOwnerHelper. The window-taking constructors reject null, so
 * an environment built with one always has an owner and CanShowUI is true; the device-only
 * constructor leaves it false.
 */
using System;
using System.Windows;
using FenveZa.ElreVia.DralaTia.WpfHelpers;
using System.Windows.Forms;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.OnlineRuleService.Environment
{
	/// <summary>
	/// Device command environment object.
	/// </summary>
	public class DeviceCommandEnvironment : IDeviceCommandEnvironment
	{
		#region Fields
		private IDeviceObject _device;
		private UiOwnerHelper _uiOwner;
		#endregion

		#region Constructors
		/// <summary>
		/// With no owner, CanShowUI is false and ShowDialog returns false or Cancel without showing
		/// the dialog.
		/// </summary>
		public DeviceCommandEnvironment(IDeviceObject device)
		{
			_device = device;
		}

		public DeviceCommandEnvironment(IDeviceObject device, Window wpfWindow)
		{
			_device = device;
			if (wpfWindow == null)
			{
				throw new ArgumentNullException("wpfWindow");
			}
			_uiOwner = new UiOwnerHelper(wpfWindow);
		}

		public DeviceCommandEnvironment(IDeviceObject device, IWin32Window winForm)
		{
			_device = device;
			if (winForm == null)
			{
				throw new ArgumentNullException("winForm");
			}
			_uiOwner = new UiOwnerHelper(winForm);
		}
		#endregion

		#region IDeviceCommandEnvironment Members

		public bool CanShowUI
		{
			get { return (_uiOwner != null); }
		}
		#endregion
		#region IDeviceCommandEnvironment Members

		/// <summary>
		/// Gets the device the environment enclosing.
		/// </summary>
		public IDeviceObject Device
		{
			get { return _device; }
		}
		#endregion

		#region IDeviceCommandEnvironment Members
		public bool? ShowDialog(System.Windows.Window wpfWindow)
		{
			if (_uiOwner == null)
			{
				return false;
			}
			else
			{
				return _uiOwner.ShowDialog(wpfWindow);
			}
		}
		/// <summary>
		/// Returning Cancel lets callers treat an unshown dialog like a dismissed one without first
		/// checking CanShowUI.
		/// </summary>
		public DialogResult ShowDialog(System.Windows.Forms.Form winFormsDialog)
		{
			if (_uiOwner == null)
			{
				return DialogResult.Cancel;
			}
			else
			{
				return _uiOwner.ShowDialog(winFormsDialog);
			}
		}
		#endregion
	}
}
