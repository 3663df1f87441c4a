using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.ApplicationObject;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.MachineControlStudio.MonitoringProviders.Generic
{
	[TypeGuid("{E34E076C-4DCE-4AD0-91BF-53363AA60ACF}")]
	public class GenericMemoryMonitoringProvider : MonitoringProviderBase, IMemoryMonitoringProvider
	{
		private Guid _deviceId;
		private bool _isCompiling;
		private bool _isRefreshing;
		private Dictionary<int, Dictionary<string, IDictionary<string, int>>> _itemizedUsage;
		private int _lastMemoryAreaCount;

		/// <summary>
		/// Event that is raised when one or more memory areas are updated.
		/// </summary>
		public event EventHandler<MemoryAreaUpdatedEventArgs> MemoryAreaUpdated;

		public GenericMemoryMonitoringProvider()
		{
			_itemizedUsage = new Dictionary<int, Dictionary<string, IDictionary<string, int>>>();
		}

		#region Protected Getter/Setter

		/// <summary>
		/// Gets a list of all the application GUIDs for the current project.
		/// </summary>
		protected List<Guid> ApplicationIds
		{
			get
			{
				if (SystemInstances.Engine.Projects.PrimaryProject == null)
					return new List<Guid>();

				try
				{
					return ProjectHelper.FindAllObjectIdsBelow<IApplicationObject>(SystemInstances.ObjectMgr.GetMetaObjectStub(SystemInstances.Engine.Projects.PrimaryProject.Handle, _deviceId), typeof(IDeviceObject), true).ToList();
				}
				catch (InvalidObjectGuidException)
				{
					return new List<Guid>();
				}
			}
		}

		/// <summary>
		/// Gets the device ID.
		/// </summary>
		protected Guid DeviceId
		{
			get { return _deviceId; }
		}

		/// <summary>
		/// Gets and sets the memory itemized usage.
		/// </summary>
		protected Dictionary<int, Dictionary<string, IDictionary<string, int>>> ItemizedUsage
		{
			get { return _itemizedUsage; }
			set { _itemizedUsage = value; }
		}
		#endregion

		#region IMemoryMonitoringProvider Getter/Setter

		/// <summary>
		/// Gets whether or not the memory values are up to date.
		/// </summary>
		public virtual bool IsUpToDate
		{
			get
			{
				if (_isCompiling)
					return false;

				// With no areas known, the data is never up to date, even if every application
				// reports up to date.
				return _lastMemoryAreaCount > 0 ? ApplicationIds.All(ProjectHelper.IsApplicationUpToDate) : false;
			}
		}

		/// <summary>
		/// Gets the online requirement.
		/// </summary>
		public override OnlineRequirement OnlineRequirement
		{
			get { return OnlineRequirement.Offline; }
		}
		
		/// <summary>
		/// Gets the pack mode.
		/// </summary>
		public virtual int PackMode
		{
			get
			{
				ITargetSettings targetSettings = ProjectHelper.GetTargetSettings(DeviceId);
				if (targetSettings != null)
				{
					try
					{
						ITargetSetting packModeSetting = targetSettings.Sections["memory-layout"].Settings["pack-mode"];
						if (packModeSetting != null)
							return (int)packModeSetting.DefaultValue;
					}
					catch
					{
						// Ignore
					}
				}

				// Fallback pack mode of 8 when the target settings give none or cannot be read.
				return 8;
			}
		}
		#endregion

		#region Private Methods

		private void LanguageModelMgr_AfterBuildCompileGenerateCode(object sender, CompileEventArgs e)
		{
			// Compile events from applications outside this device are ignored. Code changes and
			// code generation also arrive here and clear the compiling flag.
			if (ApplicationIds.Contains(e.ApplicationGuid))
			{
				_isCompiling = false;
				Refresh();
			}
		}

		private void LanguageModelMgr_BeforeCompile(object sender, CompileEventArgs e)
		{
			if (ApplicationIds.Contains(e.ApplicationGuid))
			{
				_isCompiling = true;
			}
		}
		#endregion
		
		#region Protected Methods

		/// <summary>
		/// Sealed so subclasses release resources through OnDispose; unsubscribing is needed so the
		/// language model manager does not keep this provider alive.
		/// </summary>
		protected sealed override void Dispose(bool disposing)
		{
			OnDispose(disposing);
		}
		
		/// <summary>
		/// Disposes of the object.
		/// </summary>
		/// <param name="disposing">
		/// <b>true</b> if the object is explicitly being disposed; otherwise, <b>false</b>.
		/// </param>
		protected virtual void OnDispose(bool disposing)
		{
			SystemInstances.LanguageModelMgr.AfterCompile -= LanguageModelMgr_AfterBuildCompileGenerateCode;
			SystemInstances.LanguageModelMgr.BeforeCompile -= LanguageModelMgr_BeforeCompile;
			SystemInstances.LanguageModelMgr.CodeChanged -= LanguageModelMgr_AfterBuildCompileGenerateCode;
			
			if (SystemInstances.LanguageModelMgr is ILanguageModelManager15)
			{
				((ILanguageModelManager15)SystemInstances.LanguageModelMgr).AfterGenerateCode -= LanguageModelMgr_AfterBuildCompileGenerateCode;
			}
		}

		/// <summary>
		/// Gets the current memory areas summary data from the primary project (i.e. memory total, etc.).
		/// </summary>
		protected virtual List<IArea> GetMemoryAreas()
		{
			List<IArea> areas = new List<IArea>();

			if (ApplicationIds.Any())
			{
				try
				{
					// Areas are taken from the first application's compile context only; the other
					// applications are assumed to share the same layout.
					ICompileContext13 compileContext = SystemInstances.LanguageModelMgr.GetCompileContext(ApplicationIds.First()) as ICompileContext13;
					if (compileContext != null)
					{
						areas = compileContext.GetDataManager().Areas.ToList();

						// If any area index occurs more than once, the area list is discarded
						// entirely, so later lookups by index never see a duplicate key
						// (ToDictionary in GetAllMemoryAreas would throw on one).
						if (areas.GroupBy(s => s.Index).SelectMany(grp => grp.Skip(1)).Any())
						{
							areas.Clear();
						}
					}
				}
				catch
				{
					// Compiling issue. Just clear the previous areas.
					areas = new List<IArea>();
				}
			}

			// Recorded so that IsUpToDate reports false until at least one area has been read.
			_lastMemoryAreaCount = areas.Count;
			return areas;
		}

		/// <summary>
		/// Initializes the monitoring provider.
		/// </summary>
		/// <param name="deviceId"></param>
		/// <returns>
		/// <b>true</b> is the provider was successfully initialized; otherwise, <b>false</b>.
		/// </returns>
		protected virtual bool OnInitialize(Guid deviceId)
		{
			// An empty device ID fails initialisation before any event subscription.
			if (deviceId == Guid.Empty)
				return false;

			_deviceId = deviceId;
			SystemInstances.LanguageModelMgr.AfterCompile += LanguageModelMgr_AfterBuildCompileGenerateCode;
			SystemInstances.LanguageModelMgr.BeforeCompile += LanguageModelMgr_BeforeCompile;
			SystemInstances.LanguageModelMgr.CodeChanged += LanguageModelMgr_AfterBuildCompileGenerateCode;
			
			// AfterGenerateCode only exists on newer manager interfaces, so it is subscribed only
			// when it is available.
			if (SystemInstances.LanguageModelMgr is ILanguageModelManager15)
			{
				(SystemInstances.LanguageModelMgr as ILanguageModelManager15).AfterGenerateCode += LanguageModelMgr_AfterBuildCompileGenerateCode;
			}
			
			return true;
		}

		/// <summary>
		/// Refreshes the monitoring implementation.
		/// </summary>
		protected virtual void OnRefresh()
		{
			lock (ItemizedUsage)
			{
				// Clean out the data.
				ItemizedUsage.Clear();
				// ItemizedUsage is cleared before any early return, so with no applications or no
				// areas the readers see an empty result instead of stale figures.
				if (ApplicationIds.Count == 0)
					return;

				// Go out and figure out what is present in which segment.
				// This avoids having any hard-coded values sprinkled around.
				// To do this we need to know all POUs and variables in this application.
				int areaCount = GetMemoryAreas().Count;
				if (areaCount == 0)
					return;

				// Every known area gets an entry, even an empty one, so GetName and GetTotalUsage
				// recognise areas that hold nothing for any application.
				foreach (IArea area in GetMemoryAreas())
				{
					ItemizedUsage.Add(area.Index, new Dictionary<string, IDictionary<string, int>>());
				}

				// The result needs to be partitioned by device. For that matter each different 
				// application gets its own entry.
				// For this purpose, we will iterate over all POUs an check each variable usage.

				List<ICompiledVariable> countedVariables = new List<ICompiledVariable>();
				foreach (Guid appId in ApplicationIds)
				{
					ICompileContext13 compileContext = SystemInstances.LanguageModelMgr.GetCompileContext(appId) as ICompileContext13;
					if (compileContext == null)
						continue;

					IMetaObjectStub appMetaStub = SystemInstances.ObjectMgr.GetMetaObjectStub(SystemInstances.Engine.Projects.PrimaryProject.Handle, appId);
					if (appMetaStub == null)
						continue;

					IScope scope = compileContext.CreateGlobalIScope();
					// Handle the Globals.
					foreach (ISignature signature in compileContext.AllSignatures)
					{
						if (signature.POUType != Operator.PROGRAM && signature.POUType != Operator.FUNCTION &&
							  signature.POUType != Operator.FUNCTION_BLOCK && signature.POUType != Operator.INTERFACE &&
							  signature.POUType != Operator.METHOD && signature.POUType != Operator.ACTION &&
							  signature.POUType != Operator.GLOBAL_VAR && signature.POUType != Operator.VAR_EXTERNAL)
							continue;

						// Outside globals and programs, a signature only owns area memory when it
						// has statics, so signatures without statics are skipped.
						if (signature.POUType != Operator.GLOBAL_VAR && signature.POUType != Operator.PROGRAM && signature.Statics.Length == 0)
							continue;

						// iterate over all variables.
						foreach (IVariable var in signature.All)
						{
							// Only variables with an absolute location and a type that are
							// referenced count. Aliases and dynamically allocated variables are
							// left out because they occupy no fixed space of their own.
							if (var.DataLocation == null || var.Type == null || var.DataLocation.IsRelativ || !var.GetFlag(VarFlag.IsRefd) ||
								var.GetFlag(VarFlag.Alias) || var.GetFlag(VarFlag.dynamicMemoryUsage))
								continue;

							if (!ItemizedUsage.ContainsKey(var.DataLocation.Area))
								ItemizedUsage.Add(var.DataLocation.Area, new Dictionary<string, IDictionary<string, int>>());

							if (!ItemizedUsage[var.DataLocation.Area].ContainsKey(appMetaStub.Name))
								ItemizedUsage[var.DataLocation.Area].Add(appMetaStub.Name, new Dictionary<string, int>());

							if (!ItemizedUsage[var.DataLocation.Area][appMetaStub.Name].ContainsKey("Variables"))
								ItemizedUsage[var.DataLocation.Area][appMetaStub.Name].Add("Variables", 0);

							// Each variable counted here is recorded so that the per-POU pass below
							// can recognise and skip it.
							countedVariables.Add(new CompiledVariable(var.DataLocation.Area, var.DataLocation.Offset, var.CompiledType.Size(scope), var.Name));

							ItemizedUsage[var.DataLocation.Area][appMetaStub.Name]["Variables"] += var.CompiledType.Size(scope);
						}
					}

					// Then the POU code elements.
					foreach (ICompiledPOU4 pou in compileContext.GetAllCompiledPOUsEx())
					{
						// Intrinsic and alias-declared POUs have no code of their own in the area
						// and are not counted.
						if (pou.CompiledCode != null && !pou.GetFlag(CompiledPOUFlags.Intrinsic) && !pou.GetFlag(CompiledPOUFlags.AliasDecl))
						{
							if (!ItemizedUsage.ContainsKey(pou.CompiledCode.Location.Area))
								ItemizedUsage.Add(pou.CompiledCode.Location.Area, new Dictionary<string, IDictionary<string, int>>());

							if (!ItemizedUsage[pou.CompiledCode.Location.Area].ContainsKey(appMetaStub.Name))
								ItemizedUsage[pou.CompiledCode.Location.Area].Add(appMetaStub.Name, new Dictionary<string, int>());

							// The global initialisation POU is reported as initialisation data
							// instead of code.
							string key = pou.Name == "GLOBAL__INIT" ? "Initialization Data" : "Code";
							if (!ItemizedUsage[pou.CompiledCode.Location.Area][appMetaStub.Name].ContainsKey(key))
								ItemizedUsage[pou.CompiledCode.Location.Area][appMetaStub.Name].Add(key, 0);

							ItemizedUsage[pou.CompiledCode.Location.Area][appMetaStub.Name][key] += pou.CompiledCode.CodeSize;
						}

						ISignature5 signature = compileContext.GetSignatureById(pou.SignatureId) as ISignature5;
						if (signature != null)
						{
							if (signature.POUType == Operator.GLOBAL_VAR || signature.POUType == Operator.PROGRAM || signature.Statics.Length != 0)
							{
								foreach (IVariable var in signature.All)
								{
									if (var.DataLocation != null && var.Type != null && !var.DataLocation.IsRelativ && var.GetFlag(VarFlag.IsRefd) &&
										!var.GetFlag(VarFlag.Alias) && !var.GetFlag(VarFlag.dynamicMemoryUsage))
									{
										if (!ItemizedUsage.ContainsKey(var.DataLocation.Area))
											ItemizedUsage.Add(var.DataLocation.Area, new Dictionary<string, IDictionary<string, int>>());

										if (!ItemizedUsage[var.DataLocation.Area].ContainsKey(appMetaStub.Name))
											ItemizedUsage[var.DataLocation.Area].Add(appMetaStub.Name, new Dictionary<string, int>());

										if (!ItemizedUsage[var.DataLocation.Area][appMetaStub.Name].ContainsKey("Variables"))
											ItemizedUsage[var.DataLocation.Area][appMetaStub.Name].Add("Variables", 0);

										CompiledVariable potentialCountedVariable = new CompiledVariable(var.DataLocation.Area, var.DataLocation.Offset, var.CompiledType.Size(scope), var.Name);

										// A variable (a program's, or one in a RETAIN or fast RAM
										// area) was already counted in the globals pass if an
										// equal CompiledVariable was recorded there, so it is
										// skipped here to avoid counting its size twice. This
										// relies on CompiledVariable equality covering area,
										// offset, size and name.
										if (countedVariables.Contains(potentialCountedVariable)) continue;
										
										ItemizedUsage[var.DataLocation.Area][appMetaStub.Name]["Variables"] += var.CompiledType.Size(scope);
									}
								}
							}
						}
					}

					// Then the remaining space from the mm (padding & such).
					for (ushort jj = 0; jj < compileContext.GetDataManager().AreaCount; jj++)
					{
						IMemoryManager mm = compileContext.GetMemoryManager(jj);

						if (ItemizedUsage.ContainsKey(jj) && ItemizedUsage[jj].ContainsKey(appMetaStub.Name))
						{
							// Sum of everything already itemised for this application in area jj
							// (variables, code, initialisation data). Any part of the memory
							// manager's allocation not covered by that is reported as "Allocated
							// Space"; e.g. 1000 allocated and 940 itemised adds 60. Nothing is
							// added when the itemised total already reaches the allocation.
							int total = ItemizedUsage[jj][appMetaStub.Name].Values.Sum();
							if (total < mm.SizeAllocated)
							{
								ItemizedUsage[jj][appMetaStub.Name].Add("Allocated Space", mm.SizeAllocated - total);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Refreshes the monitoring provider.
		/// </summary>
		protected void Refresh()
		{
			// Refresh is not reentrant: a compile or code-change event raised while OnRefresh runs
			// is dropped instead of starting a nested refresh. The flag is reset in finally, so an
			// exception does not block later refreshes.
			if (_isRefreshing)
				return;

			_isRefreshing = true;
			try
			{
				OnRefresh();
				EventHandler<MemoryAreaUpdatedEventArgs> handler = MemoryAreaUpdated;
				if (handler != null)
				{
					// Handlers receive null event args; they have to query the provider for the
					// changed data.
					handler(this, null);
				}
			}
			finally
			{
				_isRefreshing = false;
			}
		}
		#endregion

		#region IMemoryMonitoringProvider Methods

		/// <summary>
		/// Gets all memory areas together with their names.
		/// </summary>
		/// <returns>
		/// Returns <b>Dictionary&lt;int, string&gt;</b> that contains all memory area names
		/// </returns>
		public virtual Dictionary<int, string> GetAllMemoryAreas()
		{
			try
			{
				return GetMemoryAreas().ToDictionary(area => area.Index, area => GetName(area.Index));
			}
			catch
			{
				return new Dictionary<int, string>();
			}
		}

		/// <summary>
		/// Gets the capacity of the specified memory area.
		/// </summary>
		/// <param name="memoryArea"></param>
		/// <returns>
		/// Returns <b>int</b> that represents the specified memory area capacity.
		/// </returns>
		public virtual int GetCapacity(int memoryArea)
		{
			try
			{
				ITargetSettings targetSettings = ProjectHelper.GetTargetSettings(DeviceId);
				if (targetSettings != null)
				{
					try
					{
						ITargetSectionList sections = targetSettings.Sections["memory-layout"].SubSections["areas"].SubSections;
						// The area index is used directly as the position in the target settings
						// sub-section list. When no maximal size is configured, the size reported
						// by the compile context is used, and 0 when the area is unknown.
						if (sections != null && memoryArea < sections.Count && sections[memoryArea].Settings["maximal-area-size"] != null)
						{
							return (int)sections[memoryArea].Settings["maximal-area-size"].DefaultValue;
						}
					}
					catch { }
				}

				foreach (IArea area in GetMemoryAreas())
				{
					if (area.Index == memoryArea)
						return area.Size;
				}
			}
			catch
			{
				// Ignore.
			}

			return 0;
		}

		/// <summary>
		/// Gets the breakdown of the usage for the specified memory area.
		/// </summary>
		/// <param name="memoryArea"></param>
		/// <returns>
		/// Returns the usage breakdown per application, or <b>null</b> if the memory area is unknown.
		/// </returns>
		public virtual IDictionary<string, IDictionary<string, int>> GetItemizedUsage(int memoryArea)
		{
			lock (ItemizedUsage)
			{
				// Before the first successful refresh, an empty breakdown is returned for any area
				// rather than null.
				if (ItemizedUsage.Count == 0)
					return new Dictionary<string, IDictionary<string, int>>();

				if (!ItemizedUsage.ContainsKey(memoryArea))
					return null;

				// A shallow copy so callers can enumerate without holding the lock. The inner
				// per-category dictionaries are still shared.
				return ItemizedUsage[memoryArea].ToDictionary(x => x.Key, x => x.Value);
			}
		}

		/// <summary>
		/// Gets the memory area type.
		/// </summary>
		/// <param name="memoryArea"></param>
		/// <returns>
		/// Returns <see cref="DataSegmentFlags"/> that represents the memory area type.
		/// </returns>
		public DataSegmentFlags GetMemoryAreaType(int memoryArea)
		{
			foreach (IArea area in GetMemoryAreas())
			{
				if (area.Index == memoryArea)
					return area.Flags;
			}

			return DataSegmentFlags.None;
		}

		/// <summary>
		/// Gets a string to identify a memory area.
		/// </summary>
		/// <param name="memoryArea"></param>
		/// <returns>
		/// Returns <b>string</b> that represents the memory area name.
		/// </returns>
		public virtual string GetName(int memoryArea)
		{
			lock (ItemizedUsage)
			{
				if(!ItemizedUsage.ContainsKey(memoryArea))
					return null;
			}

			return "Area " + memoryArea;
		}

		/// <summary>
		/// Gets the total usage for the given memory area.
		/// </summary>
		/// <param name="memoryArea">The memory area to get the total usage for.</param>
		/// <returns>The number of bytes used in the specified area, or -1 if the area is unknown.</returns>
		public virtual int GetTotalUsage(int memoryArea)
		{
			lock (ItemizedUsage)
			{
				if (!ItemizedUsage.ContainsKey(memoryArea))
					return -1;

				return ItemizedUsage[memoryArea].Values.Sum(list => list.Values.Sum());
			}
		}

		/// <summary>
		/// Initializes the monitoring provider.
		/// </summary>
		/// <param name="deviceId"></param>
		/// <returns>
		/// <b>true</b> is the provider was successfully initialized; otherwise, <b>false</b>.
		/// </returns>
		public virtual bool Initialize(Guid deviceId)
		{
			if (!OnInitialize(deviceId))
				return false;

			Refresh();
			return true;
		}
		#endregion
	}
}
