/*
 * Checks an application just before login and can cancel the login. First it validates position
 * tasks under the application: each position task below a device that has a position interval list
 * must have an interval that parses as an IEC time and, in microseconds, matches a list entry, or
 * the login is cancelled. Only when that check passes, a NextGenApplicationsModule application has
 * its compile results cleaned unless the language model reports them up to date. `Init` must run
 * for the handler to be attached.
 */
namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.SystemEventHandlers
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	// using FenveZa.Elrevia.Plugins.ApplicationsProgramming.DataAccess; (no type of it is in the repository; nothing of it is used)
	using FenveZa.ElreVia.Plugins.Common;
	using FenveZa.MachineControlStudio.Common;
	using FenveZa.MachineControlStudio.Common.Helpers;
	using _3S.ElreVia.Core;
	using _3S.ElreVia.Core.Components;
	using _3S.ElreVia.Core.LanguageModel;
	using _3S.ElreVia.Core.Objects;
	using _3S.ElreVia.Core.Online;
	using _3S.ElreVia.DeviceObject;

	/// <summary>
	/// OnBeforeLoginMonitor
	/// </summary>
	[SystemInterface("FenveZa.Elrevia.Plugins.ApplicationsProgramming.SystemEventHandlers.OnBeforeLoginMonitor")]
	[TypeGuid("{22CA2FA4-4918-4E5D-BFC3-EE55C276B2BE}")]
	internal class OnBeforeLoginMonitor : BaseSystemEventHandler
	{
		internal override void Init()
		{
			// The handler runs on every application login attempt while this instance stays
			// subscribed.
			SystemInstances.OnlineMgr.BeforeApplicationLogin += this.OnBeforeApplicationLogin;
		}

		private void OnBeforeApplicationLogin(object sender, OnlineCancelEventArgs e)
		{
			IProject project = SystemInstances.Engine.Projects.PrimaryProject;

			// With no primary project neither check runs and the login goes ahead untouched.
			if (project == null)
			{
				return;
			}

			// Once the login has been cancelled, the compile-state check and clean are skipped.
			bool hasErrors = CheckPositionTaskInterval(project.Handle, e);

			if (hasErrors)
			{
				return;
			}

			// object to login
			ICTApplication obj = SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, e.ObjectGuid).Object as ICTApplication;
			if (obj != null && obj.ApplicationType == CTProgramImageType.NextGenApplicationsModule)
			{
				// Do not delete the compilation results, if we login with the latest compiled version
				bool upToDate = false;
				bool appModified;
				if (CoreHelper.GetSystemInstance<ICompilerVersionManager6>().CompilerVersionGreaterEq(3, 3, 1, 1))
				{
					ICompileContext10 currentContext = SystemInstances.LanguageModelMgr.GetCompileContext(e.ObjectGuid) as ICompileContext10;
					upToDate = currentContext != null ? currentContext.IsUpToDate(out appModified) : SystemInstances.LanguageModelMgr.IsUpToDate(e.ObjectGuid, out appModified);
				}
				else if (CoreHelper.GetSystemInstance<ICompilerVersionManager6>().CompilerVersionGreaterEq(3, 2, 2, 10))
				{
					upToDate = SystemInstances.LanguageModelMgr.IsUpToDate(e.ObjectGuid, out appModified);
				}

				if (upToDate == false)
				{
					// But do clean the object, to delete older version compilation results
					BuildHelper.Clean(e.ObjectGuid);
				}
			}
		}

		/// <summary>
		/// Returns true if at least one position task failed. Every failing task calls `e.Cancel`
		/// again. An empty application guid or a missing object gives false.
		/// </summary>
		private static bool CheckPositionTaskInterval(int handle, OnlineCancelEventArgs e)
		{
			bool hasErrors = false;
			Guid applicationGuid = e.ObjectGuid;

			if (applicationGuid != Guid.Empty)
			{
				IObject applicationObj = SystemInstances.ObjectMgr.GetObjectToRead(handle, applicationGuid).Object;
				if (applicationObj != null)
				{
					// The matches are copied into a list before the loop walks them.
					foreach (ICTTaskObject task in new List<ICTTaskObject>(ProjectHelper.FindAllObjectsBelow<ICTTaskObject>(applicationObj)))
					{
						if (task.CTTaskDefinition.CTKindOfTask == CTKindOfTask.Position && ProjectHelper.FindObjectAbove<IDeviceObject>(task) != null
							&& task.CTTaskDefinition.PositionIntervalList.Count > 0)
						{
							IecTimeInterval taskInterval;

							// The raw interval is tried first, then as an IEC literal built from
							// value and unit. For example, Interval "500" with unit "us" becomes
							// "t#500us".
							if (IecTimeInterval.TryParse(task.Interval, out taskInterval) == false
								&& IecTimeInterval.TryParse(string.Format(CultureInfo.InvariantCulture, "t#{0}{1}", task.Interval, task.IntervalUnit), out taskInterval) == false)
							{
								e.Cancel(new Exception("The position task has an illegal format interval time."));
								hasErrors = true;
								// Skips the list lookup, because taskInterval holds no parsed
								// value.
								continue;
							}

							// The match is by text, so list entries must use the same invariant
							// form. For example, t#500us gives "500".
							string taskIntervalMicroseconds = taskInterval.TotalMicroseconds().ToString(CultureInfo.InvariantCulture);
							var position = task.CTTaskDefinition.PositionIntervalList.FirstOrDefault(x => x == taskIntervalMicroseconds);

							if (position is null)
							{
								e.Cancel(new Exception("The position task has an invalid interval time. Please check it is in multiples of 250 microseconds"));
								hasErrors = true;
							}
						}
					}
				}
			}

			return hasErrors;
		}
	}
}
