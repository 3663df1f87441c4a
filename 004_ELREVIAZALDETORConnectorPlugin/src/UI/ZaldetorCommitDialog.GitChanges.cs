using System;

namespace ELREVIA.ZALDETOR.Connector.Plugin.UI
{
	public partial class ZaldetorCommitDialog
	{
		/// <summary>
		/// The panel asks the user to commit the working tree's changes with git first; the button
		/// looks at the working tree again once that is done.
		/// </summary>
		private void _commitGitChangesButton_Click(object sender, EventArgs e)
		{
			CheckForUncommittedGitChanges();
		}
	}
}
