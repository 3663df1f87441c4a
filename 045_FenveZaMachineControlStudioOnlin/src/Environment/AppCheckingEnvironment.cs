using System;
using FenveZa.CommsServer;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.ElreVia.Comms;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common.Guids;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.OnlineRuleService.Environment
{
	/// <summary>
	/// Application checking environment object.
	/// </summary>
	internal class AppCheckingEnvironment : IAppCheckingEnvironment
	{
		#region Fields
		private IApplicationObject _application;
		private EnvironmentHelper _helper;
		#endregion

		#region Constructors
		public AppCheckingEnvironment(IApplicationObject application)
		{
			_application = application;
			// Comms go through the device above the application, found when the first parameter is
			// read or the first comms check runs.
			_helper = EnvironmentHelper.CreateFromApplication(application);
		}
		#endregion

		#region IAppCheckingEnvironment Members

		/// <summary>
		/// Values are cached per environment; read, timeout and reply failures throw
		/// InvalidOperationException.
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

		#region IAppCheckingEnvironment Members

		/// <summary>
		/// Gets the application the environment enclosing.
		/// </summary>
		public IApplicationObject Application
		{
			get { return _application; }
		}
		#endregion
	}
}
