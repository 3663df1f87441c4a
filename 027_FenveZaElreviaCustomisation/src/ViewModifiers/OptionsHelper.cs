/*
 * Reads and writes the TrackActiveEditor option in local machine option storage under the frame
 * window key. Every write raises TrackActiveEditorUpdated.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Options;

namespace FenveZa.Elrevia.Customisation.ViewModifiers
{
	internal class OptionsHelper
	{
		#region Fields

		public static event EventHandler TrackActiveEditorUpdated;

		private const string FrameOptionKeyString = "{6C5D9272-9FEB-4d87-A9B2-7D83C03CA818}";
		private const string TrackActiveEditorValue = "TrackActiveEditor";

		#endregion

		#region Properties

		private static IOptionKey FrameWindowOptionKey => SystemInstances.OptionStorage.GetRootKey(OptionRoot.LocalMachine).CreateSubKey(FrameOptionKeyString);

		public static bool TrackActiveEditor
		{
			// Defaults to true when no boolean value is stored.
			get => !FrameWindowOptionKey.HasValue(TrackActiveEditorValue, typeof(bool)) || (bool)FrameWindowOptionKey[TrackActiveEditorValue];
			set
			{
				FrameWindowOptionKey[TrackActiveEditorValue] = value;
				// Raised with a null sender and null arguments.
				TrackActiveEditorUpdated?.Invoke(null, null);
			}
		}

		#endregion
	}
}
