using FenveZa.MachineControlStudio.OnlineRuleService.Rule;
using System.Collections.Generic;

namespace FenveZa.MachineControlStudio.OnlineRuleService.Model
{
	/// <summary>
	/// Provides status information on a group of results.
	/// </summary>
	public interface IResultSet
	{
		/// <summary>
		/// Gets the overall state of the results in the result set.
		/// </summary>
		State OverallState
		{
			get;
		}
		/// <summary>
		/// Gets whether some of the results in the results set
		/// require user interaction to resolve.
		/// </summary>
		bool NeedsInteraction
		{
			get;
		}

		/// <summary>
		/// Gets an enumeration over all the results in the result set.
		/// </summary>
		IEnumerable<CheckResult> Results
		{
			// In DeviceResultSet this is just the set's own results, not those of nested sets.
			get;
		}
		/// <summary>
		/// Gets a list of all the results.
		/// </summary>
		IList<CheckResult> AllResults
		{
			// In DeviceResultSet this also takes in nested application results, as a new list each
			// time.
			get;
		}
	}
}
