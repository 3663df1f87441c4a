namespace FenveZa.Elrevia.Plugins.DeviceSupport.Libraries
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using _3S.ElreVia.ApplicationObject;
	using _3S.ElreVia.Core.Commands;
	using _3S.ElreVia.Core.Components;
	using _3S.ElreVia.Core.Device;
	using _3S.ElreVia.Core.LanguageModel;
	using _3S.ElreVia.Core.Objects;
	using static _3S.ElreVia.Core.SystemInstances;
	using _3S.ElreVia.Core.TargetSettings;
	using _3S.ElreVia.DeviceObject;
	using _3S.ElreVia.LibManObject;
	using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
	using FenveZa.MachineControlStudio.Common.Guids;
	using FenveZa.MachineControlStudio.Common.Helpers;

	/// <summary>
	/// Resolves a drive-parameter placeholder on controller devices to the library that the parent
	/// target's settings name, and re-applies it when that resolution goes missing. All state is
	/// static, so every instance shares the same event subscriptions.
	/// </summary>
	[TypeGuid("{85443F83-F0D9-4D64-9949-7FF354E1907F}")]
	[SystemInterface("FenveZa.Elrevia.Plugins.DeviceSupport.Libraries.ParentPlaceholderResolver")]
	internal class ParentPlaceholderResolver
	{
		//In order to resolve a 'parent' placeholder, we place it into a list
		//If this is done, the user will be unable to provide their own resolution,
		//they will always have to use the 'parent' resolution.
		private static readonly List<string> PlaceholdersToResolve = new List<string>
		{
			"Host Drive Parameters"
		};

		//object to pass to the modifyObject method of metaobjects,
		//so we don't get redundant object modified events - JIRA #2283
		private static object _modifier = new object();

		//To save having to pass around an instance, we're going to cache a copy
		private static IManagedLibraryManager _sManagedLibraryMgr;

        /// <summary>
        /// Created on first use and cached for the life of the process. No locking is done, so two
        /// threads racing here could each create an instance.
        /// </summary>
        private static IManagedLibraryManager ManagedLibraryMgr
		{
			get
			{
				return _sManagedLibraryMgr ??
						(_sManagedLibraryMgr = ComponentManager.Singleton.CreateInstance<IManagedLibraryManager>
						(ObjectGuids.Elrevia.ManagedLibraryManager));
			}
		}

		/// <summary>
		/// This resolver will listen out for events that should prompt it to resolve libraries. It should only need
		/// to resolve libraries that are within MCi devices and other same-licensed devices (i.e. the ones governed
		/// by the 'fenveza' remote package. This stuff is quite hidden and tricky, so we've got to handle
		/// a number of actions to be sure resolution is carried out:
		///	- when a device is updated, the editor is refreshed
		///	- when a library manager is added to a branch underneath a device, libraries are resolved
		///	- when a library is modified, check existing resolutions are valid. It's likely that the 'parent'
		///	placeholder resolution will break, so this will need to be reassigned in those cases.
		/// </summary>
		public ParentPlaceholderResolver()
		{
            // Subscribe now if both managers already exist; otherwise wait for each new system
            // instance until they do.
            if (CoreHelper.IsDeviceManagerAvailable() && CoreHelper.IsObjectManagerAvailable())
			{
				Init();
			}
			else
			{
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated += OnSystemInstanceCreated;
			}
		}

		/// <summary>
		/// Only devices whose identification id contains "1060" trigger resolution; the child
		/// devices it finds are then resolved whatever their type.
		/// </summary>
		private static void OnDeviceUpdated(object sender, DeviceEventArgs e)
		{
			//if device is an MCi then resolve the LMMs
			if ((e.DeviceIdentification != null) &&
				e.DeviceIdentification.Id.Contains("1060"))
			{
				// Yields child devices that hold an application, or the device itself when it has
				// no such children.
				IEnumerable<IDeviceObject2> devices = BuildDeviceList(e.ProjectHandle, e.ObjectGuid);

				//we resolve even if a device isn't designated as an MCi because
				//there'll be some super-secret devices down the line which still benefit from this resolver
				foreach (IDeviceObject2 device in devices)
				{
					ResolveDeviceLibraryPlaceholders(device);
				}
			}
		}

		private static void OnObjectAdded(object sender, ObjectEventArgs e)
		{
			// Only additions are handled here. A pasted application also counts, because it may
			// carry a library manager without being one itself.
			if (e is ObjectAddedEventArgs args)
			{
				IMetaObjectStub meta = ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

				// meta.ObjectType is read before any null check, so a missing stub would throw
				// here.
				if (typeof(ILibManObject).IsAssignableFrom(meta.ObjectType) ||
					args.PastedObject?.Object is ICTApplication)
				{
					//this is an LMM, get the device it's contained in
					IDeviceObject device =
						ProjectHelper.FindObjectAbove<IDeviceObject>(ObjectMgr.GetObjectToRead(meta.ProjectHandle, meta.ObjectGuid).Object);

					//this will be null if LMM is directly under application
					if (device != null)
					{
						// Null when the device has no application below it; such devices are
						// skipped.
						IDeviceObject2 d = GetDevice(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid);

						//check to see whether device is MCi first
						if (d != null)
						{
							//an LMM has been added, we need to resolve libraries now to make them appear in the Library Manager
							ResolveDeviceLibraryPlaceholders(d);
						}
					}
				}
			}
		}

		/// <summary>
		/// Repairs the placeholder when a library manager under a module application loses its
		/// effective resolution.
		/// </summary>
		private static void OnObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			//if we are the editor (i.e. we've modified the library resolutions), ditch out
            if (e.Editor == _modifier)
			{
				// Our own SetObject call raises this event with _modifier as the editor; returning
				// here stops the handler from recursing on itself.
				return;
			}

            //if the object modified is a library manager, find its dependencies
            IMetaObjectStub meta = ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			string resolutionInfo = null;

			if (typeof(ILibManObject7).IsAssignableFrom(meta.ObjectType))
			{
				IMetaObject metaobj =
                    ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);

				if (metaobj.Object is ILibManObject7 libraryManager)
				{

					//find the application above - we don't resolve if below an APJ as
					//there are `parent` references in it that we don't want to change
					ICTApplication application = ProjectHelper.FindObjectAbove<ICTApplication>(metaobj);

					// Only module-level applications are touched, so references under other
					// application types stay as the user set them.
					if ((application != null) &&
						(application.ApplicationType == CTProgramImageType.Toapplication))
					{
						// ToList takes a snapshot, because resolving below modifies the library
						// manager while we are still walking it.
						foreach (ILibManItem5 libraryManItem in libraryManager.OfType<ILibManItem5>().ToList())
						{
							if (!libraryManItem.SystemLibrary)
							{
								foreach (IPlaceholderLibManItem4 dependency in libraryManItem.GetDependencies().OfType<IPlaceholderLibManItem4>())
								{
									// A null effective resolution means the placeholder currently
									// resolves to nothing.
									ILibManItem defaultResolution = dependency.EffectiveResolution;

									//check to see if the effective resolution is from our own device
									//we do this because the LMM on the device won't necessarily have a 'parent'
									//resolution for these placeholders, but as they're floating along it
									//will pick up the one from the APJ
									//If that's the case, we need to resolve as normal.
									if (defaultResolution == null)
									{
										if (PlaceholdersToResolve.Contains(dependency.PlaceholderName))
										{
											//is a device librarymanager so we want to check the resolution

											//get the current target
											IDeviceObject device = ProjectHelper.FindObjectAbove<IDeviceObject>(metaobj);
											// The target comes from the nearest device above that
											// implements IDeviceObject5, not necessarily the
											// device holding this library manager.
											IDeviceIdentification target = GetParentTarget(device);
											ITargetSettings ts = TargetSettingsMgr.Settings.GetTargetSettingsById(target);

											//find its resolution
											ILibraryPlaceholderResolution3 placeholderResolution = ComponentManager.Singleton.CreateInstance
												<ILibraryPlaceholderResolution3>(ObjectGuids.Elrevia.PlaceholderResolution);
											string placeholder = dependency.PlaceholderName;
											// Unlike the device path, no required library is
											// supplied here, so resolution rests only on the
											// target settings.
											string requiredLib = string.Empty;
											string placeholderLibrary =
												placeholderResolution.ResolvePlaceholder(ts, placeholder, requiredLib, ref resolutionInfo);

											if (!string.IsNullOrEmpty(placeholderLibrary))
											{
												ResolveLibraryPlaceholder(device, dependency.PlaceholderName, placeholderLibrary);
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Removes itself after a successful Init so the handlers are subscribed only once.
		/// </summary>
		private static void OnSystemInstanceCreated(object sender, EventArgs e)
		{
			//the SVN required for this editor may not have been instantiated at the time of construction
			//this subscription just ensures that it has been created
			if (CoreHelper.IsDeviceManagerAvailable() && CoreHelper.IsObjectManagerAvailable())
			{
				Init();

				ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated -= OnSystemInstanceCreated;
			}
		}

		/// <summary>
		/// Returns an empty list when neither the children nor the node itself is a device with an
		/// application.
		/// </summary>
		private static IEnumerable<IDeviceObject2> BuildDeviceList(int handle, Guid guid)
		{
			var result = new List<IDeviceObject2>();

			IMetaObjectStub stub = ObjectMgr.GetMetaObjectStub(handle, guid);

			foreach (Guid objGuid in stub.SubObjectGuids)
			{
				IDeviceObject2 device = GetDevice(stub.ProjectHandle, objGuid);

				if (device != null)
				{
                    result.Add(device);
				}
			}

			//if we have no child objects then it's quite possibly a top level device
			if (!result.Any())
			{
				IDeviceObject2 device = GetDevice(stub.ProjectHandle, stub.ObjectGuid);

				if (device != null)
				{
                    result.Add(device);
				}
			}

			return result;
		}

		private static void Init()
		{
			ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceManager7>().DeviceUpdated += OnDeviceUpdated;

			ObjectMgr.ObjectAdded += OnObjectAdded;

			ObjectMgr.ObjectModified += OnObjectModified;
		}

		/// <summary>
		/// Returns false only when there is no application below the device or no resolver could be
		/// created; otherwise true, even if nothing was resolved.
		/// </summary>
		private static bool ResolveDeviceLibraryPlaceholders(IDeviceObject2 device)
		{
			ILibraryPlaceholderResolution4 placeholderResolution = ComponentManager.Singleton.CreateInstance
				   <ILibraryPlaceholderResolution4>(ObjectGuids.Elrevia.PlaceholderResolution);

			//only resolve if there's a project above
			if ((ProjectHelper.FindObjectBelow<ICTApplication>(device) == null) ||
				(placeholderResolution == null))
			{
				return false;
			}

			IDeviceIdentification target = GetParentTarget(device);

			//need to get a copy as we can iterate again or an exception gets thrown
			var libs = new IRequiredLib4[device.DriverInfo.RequiredLibs.Count];
			// Copying to an array lets the loop below change the device while iterating without
			// the original collection throwing.
			device.DriverInfo.RequiredLibs.CopyTo(libs, 0);

			string resolutionInfo = null;

			foreach (IRequiredLib4 lib in libs)
			{
				// Module targets are skipped; only a non-module parent target has settings that
				// can resolve this placeholder.
				if (PlaceholdersToResolve.Contains(lib.PlaceHolderLib) &&
					!(target is IModuleIdentification))
				{
					//get the target settings (necessary for resolving the placeholder)
					ITargetSettings ts = TargetSettingsMgr.Settings.GetTargetSettingsById(target);
					if (ts != null)
					{
						string placeholder = lib.PlaceHolderLib;
						string requiredLib = $"{lib.LibName}, {lib.Version} ({lib.Vendor})";
						string systemLibraryDefault = placeholderResolution.ResolvePlaceholder(ts, placeholder, requiredLib, ref resolutionInfo);

						if (!string.IsNullOrEmpty(systemLibraryDefault))
						{
							ResolveLibraryPlaceholder(device, placeholder, systemLibraryDefault);
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Writes a redirected resolution for the placeholder into the first library manager below
		/// the device. Nothing happens if the library or the manager cannot be found.
		/// </summary>
		private static void ResolveLibraryPlaceholder(IDeviceObject device, string placeholder, string library)
		{
			//find the library
			IManagedLibrary libraryObject =
				ManagedLibraryMgr.FindLibrary(library, out _);

			if (libraryObject != null)
			{
				//rebuild lib name and version from library guid
				string libraryName = libraryObject.Title;
				string libraryCompany = libraryObject.Company;
				string libraryVersion = libraryObject.Version.ToString();
				// Uses the same "Title, Version (Company)" format as the required-library string
				// above.
				string strLib = $"{libraryName}, {libraryVersion} ({libraryCompany})";

				IMetaObject metaobj = GetModifyableDeviceLibraryManager(device);

				if (metaobj != null)
				{
					try
					{
						if (!(metaobj.Object is ILibManObject7 obj))
						{
							return;
						}

						obj.PlaceholderRedirection.SetRedirectedPlaceholderResolution(placeholder, strLib);
					}
					finally
					{
						// Whenever a modifiable copy was taken, it is always handed back, even
						// when the object turned out not to be a library manager, so it is not
						// left open. Passing _modifier lets OnObjectModified ignore the resulting
						// event.
						if (metaobj.IsToModify)
						{
							ObjectMgr.SetObject(metaobj, true, _modifier);
						}
					}
				}
			}
		}

		private static IMetaObject GetModifyableDeviceLibraryManager(IObject device)
		{
			Guid objGuid = ProjectHelper.FindObjectIdBelow<ILibManObject>(device);

			if (objGuid == Guid.Empty)
			{
				return null;
			}

            return ObjectMgr.GetObjectToModify(device.MetaObject.ProjectHandle, objGuid);
		}

		private static IDeviceIdentification GetParentTarget(IObject device)
		{
			// Null when no IDeviceObject5 exists above; GetTargetSettingsById then receives null.
			return (ProjectHelper.FindObjectAbove<IDeviceObject5>(device))?.DeviceIdentificationNoSimulation;
		}

		/// <summary>
		/// Returns the device only if an application sits below it; otherwise null.
		/// </summary>
		private static IDeviceObject2 GetDevice(int handle, Guid objectGuid)
		{
            IMetaObject metaobj = ObjectMgr.GetObjectToRead(handle, objectGuid);

            if (metaobj.Object is IDeviceObject)
            {
				Guid applicationGuid = ProjectHelper.FindObjectIdBelow<IApplicationObject>(metaobj);

                if (applicationGuid != Guid.Empty)
                {
                    var application = ObjectMgr.GetObjectToRead(handle, applicationGuid).Object as ICTApplication;
                    if (application != null)
                    {
                        return (metaobj.Object as IDeviceObject2);
                    }
                }
            }

			return null;
		}
	}

}
