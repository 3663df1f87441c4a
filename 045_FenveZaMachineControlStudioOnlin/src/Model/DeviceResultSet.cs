/*
 * Groups a device's own check results with the result sets of its applications and exposes them
 * for data binding. The overall state and whether interaction is needed are recomputed on every
 * read by combining the device results with each application set, and ShowDetails starts expanded
 * when that state is worse than Information. RemoveInsignificnatResults prunes both levels and
 * drops application sets left empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using _3S.ElreVia.DeviceObject;
using FenveZa.ElreVia.DralaTia.ViewModel;
using FenveZa.MachineControlStudio.OnlineRuleService.Rule;

namespace FenveZa.MachineControlStudio.OnlineRuleService.Model
{
	public class DeviceResultSet : Observable, IResultSet
	{
		#region Fields
		private IDeviceObject _device;
		private bool _showDetails;

		private ObservableCollection<DeviceResult> _deviceResults;
		private ObservableCollection<AppResultSet> _appResults;
		#endregion

		#region Constructor
		public DeviceResultSet(IDeviceObject device,
			IEnumerable<DeviceResult> deviceResults,
			IEnumerable<AppResultSet> appResults)
		{
			_device = device;
			_showDetails = false;

			// Null inputs become empty collections, so every member can enumerate both collections
			// without null checks.
			if (deviceResults == null)
			{
				_deviceResults = new ObservableCollection<DeviceResult>();
			}
			else
			{
				_deviceResults = new ObservableCollection<DeviceResult>(deviceResults);
			}
			if (appResults == null)
			{
				_appResults = new ObservableCollection<AppResultSet>();
			}
			else
			{
				_appResults = new ObservableCollection<AppResultSet>(appResults);
			}

			// Time to show if problems..
			_showDetails = this.OverallState > State.Information;
		}
		#endregion

		#region Properties
		public IDeviceObject Device
		{
			get { return _device; }
		}

		public IList<DeviceResult> DeviceResults
		{
			get { return _deviceResults; }
		}

		public bool ShowDetails
		{
			get { return _showDetails; }
			set { UpdateProperty("ShowDetails", ref _showDetails, value); }
		}

		public IList<AppResultSet> ApplicationResults
		{
			get { return _appResults; }
		}
		#endregion

		#region Methods
		public void RemoveInsignificnatResults()
		{
			// Remove self results
			ResultHelper.RemoveInsignificantResults(_deviceResults);
			// Remove app's results.
			for (int i = 0; i < _appResults.Count; )
			{
				AppResultSet resultSet = _appResults[i];
				resultSet.RemoveInsignificantResults();
				if (resultSet.AppResults.Count < 1)
				{
					_appResults.RemoveAt(i);
				}
				else
				{
					++i;
				}
			}
		}
		#endregion

		#region IResultSet Members

		/// <summary>
		/// Only the device's own results; application results are reached through
		/// ApplicationResults or AllResults.
		/// </summary>
		public IEnumerable<CheckResult> Results
		{
			get { return _deviceResults; }
		}
		public IList<CheckResult> AllResults
		{
			get
			{
				// A new list is built on every read, so adding to or removing from it leaves this
				// set unchanged.
				List<CheckResult> allResults = new List<CheckResult>();
				allResults.AddRange(_deviceResults);
				foreach (var appResults in _appResults)
				{
					allResults.AddRange(appResults.AppResults);
				}
				return allResults;
			}
		}

		/// <summary>
		/// Takes the highest state across the device results and each application's Results; for
		/// example, device results at Information and one application above it give that
		/// application's state.
		/// </summary>
		public State OverallState
		{
			get
			{
				State overallState = ResultHelper.CalculateOverallState(_deviceResults);
				foreach (AppResultSet appResult in _appResults)
				{
					State appState = ResultHelper.CalculateOverallState(appResult.Results);
					if (appState > overallState)
					{
						overallState = appState;
					}
				}
				return overallState;
			}
		}
		public bool NeedsInteraction
		{
			get 
			{
				if (ResultHelper.AggregateNeedsInteraction(_deviceResults))
				{
					return true;
				}
				foreach (AppResultSet appResult in _appResults)
				{
					if (appResult.NeedsInteraction)
					{
						return true;
					}
				}
				return false;
			}
		}
		#endregion
	}
}
