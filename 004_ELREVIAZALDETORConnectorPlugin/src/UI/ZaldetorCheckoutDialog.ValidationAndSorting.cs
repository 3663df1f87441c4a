/*
 * Checks the dialog's inputs and sorts its project and revision lists. ValidateInputs marks each
 * missing or malformed field through the error provider and sets the OK button to match. The
 * sorters compare list rows by the object stored in each row's Tag, or by the text of the sorted
 * column.
 */
namespace ELREVIA.ZALDETOR.Connector.Plugin.UI
{
    using System;
    using System.Collections;
    using System.Globalization;
    using System.Windows.Forms;
    using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project;
    using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
    using ELREVIA.ZALDETOR.Connector.Plugin.Extensions;
    using ELREVIA.ZALDETOR.Connector.Plugin.Properties;

    public partial class ZaldetorCheckoutDialog
    {
        /// <summary>
        /// A checkout needs a server address in the right form, a project and a revision chosen on
        /// the server, and a name and folder for the local project. Marks what is missing and
        /// enables OK only when nothing is.
        /// </summary>
        private bool ValidateInputs()
        {
            var success = true;
            if (string.IsNullOrWhiteSpace(_cbServerUrl.Text))
            {
                _errorProvider.SetError(_cbServerUrl, Resources.ZaldetorCommitDialog_ValidateInputs_Required);
                success = false;
            }
            else if (_cbServerUrl.Text.TryParseZaldetorUrl(out var _))
            {
                // An empty message clears any error marker left by an earlier check.
                _errorProvider.SetError(_cbServerUrl, "");
            }
            else
            {
                _errorProvider.SetError(_cbServerUrl, Resources.ZaldetorCommitDialog_ValidateInputs_Invalid_URL_format);
                success = false;
            }

            // Both markers are set before the result is combined, so a missing project and a
            // missing revision are flagged together.
            _errorProvider.SetError(_lvProjects, SelectedProject == null ? Resources.ZaldetorCommitDialog_ValidateInputs_Required : "");
            _errorProvider.SetError(_lvCommits, SelectedCommit == null ? Resources.ZaldetorCommitDialog_ValidateInputs_Required : "");
            success &= SelectedProject != null && SelectedCommit != null;

            // A disabled name box is not required, and any old marker on it is removed.
            if (_tbProjectName.Enabled && string.IsNullOrWhiteSpace(_tbProjectName.Text))
            {
                _errorProvider.SetError(_tbProjectName, Resources.ZaldetorCommitDialog_ValidateInputs_Required);
                success = false;
            }
            else
            {
                _errorProvider.SetError(_tbProjectName, "");
            }

            if (_cbProjectLocation.Enabled && string.IsNullOrWhiteSpace(_cbProjectLocation.Text))
            {
                _errorProvider.SetError(_cbProjectLocation, Resources.ZaldetorCommitDialog_ValidateInputs_Required);
                success = false;
            }
            else
            {
                _errorProvider.SetError(_cbProjectLocation, "");
            }

            // OK is re-enabled or disabled on every check, so it always follows the latest inputs.
            _bOk.Enabled = success;
            return success;
        }

        /// <summary>
        /// Sorts the rows of a list by one column, as the column headers are clicked.
        /// </summary>
        private abstract class ColumnSorter<T> : IComparer where T : class
        {
            public int ColumnToSort { get; set; }

            public SortOrder OrderOfSort { get; set; } = SortOrder.Ascending;

            public int Compare(object x, object y)
            {
                var a = (x as ListViewItem)?.Tag as T;
                var b = (y as ListViewItem)?.Tag as T;
                // If either row has no Tag of type T, the comparison falls back to comparing the
                // null flags. Since false sorts before true, tagged rows come first: a tagged and
                // b untagged gives Compare(false, true) = -1. Two untagged rows compare equal.
                int result = a == null || b == null ? Comparer.Default.Compare(a == null, b == null) : CompareColumn(a, b, x, y);
                // Negating the whole result also moves the untagged rows to the top in descending
                // order.
                return OrderOfSort == SortOrder.Descending ? -result : result;
            }

            protected abstract int CompareColumn(T a, T b, object x, object y);

            /// <summary>
            /// Compares the shown cell text, ignoring case under the current culture. Each row
            /// needs a subitem at ColumnToSort.
            /// </summary>
            protected int CompareText(object x, object y) =>
                string.Compare(((ListViewItem)x).SubItems[ColumnToSort].Text, ((ListViewItem)y).SubItems[ColumnToSort].Text, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>Projects: by id (column 0) as numbers, by name otherwise.</summary>
        private sealed class ProjectSorter : ColumnSorter<ProjectModelBinding>
        {
            /// <summary>
            /// Ids compare as numbers, so 9 sorts before 10, where text order would put "10" first.
            /// </summary>
            protected override int CompareColumn(ProjectModelBinding a, ProjectModelBinding b, object x, object y) =>
                ColumnToSort == 0 ? a.ID.CompareTo(b.ID) : CompareText(x, y);
        }

        /// <summary>Revisions: by id (column 0) as numbers, by time (column 1) as times, by text otherwise.</summary>
        private sealed class CommitSorter : ColumnSorter<SimpleCommit>
        {
            /// <summary>
            /// Time stamps compare as values, not as their displayed text.
            /// </summary>
            protected override int CompareColumn(SimpleCommit a, SimpleCommit b, object x, object y) =>
                ColumnToSort == 0 ? a.ID.CompareTo(b.ID)
                : ColumnToSort == 1 ? a.Timestamp.CompareTo(b.Timestamp)
                : CompareText(x, y);
        }
    }
}
