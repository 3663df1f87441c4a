using System;

namespace FenveZa.Elrevia.Common.CustomControls
{
	/// <summary>
	/// The new state of an on/off switch, given when the user toggles it.
	/// </summary>
	public class ToggleChangedEventArgs : EventArgs
	{
		public ToggleChangedEventArgs(bool isOn)
		{
			IsOn = isOn;
		}

		public bool IsOn { get; }
	}
}
