using _3S.ElreVia.Core.Commands;
namespace FenveZa.Application.TraceWatchlist.Commands
{
	/// <summary>
	/// base class for context menu commands
	/// </summary>
	public abstract class ContextMenuStandardCommandBase : ContextMenuCommandBase, IStandardCommand
	{
		#region IStandardCommand Member

		/// <summary>
		/// Batch execution of these commands always receives an empty argument list.
		/// </summary>
		public override string[] CreateBatchArguments()
		{
			return new string[] { };
		}

		#endregion IStandardCommand Member
	}
}
