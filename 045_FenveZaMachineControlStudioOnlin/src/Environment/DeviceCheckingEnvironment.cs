using System;
using FenveZa.CommsServer;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common.Guids;
using _3S.ElreVia.DeviceObject;
using FenveZa.ElreVia.Comms;

namespace FenveZa.MachineControlStudio.OnlineRuleService.Environment
{
	/// <summary>
	/// Device checking environment object.
	/// </summary>
	public class DeviceCheckingEnvironment : IDeviceCheckingEnvironment
	{
		#region Fields
		/// <summary>
		/// Answers rule checks for one device by reading parameters and probing comms through a
		/// helper.
		/// </summary>
		private IDeviceObject _device;
		private EnvironmentHelper _helper;
		#endregion

		#region Constructors
		public DeviceCheckingEnvironment(IDeviceObject device)
		{
			_device = device;
			// The helper caches parameter values, so each environment reads a given parameter from
			// the device only once.
			_helper = EnvironmentHelper.CreateFromDevice(device);
		}
		#endregion

		#region IDeviceCheckEnvironment Members

		/// <summary>
		/// Throws when the request cannot be sent, times out or gets a bad reply; slot, menu and
		/// parameter must fit the ranges MakeKey accepts.
		/// </summary>
		public ParameterWithType GetParameterValue(int slot, int menu, int parameter)
		{
			return _helper.GetParameter(slot, menu, parameter);
		}
		/// <summary>
		/// Gets whether the device currently responds to comms.
		/// </summary>
		/// <returns>True if there is response from comms, false otherwise.</returns>
		public bool CheckCommsResponse()
		{
			return _helper.CheckComms();
		}
		#endregion

		#region IDeviceCheckEnvironment Members

		/// <summary>
		/// Gets the device the environment enclosing.
		/// </summary>
		public IDeviceObject Device
		{
			get { return _device; }
		}
		#endregion
	}
}
