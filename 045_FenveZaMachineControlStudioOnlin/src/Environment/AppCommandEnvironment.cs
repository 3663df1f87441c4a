/*
 * Gives commands run against an application the application object and a way to show modal
 * dialogs, parented through a UiOwnerHelper to the window given at construction. Without a window,
 * CanShowUI is false and both ShowDialog overloads return a refusal value without displaying
 * anything.
 */
using System;
using FenveZa.ElreVia.DralaTia.WpfHelpers;
using System.Windows;
using _3S.ElreVia.ApplicationObject;
using System.Windows.Forms;

namespace FenveZa.MachineControlStudio.OnlineRuleService.Environment
{
	/// <summary>
	/// Simple implementation of IApplicationCommandEnvironment.
	/// </summary>
	internal class AppCommandEnvironment : IAppCommandEnvironment
	{
		#region Fields
		private IApplicationObject _application;
		private UiOwnerHelper _uiOwner;
		#endregion

		#region Constructors
		/// <summary>
		/// No UI owner is created here, so dialogs requested through this environment are never
		/// shown.
		/// </summary>
		public AppCommandEnvironment(IApplicationObject application)
		{
			_application = application;
		}

		/// <summary>
		/// The window is not checked for null; a null one still yields a helper, which then shows
		/// dialogs without an owner.
		/// </summary>
		public AppCommandEnvironment(IApplicationObject application, Window wpfWindow)
		{
			_application = application;
			_uiOwner = new UiOwnerHelper(wpfWindow);
		}

		public AppCommandEnvironment(IApplicationObject application, IWin32Window winForm)
		{
			_application = application;
			_uiOwner = new UiOwnerHelper(winForm);
		}
		#endregion

		#region IApplicationCommandEnvironment Members

		public bool CanShowUI
		{
			get { return (_uiOwner != null); }
		}
		#endregion

		#region IApplicationCommandEnvironment Members

		/// <summary>
		/// Gets the application the environment enclosing.
		/// </summary>
		public IApplicationObject Application
		{
			get { return _application; }
		}
		#endregion

		#region IApplicationCommandEnvironment Members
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
