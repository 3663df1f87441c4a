/*
 * Reads, edits and checks Sercos oversampling settings, which live as blocks of host parameters on
 * device connectors, 16 IDs per domain, starting at FIRSTOVERSAMPLINGDATA. OVSData builds each
 * domain's choices from the device description (allowed sample counts, phase shift range, signals
 * matched to IO function groups) and then overlays the stored values through LoadOVSParameter.
 * SaveOVSParameter writes the values back at the same offsets, so both must agree on the block
 * layout and on domain order. Other helpers walk an IO provider tree to detect active
 * oversampling, strip it and rebuild mappings, or check the sample count against the master cycle
 * time. OversamplingData and OVSDomainData hold the values that the two tree-table models show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using _3S.ElreVia.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;
using _3S.ElreVia.Utilities;


namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	#region public abstract class SercosOversamplingHelper

	/// <summary>
	/// Holds only static members, and the abstract modifier keeps it from being instantiated.
	/// </summary>
	public abstract class SercosOversamplingHelper
	{
		#region internal static long GetMasterCycleTime(IDeviceObject master)

		/// <summary>
		/// Returns the first master cycle time on any connector that parses as an unsigned integer.
		/// It returns 0 when the adaption flag says the master has no cycle time, when master is
		/// null, or when no connector holds a usable value. Callers treat 0 as unknown: OVSData
		/// then uses the domain's own maximum sample count, and the sample time check is skipped.
		/// </summary>
		internal static long GetMasterCycleTime(IDeviceObject master)
		{
			if (SercosIIIAdaption.MasterHasNoCycleTime == false && master != null)
			{
				foreach (IConnector connector in master.Connectors)
				{
					if (connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERCYCLETIME))
					{
						string stCycleTime = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERCYCLETIME).Value;
						uint value;
						// Empty, negative or non-numeric text fails here, and the search moves on
						// to the next connector instead of returning.
						if (string.IsNullOrEmpty(stCycleTime) == false && UInt32.TryParse(stCycleTime, out value))
						{
							return value;
						}
					}
				}
			}
			return 0;
		}

		#endregion

		#region internal static bool RecursiveCheckForOVS(IIoProvider provider)

		/// <summary>
		/// Searches depth first, children before the provider itself, and stops at the first
		/// provider with active oversampling.
		/// </summary>
		internal static bool RecursiveCheckForOVS(IIoProvider provider)
		{
			foreach (IIoProvider child in provider.Children)
			{
				if (RecursiveCheckForOVS(child))
				{
					return true;
				}
			}
			return CheckIoProviderForOVS(provider);
		}

		#endregion
		#region internal static bool CheckIoProviderForOVS(IIoProvider provider)
		/// <summary>
		/// Only module-type providers are inspected. Blocks are scanned at base, base+16, and so
		/// on, while the block's first ID exists, and that first ID holds the number of samples.
		/// Oversampling counts as active when any block's count parses above 0; for example, counts
		/// "0" then "4" return true at the second block. The scan stops at the first missing block,
		/// so a gap hides any blocks after it.
		/// </summary>
		internal static bool CheckIoProviderForOVS(IIoProvider provider)
		{
			if (provider.TypeId == Sercos3Constants.SERCOSMODUL_TYPE)
			{
				long lParamId = Sercos3Constants.FIRSTOVERSAMPLINGDATA;
				while (provider.ParameterSet.Contains(lParamId))
				{
					IParameter param = provider.ParameterSet.GetParameter(lParamId);
					if (param != null)
					{
						string stValue = param.Value;
						int iValue = 0;
						if (string.IsNullOrEmpty(stValue) == false && Int32.TryParse(stValue, out iValue) && iValue > 0)
						{
							return true;
						}
					}
					// A stride of 16 matches SaveOVSParameter: offsets 0 to 3 hold scalar values
					// and offsets 8 to 10 hold signal lists.
					lParamId += 16;
				}
			}
			return false;
		}
		#endregion

		#region internal static void DisableOVS(IIoProvider provider)
		/// <summary>
		/// Works bottom-up over the tree. For each provider with active oversampling, it takes a
		/// modifiable copy of the provider's object, removes every oversampling block from each
		/// connector, rebuilds the mappings and stores the object back. Exceptions are swallowed,
		/// and the finally block still commits whatever was changed before the failure.
		/// </summary>
		internal static void DisableOVS(IIoProvider provider)
		{
			foreach (IIoProvider child in provider.Children)
			{
				DisableOVS(child);
			}
			if (CheckIoProviderForOVS(provider))
			{
				// Remove Parameters for all connectors of module (will be the same)
				IMetaObject meta = null;
				try
				{
					meta = APEnvironment.ObjectMgr.GetObjectToModify(provider.GetMetaObject());
					if (meta != null && meta.Object is IDeviceObject)
					{
						foreach (IConnector connector in (meta.Object as IDeviceObject).Connectors)
						{
							// Remove Oversampling Parameters
							long lParamId = Sercos3Constants.FIRSTOVERSAMPLINGDATA;
							// The number of blocks removed is decided by provider.ParameterSet,
							// while the removals are made on the connector of the modifiable copy.
							while (provider.ParameterSet.Contains(lParamId))
							{
								// Clears all 16 IDs of a block, including the offsets that
								// SaveOVSParameter leaves unused.
								for (int i=0; i < 16; i++)
								{
									connector.HostParameterSet.RemoveParameter(lParamId + i);
								}
								lParamId += 16;
							}
							// Re-Calculate mappings (if any were actived by OVS activation)
							Sercos3ConfigHelper confighelper = new Sercos3ConfigHelper(connector);
							ArrayList liFGs = confighelper.GetFunctionGroups();
							// apply parameters
							Sercos3ConfigHelper.CreateMapping(connector, liFGs, null);
						}
					}
				}
				catch
				{
				}
				finally
				{
					if (meta != null)
					{
						// The object is stored back only when it was actually opened for
						// modification, so a failed GetObjectToModify commits nothing.
						if (meta.IsToModify)
						{
							APEnvironment.ObjectMgr.SetObject(meta, true, null);
						}
					}
				}
			}
		}
		#endregion

		#region internal static OversamplingData OVSData(IConnector con, Sercos3XMLFileHelper filehelper, long lMasterCycleTime)
		/// <summary>
		/// The returned data holds domains only when the description lists a sync SCP type. Within
		/// that, a domain is kept only if at least one of its signals got a symbolic name. The
		/// stored parameters on con are loaded in every case; with a null filehelper the domain
		/// list stays empty and nothing is read. con must not be null.
		/// </summary>
		internal static OversamplingData OVSData(IConnector con, Sercos3XMLFileHelper filehelper, long lMasterCycleTime)
		{
			OversamplingData ovsData = new OversamplingData();			
			if (filehelper != null)
			{
				bool bIsSync = false;
				foreach (uint uiSCPType in filehelper.ScpTypes)
				{
					#region No Sync -> cyclic not allowed (no dependent domain)
					// The sync flag is only evaluated after the loop, so the order in which SCP
					// types appear does not matter.
					if ((uiSCPType & Sercos3Constants.SCP_MASK) == Sercos3Constants.SCP_SYNC)
					{
						bIsSync = true;
					}
					#endregion
					#region Evaluate OVS Parameters (Domain)
					// Domain data can only be built when both the oversampling capabilities and
					// the IO function groups are present.
					if ((uiSCPType & Sercos3Constants.SCP_MASK) == Sercos3Constants.SCP_OvSBasic
						&& filehelper.Oversampling != null && filehelper.IoFG != null)
					{
						foreach (SCP_OvSCap_StructureType entry in filehelper.Oversampling)
						{
							SCP_OvSCap_StructureTypeOversamplingDomain domain = entry.OversamplingDomain;
							if (domain != null)
							{
								OVSDomainData domainData = new OVSDomainData();
								domainData.DomainName = domain.Name;
								// add no oversampling to sample times
								PossibleValue noovs = new PossibleValue();
								// The first choice is value 0, which CheckIoProviderForOVS reads
								// as oversampling being off.
								noovs.stEnumString = strings.ValueNoOversampling;
								noovs.bValueEditable = false;
								noovs.lEnumValue = 0;
								domainData.ListSampleTimes.Add(noovs);
								// get maximum of possible number of samples according to master cycletime
								uint uiMaxNbOfSamples = 0;
								if (domain.MinSampleTime != 0)
								{
									domainData.MinSampleTime = domain.MinSampleTime;
									if (lMasterCycleTime > 0)
									{
										// Caps the sample count so that the samples fit into one
										// master cycle. For example, cycle 1000 and MinSampleTime
										// 125 give 8, and a MaxNbOfSamples of 4 lowers this to 4;
										// cycle 1000 with MinSampleTime 300 rounds 3.33 to 3. When
										// MinSampleTime is 0, the limit stays 0, so no numeric
										// choice passes and the user-defined maximum is 0.
										uiMaxNbOfSamples = (uint)Math.Round((double)lMasterCycleTime / (double)domain.MinSampleTime);
										uiMaxNbOfSamples = Math.Min(uiMaxNbOfSamples, (uint)domain.MaxNbOfSamples);
									}
									else
									{
										uiMaxNbOfSamples = domain.MaxNbOfSamples;
									}
								}

								// The description's phase shift bounds are used only when both are
								// at least the minimum sample time. Otherwise the range becomes 0
								// to the cycle time divided by 1000 with integer division: 250000
								// gives 250, and an unknown cycle of 0 gives 0.
								if (domain.MinPhaseShift >= domain.MinSampleTime && domain.MaxPhaseShift >= domain.MinSampleTime)
								{
									domainData.MaxPhaseShift = (uint)domain.MaxPhaseShift;
									domainData.MinPhaseShift = (uint)domain.MinPhaseShift;
								}
								else
								{
									domainData.MinPhaseShift = 0;
									domainData.MaxPhaseShift = lMasterCycleTime / 1000;
								}

								if (string.IsNullOrEmpty(domain.ListOfPossibleNbOfSamples) == false)
								{
									// Keeps the entries that parse as a ushort between 2 and the
									// computed limit; ushort parsing accepts surrounding spaces.
									// For example, "2, 4, 16" with a limit of 8 yields the choices
									// 2 and 4, with the text trimmed for display.
									string [] stPossibleSamples = domain.ListOfPossibleNbOfSamples.Split(',');
									foreach (string stPossibleSample in stPossibleSamples)
									{
										ushort uiEnumValue;
										if (ushort.TryParse(stPossibleSample, out uiEnumValue) && uiEnumValue >= 2 && uiEnumValue <= uiMaxNbOfSamples)
										{
											string stPossibleTrimmed = stPossibleSample.Trim();
											PossibleValue possibleValue = new PossibleValue();
											possibleValue.stEnumString = stPossibleTrimmed;
											possibleValue.bValueEditable = false;
											possibleValue.lEnumValue = uiEnumValue;
											domainData.ListSampleTimes.Add(possibleValue);
										}
									}
								}
								else if (domain.MaxNbOfSamples > 0)
								{
									// Create a possible sample time for each possible polynomial
									bool bAdded = false;

									// Offers powers of two starting at 2 and below MaxNbOfSamples,
									// skipping any above the cycle-based limit.
									for (ushort uiSamples=2; uiSamples < domain.MaxNbOfSamples; uiSamples *= 2)
									{
										if (uiSamples <= uiMaxNbOfSamples)
										{
											PossibleValue possibleValue = new PossibleValue();
											possibleValue.stEnumString = uiSamples.ToString();
											possibleValue.bValueEditable = false;
											possibleValue.lEnumValue = uiSamples;
											domainData.ListSampleTimes.Add(possibleValue);



											if (domain.MaxNbOfSamples == uiSamples)
											{
												bAdded = true;
											}
										}
									}

									// Appends MaxNbOfSamples itself when it fits the limit. For
									// example, Max 6 and limit 8 give 2, 4, 6; Max 12 and limit 8
									// give 2, 4, 8 and leave out 12.
									if (bAdded == false && domain.MaxNbOfSamples <= uiMaxNbOfSamples)
									{
										PossibleValue possibleValue = new PossibleValue();
										possibleValue.stEnumString = domain.MaxNbOfSamples.ToString();
										possibleValue.bValueEditable = false;
										possibleValue.lEnumValue = domain.MaxNbOfSamples;
										domainData.ListSampleTimes.Add(possibleValue);
									}
								}
								// add manual possibility
								if (domain.ListOfPossibleNbOfSamples == null)
								{
									PossibleValue possibleValue = new PossibleValue();
									possibleValue.stEnumString = "User defined";
									possibleValue.bValueEditable = true;
									possibleValue.lMinimum = 2;
									possibleValue.lMaximum = uiMaxNbOfSamples;
									domainData.ListSampleTimes.Add(possibleValue);
								}

								domainData.MaxSignals = domain.MaxQuantityOfOVSCapability;
								domainData.MaxNbrOfInstances = domain.MaxNbOfInstances;



								if (domain.ConfigurableIDNObject != null)
								{
									#region create signal data
									// Each configurable IDN becomes a signal. It is matched
									// against the PDOUT and PDIN IDN of every IO function group,
									// and Offset picks the channel name. When Offset is not
									// specified it stays 0, so the first channel name is used. A
									// later match overwrites the name, and one signal can end up
									// marked as both input and output.
									foreach (SCP_OvSCap_StructureTypeOversamplingDomainConfigurableIDNObject signal in domain.ConfigurableIDNObject)
									{
										if (string.IsNullOrEmpty(signal.IDNOfOVS) == false)
										{
											OVSSignalData signalData = new OVSSignalData();
											signalData.IDN = new EIDN();
											signalData.IDN.Parse(signal.IDNOfOVS);
											if (signal.LengthSpecified)
											{
												signalData.Length = (ushort)signal.Length;
											}
											if (signal.OffsetSpecified)
											{
												signalData.Offset = (ushort)signal.Offset;
											}


											foreach (FSPTypeIOModulIOFG fg in filehelper.IoFG)
											{
												#region OUT
												if (fg.PDOUT != null && fg.PDOUT.IDN != null)
												{
													EIDN IDN = new EIDN();
													IDN.Parse(fg.PDOUT.IDN);
													if (IDN.Equals(signalData.IDN))
													{
														if (fg.PDOUT.ChannelName.Length > signalData.Offset)
														{
															signalData.SymbolicName = fg.PDOUT.ChannelName[signalData.Offset];
														}
														signalData.IsOutput = true;
													}
												}
												#endregion
												#region IN
												if (fg.PDIN != null && fg.PDIN.IDN != null)
												{
													EIDN IDN = new EIDN();
													IDN.Parse(fg.PDIN.IDN);
													if (IDN.Equals(signalData.IDN))
													{
														if (fg.PDIN.ChannelName.Length > signalData.Offset)
														{
															signalData.SymbolicName = fg.PDIN.ChannelName[signalData.Offset];
														}
														signalData.IsInput = true;
													}
												}
												#endregion
											}

											// Signals without a matching channel name are dropped
											// and never shown.
											if (string.IsNullOrEmpty(signalData.SymbolicName) == false)
											{
												domainData.Signals.Add(signalData);
											}
										}
									}
									#endregion
								}
								if (domainData.Signals.Count > 0)
								{
									ovsData.DomainList.Add(domainData);
								}
							}
						}
					}
					#endregion
				}
				// A device without a sync SCP type gets no domains, even if oversampling
				// capabilities were found.
				if (bIsSync == false)
				{
					ovsData.DomainList.Clear();
				}
			}


			LoadOVSParameter(con.HostParameterSet, ovsData);
			return ovsData;
		}
		#endregion

		/// <summary>
		/// Reports success only for a parameter that exists and has non-empty text, so an empty
		/// value is treated like a missing one.
		/// </summary>
		internal static bool GetParameterValue(IParameterSet paramset, long lParameterID, out string stValue)
		{
			IParameter param = paramset.GetParameter(lParameterID);
			if (param != null && string.IsNullOrEmpty(param.Value) == false)
			{
				stValue = param.Value;
				return true;
			}
			stValue = null;
			return false;
		}
		/// <summary>
		/// Reads the "[a,b,c]" text that ListToString writes. Brackets are trimmed from the ends
		/// and entries that don't parse are dropped silently, so "[1,2,x]" yields 1 and 2.
		/// </summary>
		private static List<uint> StringToList(string stInput)
		{
			List<uint> liUInt = new List<uint>();
			string [] stValues = stInput.Trim(new char[]{'[',']'}).Split(',');
			foreach (string stValue in stValues)
			{
				uint uiOutput;
				if (uint.TryParse(stValue, out uiOutput))
				{
					liUInt.Add(uiOutput);
				}
			}
			return liUInt;
		}

		#region private static void LoadOVSParameter(IParameterSet paramset, OversamplingData ovsData)
		/// <summary>
		/// Matches stored blocks to domains by position: the first domain reads base, the second
		/// reads base+16, and so on. DomainList must therefore be in the same order as when it was
		/// saved. Only parameters that exist with a value overwrite the defaults built by OVSData.
		/// </summary>
		private static void LoadOVSParameter(IParameterSet paramset, OversamplingData ovsData)
		{
			long lParameterId = Sercos3Constants.FIRSTOVERSAMPLINGDATA;
			foreach (OVSDomainData dom in ovsData.DomainList)
			{
				string stValue;
				if (GetParameterValue(paramset, lParameterId, out stValue))
				{
					ushort uiValue;
					// A failed parse still assigns the default, so unreadable text sets the value
					// to 0 or false rather than leaving the earlier one.
					UInt16.TryParse(stValue, out uiValue);
					dom.NumberOfSamples = uiValue;
				}

				if (GetParameterValue(paramset, lParameterId + 1, out stValue))
				{
					uint uiValue;
					UInt32.TryParse(stValue, out uiValue);
					dom.MinSampleTime = uiValue;
				}

				if (GetParameterValue(paramset, lParameterId + 2, out stValue))
				{
					float fValue;
					// Uses the invariant culture to match the invariant "0.##" format that
					// SaveOVSParameter writes.
					float.TryParse(stValue, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out fValue);
					dom.PhaseShift = fValue;
				}

				if (GetParameterValue(paramset, lParameterId + 3, out stValue))
				{
					bool bValue;
					bool.TryParse(stValue, out bValue);
					dom.ControlStatus = bValue;
				}

				List<uint> liIDN = null;
				List<uint> liOffset = null;
				List<uint> liLength = null;
				if (GetParameterValue(paramset, lParameterId + 8, out stValue))
				{
					liIDN = StringToList(stValue);
				}
				if (GetParameterValue(paramset, lParameterId + 9, out stValue))
				{
					liOffset = StringToList(stValue);
				}
				if (GetParameterValue(paramset, lParameterId + 10, out stValue))
				{
					liLength = StringToList(stValue);
				}
				if (liIDN != null && liOffset != null && liLength != null)
				{
					foreach (OVSSignalData sig in dom.Signals)
					{
						// Each list is checked on its own, not as a tuple. With IDNs [A,B] and
						// offsets [0,1] stored for the pairs (A,0) and (B,1), a signal (A,1) with
						// a listed length is also marked checked.
						if (liIDN.Contains(sig.IDN.Bin) && liOffset.Contains((uint)sig.Offset) && liLength.Contains((uint)sig.Length))
						{
							sig.Checked = true;
						}
					}
				}

				lParameterId += 16;
			}
		}
		# endregion

		#region internal static IParameter CreateParameter(IParameterSet2 paramset, IStringTable stringtable, IParameterSection2 section, long lParameterId, string stName, string stDatatype, string stValue)
		/// <summary>
		/// Reuses an existing parameter unless it reports a different data type, in which case it
		/// is removed and recreated. New parameters are read-only on both access rights, local, and
		/// excluded from download when the interface allows it. If creation throws, null is
		/// returned and no value is set.
		/// </summary>
		internal static IParameter CreateParameter(IParameterSet2 paramset, IStringTable stringtable, IParameterSection2 section, long lParameterId, string stName, string stDatatype, string stValue)
		{
			IParameter param = null;
			if (paramset.Contains(lParameterId))
			{
				param = paramset.GetParameter(lParameterId);
				if (param is IParameter10 && (param as IParameter10).ParamType != stDatatype)
				{
					paramset.RemoveParameter(lParameterId);
					param = null;
				}
			}

			if (param == null)
			{
				try
				{
					IStringRef nameRef = stringtable.CreateStringRef("", "", stName);
					IStringRef descRef = stringtable.CreateStringRef("", "", "");
					param = paramset.AddParameter(lParameterId, nameRef, descRef, AccessRight.Read, AccessRight.Read, ChannelType.Local, stDatatype, section);
					if (param is IParameter4)
					{
						(param as IParameter4).SetDownload(false);
					}
				}
				catch
				{
				}
			}
			if (param != null)
			{
				param.Value = stValue;
			}
			return param;
		}
		#endregion

		/// <summary>
		/// Writes each domain in list order at base+16*i, under an "Oversampling" section with a
		/// subsection per domain name. Offsets 0 to 3 hold the scalar values, and offsets 8 to 10
		/// hold the checked signals or are removed when none is checked. Blocks beyond the current
		/// domain count are left alone, and any exception, including a failed cast of the parameter
		/// set, ends the save silently.
		/// </summary>
		internal static void SaveOVSParameter(IConnector con, OversamplingData ovsData)
		{
			IParameterSet2 paramset = null;
			IStringTable stringtable = null;

			try
			{
				paramset = (IParameterSet2)con.HostParameterSet;
				stringtable = paramset.StringTable;
				if (paramset != null)
				{
					IParameterSection2 section = SectionHelper.GetOrCreateSection(paramset, null, "Oversampling");
					long lParameterId = Sercos3Constants.FIRSTOVERSAMPLINGDATA;

					foreach (OVSDomainData domain in ovsData.DomainList)
					{
						IParameterSection2 subsection = SectionHelper.GetOrCreateSection(paramset, section, domain.DomainName);
						// number of samples
						CreateParameter(paramset, stringtable, subsection, lParameterId, "NumberOfSamples", "std:DWORD", domain.NumberOfSamples.ToString());
						// min sample time
						CreateParameter(paramset, stringtable, subsection, lParameterId+1, "MinSampleTime", "std:DWORD", domain.MinSampleTime.ToString());
						// phase shift
						CreateParameter(paramset, stringtable, subsection, lParameterId+2, "PhaseShift", "std:REAL", domain.PhaseShift.ToString("0.##", NumberFormatInfo.InvariantInfo));
						// control shift
						CreateParameter(paramset, stringtable, subsection, lParameterId+3, "ControlShift", "std:BOOL", domain.ControlStatus.ToString());

						// get information about checked signals
						List<uint> liIDN = new List<uint>();
						List<uint> liOffset = new List<uint>();
						List<uint> liLength = new List<uint>();
						foreach (OVSSignalData signal in domain.Signals)
						{
							if (signal.Checked)
							{
								// The three lists are filled in the same order, so position i in
								// each belongs to the same signal.
								liOffset.Add(signal.Offset);
								liLength.Add(signal.Length);
								liIDN.Add(signal.IDN.Bin);
							}
						}
						if (liIDN.Count > 0)
						{
							string stValue = ListToString(liIDN);
							// The array bounds follow the count; for example, three checked
							// signals give "ARRAY[0..2] OF DWORD".
							CreateParameter(paramset, stringtable, subsection, lParameterId+8, "SignalIdns", string.Format("std:ARRAY[0..{0}] OF DWORD", liIDN.Count-1), stValue);
							stValue = ListToString(liOffset);
							CreateParameter(paramset, stringtable, subsection, lParameterId+9, "SignalOffsets", string.Format("std:ARRAY[0..{0}] OF WORD", liOffset.Count-1), stValue);
							stValue = ListToString(liLength);
							CreateParameter(paramset, stringtable, subsection, lParameterId+10, "SignalLengths", string.Format("std:ARRAY[0..{0}] OF WORD", liLength.Count-1), stValue);
						}
						else
						{
							paramset.RemoveParameter(lParameterId+8);
							paramset.RemoveParameter(lParameterId+9);
							paramset.RemoveParameter(lParameterId+10);
						}
						lParameterId += 16;
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Produces "[1,2,3]" for three values and "[]" for an empty list.
		/// </summary>
		private static string ListToString(List<uint> liData)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("[");
			bool bFirst = true;
			foreach (object data in liData)
			{
				if (bFirst == false)
				{
					sb.Append(",");
				}
				sb.Append(data.ToString());
				bFirst = false;
			}
			sb.Append("]");
			return sb.ToString();
		}

		#region internal static void CheckOVSSettings(IDeviceObject masterdevice, long lMasterCycletime, bool bShowMessage)
		/// <summary>
		/// For each oversampling block of a module, reads the sample count (offset 0) and the
		/// minimum sample time (offset 1). It checks only when these and the cycle time are all
		/// positive. One error is raised per offending block, either as a message box or as a
		/// queued notification under the master's GUID.
		/// </summary>
		internal static void CheckIoProviderSampleTime(Guid masterGuid, IIoProvider provider, long lMasterCycletime, bool bShowMessage)
		{
			if (provider.TypeId == Sercos3Constants.SERCOSMODUL_TYPE)
			{
				long lParamId = Sercos3Constants.FIRSTOVERSAMPLINGDATA;
				while (provider.ParameterSet.Contains(lParamId))
				{
					uint uiNrOfSamples = 0;
					uint uiMinSampleTime = 0;
					IParameter param = provider.ParameterSet.GetParameter(lParamId);
					if (param != null)
					{
						string stValue = param.Value;
						if (string.IsNullOrEmpty(stValue) == false)
						{
							UInt32.TryParse(stValue, out uiNrOfSamples);
						}
					}
					param = provider.ParameterSet.GetParameter(lParamId + 1);
					if (param != null)
					{
						string stValue = param.Value;
						if (string.IsNullOrEmpty(stValue) == false)
						{
							UInt32.TryParse(stValue, out uiMinSampleTime);
						}
					}
					if (lMasterCycletime > 0 && uiMinSampleTime > 0 && uiNrOfSamples > 0)
					{
						// Uses integer division with a tolerance of one unit. For example, cycle
						// 1000 and 8 samples give 125: a minimum of 130 fails since 125 < 129,
						// while 126 passes since 125 is not below 125. The positive check above
						// keeps the subtraction from wrapping.
						if (lMasterCycletime/uiNrOfSamples < (uiMinSampleTime - 1))
						{
							if (bShowMessage)
							{
								APEnvironment.MessageService.Error(strings.ToolTipErrorMinSampleTime, "SercosErrorSampleTime");
							}
							else
							{
								Sercos3Message message = new Sercos3Message(strings.ToolTipErrorMinSampleTime, Severity.Error, masterGuid, 0);
								Sercos3Notification.AddMessage(masterGuid, message);
							}
						}
					}
					lParamId += 16;
				}
			}
		}

		/// <summary>
		/// Visits children before the provider itself, so errors are reported for the deepest
		/// modules first.
		/// </summary>
		internal static void RecursiveCheckSampleTime(Guid masterGuid, IIoProvider provider, long lMasterCycletime, bool bShowMessage)
		{
			foreach (IIoProvider child in provider.Children)
			{
				RecursiveCheckSampleTime(masterGuid, child, lMasterCycletime, bShowMessage);
			}
			CheckIoProviderSampleTime(masterGuid, provider, lMasterCycletime, bShowMessage);
		}

		internal static void CheckOVSSettings(IDeviceObject masterdevice, long lMasterCycletime, bool bShowMessage)
		{
			foreach (IConnector con in masterdevice.Connectors)
			{
				// only devices -> for modules check will be done by device
				if (con.ConnectorRole == ConnectorRole.Parent)
				{
					// The master's GUID is passed down so that every queued message is filed under
					// the master device.
					RecursiveCheckSampleTime(masterdevice.MetaObject.ObjectGuid, con as IIoProvider, lMasterCycletime, bShowMessage);
				}
			}
		}
		#endregion

		/// <summary>
		/// Reads the cycle time from the master itself and queues notifications instead of showing
		/// a message box.
		/// </summary>
		internal static void CheckOVSSettings(IDeviceObject masterdevice)
		{
			CheckOVSSettings(masterdevice, GetMasterCycleTime(masterdevice), false);
		}
	}
	#endregion

	#region public class OversamplingData

	/// <summary>
	/// Holds the domain list that OVSData fills and that LoadOVSParameter and SaveOVSParameter read
	/// in order.
	/// </summary>
	public class OversamplingData
	{
		private LList<OVSDomainData> _liDomains = new LList<OVSDomainData>();
		public LList<OVSDomainData> DomainList
		{
			get { return _liDomains;}
		}
	}

	#endregion

	#region public class OVSDomainModel : AbstractTreeTableModel

	/// <summary>
	/// Builds the domain table columns from the two flags. The phase shift column is optional, so
	/// _columnMap translates a view column to a COLUMN_ constant. For example, without phase shift,
	/// view column 3 maps to COLUMN_CONTROLSTATUS (4).
	/// </summary>
	public class OVSDomainModel : AbstractTreeTableModel
	{
		internal const int COLUMN_DOMAIN = 0;
		internal const int COLUMN_NUMBEROFSAMPLES = 1;
		internal const int COLUMN_SAMPLETIME = 2;
		internal const int COLUMN_PHASESHIFT = 3;
		internal const int COLUMN_CONTROLSTATUS = 4;

		private Sercos3BaseEditor _editor;
		private TreeTableView _view;
		private bool _bSupportPhaseShift;
		private bool _bSupportSampletime;
		public bool SupportSampletime
		{
			get {return _bSupportSampletime;}
		}
		private List<int> _columnMap = new List<int>();

		public OVSDomainModel(Sercos3BaseEditor editor, TreeTableView view, bool bSupportSampletime, bool bSupportPhaseShift)
		{
			_editor = editor;
			_view = view;
			_bSupportPhaseShift = bSupportPhaseShift;
			_bSupportSampletime = bSupportSampletime;

			UnderlyingModel.AddColumn(strings.ColumnOversamplingDomain, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			_columnMap.Add(COLUMN_DOMAIN);
			// number of samples
			UnderlyingModel.AddColumn(strings.ColumnNumberOfSamples, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, MyGenericCellTreeTableViewEditor.Editor, true);
			_columnMap.Add(COLUMN_NUMBEROFSAMPLES);
			// sample time
			if (bSupportSampletime)
			{
				UnderlyingModel.AddColumn(strings.ColumnSampleTime, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
				_columnMap.Add(COLUMN_SAMPLETIME);
			}
			else
			{
				// Only the header differs from the sample time case; both variants map to
				// COLUMN_SAMPLETIME.
				UnderlyingModel.AddColumn(strings.ColumnMinSampleTime, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
				_columnMap.Add(COLUMN_SAMPLETIME);
			}

			// phase shift
			if (_bSupportPhaseShift)
			{
				UnderlyingModel.AddColumn(strings.ColumnPhaseShift, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, (ITreeTableViewEditor)PhaseShiftNumericTableViewEditor.PhaseShift, true);
				_columnMap.Add(COLUMN_PHASESHIFT);
			}
			// control status
			UnderlyingModel.AddColumn(strings.ColumnControlStatus, HorizontalAlignment.Left, MyCheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
			_columnMap.Add(COLUMN_CONTROLSTATUS);
		}

		/// <summary>
		/// Wraps the node insertion in BeginUpdate and EndUpdate, and the finally block keeps the
		/// view from staying in update mode if adding fails.
		/// </summary>
		public void AddOVSDomain(OVSDomainData data)
		{
			try
			{
				_view.BeginUpdate();
				OVSDomainNode domainnode = new OVSDomainNode(this, data);

				UnderlyingModel.AddRootNode(domainnode);
			}
			finally
			{
				_view.EndUpdate();
			}
		}

		/// <summary>
		/// Finds the node's index under its parent, or among the root nodes through the sentinel,
		/// and raises a change event for that position.
		/// </summary>
		public void RaiseChanged(OVSDomainNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			int index = node.Parent != null ? node.Parent.GetIndex(node) : UnderlyingModel.Sentinel.GetIndex(node);
			RaiseChanged(new TreeTableModelEventArgs(node.Parent, index, node));
		}

		/// <summary>
		/// Indexes past the added columns throw from the list indexer.
		/// </summary>
		public int MapColumn(int nColumnIndex)
		{
			return _columnMap[nColumnIndex];
		}
	}

	#endregion

	#region OVSSignalModel : AbstractTreeTableModel
	/// <summary>
	/// Shows signals in one of two layouts: a single checkbox column with the channel name, or IDN
	/// with a checkbox, offset and length. COLUMN_CHANNEL and COLUMN_IDN are both 0 because each is
	/// the first column of its layout.
	/// </summary>
	public class OVSSignalModel : AbstractTreeTableModel
	{
		internal const int COLUMN_CHANNEL = 0;
		internal const int COLUMN_IDN = 0;
		internal const int COLUMN_OFFSET = 1;
		internal const int COLUMN_LENGTH = 2;

		private Sercos3BaseEditor  _editor;
		private TreeTableView _view;
		private bool _bSymbolic;
		public bool Symbolic
		{
			get {return _bSymbolic;}
			// Rebuilds the columns only when the value actually changes; existing rows are kept.
			set {
				if (value != _bSymbolic)
				{
					_bSymbolic = value;
					try
					{
						_view.BeginUpdate();
						AddColumns();
					}
					finally
					{
						_view.EndUpdate();
					}
				}
			}
		}

		public OVSSignalModel(Sercos3BaseEditor editor, TreeTableView view, bool bSymbolic)
		{
			_editor = editor;
			_view = view;
			_bSymbolic = bSymbolic;

			AddColumns();
		}

		internal void AddColumns()
		{
			// Removes column 0 repeatedly until none remain, then adds the layout chosen by
			// _bSymbolic.
			while (UnderlyingModel.ColumnCount > 0)
			{
				UnderlyingModel.RemoveColumn(0);
			}

			if (_bSymbolic)
			{
				// Symbolic name
				UnderlyingModel.AddColumn(strings.ColumnNameChannel, HorizontalAlignment.Left, MyCheckBoxLabelTreeTableViewRenderer.NormalString, CheckBoxTreeTableViewEditor.CheckBox, true);
			}
			else
			{
				// IDN
				UnderlyingModel.AddColumn(strings.ColumnNameIDN, HorizontalAlignment.Left, MyCheckBoxLabelTreeTableViewRenderer.NormalString, CheckBoxTreeTableViewEditor.CheckBox, true);
				// Offset
				UnderlyingModel.AddColumn(strings.ColumnNameOffset, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
				// Length
				UnderlyingModel.AddColumn(strings.ColumnNameLength, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			}
		}

		public void ClearNodes()
		{
			UnderlyingModel.ClearRootNodes();
		}

		/// <summary>
		/// Adds the signal as a root node inside an update bracket, in the same way as
		/// AddOVSDomain.
		/// </summary>
		public void AddOVSSignal(OVSSignalData data)
		{
			try
			{
				_view.BeginUpdate();
				OVSSignalNode signalnode = new OVSSignalNode(this, data);
				UnderlyingModel.AddRootNode(signalnode);
			}
			finally
			{
				_view.EndUpdate();
			}
		}

		public void RaiseChanged(OVSSignalNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			// Uses the same index lookup as OVSDomainModel.RaiseChanged: the parent's index, or
			// the sentinel's for root nodes.
			int index = node.Parent != null ? node.Parent.GetIndex(node) : UnderlyingModel.Sentinel.GetIndex(node);
			RaiseChanged(new TreeTableModelEventArgs(node.Parent, index, node));
		}
	}
	#endregion

	#region public class OVSDomainData
	/// <summary>
	/// Holds one domain's settings and choices. A NumberOfSamples of 0 means oversampling is off
	/// and matches the first sample choice. ControlStatus is backed by _bControlShift and is stored
	/// under the name "ControlShift".
	/// </summary>
	public class OVSDomainData
	{
		private string	_stDomainName = string.Empty;
		private ushort _uiNumberOfSamples = 0;
		private uint _uiMinSampleTime = 0;
		private uint _uiSampleTime = 0;
		private double _dMaxPhaseShift = 0;
		private double _dMinPhaseShift = 0;
		private double _dPhaseShift = 0;
		private bool _bControlShift = false;
		private bool _bReadOnly = false;
		private ushort _uiMaxSignals = 0;
		private uint _uiMaxNbrOfInstances = 0;
		private uint _uiNbrOfInstances = 0;

		public string DomainName
		{
			get {return _stDomainName;}
			set {_stDomainName = value;}
		}
		public ushort MaxSignals
		{
			get {return _uiMaxSignals;}
			set {_uiMaxSignals = value;}
		}
		public ushort NumberOfSamples
		{
			get	{return _uiNumberOfSamples;}
			set	{_uiNumberOfSamples = value;}
		}
		public uint SampleTime
		{
			get	{return _uiSampleTime;}
			set	{_uiSampleTime = value;}
		}
		public uint MinSampleTime
		{
			get	{return _uiMinSampleTime;}
			set	{_uiMinSampleTime = value;}
		}
		public double PhaseShift
		{
			get	{return _dPhaseShift;}
			set	{_dPhaseShift = value;}
		}
		public double MaxPhaseShift
		{
			get	{return _dMaxPhaseShift;}
			set	{_dMaxPhaseShift = value;}
		}
		public double MinPhaseShift
		{
			get	{return _dMinPhaseShift;}
			set	{_dMinPhaseShift = value;}
		}
		public bool ControlStatus
		{
			get	{return _bControlShift;}
			set	{_bControlShift = value;}
		}
		public bool ReadOnly
		{
			get	{return _bReadOnly;}
			set	{_bReadOnly = value;}
		}
		private LList<OVSSignalData> _liSignals = new LList<OVSSignalData>();
		public LList<OVSSignalData> Signals
		{
			get {return _liSignals;}
		}
		public uint MaxNbrOfInstances
		{
			get {return _uiMaxNbrOfInstances;}
			set {_uiMaxNbrOfInstances = value;}
		}
		public uint NbrOfInstances
		{
			get {return _uiNbrOfInstances;}
			set { _uiNbrOfInstances = value;}
		}
		private List<PossibleValue> _liSampleTimes = new List<PossibleValue>();
		/// <summary>
		/// Filled by OVSData: first the "no oversampling" entry, then numeric counts, and possibly
		/// an editable user-defined range.
		/// </summary>
		public List<PossibleValue> ListSampleTimes
		{
			get { return _liSampleTimes;}
		}
	}
	#endregion

}
