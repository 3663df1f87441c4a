using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using FenveZa.MachineControlStudio.Common.Guids;
using System;
using System.Drawing;

namespace FenveZa.ElreVia.Comms.CustomCommands
{
	/// <summary>
	/// Custom command that replaces the icons of the standard multiple download command.
	/// </summary>
	[TypeGuid("{2A2E6A26-D19F-4C61-BD71-89983105804D}")]
	public class MultipleDownloadCommand : MachineControlStudio.Common.CustomizedStandardCommandBase
	{
        /// <summary>
        /// Overrides the standard multiple download command so we can change the icon
        /// </summary>
		public override Guid OriginalCommandGuid
		{
			get { return CommandGuids.Elrevia.MultipleDownloadCommand; }
		}

		/// <summary>
		/// Overrides the standard multiple download 32x32 image icon
		/// </summary>
		/// <param name="originalCommand">The original command</param>
		/// <returns>The 32x32 multiple download CT icon</returns>
		public override Icon GetLargeIcon(ICommand originalCommand)
		{
			// The original command's icons are ignored; only the icons change, behaviour stays the
			// stock command's.
			return Properties.Resources.MultipleDownload32;
		}

		/// <summary>
		/// Overrides the standard multiple download 16x16 image icon
		/// </summary>
		/// <param name="originalCommand">The original command</param>
		/// <returns>The 16x16 multiple download CT icon</returns>
		public override Icon GetSmallIcon(ICommand originalCommand)
		{
			// Returns the 16x16 resource in place of the stock small icon.
			return Properties.Resources.MultipleDownload16;
		}		
	}
}
