namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.SystemEventHandlers
{
	using System;
	using System.Collections.Generic;
	// using FenveZa.Elrevia.Plugins.ApplicationsProgramming.DataAccess; (no type of it is in the repository; nothing of it is used)
	// using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Dialogs.SMC; (no type of it is in the repository; nothing of it is used)
	// using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Enums; (no type of it is in the repository; nothing of it is used)
	using FenveZa.Elrevia.Plugins.ApplicationsProgramming.PerformanceCache;
	using FenveZa.MachineControlStudio.AutoCode.AutoCodeObjects;
	using FenveZa.MachineControlStudio.Common;
	using FenveZa.MachineControlStudio.Common.Helpers;
	// using FenveZa.MachineControlStudio.UserInterface; (not in the repository; nothing of it is used)
	using _3S.ElreVia.Core.Components;
	using _3S.ElreVia.Core.LanguageModel;
	using _3S.ElreVia.Core.Objects;
	using _3S.ElreVia.DeviceObject;
	using _3S.ElreVia.POUObject;
	using _3S.ElreVia.VarDeclObject;

	/// <summary>
	/// ISR that monitors ElreVia Device Object states. For example, Device Updating
	/// and Properties created and subsequently removed
	/// </summary>
	[SystemInterface("FenveZa.Elrevia.Plugins.ApplicationsProgramming.SystemEventHandlers.OnDeviceUpdatedMonitor")]
	[TypeGuid("{3E983C7B-5885-4FB0-A0C1-15092DF1907C}")]
	public class OnDeviceUpdatedMonitor : ISystemInstanceRequiresInitialization
	{
		/// <summary>
		/// Called after all system instances are available.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			// Runs on every device update, so the compiler version is set to latest even when the
			// device has no performance cache.
			APEnvironment.DeviceManager.DeviceUpdated += DeviceManager_DeviceUpdated;
		}

		private void DeviceManager_DeviceUpdated(object sender, DeviceEventArgs e)
		{
			// Forces all device versions to use the latest compiler.
			CompilerHelper.SetCompilerVersionLatest(CoreHelper.GetSystemInstance<ICompilerVersionManager7>());

			// Remove the existing performance cache and its attributes from devices supporting automatic cache allocation
			if (APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid)?.Object is IDeviceObject currentDevice
				&& DeviceHelper.SupportsAutoCacheAllocation(currentDevice))
			{
				// The cache object is removed before the attributes are stripped, so a failure
				// while editing a POU still leaves the cache object gone.
				var perfCacheObj = ProjectHelper.FindObjectBelow<IPerformanceCacheManager>(e.ObjectGuid);
				if (perfCacheObj != null)
				{
					APEnvironment.ObjectMgr.RemoveObject(perfCacheObj.MetaObject.ProjectHandle, perfCacheObj.MetaObject.ObjectGuid);
				}

				var allTextualPouObj = ProjectHelper.FindAllObjectsBelow<IPOUObject>(currentDevice);
				foreach (IPOUObject pouObj in allTextualPouObj)
				{
					// Auto-code POUs are skipped and keep any attribute line.
					if (pouObj is IAutoCodeObject)
					{
						continue;
					}

					// Assumes every remaining POU has a textual declaration; a graphical one would
					// make textualDeclObj null here.
					var textualDeclObj = pouObj.Interface as ITextVarDeclObject;

					if (textualDeclObj.TextDocument.Text.Contains("{attribute 'PerformanceCache'}"))
					{
						IMetaObject changedPouMetaObj = null;

						try
						{
							changedPouMetaObj = APEnvironment.ObjectMgr.GetObjectToModify(pouObj.MetaObject);

							if (changedPouMetaObj?.Object is IPOUObject pou)
							{
								var declaration = pou.Interface as ITextVarDeclObject;

								int lineCount = declaration.TextDocument.LineCount;

								// Only the first line holding the attribute is cleared. The line
								// text is removed but its line break stays, which leaves an empty
								// line.
								for (var i = 0; i < lineCount; i++)
								{
									if (declaration.TextDocument.GetLineText(i).Contains("{attribute 'PerformanceCache'}"))
									{
										int startOffset = declaration.TextDocument.GetLineStartOffset(i);
										int removeLength = declaration.TextDocument.GetLineEndOffset(i) - startOffset;
										declaration.TextDocument.Remove(startOffset, removeLength);
										break;
									}
								}
							}
						}
						finally
						{
							// The object is written back even after an exception, so a half-edited
							// POU is saved rather than left checked out for modification.
							if (changedPouMetaObj != null && changedPouMetaObj.IsToModify)
							{
								APEnvironment.ObjectMgr.SetObject(changedPouMetaObj, true, null);
							}
						}
					}
				}
			}
		}
	}
}
