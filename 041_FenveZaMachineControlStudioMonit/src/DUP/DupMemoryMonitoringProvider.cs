/*
 * Reports an application's memory usage as named items per memory area, built from the device's
 * last code generation result. OnInitialize picks the first application among ApplicationIds whose
 * object is an IApplicationObject4 and requires it to also be an ICTApplication. It then
 * subscribes to that application's build event, so each build or rebuild calls Refresh, and
 * fetches the code generator. OnRefresh rebuilds the area dictionaries under a lock. RAM gets the
 * generated data size; ROM gets a breakdown of compiled POUs, fast access parameters and image
 * components. IsUpToDate also requires the last build to have succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using static _3S.ElreVia.Core.SystemInstances;
using _3S.ElreVia.Core;
using FenveZa.ElreVia.Comms;
using FenveZa.CommsServer;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.MonitoringProviders.Generic;

namespace FenveZa.MachineControlStudio.MonitoringProviders.DUP
{
	/// <summary>
	/// Memory monitoring provider for DUP_EXE application offline resources
	/// </summary>
	[TypeGuid("{0A61B219-B53C-489B-84F6-94794F675138}")]
	public class DupMemoryMonitoringProvider : GenericMemoryMonitoringProvider
	{
		#region Variables

		/// <summary>
		/// The GUID of the application whose memory is being monitored.
		/// </summary>
		private Guid _applicationId;

		/// <summary>
		/// Reference to the IApplicationObject for the active application
		/// </summary>
		private IApplicationObject4 _activeApplication = null;
		#endregion //Variables
		#region Properties

		/// <summary>
		/// Set in OnInitialize only after the application checks pass. IsUpToDate, RefreshRam and
		/// RefreshRom dereference it, so they depend on OnInitialize having returned true.
		/// </summary>
		private IDupExeCodeGenerator _dupExeCodeGenerator;
		/// <summary>
		/// Gets the IDupExeCodeGenerator system instance.
		/// </summary>
		protected IDupExeCodeGenerator DupExeCodeGenerator { get { return _dupExeCodeGenerator; } }

		/// <summary>
		/// Whether the code generation has finished successfully before.
		/// </summary>
		public override bool IsUpToDate
		{
			get
			{
				// This is null when no generation result exists for DeviceId. In that case the
				// provider reports not up to date even when the base says it is.
				IDupExeCodeInfo codeinfo = DupExeCodeGenerator.GetLastCodeGenerationResult(DeviceId);
				return ((codeinfo != null) && (base.IsUpToDate) && (codeinfo.SuccessfulBuild));
			}
		}

		#endregion //Properties

		#region Code Generation
		/// <summary>
		/// Raised by the ICTApplication subscribed in OnInitialize, so the usage is recomputed from
		/// each new generation result.
		/// </summary>
		private void DUPOfflineResourceMonitor_ApplicationBuiltOrRebuiltEvent(object sender, EventArgs e)
		{
			Refresh();
		}
		#endregion //Code Generation
		#region Refresh

		/// <summary>
		/// Refresh the RAM memory usage data.
		/// </summary>
		private void RefreshRam()
		{
            // With an empty DeviceId or no generation result, the RAM area entry stays present but
            // holds no "Application" item.
            if (DeviceId != Guid.Empty)
            {
                IDupExeCodeInfo codeinfo = DupExeCodeGenerator.GetLastCodeGenerationResult(DeviceId);
                if (codeinfo != null)
                {
                    // Add throws if "Application" already exists, so this relies on OnRefresh
                    // having cleared and recreated the area dictionary just before.
                    ItemizedUsage[(int)MemoryArea.RAM].Add("Application", new Dictionary<string, int>());
                    ItemizedUsage[(int)MemoryArea.RAM]["Application"].Add("Variables", codeinfo.DataSize);
                }
            }							
		}


		/// <summary>
		/// Refresh the ROM memory usage data.
		/// </summary>
		private void RefreshRom()
		{
            if (DeviceId != Guid.Empty)
            {
                IDupExeCodeInfo codeinfo = DupExeCodeGenerator.GetLastCodeGenerationResult(DeviceId);
                if (codeinfo != null)
                {
                    int fastAccessParamsSize = 0;
                    // Only the first sub-object that resolves to a fast access parameter list is
                    // counted. Each of its parameters counts as 4, so a list of 10 parameters
                    // gives 40.
                    foreach (Guid guid in _activeApplication.MetaObject.SubObjectGuids)
                    {
                        IMetaObjectStub stub = ObjectMgr.GetMetaObjectStub(_activeApplication.MetaObject.ProjectHandle, guid);
                        if ((stub != null) && (typeof(IFastAccessParameterListObject).IsAssignableFrom(stub.ObjectType)))
                        {
                            IFastAccessParameterListObject paramsListObject =
                                ObjectMgr.GetObjectToRead(_activeApplication.MetaObject.ProjectHandle, stub.ObjectGuid).Object as IFastAccessParameterListObject;
                            if (paramsListObject != null)
                            {
                                fastAccessParamsSize = paramsListObject.ParametersList.Count * 4;
                                break;
                            }
                        }
                    }

                    int globalInitSize = 0, pouSize = 0;
                    // GLOBAL__INIT is reported separately as initialization data, and every other
                    // compiled POU size is summed. For example, GLOBAL__INIT 200, A 1000 and B 500
                    // give globalInitSize 200 and pouSize 1500.
                    foreach (KeyValuePair<string, int> pouUsage in codeinfo.CompiledPous)
                    {
                        if (pouUsage.Key == "GLOBAL__INIT")
                        {
                            globalInitSize = pouUsage.Value;
                        }
                        else
                        {
                            pouSize += pouUsage.Value;
                        }
                    }

                    // All ten items start at zero, so the switch below can assign by key. The
                    // default case can also add to "System" with +=, which would throw on a
                    // missing key.
                    ItemizedUsage[(int)MemoryArea.ROM].Add("Application", new Dictionary<string, int>());
                    ItemizedUsage[(int)MemoryArea.ROM]["Application"].Add("Initialization Data", globalInitSize);
                    ItemizedUsage[(int)MemoryArea.ROM]["Application"].Add("POUs", pouSize);
                    ItemizedUsage[(int)MemoryArea.ROM]["Application"].Add("Source Code", 0);
                    ItemizedUsage[(int)MemoryArea.ROM]["Application"].Add("System", 0);
                    ItemizedUsage[(int)MemoryArea.ROM]["Application"].Add("Other Files", 0);
                    ItemizedUsage[(int)MemoryArea.ROM]["Application"].Add("Configuration Data", 0);
                    ItemizedUsage[(int)MemoryArea.ROM]["Application"].Add("Fast Access Parameters", fastAccessParamsSize);
                    ItemizedUsage[(int)MemoryArea.ROM]["Application"].Add("Custom Menus", 0);
                    ItemizedUsage[(int)MemoryArea.ROM]["Application"].Add("Strings", 0);
                    ItemizedUsage[(int)MemoryArea.ROM]["Application"].Add("Runtime", 0);

                    int totalAppImageSize = 0;

                    // "Program" carries the total image size rather than an item of its own.
                    // Component names not matched here accumulate into "System".
                    if (codeinfo.ImageComponentSizes != null)
                    {
                        foreach (string component in codeinfo.ImageComponentSizes.Keys)
                        {
                            switch (component)
                            {
                                case "Program":
                                    totalAppImageSize = codeinfo.ImageComponentSizes[component];
                                    break;
                                case "CustomMenus":
                                    ItemizedUsage[(int)MemoryArea.ROM]["Application"]["Custom Menus"] = codeinfo.ImageComponentSizes[component];
                                    break;
                                case "CustomStrings":
                                    ItemizedUsage[(int)MemoryArea.ROM]["Application"]["Strings"] = codeinfo.ImageComponentSizes[component];
                                    break;
                                case "SourceCode":
                                    ItemizedUsage[(int)MemoryArea.ROM]["Application"]["Source Code"] = codeinfo.ImageComponentSizes[component];
                                    break;
                                default:
                                    ItemizedUsage[(int)MemoryArea.ROM]["Application"]["System"] += codeinfo.ImageComponentSizes[component];
                                    break;
                            }
                        }
                    }

                    // Configuration Data is what remains of the Program image after POUs,
                    // initialization data, fast access parameters and runtime. For example, total
                    // 10000, POUs 1500, init 200, parameters 40 and runtime 3000 give 5260.
                    // Without a positive Program size, the whole ROM breakdown is dropped and the
                    // area shows no items.
                    if (totalAppImageSize > 0)
                    {
                        ItemizedUsage[(int)MemoryArea.ROM]["Application"]["Configuration Data"] =
                            totalAppImageSize - pouSize - globalInitSize - fastAccessParamsSize - codeinfo.RuntimeSize;

                        ItemizedUsage[(int)MemoryArea.ROM]["Application"]["Runtime"] = codeinfo.RuntimeSize;
                    }
                    else
                    {
                        ItemizedUsage[(int)MemoryArea.ROM].Clear();
                    }
                }
            }						
		}

		/// <summary>
		/// Return only memory areas with a size > 0.
		/// </summary>
		/// <returns></returns>
		protected override List<IArea> GetMemoryAreas()
		{
            // Uses the base's area list with zero-sized areas removed. OnRefresh creates its
            // dictionary entries from this list, so a zero-sized area gets no entry and is not
            // refreshed.
            return base.GetMemoryAreas().Where(a => a.Size > 0).ToList();
		}
        #endregion //Refresh

        #region IMemoryMonitoringProvider Members

        public override string GetName(int memoryArea)
        {
            // The three known areas get fixed display names, and any other index falls back to the
            // base naming.
            switch (memoryArea)
            {
                case (int)MemoryArea.ROM:
                    return "ROM";
                case (int)MemoryArea.RAM:
                    return "RAM";
                case (int)MemoryArea.Persistent:
                    return "Persistent";
                default:
                    return base.GetName(memoryArea);
            }
        }

		#endregion

		#region IResourceMonitoringProvider Members

		/// <summary>
		/// Initialize the provider.
		/// </summary>
		protected override bool OnInitialize(Guid deviceId)
		{
			if (!base.OnInitialize(deviceId))
			{
				return false;
			}

			// Takes the first application ID whose object is an IApplicationObject4 and ignores
			// any later IDs.
			foreach (Guid appId in ApplicationIds)
			{
				IMetaObject appMetaObject = ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, appId);
				IApplicationObject4 application = appMetaObject.Object as IApplicationObject4;

				if (application != null)
				{
					_activeApplication = application;
					_applicationId = appId;
					break;
				}
			}

			// Couldn't get the application.
			if (_applicationId == Guid.Empty)
			{
				return false;
			}

			// The application must also be an ICTApplication, because the build event comes from
			// that interface. When it is not, initialization fails with _activeApplication already
			// set.
			ICTApplication ctApp = _activeApplication as ICTApplication;

			if (ctApp == null)
			{
				return false;
			}

			ctApp.ApplicationBuiltOrRebuiltEvent += new EventHandler(DUPOfflineResourceMonitor_ApplicationBuiltOrRebuiltEvent);

			// Fetched only after every check has passed, so on a false return it remains null.
			_dupExeCodeGenerator = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDupExeCodeGenerator>();

			return true;
		}

		/// <summary>
		/// Refresh provider: gets new memory data from target.
		/// </summary>
		protected override void OnRefresh()
		{
			// The lock is held across the clear and the whole rebuild, so any reader locking the
			// same object sees either the old contents or the new ones.
			lock (ItemizedUsage)
			{
				ItemizedUsage.Clear();

				// With no application IDs, the usage stays empty after the clear.
				if (ApplicationIds.Count == 0)
					return;

				if (GetMemoryAreas().Count > 0)
				{
					foreach (IArea area in GetMemoryAreas())
					{
						// RefreshRom and RefreshRam index these area entries directly, so each
						// is called only when its area's entry exists.
						ItemizedUsage.Add(area.Index, new Dictionary<string, IDictionary<string, int>>());
					}

					if (ItemizedUsage.ContainsKey((int)MemoryArea.ROM))
						RefreshRom();
					if (ItemizedUsage.ContainsKey((int)MemoryArea.RAM))
						RefreshRam();
				}
			}
		}

		#endregion

	}
}
