using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Breakpoints;
using _3S.ElreVia.Core;
using FenveZa.ElreVia.Comms.Firmware;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.ElreVia.Comms
{
	/// <summary>
	/// Resolves its own injected dependencies in the constructor, so an instance made with new
	/// still gets BreakpointProvider filled.
	/// </summary>
	internal class OnlineCommandHelper : IDependencyInjectable
	{
		/// <summary>
		/// The singleton instance. Created on demand. Use the Singleton property to access the instance.
		/// </summary>
		private static OnlineCommandHelper _sHelper;

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IBPManager> BreakpointProvider { get; private set; }

		/// <summary>
		/// Firmware versions compare field by field, so 1.16.1 is below 1.16.2 and above 1.9.9.
		/// </summary>
		private static Version MinGt8ReinitVersion => Version.Parse("1.16.1");

		public OnlineCommandHelper()
		{
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// Returns the singleton instance of the <see cref="OnlineCommandHelper"/>.
		/// </summary>
		internal static OnlineCommandHelper Singleton => _sHelper ??= new OnlineCommandHelper();

		/// <summary>
		/// Gets the currently active application GUID.
		/// </summary>
		internal Guid ActiveApplicationGuid => SystemInstances.Engine.Projects.PrimaryProject?.ActiveApplication ?? Guid.Empty;

		internal CTProgramImageType ActiveApplicationType => GetApplicationType(ActiveApplicationGuid);

		/// <summary>
		/// Returns true only for a CTPIT_APPLICATION under a device. Any exception on the way is
		/// treated as "not supported".
		/// </summary>
		internal bool SupportsReint(Guid appGuid)
		{
			try
			{
				if (ProjectHelper.FindObjectAbove<IDeviceObject>(appGuid) is { } device
					&& Singleton.GetApplicationType(appGuid) == CTProgramImageType.CTPIT_APPLICATION)
				{
					// The null-conditional access means a missing interpreter gives a null
					// identification, which fails the product check below.
					var ctDeviceIdentification = DeviceHelper.DeviceInterpreter
						?.GetCTDeviceIdentifcationInfo(device.DeviceInfo);

					// Some firmwares support resetting the program information, these use product & version identifiers
					if (ctDeviceIdentification?.ProductId == 0 && ctDeviceIdentification.HardwareRevision == 2)
						return true;

					// check the firmware version identifier to see if the controller supports resetting the program information
					var gt8PropertyServer = device.MetaObject.GetProperty(ObjectGuids.Mcs.DeviceFirmwareVersionProperty)
						as ICTDeviceFirmwareVersionProperty;
					if (gt8PropertyServer == null) return false;

					var interpreter = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>();
					// Both checks must pass: the byte order test and a firmware version of at
					// least MinGt8ReinitVersion.
					return interpreter.IsMotorolaByteOrderDevice(device.MetaObject.ObjectGuid) &&
					       gt8PropertyServer.GetDeviceVersion().Version >= MinGt8ReinitVersion;
				}
				return false;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Reads the application type from the application's meta object information.
		/// </summary>
		/// <param name="guid">GUID of the application.</param>
		/// <returns><c>CTProgramImageType.CTPIT_UNKNOWN</c> if the type cannot be read from the <c>IMetaObject</c>,
		///		otherwise the type of the application.</returns>
		internal CTProgramImageType GetApplicationType(Guid guid)
		{
			// An empty GUID is never looked up and gives CTPIT_UNKNOWN.
			if (guid != Guid.Empty)
			{
				var metaApp = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, guid);
				if (metaApp != null && (metaApp.Object is ICTApplication ctApplication))
				{
					return ctApplication.ApplicationType;
				}
			}

			return CTProgramImageType.CTPIT_UNKNOWN;
		}

		/// <summary>
		/// Attempts to reinitialise the application on the online controller, without reloading the IEC code.
		/// </summary>
		internal void ResetApplication(Guid application, ResetOption option)
		{
			// If the application is not online, nothing happens and no error is reported.
			IOnlineApplication iOnlineApp = SystemInstances.OnlineMgr.GetApplication(application);

			if (iOnlineApp != null)
			{
				iOnlineApp.Reset(option);
			}
		}

		/// <summary>
		/// Enabled all breakpoints for the given application
		/// </summary>
		/// <param name="application">GUID of the application which contains the breakpoints.</param>
		internal void EnableAllBreakpoints(Guid application)
		{
			// Only breakpoints already flagged as enabled are passed to EnableBreakpoint again, so
			// disabled ones stay disabled.
			foreach (var bp in BreakpointProvider.Value.GetBreakpoints(application))
			{
				if (bp.IsEnabled)
					BreakpointProvider.Value.EnableBreakpoint(bp);
			}
		}

		/// <summary>
		/// Returns whether a given application's state is <see cref="ApplicationState.halt_on_bp"/>.
		/// </summary>
		/// <param name="application">GUID of the application to check.</param>
		/// <returns>
		/// <c>true</c> if the app is on a breakpoint, otherwise <c>false</c>, also if the given application was not found.
		/// </returns>
		internal bool ApplicationOnBreakpoint(Guid application)
		{
			IOnlineApplication iOnlineApp = SystemInstances.OnlineMgr.GetApplication(application);
			return iOnlineApp != null && iOnlineApp.ApplicationState == ApplicationState.halt_on_bp;
		}

		/// <summary>
		/// Returns a service only when exactly one plugin implements the provider interface. With
		/// none, with more than one, or when creation throws, it returns null and the basic service
		/// is used.
		/// </summary>
		internal ISelectDeviceService GetCustomSelectDeviceProvider()
		{
			ISelectDeviceService customSelectDeviceService = null;
			var foundTypes = ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(ICustomSelectDeviceServiceProvider).FullName);

			if (foundTypes != null)
			{
				try
				{
					var foundInterface = foundTypes.GetEnumerator();
					// The first MoveNext result is not checked. For an empty set Current is then
					// null and nothing is created.
					foundInterface.MoveNext();
					if (foundInterface.Current != null)
					{
						var customProvider = ComponentManager.Singleton.CreateInstance<ICustomSelectDeviceServiceProvider>(foundInterface.Current);

						if (customProvider != null)
						{
							customSelectDeviceService = customProvider.GetCustomSelectDeviceService();
						}
					}

					// A second match discards the service that was already built.
					if (foundInterface.MoveNext())
					{
						// If the interface is implemented by multiple plugins, return the basic service
						customSelectDeviceService = null;
					}

				}
				catch
				{
				}
			}
			return customSelectDeviceService;

		}

		/// <summary>
		/// Based on the ELREVIA version, create a temporary folder in the PC temp location to store wireless communications
		/// network files and other temporary debugging information
		/// </summary>
		/// <returns>The full path to the required temporary directory.</returns>
		internal string GetCreateDirForTemporaryFiles()
		{
			try
			{
				// The cast to IEngine3 throws if the engine does not implement it. The catch below
				// then falls back to the startup path.
				var productName = ((IEngine3)SystemInstances.Engine).OEMCustomization.ProductPathComponent;
				string fullTempPath = Path.Combine(Path.GetTempPath(), productName);

				if (!Directory.Exists(fullTempPath))
				{
					Directory.CreateDirectory(fullTempPath);
				}

				return fullTempPath;
			}
			catch (Exception)
			{
			}

			// Reached on any failure, such as the cast or directory creation, so the caller always
			// gets a path.
			return Application.StartupPath;
		}

		public void InjectionComplete()
		{
		}
	}
}
