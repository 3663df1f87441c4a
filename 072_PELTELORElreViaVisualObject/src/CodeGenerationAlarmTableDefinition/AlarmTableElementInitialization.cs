using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

using PELTELOR.ElreVia;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Device;
using PELTELOR.ElreVia.VisualElem;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.ObjectManagerUtilities;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.OnlineExpressionInterpreter;
using _3S.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using _3S.ElreVia.Online;
using _3S.ElreVia.Compression;
using _3S.ElreVia.ImplementationObject;
using _3S.ElreVia.STObject;
using _3S.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;

namespace PELTELOR.ElreVia.VisualObject.CodeGenerationAlarmTableDefinition
{

	/// <summary>
	/// Class that is implementing the IComplexElementInitializationProvider object for the with the GUID {A07B08D1-A8F1-41b0-B1DB-B01B8A7472E3}
	/// </summary>
	[TypeGuidAttribute ("{A07B08D1-A8F1-41b0-B1DB-B01B8A7472E3}")]
	public class AlarmTableElementInitialization : IComplexElementInitializationProvider
	{
		/// <summary>
		/// Function block name, written into the FUNCTION_BLOCK header that
		/// GenerateInitFbDeclaration produces.
		/// </summary>
		string _stFbName;
		/// <summary>
		/// Element being generated. When its ElementName is "AlarmBanner", the code picks the
		/// banner error text and also emits the separate remote active-stub arrays, their init loop
		/// and the extra SetRelevantAlarms3 fields.
		/// </summary>
		IVisualElem _visuElem;
		List<string>					_lstCompileErrors	= new List<string>();
		/// <summary>
		/// Library type and function names inserted into the generated code. They are created in
		/// Initialize before any early return, so the data-source path can hand them on.
		/// </summary>
		ILibraryIdentifiers				_identifiers;
		/// <summary>
		/// Local alarm groups resolved from the delegate's selection string. While this is null,
		/// the declaration uses one-element placeholder arrays, and the register and initialization
		/// generators emit no group code.
		/// </summary>
		IAlarmGroupObject[]				_alarmGroups		= null;
		bool							_bAllAlarmGroupsSelected = false;
		/// <summary>
		/// Remote alarm class names in "device.class" form. Their count sizes gen_sArrRemoteClName,
		/// and each name is assigned into that array under the filter-criteria call type.
		/// </summary>
		LList<string>					_remoteAlarmClasses	= new LList<string>();
		/// <summary>
		/// Remote alarm group names in "device.group" form. The list is also searched, ignoring
		/// case, to decide whether a selected group name gets the remote-constant check or the
		/// local-instance check.
		/// </summary>
		LList<string>					_remoteAlarmGroups	= new LList<string>();
		/// <summary>
		/// The highest latch-var index used for the remote alarms.
		/// </summary>
		int								_nRemoteMaxUsedLatchVarIndex = 0;
		/// <summary>
		/// The count of the alarms on the remote-devices.
		/// </summary>
		int								_nRemoteAlarmsCount = 0;
		/// <summary>
		/// The count of visu-alarms
		/// </summary>
		int								_nLocalAlarmsCount = 0;
		
		/// <summary>
		/// Local alarm classes resolved from the delegate's selection string. Their display options
		/// supply fonts, their names build the class filter, and their InternalIDs fill
		/// gen_ArrAlarmClasses.
		/// </summary>
		IAlarmClassObject[]				_alarmClasses		= null;
		bool							_bAllAlarmClassesSelected = false;
		/// <summary>
		/// Element delegate that supplies the selection strings, the priority range and the visible
		/// row count. If it also implements IAlarmTableComplexElementDelegate3, it names the
		/// application that holds the alarm configuration.
		/// </summary>
		IAlarmTableComplexElementDelegate2 _alarmTableComplexElementDelegate;
		/// <summary>
		/// Cached toolkit instance. Read it only through the AlarmManagerToolkit property, which
		/// creates it lazily.
		/// </summary>
		IAlarmManagerToolkit			_alarmManagerToolkit;
		/// <summary>
		/// Application object that owns the alarm configuration. Remote-alarm objects are searched
		/// below it, and the parent device's target settings are looked up from it.
		/// </summary>
		IMetaObjectStub					_mosAppl;

		/// <summary>
		/// Upper bound of genp_ArrAlarms: the local alarm count minus one, or 0 when there are no
		/// groups.
		/// </summary>
		int								_iArrayUpperBoundIndexAlarms;
		/// <summary>
		/// Upper bound of the active-stub arrays: local plus remote alarms, minus one. Example: 5
		/// local and 3 remote alarms give 7, so each array is ARRAY [0..7].
		/// </summary>
		int								_iArrayUpperBoundIndexActive;
		/// <summary>
		/// Upper bound of the alarm storage arrays. It is set to GetMaximumNumberOfVisibleRows
		/// itself, not that value minus one, so 20 rows give ARRAY [0..20] with 21 entries.
		/// </summary>
		int								_iArrayUpperBoundIndexAlarmStorage;
		/// <summary>
		/// Upper bound of the per-group name and count arrays: the group count minus one.
		/// </summary>
		int								_iArrayUpperBoundIndexAlarmGroupInformation;
		/// <summary>
		/// Upper bound of gen_iarrRowSpans. It is -1 under GE_V35_11, so the row-span count passed
		/// to the SetRelevantAlarms calls (this value plus one) becomes 0.
		/// </summary>
		int								_iArrayUpperBoundIndexRowSpan;
		
		string							_stAlarmGroupsCheckPragma;
		string							_stAlarmClassesCheckPragma;
		
		/// <summary>
		/// Distinct fonts, sorted. Each array index matches the gen_arrFonts index in the generated
		/// code, and the length sizes that array.
		/// </summary>
		AlarmFontDescription[]			_usedFonts;

		/// <summary>
		/// Highest latch-variable index that is actually set, across local alarms and remote
		/// devices. It sizes the inner dimension of m_aLatchVariablesActive; while it is 0, that
		/// array and its binding are not emitted.
		/// </summary>
		int								_iMaxUsedLatchVarIndex;
		/// <summary>
		/// Largest latch-variable capacity, combining alarm capacities, the toolkit default and the
		/// remote maximum. It sizes the inner dimension of m_aLatchVariablesStorage.
		/// </summary>
		int								_iMaxCountLatchVariables;

		/// <summary>
		/// Created only when the element has a data source. While it is non-null, every public
		/// generator returns its output instead.
		/// </summary>
		AlarmTableComplexElementCallHMI _alarmTableComplexElementCallHMI;
		
		/// <summary>
		/// Alarm configuration to the defined alarm table.
		/// </summary>
		/// <param name="moVisu">Visualization in which the alarm table is embedded.</param>
		/// <param name="elem">Element for which the code will be generated.</param>
		/// <param name="initData">Object for initial data of the element.</param>
		/// <param name="stFbName">Name of the function block.</param>
		/// <param name="bImplicit">True if implicit bodies must be generated, otherwise false.</param>
		public void Initialize(IMetaObject moVisu, IVisualElem elem, object initData, string stFbName, bool bImplicit)
		{
			// Debug.Assert checks only in debug builds; release builds carry on with null
			// arguments.
			Debug.Assert(moVisu != null);
			Debug.Assert(elem != null);
			Debug.Assert(stFbName != null);

			_stFbName = stFbName;
			_visuElem = elem;

			// Must run before the data-source branch, which passes these identifiers to
			// AlarmTableComplexElementCallHMI.
			_identifiers =
				LibraryIdentifiersFactory.CreateLibraryIdentifiers(moVisu);

			// Reading the property creates the toolkit on first use and records a compile error if
			// it cannot be created.
			IAlarmManagerToolkit alarmManagerToolkit = AlarmManagerToolkit;

			// check whether complex element class is available
			_alarmTableComplexElementDelegate = APEnvironment.TryCreateAlarmTableComplexElementDelegate();
			// Without a delegate or toolkit, Initialize stops here and every selection field keeps
			// its default. Only the missing toolkit leaves an error entry, added by the getter.
			if (_alarmTableComplexElementDelegate == null || alarmManagerToolkit == null)
				return;

			_alarmTableComplexElementDelegate.Initialize(elem);


			string stReferenceAlarmGVLName = GeneratedAlarmGVL;
			IAlarmTableComplexElementDelegate3 alarmTableDelegateExt = _alarmTableComplexElementDelegate as IAlarmTableComplexElementDelegate3;
			// Without the extended delegate, or under LT_V35_1, the application is found as the
			// IApplicationObject that owns the visualization. Otherwise the delegate reports it.
			if (alarmTableDelegateExt == null || CompilerVersions.LT_V35_1)
			{
				// determine application containing the alarms
				IObjectManagerUtilities omu			= APEnvironment.ObjectManagerUtilities;
				_mosAppl							= omu.FindOwningObject(moVisu.ProjectHandle, moVisu.ObjectGuid, typeof(IApplicationObject));
			}
			else
			{
				_mosAppl = alarmTableDelegateExt.GetAlarmConfigurationContainingApplication(moVisu);
			}

			// A non-empty m_sDatasource string moves all generation to the HMI variant. The return
			// skips the local group, class and font setup completely.
			if (CompilerVersions.GE_V35_10)
			{
				IVisualElemMember vmDataSource = elem.GetVisualElemMember("m_sDatasource");
				if (vmDataSource != null && vmDataSource.Value != null)
				{
					string stDataSource = vmDataSource.Value as string;
					if (!string.IsNullOrEmpty(stDataSource))
					{
						_alarmTableComplexElementCallHMI = new AlarmTableComplexElementCallHMI(_identifiers, stDataSource);
						_alarmTableComplexElementCallHMI.Initialize(moVisu, elem, initData, stFbName, bImplicit);
						return;
					}
				}
			}
			
			#region Alarm groups
			string	stAlarmGroups			= _alarmTableComplexElementDelegate.GetAlarmGroups();
			string	stError					= null;
			bool	bAllAlarmGroups;

			if (CompilerVersions.GE_V35_8)
			{
				// Under GE_V35_8, an element with no owning application gets an element-specific
				// error. _usedFonts is set to an empty array so later font loops see a valid
				// array, and the rest of the setup is skipped.
				if (_mosAppl == null)
				{
					if (_visuElem.ElementName.Equals("AlarmBanner"))
					{
						stError = Strings.AlarmbannerInPouNotSupported_Error;
					}
					else
					{
						stError = Strings.AlarmtableInPouNotSupported_Error;
					}
					_lstCompileErrors.Add(stError);
					_usedFonts = new AlarmFontDescription[0];
					return;
				}
			}


			// The toolkit resolves the selection into group objects and an "all" flag. A non-empty
			// return string is an error, recorded for the method body.
			stError									= alarmManagerToolkit.DetermineAlarmGroups(stAlarmGroups, _mosAppl, out _alarmGroups, out bAllAlarmGroups);
			_bAllAlarmGroupsSelected				= bAllAlarmGroups;

			if (!string.IsNullOrEmpty(stError))
			{
				_lstCompileErrors.Add(stError);
			}

			// These are reset so that repeated Initialize calls do not add to earlier results.
			_remoteAlarmClasses = new LList<string>();
			_remoteAlarmGroups = new LList<string>();
			_nRemoteAlarmsCount = 0;

			// determine remote-alarms for download in addition to the alarm-variable
			if (VisualizationProfileVersions.GE_V35_16)
			{
				// With all groups selected, every group of every device in the first
				// IRemoteAlarmsObject below the application is taken. Example: device "D1" with
				// CountLatchVariables 3 and groups "G1" (4 alarms) and "G2" (2 alarms) yields
				// "D1.G1" and "D1.G2", a remote count of 6 and a latch maximum of 3.
				if (_bAllAlarmGroupsSelected)
				// 'all' alarm-groups is selected, so also the remote alarms are coded in
				{
					IRemoteAlarmsObject moRemote = Utilities.GetAllObjectsOfTypeBelow<IRemoteAlarmsObject>(_mosAppl.ProjectHandle, _mosAppl.ObjectGuid).FirstOrDefault();
					if (moRemote != null && moRemote.RemoteDevices != null)
					{
						// Determine count of the used latch-variables of all remote alarms.
						foreach (IRemoteDevice remoteDevice in moRemote.RemoteDevices)
						{
							if (remoteDevice.AlarmConfiguration.AlarmGroups != null)
							{
								foreach (IRemoteAlarmGroup remoteAlarmGroup in remoteDevice.AlarmConfiguration.AlarmGroups)
								{
									_remoteAlarmGroups.Add(string.Format("{0}.{1}", remoteDevice.Name, remoteAlarmGroup.Name));
									_nRemoteMaxUsedLatchVarIndex = Math.Max(_nRemoteMaxUsedLatchVarIndex, remoteDevice.AlarmConfiguration.CountLatchVariables);
									_nRemoteAlarmsCount += remoteAlarmGroup.CountAlarms;
								}
							}
						}
					}
				}
				else
				// with alarm-selection or filter, only remote alarms with these criteria must be added
				{
					// Only entries with exactly one dot are treated as remote candidates. Example:
					// from "Local, D1.G1, a.b.c", "Local" has no dot and "a.b.c" has two, so only
					// "D1.G1" is looked up.
					IRemoteAlarmsObject moRemote = Utilities.GetAllObjectsOfTypeBelow<IRemoteAlarmsObject>(_mosAppl.ProjectHandle, _mosAppl.ObjectGuid).FirstOrDefault();
					string[] alarmGroupStrings = stAlarmGroups.Split(new char[] { ',' });
					// Determine count of the used latch-variables of all remote alarms which are part of the alarm-selection.
					foreach (string stAlarmGroup in alarmGroupStrings)
					{
						int firstPoint = stAlarmGroup.IndexOf('.');
						if (firstPoint != -1 && stAlarmGroup.LastIndexOf('.') == firstPoint)
						// The name of the alarm-group is 'alarm-group-instance-name.alarm-group-name'.
						{
							int				countLatchVariables	= 0;
							int				countAlarms	= 0;
							bool			foundGroup = false;

							if (moRemote != null && moRemote.RemoteDevices != null)
							{
								foreach (IRemoteDevice remoteDevice in moRemote.RemoteDevices)
								{
									if (remoteDevice.AlarmConfiguration.AlarmGroups != null)
									{
										foreach (IRemoteAlarmGroup remoteAlarmGroup in remoteDevice.AlarmConfiguration.AlarmGroups)
										{
											// The trimmed entry is compared exactly with
											// "device.group". The first match sets foundGroup,
											// which breaks both the group loop and the device
											// loop.
											if (stAlarmGroup.Trim() == string.Format("{0}.{1}", remoteDevice.Name, remoteAlarmGroup.Name))
											{
												countLatchVariables = remoteDevice.AlarmConfiguration.CountLatchVariables;
												countAlarms = remoteAlarmGroup.CountAlarms;
												foundGroup = true;
											}
											if (foundGroup)
											{
												break;
											}
										}
									}
									if (foundGroup)
									{
										break;
									}
								}
							}
							// A one-dot entry is recorded even when no device matches it. In that
							// case its latch and alarm counts stay 0, so only the name list grows.
							_remoteAlarmGroups.Add(stAlarmGroup.Trim());
							_nRemoteMaxUsedLatchVarIndex = Math.Max(_nRemoteMaxUsedLatchVarIndex, countLatchVariables);
							_nRemoteAlarmsCount += countAlarms;	
						}
					}
				}
			}

			// For each trimmed entry, a remote name (matched ignoring case) is checked through a
			// constant whose dots become underscores; any other name is checked as a generated
			// instance. Example: "D1.G1" checks __GVL_RemoteAlarms_Constants.gc_xD1_G1, and
			// "Local" checks <GVL>.g_inst.gen_Inst_Local_AlarmGroup.
			if (!_bAllAlarmGroupsSelected && stAlarmGroups != null)
			{
				StringBuilder sbCheck = new StringBuilder();
				sbCheck.AppendLine("{implicit on}");
				string[] alarmGroupStrings = stAlarmGroups.Split(new char[]{','});
				for (int i = 0; i < alarmGroupStrings.Length; ++i)
				{
					string stAlarmGroup = alarmGroupStrings[i].Trim();
					// Does the string match the name of a remote-alarm-group?
					if (_remoteAlarmGroups.Find(x => x.Equals(stAlarmGroup, StringComparison.OrdinalIgnoreCase)) != null)
					{
						// Yes -> Use the variable for the alarm-group-name of the remote-alarms.
						stAlarmGroup = stAlarmGroup.Replace('.', '_');
						// The message is formatted after the dot replacement, so it shows the
						// underscored name. The class branch formats it before the replacement and
						// shows the dotted name.
						stError = string.Format(Strings.AlarmGroupNotFound_Error, stAlarmGroup);
						sbCheck.AppendLine(string.Format("\r\n"
						                                 +"{{IF NOT defined(variable:__GVL_RemoteAlarms_Constants.gc_x{0})}}\r\n"
						                                 +"\t{{error '{1}' show_compile}}\r\n"
						                                 +"{{END_IF}}"
						                                 , stAlarmGroup
						                                 , stError));
					}
					else
					{
						// Otherwise, check the existence of the local alarm-group-instance.
						stError = string.Format(Strings.AlarmGroupNotFound_Error, stAlarmGroup);
						sbCheck.AppendLine(string.Format("\r\n"
						                                 +"{{IF NOT defined(variable:{0}.g_inst.gen_Inst_{1}_AlarmGroup)}}\r\n"
						                                 +"\t{{error '{2}' show_compile}}\r\n"
						                                 +"{{END_IF}}"
						                                 , stReferenceAlarmGVLName
						                                 , stAlarmGroup
						                                 , stError));
					}
				}
				sbCheck.AppendLine("{implicit of}");

				_stAlarmGroupsCheckPragma			= sbCheck.ToString();
			}
			#endregion

			#region Alarm classes
			// Follows the same pattern as groups. The bAllAlarmGroups local is reused as the out
			// target for the class "all" flag.
			string stAlarmClasses					= _alarmTableComplexElementDelegate.GetAlarmClasses();

			stError									= alarmManagerToolkit.DetermineAlarmClasses(stAlarmClasses, _mosAppl, out _alarmClasses, out bAllAlarmGroups);
			_bAllAlarmClassesSelected				= bAllAlarmGroups;

			if (!string.IsNullOrEmpty(stError))
			{
				_lstCompileErrors.Add(stError);
			}
			
			if (VisualizationProfileVersions.GE_V35_16)
			{
				// With all classes selected, every class of every remote device is collected as
				// "device.class".
				if (_bAllAlarmClassesSelected)
				// 'all' alarm-groups is selected, so must also the remote alarm-classes be handled as selected.
				{
					IRemoteAlarmsObject moRemote = Utilities.GetAllObjectsOfTypeBelow<IRemoteAlarmsObject>(_mosAppl.ProjectHandle, _mosAppl.ObjectGuid).FirstOrDefault();
					if (moRemote != null && moRemote.RemoteDevices != null)
					{
						foreach (IRemoteDevice remoteDevice in moRemote.RemoteDevices)
						{
							if (remoteDevice.AlarmConfiguration.AlarmClasses != null)
							{
								foreach (IRemoteAlarmClass remoteAlarmClass in remoteDevice.AlarmConfiguration.AlarmClasses)
								{
									_remoteAlarmClasses.Add(string.Format("{0}.{1}", remoteDevice.Name, remoteAlarmClass.Name));
								}
							}
						}
					}
				}
				else
				{
					// Selected one-dot entries are stored trimmed without any device lookup, so a
					// name need not exist on a remote device to be added here.
					foreach (string alarmClass in stAlarmClasses.Split(new char[] { ',' }))
					{
						int indexFirstPoint = alarmClass.IndexOf('.');
						if (indexFirstPoint != -1 && alarmClass.LastIndexOf('.') == indexFirstPoint)
						// For a remote-alarm, the alarm-class-name is 'alarm-class-instance-name.alarm-class-name'.
						{
							_remoteAlarmClasses.Add(alarmClass.Trim());
						}
					}
				}
			}

			// Determine the required fonts of all date-strings in used alarm classes
			// for the expected WString size in pixel.
			if (CompilerVersions.GE_V35_2 && _alarmClasses != null)
			{
				Dictionary<AlarmFontDescription, object> dct = new Dictionary<AlarmFontDescription, object>();

				AlarmFontDescription alarmFontDescriptionStatic = new AlarmFontDescription("Arial", 12, 0);
				dct.Add(alarmFontDescriptionStatic, null);

				if (CompilerVersions.GE_V35_6)
				{
					// The font member is an ArrayList whose first element holds the description. A
					// named font keeps its style reference. Otherwise name, size and style are
					// copied, with the style converted by Utilities.ConvertFontStyle under
					// GE_V35_14 and cast directly before that.
					IVisualElemMember vemStaticTextPropsFont = elem.GetVisualElemMember("m_pStaticTextProperties..Font");
					if (vemStaticTextPropsFont != null && vemStaticTextPropsFont.Value is ArrayList)
					{
						ArrayList arr = (ArrayList)vemStaticTextPropsFont.Value;
						if (arr[0] is IFontDescription)
						{
							IFontDescription descr = (IFontDescription)arr[0];
							if (CompilerVersions.GE_V35_13)
							{
								INamedFontDescription nfd = descr as INamedFontDescription;
								if (nfd == null)
								{
									ushort style = Utilities.ConvertFontStyle(descr);
									if (CompilerVersions.GE_V35_14)
									{
										alarmFontDescriptionStatic = new AlarmFontDescription(descr.Name, descr.Size, style);
									}
									else
									{
										alarmFontDescriptionStatic = new AlarmFontDescription(descr.Name, descr.Size, (int)descr.Style);
									}
								}
								else
								{
									alarmFontDescriptionStatic = new AlarmFontDescription(nfd);
								}
							}
							else
							{
								alarmFontDescriptionStatic = new AlarmFontDescription(descr.Name, descr.Size, (int)descr.Style);
							}

							// Dictionary.Add throws on a duplicate key, so ContainsKey drops fonts
							// equal to one already added, using AlarmFontDescription equality.
							if (!dct.ContainsKey(alarmFontDescriptionStatic))
							{
								dct.Add(alarmFontDescriptionStatic, null);
							}
						}
					}
				}

				for (int i = 0; i < _alarmClasses.Length; ++i)
				{
					// Steps through every underlying enum value from Appeared to Confirmed
					// inclusive and reads each state's display options.
					for (AlarmState alarmState = AlarmState.Appeared; alarmState <= AlarmState.Confirmed; alarmState++)
					{
						IDisplayOptions displayOptions = _alarmClasses[i].GetDisplayOptions(alarmState);
						// States with no options or no font name add nothing.
						if (displayOptions != null && !string.IsNullOrEmpty(displayOptions.FontName))
						{
							alarmFontDescriptionStatic = new AlarmFontDescription(displayOptions.FontName, displayOptions.FontSize, (int)displayOptions.Style);
							if (!dct.ContainsKey(alarmFontDescriptionStatic))
							{
								dct.Add(alarmFontDescriptionStatic, null);
							}
						}
					}
				}

				List<AlarmFontDescription> lst = new List<AlarmFontDescription>();
				lst.AddRange(dct.Keys);
				// Sorting with the comparer gives a fixed order, so the font indices assigned in
				// the generated code do not depend on dictionary order.
				lst.Sort(AlarmFontDescriptionComparer.Instance);
				_usedFonts = lst.ToArray();
			}
			
			// Built the same way as the group check, but for classes. Remote names check the gc_x
			// constant, and local names check gen_Inst_<name>_AlarmClass.
			if (!_bAllAlarmClassesSelected && stAlarmClasses != null)
			{
				StringBuilder sbCheck = new StringBuilder();
				sbCheck.AppendLine("{implicit on}");
				string[] alarmClassStrings = stAlarmClasses.Split(new char[] { ',' });
				for (int i = 0; i < alarmClassStrings.Length; ++i)
				{
					string				stAlarmClass		= alarmClassStrings[i].Trim();
					// Does the string match the name of a remote-alarm-class?
					if (_remoteAlarmClasses.Find(x => x.Equals(stAlarmClass, StringComparison.OrdinalIgnoreCase)) != null)
					{
						// Yes -> Use the variable for the alarm-class-name of the remote-alarms.
						stError								= string.Format(Strings.AlarmClassNotFound_Error, stAlarmClass);
						// The message is formatted before the dot replacement, so the error text
						// keeps the dotted remote name.
						stAlarmClass = stAlarmClass.Replace('.', '_');
						sbCheck.AppendLine(string.Format("\r\n"
						                                 +"{{IF NOT defined(variable:__GVL_RemoteAlarms_Constants.gc_x{0})}}\r\n"
						                                 +"\t{{error '{1}' show_compile}}\r\n"
						                                 +"{{END_IF}}"
						                                 , stAlarmClass
						                                 , stError));
					}
					else
					{
						// Otherwise, check the existence of the local alarm-class-instance.
						stError								= string.Format(Strings.AlarmClassNotFound_Error, stAlarmClass);
						sbCheck.AppendLine(string.Format("\r\n"
						                                 +"{{IF NOT defined(variable:{0}.g_inst.gen_Inst_{1}_AlarmClass)}}\r\n"
						                                 +"\t{{error '{2}' show_compile}}\r\n"
						                                 +"{{END_IF}}"
						                                 , stReferenceAlarmGVLName
						                                 , stAlarmClass
						                                 , stError));
					}
				}
				sbCheck.AppendLine("{implicit of}");

				_stAlarmClassesCheckPragma			= sbCheck.ToString();
			}
			#endregion
		}
		
		
		/// <summary>
		/// Generates the declaration of the init function block.
		/// </summary>
		/// <returns>Code for the FB declaration.</returns>
		public string GenerateInitFbDeclaration()
		{
			// In the data-source mode, the HMI generator supplies the whole declaration.
			if (_alarmTableComplexElementCallHMI != null)
				return _alarmTableComplexElementCallHMI.GenerateInitFbDeclaration();

			int	iCountAlarms				= 0;
			int	iCountActiveAlarmStubs		= 0;
			int iCountAlarmGroups			= 0;
			
			// With no groups, one-element placeholder arrays keep the declarations valid. The
			// active stubs are still sized for remote alarms, and _nLocalAlarmsCount stays 0.
			if (_alarmGroups == null)
			{
				iCountAlarms					= 1;
				iCountActiveAlarmStubs			= (_nRemoteAlarmsCount == 0) ? 1 : _nRemoteAlarmsCount;
				iCountAlarmGroups				= 1;
			}
			else
			{
				// Counts every entry in each group's Alarms array, events included. Example:
				// groups of 3 and 4 alarms plus 2 remote give iCountAlarms 7, active stubs 9, and
				// upper bounds 6 and 8.
				iCountAlarmGroups				= _alarmGroups.Length;
				for (int i = 0; i < iCountAlarmGroups; ++i)
				{
					IAlarm[] alarms				= _alarmGroups[i].Alarms;
					if (alarms != null)
					{
						iCountAlarms				+= alarms.Length;
					}
				}
				_nLocalAlarmsCount					= iCountAlarms;
				iCountActiveAlarmStubs				= iCountAlarms + _nRemoteAlarmsCount;
			}

			// These bounds are stored in fields because the implementation generator and the
			// SetRelevantAlarms properties read them later.
			_iArrayUpperBoundIndexAlarms				= iCountAlarms - 1;
			_iArrayUpperBoundIndexActive				= iCountActiveAlarmStubs - 1;
			_iArrayUpperBoundIndexAlarmGroupInformation	= iCountAlarmGroups - 1;
			// Storage arrays run from 0 to the visible row count inclusive, so they hold one entry
			// more than the row count.
			_iArrayUpperBoundIndexAlarmStorage			= _alarmTableComplexElementDelegate.GetMaximumNumberOfVisibleRows();

			// These strings fill placeholders {9} and {10} of the FUNCTION_BLOCK template below.
			string						stDataAlarmGroup= CreateAlarmGroupDeclarations();
			string						stDataAlarmClass= CreateAlarmClassDeclarations();

			byte byPriorityFrom							= _alarmTableComplexElementDelegate.GetPriorityFrom();
			byte byPriorityTo							= _alarmTableComplexElementDelegate.GetPriorityTo();
			
			string						stArrayAlarmName				= string.Empty;
			// Under GE_V35_1, adds the group name and count arrays filled by
			// CT_INITIALIZE_REGISTER, plus the second storage-stub array that SetRelevantAlarms2
			// and 3 receive.
			if (CompilerVersions.GE_V35_1)
			{
				stArrayAlarmName = string.Format(@"gen_sarrName :  ARRAY [0..{0}] OF STRING;
                      gen_iarrCountAlarms : ARRAY [0..{0}] OF INT;
                      gen_iarrCountEvents : ARRAY [0..{0}] OF INT;
                      genp_ArrAlarmStorageAlarmStubs2 : ARRAY [0..{1}] OF AlarmManager.IAlarmMetaObjectStub3Setter2;",
				    _iArrayUpperBoundIndexAlarmGroupInformation,
				    _iArrayUpperBoundIndexAlarmStorage);
			}
			string						stArrayRowSpans				= string.Empty;
			string						stArrayFonts				= string.Empty;
			if (CompilerVersions.GE_V35_2)
			{
				// Under GE_V35_11, the row-span array is not declared, and the -1 bound makes the
				// count passed to SetRelevantAlarms zero.
				if (CompilerVersions.GE_V35_11)
				{
					_iArrayUpperBoundIndexRowSpan				= -1;
					stArrayRowSpans								= string.Empty;
				}
				else
				{
					_iArrayUpperBoundIndexRowSpan				= _iArrayUpperBoundIndexAlarmStorage;
					stArrayRowSpans								= string.Format("gen_iarrRowSpans : ARRAY [0..{0}] OF USINT;", _iArrayUpperBoundIndexRowSpan);
				}
				
				
				// gen_arrFonts has exactly _usedFonts.Length entries, one for each index the font
				// assignment loop writes.
				stArrayFonts								= string.Format(@"  gen_arrFonts : ARRAY [0..{0}] OF VisuElemsAlarm.VisuStructFont;", 
				    _usedFonts.Length - 1);
			}

			string						stNumberOfLatchVariablesDecl				= string.Empty;
			string						stLatchVariableDecl							= string.Empty;
			if (CompilerVersions.GE_V35_8)
			{
				if (_alarmGroups != null)
				{
					// A plain alarm has room for two latch variables, and its used index is 2 or 1
					// depending on which is set. For an IAlarm3, the scan runs down from
					// CountLatchVariables to the highest non-empty one. Example: capacity 4 with
					// only variables 1 and 2 set gives used index 2 and capacity 4.
					for (int i = 0; i < _alarmGroups.Length; i++)
					{
						IAlarm[] alarms			= _alarmGroups[i].Alarms;

						if (alarms != null)
						{
							for (int j = 0; j < alarms.Length; j++)
							{
								IAlarm3 al3		= alarms[j] as IAlarm3;
								if (al3 == null)
								{
									_iMaxCountLatchVariables		= Math.Max(_iMaxCountLatchVariables, 2);
									if (!string.IsNullOrEmpty(alarms[j].LatchVariable2))
									{
										_iMaxUsedLatchVarIndex		= Math.Max(_iMaxUsedLatchVarIndex, 2);
									}
									else if (!string.IsNullOrEmpty(alarms[j].LatchVariable1))
									{
										_iMaxUsedLatchVarIndex		= Math.Max(_iMaxUsedLatchVarIndex, 1);
									}
								}
								else
								{
									_iMaxCountLatchVariables		= Math.Max(_iMaxCountLatchVariables, al3.CountLatchVariables);
									int iCountLatchVariables			= al3.CountLatchVariables;
									bool bFound						= false;
									while (!bFound && (1 <= iCountLatchVariables))
									{
										if (string.IsNullOrEmpty(al3.GetLatchVariable(iCountLatchVariables)))
										{
											iCountLatchVariables--;
										}
										else
										{
											bFound					= true;
										}
									}
									if (bFound)
									{
										_iMaxUsedLatchVarIndex		= Math.Max(_iMaxUsedLatchVarIndex, iCountLatchVariables);
									}
								}
							}
						}
					}
				}

				// The toolkit default and the remote maximum raise both figures. Example: default
				// 2, remote maximum 5, local used index 1 and capacity 4 give a used index of 5
				// and a capacity of 5.
				IAlarmManagerToolkit3 toolkit3			= AlarmManagerToolkit as AlarmConfigurationObjects.IAlarmManagerToolkit3;
				int iDefaultCountLatchVars				= Math.Max(toolkit3.GetDefaultNumberLatchVars(), _nRemoteMaxUsedLatchVarIndex);
				_iMaxUsedLatchVarIndex					= Math.Max(_iMaxUsedLatchVarIndex, _nRemoteMaxUsedLatchVarIndex);
				_iMaxCountLatchVariables				= Math.Max(_iMaxCountLatchVariables, iDefaultCountLatchVars);
				
				// The active latch array is declared only when some latch index is in use. The
				// storage latch array is always declared, with the full capacity.
				if (0 < _iMaxUsedLatchVarIndex)
				{
					stNumberOfLatchVariablesDecl			= string.Format(@"
                    m_aLatchVariablesActive : ARRAY [0..{0}] OF ARRAY [1..{1}] OF {2};",
				                                          _iArrayUpperBoundIndexActive,
				                                          _iMaxUsedLatchVarIndex,
				                                          _identifiers.AlarmTableIdentifiers.ValueTypeBundle);
				}

				stLatchVariableDecl							= string.Format(@"
                    m_aLatchVariablesStorage : ARRAY [0..{0}] OF ARRAY [1..{1}] OF {2};",
				                                          _iArrayUpperBoundIndexAlarmStorage,
				                                          _iMaxCountLatchVariables,
				                                          _identifiers.AlarmTableIdentifiers.ValueTypeBundle);
			}

			string			stSetFilter	= string.Empty;
			if (CompilerVersions.GE_V35_15)
			{
				stSetFilter							= "strSetFiltCriteria : VisuElemsAlarm.VisuStructAlarmSetFilterCriteria;";
			}

			string			strRemoteFilterVars = "";
			// Remote name arrays are declared only when they would hold at least one name; the
			// filter code assigns a 0 pointer otherwise. Banner elements with remote alarms also
			// get separate remote active stubs and latch arrays, sized by the remote count and the
			// remote latch maximum.
			if (VisualizationProfileVersions.GE_V35_16)
			{
				if (_remoteAlarmGroups.Count > 0)
				{
					strRemoteFilterVars += string.Format("\r\n\t\t\t\t\t\tgen_sArrRemoteGrpName : ARRAY [0..{0}] OF STRING;",
					                                     _remoteAlarmGroups.Count - 1);
				}
				if (_remoteAlarmClasses.Count > 0)
				{
					strRemoteFilterVars += string.Format("\r\n\t\t\t\t\t\tgen_sArrRemoteClName : ARRAY [0..{0}] OF STRING;",
					                                     _remoteAlarmClasses.Count - 1);
				}
				strRemoteFilterVars += "\r\n\t\t\t\t\tstrSetRemoteAlmHandling : VisuElemsAlarm.VisuStructAlarmSetRemoteAlmHandling;"
					+ "\r\n\t\t\t\t\tstrSetRelevantAlarms : VisuElemsAlarm.VisuStructAlarmSetRelevantAlarms;";
				if (_visuElem.ElementName.Equals("AlarmBanner") && _nRemoteAlarmsCount > 0)
				{
					strRemoteFilterVars += string.Format("\r\n\t\t\t\t\t\tgenp_ArrRemoteActiveAlarmStubs : ARRAY [0..{0}] OF {1};"
						+ "\r\n\t\t\t\t\t\tgenp_ArrRemoteActiveAlarmStubsImpl : ARRAY[0..{0}] OF {2};"
						+ "\r\n\t\t\t\t\t\tm_aRemoteLatchVariablesActive : ARRAY [0..{0}] OF ARRAY [1..{3}] OF {4};",
						                                     _nRemoteAlarmsCount - 1,
						                                     _identifiers.AlarmTableIdentifiers.IAlarmMetaObjectStub5,
						                                     _identifiers.AlarmTableIdentifiers.VisuFbAlarmMetaObjectStub,
						                                     _nRemoteMaxUsedLatchVarIndex,
						                                     _identifiers.AlarmTableIdentifiers.ValueTypeBundle);
				}
			}
			
			// Placeholders {19} (the active-stub bound) and {20} (the remote declarations) come
			// last in the argument list even though {19} appears early in the text. When adding a
			// line, keep each index matched to its argument position.
			string stFbDef = string.Format("{{implicit}}FUNCTION_BLOCK {0} EXTENDS {1} IMPLEMENTS {2}\r\n"
				+ "VAR\r\n"
				+ "\tgenp_ArrAlarms : ARRAY [0..{3}] OF POINTER TO VisuElemsAlarm.{4};\r\n"
				+ "    iCountAlarms : INT;\r\n"
				+ "\tgeneratedCodeCallback : {5};\r\n"
				+ "\tgenp_ArrActiveAlarmStubs : ARRAY [0..{19}] OF VisuElemsAlarm.{6};\r\n"
				+ "\tgenp_ArrActiveAlarmStubsImpl : ARRAY [0..{19}] OF {7};\r\n"
				+ "\tgenp_ArrAlarmStorageAlarmStubs : ARRAY [0..{8}] OF VisuElemsAlarm.{6};\r\n"
				+ "\tgenp_ArrAlarmStorageAlarmStubsImpl : ARRAY [0..{8}] OF {7};\r\n"
				+ "\t{9}\r\n"
				+ "\t{10}\r\n"
				+ "\tbyPriorityFrom : BYTE := {11};\r\n"
				+ "\tbyPriorityTo : BYTE := {12};\r\n"
				+ "    {13}\r\n"
				+ "    {14}\r\n"
				+ "    {15}\r\n"
				+ "    {16}\r\n"
				+ "    {17}\r\n"
				+ "    {18}\r\n"
				+ "\t{20}\r\n"
				+ "END_VAR\r\n",
					_stFbName,
					_identifiers.Visu_FbComplexElementCallBase,
					_identifiers.Interfaces.IComplexElementCall,
					_iArrayUpperBoundIndexAlarms,
					_identifiers.AlarmTableIdentifiers.Alarm,
					_identifiers.AlarmTableIdentifiers.IGeneratedCodeCallback,
					_identifiers.AlarmTableIdentifiers.IAlarmMetaObjectStub3,
					_identifiers.AlarmTableIdentifiers.VisuFbAlarmMetaObjectStub,
					_iArrayUpperBoundIndexAlarmStorage,
					stDataAlarmGroup,
					stDataAlarmClass,
					byPriorityFrom,
					byPriorityTo,
					stArrayAlarmName,
					stArrayRowSpans,
					stArrayFonts,
					stNumberOfLatchVariablesDecl,
					stLatchVariableDecl,
					stSetFilter,
					_iArrayUpperBoundIndexActive,
					strRemoteFilterVars
				);
			return stFbDef;
		}

		/// <summary>
		/// Generates the declaration of the method initializing the init function block.
		/// </summary>
		/// <param name="stMethodName">Name of the method.</param>
		/// <param name="bImplicit">True if the method shall be implicit or otherwise false.</param>
		/// <returns>Code for the method declaration.</returns>
		public string GenerateInitFbInitializeDeclaration(string stMethodName, bool bImplicit)
		{
			// In the data-source mode, the HMI generator supplies the method declaration.
			if (_alarmTableComplexElementCallHMI != null)
				return _alarmTableComplexElementCallHMI.GenerateInitFbInitializeDeclaration(stMethodName, bImplicit);

			// The body assigns dwFlags to pElementCallParam, so this input carries the
			// call-parameter pointer. Its type is __XWORD under GE_V35_5 and DWORD otherwise.
			string					stFlagType		= "__XWORD";
			if (!CompilerVersions.GE_V35_5)
			{
				stFlagType						= "DWORD";
			}
			string					stDeclLocAdd	= string.Empty;
			string					stForLoopType	= "INT";

			if (CompilerVersions.GE_V35_7)
			{
				// These locals are only for the GE_V35_7 alarm-collection code, which reads each
				// alarm's class through its interface.
				stDeclLocAdd					= string.Format("itfAlarmClass : {0}; usiPriority : USINT; sAlarmClassName : STRING;", _identifiers.AlarmTableIdentifiers.IAlarmClass);
			}
			if (CompilerVersions.GE_V35_16)
			{
				// The FOR counter i is DINT under GE_V35_16 and INT otherwise.
				stForLoopType					= "DINT";
			}

			string					strDecl			= string.Format("METHOD {0} : BOOL\r\n"
				+ "\r\n"
				+ "VAR_INPUT\r\n"
				+ "      pVisElement : POINTER TO BYTE;\r\n"
				+ "      parentVis : {1};\r\n"
				+ "      dwFlags : {4};\r\n"
				+ "END_VAR\r\n"
				+ "VAR\r\n"
				+ "    pAlarmTabularElement : POINTER TO {2};\r\n"
				+ "\tpElementCallParam : POINTER TO {3};\r\n"
				+ "    iTargetIndex : INT;\r\n"
				+ "    i : {6};\r\n"
				+ "{5}\r\n"
				+ "END_VAR\r\n",
stMethodName,
_identifiers.Interfaces.IVisualization,
_identifiers.AlarmTableIdentifiers.VisuFbElemAlarmTabularElement,
_identifiers.AlarmTableIdentifiers.VisuStructAlarmTableElementCallParam3,
stFlagType,
stDeclLocAdd,
stForLoopType
);

			return strDecl;
		}
		
		/// <summary>
		/// Generates the code for the function block for the initialization of the complex element.
		/// </summary>
		/// <param name="stMethodName">Name of the method.</param>
		/// <param name="bImplicit">True if the method shall be implicit or otherwise false.</param>
		/// <returns>Code for the function block for initialization.</returns>
		public string GenerateInitFbInitializeImplementation(string stMethodName, bool bImplicit)
		{
			if (_alarmTableComplexElementCallHMI != null)
				return _alarmTableComplexElementCallHMI.GenerateInitFbInitializeImplementation(stMethodName, bImplicit);
			
			StringBuilder sbMethodCode = new StringBuilder();
			if (!string.IsNullOrEmpty(_stAlarmGroupsCheckPragma))
			{
				sbMethodCode.Append(_stAlarmGroupsCheckPragma);
			}
			if (!string.IsNullOrEmpty(_stAlarmClassesCheckPragma))
			{
				sbMethodCode.Append(_stAlarmClassesCheckPragma);
			}

			sbMethodCode.AppendLine("pElementCallParam := dwFlags;");

			sbMethodCode.AppendLine("{implicit on}");
			// The whole CASE runs only if the generated alarm GVL instance exists. Otherwise the
			// ELSE branch emits a missing-configuration compile error.
			sbMethodCode.AppendLine(string.Format("{{IF defined(variable:{0}.g_inst)}}", GeneratedAlarmGVL));
			sbMethodCode.AppendLine("CASE pElementCallParam^.iCallType OF");
			
			#region Call type CT_INITIALIZE_REGISTER
			if (CompilerVersions.GE_V35_1)
			{
				// Case labels are the integer values of AlarmTableElementCallType, each followed
				// by a colon and that label's statements.
				sbMethodCode.Append((int)AlarmTableElementCallType.CT_INITIALIZE_REGISTER);
				sbMethodCode.AppendLine(":");
				sbMethodCode.Append(CreateRegisterStatements());
			}
			#endregion

			#region Call type CT_INITIALIZE
			sbMethodCode.Append((int)AlarmTableElementCallType.CT_INITIALIZE);
			sbMethodCode.AppendLine(":");
			sbMethodCode.Append(CreateInitializationStatements());
			#endregion

			#region Call type CT_DETERMINE_ACTIVE_ALARMS
			sbMethodCode.Append((int)AlarmTableElementCallType.CT_DETERMINE_ACTIVE_ALARMS);
			sbMethodCode.AppendLine(":");
			sbMethodCode.Append(CreateUpdateStatements());
			#endregion

			#region Call type CT_UPDATE_ALARM_LIST
			sbMethodCode.Append((int)AlarmTableElementCallType.CT_UPDATE_ALARM_LIST);
			sbMethodCode.AppendLine(":");
			// The callback comes from the call parameter on each call, because this case does not
			// assume an earlier case has stored it.
			sbMethodCode.AppendLine("generatedCodeCallback := pElementCallParam^.generatedCodeCallback;");
			sbMethodCode.AppendLine("generatedCodeCallback.RetrieveData(pElementCallParam);");
			#endregion

			#region Call type CT_SET_ALARM_STATE
			sbMethodCode.Append((int)AlarmTableElementCallType.CT_SET_ALARM_STATE);
			sbMethodCode.AppendLine(":");
			// Under LT_V35_1 this case copies the transition counter here. In the other path, the
			// first line emitted in the else branch below becomes this case's body.
			if (CompilerVersions.LT_V35_1)
			{
				sbMethodCode.AppendLine("pElementCallParam^.diAlarmStateTransitionCounter := AlarmManager.AlarmGlobals.g_diAlarmStateTransitionCounter;");
			}
			#endregion

			#region Call type CT_GET_STORAGE_COUNTER
			if (CompilerVersions.LT_V35_1)
			{
				sbMethodCode.Append((int)AlarmTableElementCallType.CT_GET_STORAGE_COUNTER);
				sbMethodCode.AppendLine(":");
				sbMethodCode.AppendLine("pElementCallParam^.diAlarmStorageCounter := AlarmManager.AlarmGlobals.g_diAlarmStorageCounter;");
			}
			else
			{
				// Counters are qualified with the application prefix, plus "AlarmManager." when
				// the profile is GE_V35_16. Example: application "App" gives
				// App.AlarmManager.AlarmGlobals.g_diAlarmStorageCounter.
				string alarmConfigurationContainingApplication = AlarmConfigurationContainingApplication;
				string stPrefixInCompilerHigherEqual3_5_24_0 = string.Empty;
				if (VisualizationProfileVersions.GE_V35_16)
				{
					stPrefixInCompilerHigherEqual3_5_24_0 = "AlarmManager.";
				}
				// Appended before the CT_GET_STORAGE_COUNTER label, so it forms the
				// CT_SET_ALARM_STATE body.
				sbMethodCode.AppendLine(string.Format("pElementCallParam^.diAlarmStateTransitionCounter := {0}{1}AlarmGlobals.g_diAlarmStateTransitionCounter;",
				                                      alarmConfigurationContainingApplication, stPrefixInCompilerHigherEqual3_5_24_0));
				sbMethodCode.Append((int)AlarmTableElementCallType.CT_GET_STORAGE_COUNTER);
				sbMethodCode.AppendLine(":");
				sbMethodCode.AppendLine(string.Format("pElementCallParam^.diAlarmStorageCounter := {0}{1}AlarmGlobals.g_diAlarmStorageCounter;",
				                                      alarmConfigurationContainingApplication, stPrefixInCompilerHigherEqual3_5_24_0));
			}
			#endregion

			#region Call type CT_COUNT_STORED_ALARMS
			sbMethodCode.Append((int)AlarmTableElementCallType.CT_COUNT_STORED_ALARMS);
			sbMethodCode.AppendLine(":");
			if (CompilerVersions.GE_V35_1)
			{
				// The request-based function is used only when it and both call-parameter members
				// are defined; otherwise the code falls back to the synchronous callback method.
				sbMethodCode.AppendLine("{IF defined(pou:VisuFctGetNumberOfRowsInAlarmStorage) AND defined(variable:pElementCallParam^.bGetCountReplyPending) AND defined(variable:pElementCallParam^.diRequestID)}");
				sbMethodCode.AppendLine("pElementCallParam^.diCountRowsInAlarmStorage := VisuFctGetNumberOfRowsInAlarmStorage(generatedCodeCallback, diRequestID:=pElementCallParam^.diRequestID, xReplyPending=>pElementCallParam^.bGetCountReplyPending);");
				sbMethodCode.AppendLine("{ELSE}");
				sbMethodCode.AppendLine("pElementCallParam^.diCountRowsInAlarmStorage := generatedCodeCallback.GetNumberOfRowsInAlarmStorage();");
				sbMethodCode.AppendLine("{END_IF}");
			}
			else
			{
				sbMethodCode.AppendLine("pElementCallParam^.diCountRowsInAlarmStorage := generatedCodeCallback.GetNumberOfRowsInAlarmStorage();");
			}
			#endregion

			#region Call type CT_SET_ALARMS_AND_FILTER
			sbMethodCode.Append((int)AlarmTableElementCallType.CT_SET_ALARMS_AND_FILTER);
			sbMethodCode.AppendLine(":");
			sbMethodCode.AppendLine("generatedCodeCallback := pElementCallParam^.generatedCodeCallback;");

			// The last fallback, used when no SetRelevantAlarms function is available. It passes
			// the storage upper bound as the final argument.
			string stStatementDefaultCall		= string.Format("generatedCodeCallback.SetRelevantAlarms(ADR(genp_ArrAlarms),\r\n"
				+ "\tiCountAlarms, \r\n"
				+ "\tADR(genp_ArrActiveAlarmStubs),\r\n"
				+ "\tADR(pAlarmTabularElement^.m_ElementCallParam), \r\n"
				+ "\tADR(genp_ArrAlarmStorageAlarmStubs),\r\n"
				+ "\t{0});",
				_iArrayUpperBoundIndexAlarmStorage);

			if (CompilerVersions.GE_V35_2)
			{
				
				if (VisualizationProfileVersions.GE_V35_16)
				{
					sbMethodCode.AppendLine("{IF defined(pou:VisuFctSetRelevantAlarms3)}");
					sbMethodCode.AppendLine(FunctionCallVisuFctSetRelevantAlarms3);
					sbMethodCode.AppendLine("{ELSIF defined(pou:VisuFctSetRelevantAlarms2)}");
				}
				else
				{
					sbMethodCode.AppendLine("{IF defined(pou:VisuFctSetRelevantAlarms2)}");
				}
				sbMethodCode.AppendLine(FunctionCallVisuFctSetRelevantAlarms2);
				sbMethodCode.AppendLine("{ELSIF defined(pou:VisuFctSetRelevantAlarms)}");
				sbMethodCode.AppendLine(FunctionCallVisuFctSetRelevantAlarms);
				sbMethodCode.AppendLine("{ELSE}");
				sbMethodCode.AppendLine(stStatementDefaultCall);
				sbMethodCode.AppendLine("{END_IF}");

				// Each font index gets either literal name, height and flags, or, for a named
				// style font, the style's variable when it is defined, with the literal values as
				// a fallback.
				for (int i = 0; i < _usedFonts.Length; ++i)
				{
					if (CompilerVersions.GE_V35_13)
					{
						INamedFontDescription namedFontDescription	= _usedFonts[i].StyleFont;
						if (namedFontDescription == null)
						{
							AddFontAssignments_LT_3_5_13_0(sbMethodCode, i);
						} 
						else
						{
							string nn												= StylesNamedObjectsHelper.GetNamedObjectIdentifier(namedFontDescription.Identifier, true);
							sbMethodCode.AppendLine(string.Format(
								@"{{IF defined(variable:{0})}}", nn
							));
							sbMethodCode.AppendLine(string.Format(
								@"gen_arrFonts[{0}] := {1};", i, nn
							));
							sbMethodCode.AppendLine("{ELSE}");
							sbMethodCode.AppendLine(string.Format(
								@"gen_arrFonts[{0}].Name := '{1}';", i, namedFontDescription.Name));
							sbMethodCode.AppendLine(string.Format(
								@"gen_arrFonts[{0}].Height := {1};", i, namedFontDescription.Size));
							sbMethodCode.AppendLine(string.Format(
								@"gen_arrFonts[{0}].Flags := {1};", i, (int)namedFontDescription.Style));
							sbMethodCode.AppendLine("{END_IF}");
						}
					}
					else
					{
						AddFontAssignments_LT_3_5_13_0(sbMethodCode, i);
					}
				}

				// The font table is handed over only if the library defines the function. Its
				// count is the full _usedFonts length.
				sbMethodCode.AppendLine(string.Format(
					"{{IF defined(pou:{0})}}", _identifiers.AlarmTableIdentifiers.VisuFctSetFontInformation
				));
				sbMethodCode.AppendLine(string.Format(
				                                      "{0}(generatedCodeCallback,\r\n"
				                                      + "                            ADR(gen_arrFonts),\r\n"
				                                      + "                            {1});",
_identifiers.AlarmTableIdentifiers.VisuFctSetFontInformation,
_usedFonts.Length));
				sbMethodCode.AppendLine("{END_IF}");
			}
			else if (CompilerVersions.GE_V35_1)
			{
				sbMethodCode.AppendLine("{IF defined(pou:VisuFctSetRelevantAlarms)}");
				sbMethodCode.AppendLine(FunctionCallVisuFctSetRelevantAlarms);
				sbMethodCode.AppendLine("{ELSE}");
				sbMethodCode.AppendLine(stStatementDefaultCall);
				sbMethodCode.AppendLine("{END_IF}");
			}
			else
			{
				sbMethodCode.AppendLine(stStatementDefaultCall);
			}
			// Without GE_V35_15, filter criteria are set inline in the same case by a method call.
			// With it, a separate CT_SET_FILTER_CRITERIA case fills a structure and passes it to
			// VisuFctSetFilterCriteria.
			if (!CompilerVersions.GE_V35_15)
			{
				sbMethodCode.AppendLine(
				"generatedCodeCallback.SetFilterCriteria(ADR(gen_ArrAlarmGroups),\r\n"
				+ "\tiCountAlarmGroups,\r\n"
				+ "\tbAllAlarmGroups,\r\n"
				+ "\tADR(gen_ArrAlarmClasses),\r\n"
				+ "\tiCountAlarmClasses,\r\n"
				+ "\tbAllAlarmClasses,\r\n"
				+ "\tbyPriorityFrom,\r\n"
				+ "\tbyPriorityTo);");
			}
			else
			{
				sbMethodCode.Append((int)AlarmTableElementCallType.CT_SET_FILTER_CRITERIA);
				sbMethodCode.AppendLine(":");
				sbMethodCode.AppendLine("generatedCodeCallback := pElementCallParam^.generatedCodeCallback;");
				sbMethodCode.AppendLine("strSetFiltCriteria.pstArrAlarmGroups  := ADR(gen_ArrAlarmGroups);");
				sbMethodCode.AppendLine("strSetFiltCriteria.iCountAlarmGroups  := iCountAlarmGroups;");
				sbMethodCode.AppendLine("strSetFiltCriteria.bAllAlarmGroups    := bAllAlarmGroups;");
				sbMethodCode.AppendLine("strSetFiltCriteria.pstArrAlarmClasses := ADR(gen_ArrAlarmClasses);");
				sbMethodCode.AppendLine("strSetFiltCriteria.iCountAlarmClasses := iCountAlarmClasses;");
				sbMethodCode.AppendLine("strSetFiltCriteria.bAllAlarmClasses   := bAllAlarmClasses;");
				sbMethodCode.AppendLine("strSetFiltCriteria.usiPriorityFrom    := byPriorityFrom;");
				sbMethodCode.AppendLine("strSetFiltCriteria.usiPriorityTo      := byPriorityTo;");
				// Each optional filter variable is dereferenced only when its pointer is non-zero;
				// otherwise the structure field is set to 0.
				sbMethodCode.AppendLine("IF pAlarmTabularElement^.AlarmConfiguration.FilterLatch1.pFilterLatch1Var <> 0 THEN");
				sbMethodCode.AppendLine("strSetFiltCriteria.pLatch1Variable := pAlarmTabularElement^.AlarmConfiguration.FilterLatch1.pFilterLatch1Var^.pVariable;");
				sbMethodCode.AppendLine("strSetFiltCriteria.dwLatch1VarType := pAlarmTabularElement^.AlarmConfiguration.FilterLatch1.pFilterLatch1Var^.dwVarType;");
				sbMethodCode.AppendLine("ELSE");
				sbMethodCode.AppendLine("strSetFiltCriteria.pLatch1Variable := 0;");
				sbMethodCode.AppendLine("END_IF");
				sbMethodCode.AppendLine("IF pAlarmTabularElement^.AlarmConfiguration.FilterLatch1.pFilterLatchTypeVar <> 0 THEN");
				sbMethodCode.AppendLine("strSetFiltCriteria.pFiltTypeVariable := pAlarmTabularElement^.AlarmConfiguration.FilterLatch1.pFilterLatchTypeVar^.pVarNumber;");
				sbMethodCode.AppendLine("strSetFiltCriteria.dwFiltTypeVarType := pAlarmTabularElement^.AlarmConfiguration.FilterLatch1.pFilterLatchTypeVar^.dwVarNumberType;");
				sbMethodCode.AppendLine("ELSE");
				sbMethodCode.AppendLine("strSetFiltCriteria.pFiltTypeVariable := 0;");
				sbMethodCode.AppendLine("END_IF");
				if (CompilerVersions.GE_V35_16)
				{
					sbMethodCode.AppendLine("IF pAlarmTabularElement^.AlarmConfiguration.FilterTimeRange.pFilterFromVar <> 0 THEN");
					sbMethodCode.AppendLine("strSetFiltCriteria.pdtFiltFromVar := ADR(pAlarmTabularElement^.AlarmConfiguration.FilterTimeRange.pFilterFromVar^.dtValue);");
					sbMethodCode.AppendLine("ELSE");
					sbMethodCode.AppendLine("strSetFiltCriteria.pdtFiltFromVar := 0;");
					sbMethodCode.AppendLine("END_IF");
					sbMethodCode.AppendLine("IF pAlarmTabularElement^.AlarmConfiguration.FilterTimeRange.pFilterToVar <> 0 THEN");
					sbMethodCode.AppendLine("strSetFiltCriteria.pdtFiltToVar := ADR(pAlarmTabularElement^.AlarmConfiguration.FilterTimeRange.pFilterToVar^.dtValue);");
					sbMethodCode.AppendLine("ELSE");
					sbMethodCode.AppendLine("strSetFiltCriteria.pdtFiltToVar := 0;");
					sbMethodCode.AppendLine("END_IF");
					sbMethodCode.AppendLine("IF pAlarmTabularElement^.AlarmConfiguration.FilterTimeRange.pFilterTrType <> 0 THEN");
					sbMethodCode.AppendLine("strSetFiltCriteria.pFiltTrType := pAlarmTabularElement^.AlarmConfiguration.FilterTimeRange.pFilterTrType^.pVarNumber;");
					sbMethodCode.AppendLine("strSetFiltCriteria.dwFiltTrType := pAlarmTabularElement^.AlarmConfiguration.FilterTimeRange.pFilterTrType^.dwVarNumberType;");
					sbMethodCode.AppendLine("ELSE");
					sbMethodCode.AppendLine("strSetFiltCriteria.pFiltTrType := 0;");
					sbMethodCode.AppendLine("END_IF");
				}
				sbMethodCode.AppendLine("VisuFctSetFilterCriteria(generatedCodeCallback, ADR(strSetFiltCriteria));");
				// The remote name arrays are declared only when their lists are non-empty, so an
				// empty list passes a 0 pointer instead of an array address.
				if (VisualizationProfileVersions.GE_V35_16)
				{
					for (int i = 0; i < _remoteAlarmGroups.Count; ++i)
					{
						sbMethodCode.AppendLine(string.Format(
						                                      "gen_sArrRemoteGrpName[{0}] := '{1}';", i, _remoteAlarmGroups[i]));
					}
					if (_remoteAlarmGroups.Count > 0)
					{
						sbMethodCode.AppendLine("strSetRemoteAlmHandling.pasName := ADR(gen_sArrRemoteGrpName);");
					}
					else
					{
						sbMethodCode.AppendLine("strSetRemoteAlmHandling.pasName := 0;");
					}
					sbMethodCode.AppendLine(string.Format("strSetRemoteAlmHandling.iGroupCount := {0};", _remoteAlarmGroups.Count));
					sbMethodCode.AppendLine("strSetRemoteAlmHandling.bAllAlarmGroups := bAllAlarmGroups;");
					
					
					for (int i = 0; i < _remoteAlarmClasses.Count; ++i)
					{
						sbMethodCode.AppendLine(string.Format(
						                                      "gen_sArrRemoteClName[{0}] := '{1}';", i, _remoteAlarmClasses[i]));
					}
					if (_remoteAlarmClasses.Count > 0)
					{
						sbMethodCode.AppendLine("strSetRemoteAlmHandling.pasClName := ADR(gen_sArrRemoteClName);");
					}
					else
					{
						sbMethodCode.AppendLine("strSetRemoteAlmHandling.pasClName := 0;");
					}
					sbMethodCode.AppendLine(string.Format("strSetRemoteAlmHandling.iClCount := {0};", _remoteAlarmClasses.Count));
					sbMethodCode.AppendLine("strSetRemoteAlmHandling.bAllAlarmClasses := bAllAlarmClasses;");
					sbMethodCode.AppendLine("VisuFctSetRemoteAlmHandling(generatedCodeCallback, ADR(strSetRemoteAlmHandling));");
				}
			}
			#endregion

			#region Call type CT_GET_STRING_APPROX_MEASURER
			if (CompilerVersions.GE_V35_2)
			{
				// The measurer is requested only when both the function and the call-parameter
				// member exist.
				sbMethodCode.Append((int)AlarmTableElementCallType.CT_GET_STRING_APPROX_MEASURER);
				sbMethodCode.AppendLine(":");
				
				sbMethodCode.AppendLine(string.Format(
				                                      @"{{IF defined(pou:{0}) AND defined(variable:pElementCallParam^.itfStringApproxMeasurer)}}", _identifiers.AlarmTableIdentifiers.VisuFctGetStringApproxMeasurer
				                                     ));
				sbMethodCode.AppendLine(string.Format(
                                      "  pElementCallParam^.itfStringApproxMeasurer := {0}(generatedCodeCallback);", _identifiers.AlarmTableIdentifiers.VisuFctGetStringApproxMeasurer));
				sbMethodCode.AppendLine("{END_IF}");
			}
			#endregion
			
			#region Call type CT_GET_ERROR_CODE
			if (CompilerVersions.GE_V35_9)
			{
				sbMethodCode.Append((int)AlarmTableElementCallType.CT_GET_ERROR_CODE);
				sbMethodCode.AppendLine(":");

				// It cannot be assumed, that pou VisuFctGetAlarmStorageErrorCode is available.
				sbMethodCode.AppendLine(string.Format(
					"{{IF defined(pou:{0})}}", _identifiers.AlarmTableIdentifiers.VisuFctGetAlarmStorageErrorCode
				));
				sbMethodCode.AppendLine(string.Format(
				                                      @"  pElementCallParam^.error := {0}(generatedCodeCallback);", _identifiers.AlarmTableIdentifiers.VisuFctGetAlarmStorageErrorCode));
				sbMethodCode.AppendLine("{END_IF}");
			}
			#endregion

			#region Call type CT_GET_SORT_HISTORIC_ALARMS_SUPPORT
			if (CompilerVersions.GE_V35_10)
			{
				sbMethodCode.Append((int)AlarmTableElementCallType.CT_GET_SORT_HISTORIC_ALARMS_SUPPORT);
				sbMethodCode.AppendLine(":");

				// It cannot be assumed, that the structure element xCanSortHistoricAlarms is available.
				sbMethodCode.AppendLine(string.Format(
				                                      "{{IF defined(variable:pElementCallParam^.xCanSortHistoricAlarms)}}"
				                                     ));
				// Reports TRUE unless the target settings disable history sorting. When no parent
				// device is found, null settings are passed to the check.
				string stTrueFalse = "TRUE";
				IDeviceIdentification deviceIdentification = Utilities.GetParentDeviceIdentification(_mosAppl.ProjectHandle, _mosAppl.ObjectGuid);
				if (LocalTargetSettings.SortingDisabledForHistoryHelp(
					deviceIdentification != null ? APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification) : null)
				)
				{
					stTrueFalse = "FALSE";
				}
				sbMethodCode.AppendLine("pElementCallParam^.xCanSortHistoricAlarms := " + stTrueFalse + ";");
				sbMethodCode.AppendLine("{END_IF}");
			}
			#endregion

			#region Call type CT_GET_SUPPORT_FOR_MULTIPLE_DATABLOCKS
			if (CompilerVersions.GE_V35_12)
			{
				sbMethodCode.Append((int)AlarmTableElementCallType.CT_GET_SUPPORT_FOR_MULTIPLE_DATABLOCKS);
				sbMethodCode.AppendLine(":");

				// determine, if is supported
				sbMethodCode.AppendLine(string.Format(
				                                      "{{IF defined(variable:pElementCallParam^.itfGeneratedCodeCallbackSupportsMultipleDatablocks)}}"
				                                     ));
				// __QUERYINTERFACE fills the interface output only when the callback supports it.
				sbMethodCode.AppendLine("__QUERYINTERFACE(pElementCallParam^.generatedCodeCallback, pElementCallParam^.itfGeneratedCodeCallbackSupportsMultipleDatablocks);");
				sbMethodCode.AppendLine("{END_IF}");
			}
			#endregion

			#region Call type CT_ON_CHANGE_OF_FILTER_CRITERIA
			if (CompilerVersions.GE_V35_15)
			{
				sbMethodCode.Append((int)AlarmTableElementCallType.CT_ON_CHANGE_OF_FILTER_CRITERIA);
				sbMethodCode.AppendLine(":");
				
				// The generated filter-change handler is called only if the library defines it.
				sbMethodCode.AppendLine("{IF defined(pou:VisuFctActivityOnFilterCriteria)}");
				sbMethodCode.AppendLine("VisuFctActivityOnFilterCriteria(pElementCallParam^.generatedCodeCallback, pElementCallParam^.eRequestID, dwValue => pElementCallParam^.dwValue);");
				sbMethodCode.AppendLine("{END_IF}");
			}
			#endregion
			
			sbMethodCode.AppendLine("END_CASE");
			sbMethodCode.AppendLine("{ELSE}");
			sbMethodCode.AppendLine(string.Format("{{error '{0}' show_compile}}", Strings.AlarmConfigurationMissing_Error));
			sbMethodCode.AppendLine("{END_IF}");
			sbMethodCode.AppendLine("{implicit off}");
			
			StringBuilder sbResult = new StringBuilder();
			if (_lstCompileErrors.Count > 0)
			{
				foreach (string stError in _lstCompileErrors)
				{
					sbResult.AppendFormat(@"{{error '{0}' show_compile}}", stError);
				}
				return sbResult.ToString();
			}
			else
			{
				return string.Format(
"\r\npAlarmTabularElement := pVisElement;\r\n\r\n{0}\r\n", sbMethodCode.ToString()
				);
			}
		}

		/// <summary>
		/// Writes literal font fields for index i. The size is cast to int, so a fractional size is
		/// truncated for Height.
		/// </summary>
		void AddFontAssignments_LT_3_5_13_0(StringBuilder sbAssignments, int i)
		{
			sbAssignments.AppendLine(string.Format(
				@"gen_arrFonts[{0}].Name := '{1}';", i, _usedFonts[i].Name));
			sbAssignments.AppendLine(string.Format(
				@"gen_arrFonts[{0}].Height := {1};", i, (int)_usedFonts[i].Size));
			sbAssignments.AppendLine(string.Format(
				@"gen_arrFonts[{0}].Flags := {1};", i, _usedFonts[i].Style));

		}
		
		#region CreateInitializationStatements
		#region FunctionCallDetermineActiveAlarms2
		/// <summary>
		/// Used when the library provides DetermineActiveAlarms2 and every output member it writes
		/// exists on the call parameter.
		/// </summary>
		string FunctionCallDetermineActiveAlarms2
		{
			get
			{
				return
"pElementCallParam^.alarmDataBlock := DetermineActiveAlarms2(\r\n"
+ "                                generatedCodeCallback, \r\n"
+ "                                diRequestID     := pElementCallParam^.diRequestID, \r\n"
+ "                                xReplyPending   => pElementCallParam^.bGetAlarmsReplyPending,\r\n"
+ "                                pausiRowSpans   => pElementCallParam^.pausiRowSpans,\r\n"
+ "                            \tiCountRowSpans  => pElementCallParam^.iCountRowSpans);";
			}
		}
		#endregion

		#region FunctionCallDetermineActiveAlarms
		/// <summary>
		/// Middle fallback: a request-based call without row-span outputs.
		/// </summary>
		string FunctionCallDetermineActiveAlarms
		{
			get
			{
				return
"pElementCallParam^.alarmDataBlock := DetermineActiveAlarms(\r\n"
+ "                                generatedCodeCallback, \r\n"
+ "                                diRequestID         := pElementCallParam^.diRequestID, \r\n"
+ "                                xReplyPending       => pElementCallParam^.bGetAlarmsReplyPending);";
			}
		}
		#endregion

		#region MethodCallDetermineActiveAlarm
		/// <summary>
		/// Final fallback: the synchronous callback method, with no request ID or reply-pending
		/// flag.
		/// </summary>
		string MethodCallDetermineActiveAlarms
		{
			get
			{
				return @"pElementCallParam^.alarmDataBlock := generatedCodeCallback.DetermineActiveAlarms();";
			}
		}
		#endregion

		#region FunctionCallVisuFctSetRelevantAlarms3
		private string FunctionCallVisuFctSetRelevantAlarms3
		{
			get
			{
				// iCountAlarmStorageAlarmStubs receives the storage upper bound, which equals the
				// visible row count. iCountRowSpans is 0 under GE_V35_11. iCountAlarmsStubs is the
				// sum of local and remote alarms, matching the active-stub array length.
				string fctCall = string.Format("strSetRelevantAlarms.pArrLocalAlarms := ADR(genp_ArrAlarms);\r\n"
					+ "\t\t\t\t\tstrSetRelevantAlarms.iLocalCountAlarms := iCountAlarms;\r\n"
					+ "\t\t\t\t\tstrSetRelevantAlarms.pArrActiveAlarmStubs := ADR(genp_ArrActiveAlarmStubs);\r\n"
					+ "\t\t\t\t\tstrSetRelevantAlarms.pElementCallParam := ADR(pAlarmTabularElement ^.m_ElementCallParam);\r\n"
					+ "\t\t\t\t\tstrSetRelevantAlarms.pArrAlarmStorageAlarmStubs := ADR(genp_ArrAlarmStorageAlarmStubs);\r\n"
					+ "\t\t\t\t\tstrSetRelevantAlarms.pArrAlarmStorageAlarmStubs2 := ADR(genp_ArrAlarmStorageAlarmStubs2);\r\n"
					+ "\t\t\t\t\tstrSetRelevantAlarms.iCountAlarmStorageAlarmStubs := {0};\r\n"
					+ "\t\t\t\t\tstrSetRelevantAlarms.pausiRowSpans := 0;\r\n"
					+ "\t\t\t\t\tstrSetRelevantAlarms.iCountRowSpans := {1};\r\n"
					+ "\t\t\t\t\tstrSetRelevantAlarms.iCountAlarmsStubs := {2};",
				                                 _iArrayUpperBoundIndexAlarmStorage,
					_iArrayUpperBoundIndexRowSpan + 1,
				                                 _nLocalAlarmsCount + _nRemoteAlarmsCount);
				// Only banners pass remote active stubs. The pointer is 0 when there are no remote
				// alarms, because that array is declared only when the count is positive.
				if (_visuElem.ElementName.Equals("AlarmBanner"))
				{
					if (_nRemoteAlarmsCount > 0)
					{
						fctCall += "\r\n\t\t\t\t\t\t\tstrSetRelevantAlarms.pArrRemoteActiveAlarmStubs := ADR(genp_ArrRemoteActiveAlarmStubs);";
					}
					else
					{
						fctCall += "\r\n\t\t\t\t\t\t\tstrSetRelevantAlarms.pArrRemoteActiveAlarmStubs := 0;";
					}
					fctCall += string.Format("\r\n\t\t\t\t\t\tstrSetRelevantAlarms.iCountRemoteAlarmsStubs := {0};",
					                         _nRemoteAlarmsCount);
				}
				return string.Format("{0}\r\n\t\t\t\t\t\tVisuFctSetRelevantAlarms3(generatedCodeCallback, ADR(strSetRelevantAlarms));", fctCall);
			}
		}
		#endregion

		#region FunctionCallVisuFctSetRelevantAlarms2
		string FunctionCallVisuFctSetRelevantAlarms2
		{
			get
			{
				// Passes the row-span array address only when gen_iarrRowSpans is declared, that
				// is, outside GE_V35_11.
				string stArrayRowSpans = "ADR(gen_iarrRowSpans)";
				if (CompilerVersions.GE_V35_11)
				{
					stArrayRowSpans = "0";
				}

				return string.Format(
"VisuFctSetRelevantAlarms2(generatedCodeCallback,\r\n"
+ "                            ADR(genp_ArrAlarms),\r\n"
+ "\t                        iCountAlarms, \r\n"
+ "\t                        ADR(genp_ArrActiveAlarmStubs),\r\n"
+ "\t                        ADR(pAlarmTabularElement^.m_ElementCallParam), \r\n"
+ "\t                        ADR(genp_ArrAlarmStorageAlarmStubs),\r\n"
+ "                            ADR(genp_ArrAlarmStorageAlarmStubs2),\r\n"
+ "\t                        {0},\r\n"
+ "                            {1},\r\n"
+ "                            {2});",
_iArrayUpperBoundIndexAlarmStorage.ToString(),
stArrayRowSpans,
(_iArrayUpperBoundIndexRowSpan + 1).ToString()
);
			}
		}
		#endregion

		#region FunctionCallVisuFctSetRelevantAlarms
		string FunctionCallVisuFctSetRelevantAlarms
		{
			get
			{
				// Has the same arguments as SetRelevantAlarms2 but no row-span parameters.
				return string.Format(
"VisuFctSetRelevantAlarms(generatedCodeCallback,\r\n"
+ "                            ADR(genp_ArrAlarms),\r\n"
+ "\t                        iCountAlarms, \r\n"
+ "\t                        ADR(genp_ArrActiveAlarmStubs),\r\n"
+ "\t                        ADR(pAlarmTabularElement^.m_ElementCallParam), \r\n"
+ "\t                        ADR(genp_ArrAlarmStorageAlarmStubs),\r\n"
+ "                            ADR(genp_ArrAlarmStorageAlarmStubs2),\r\n"
+ "\t                        {0});",
_iArrayUpperBoundIndexAlarmStorage.ToString());
			}
		}
		#endregion
		
		#region DetermineAlarmAndEventCount
		/// <summary>
		/// Splits a group's entries by observation type. An entry without an ObservationType counts
		/// as an alarm. Example: three alarms and two events return 3 and 2.
		/// </summary>
		void DetermineAlarmAndEventCount(IAlarmGroupObject alarmGroup, out int iCountAlarms, out int iCountEvents)
		{
			IAlarm[] alarms			= alarmGroup.Alarms;
			iCountAlarms			= 0;
			iCountEvents			= 0;

			if (alarms != null)
			{
				for (int i = 0; i < alarms.Length; ++i)
				{
					if (alarms[i].ObservationType?.Type == ObservationType.Event)
					{
						++iCountEvents;
					}
					else
					{
						++iCountAlarms;
					}
				}
			}
		}

		#endregion
		#region CreateRegisterStatements
		/// <summary>
		/// Writes each group's name and alarm and event counts into the arrays declared under
		/// GE_V35_1. Without IAlarmManagerToolkit2 it records an error and returns an empty string,
		/// leaving the register case empty.
		/// </summary>
		string CreateRegisterStatements()
		{
			StringBuilder	sbRegister			= new StringBuilder();
			if (_alarmGroups != null)
			{
				IAlarmManagerToolkit2 alarmManagerToolkit2	= AlarmManagerToolkit as IAlarmManagerToolkit2;

				if (alarmManagerToolkit2 == null)
				{
					_lstCompileErrors.Add(Strings.NoAlarmManagerToolkit2_Error);
					return string.Empty;
				}

				for (int i = 0; i < _alarmGroups.Length; ++i)
				{
					int iCountAlarms		= 0;
					int iCountEvents		= 0;
					DetermineAlarmAndEventCount(_alarmGroups[i], out iCountAlarms, out iCountEvents);
					sbRegister.AppendLine(string.Format(@"gen_sarrName[{0}] := '{1}';", i, _alarmGroups[i].MetaObject.Name));
					sbRegister.AppendLine(string.Format(@"gen_iarrCountAlarms[{0}] := {1};", i, iCountAlarms));
					sbRegister.AppendLine(string.Format(@"gen_iarrCountEvents[{0}] := {1};", i, iCountEvents));
				}

				string		stAlarmVariablePrefix	= string.Empty;
				string		stAlarmStubSuffix		= string.Empty;
				string		stEventStubSuffix		= string.Empty;
				alarmManagerToolkit2.GetGeneratedArraySubstrings(
					out stAlarmVariablePrefix,
					out stAlarmStubSuffix,
					out stEventStubSuffix);

				sbRegister.AppendLine("generatedCodeCallback := pElementCallParam^.generatedCodeCallback;");
				if (CompilerVersions.GE_V35_8)
				{
					sbRegister.AppendLine("{IF defined(pou:VisuFctSetNumberOfLatchVariables)}");
					// Passes the used latch index computed during declaration generation, not the
					// capacity.
					sbRegister.AppendLine(string.Format("VisuFctSetNumberOfLatchVariables(generatedCodeCallback, {0});", _iMaxUsedLatchVarIndex));
					sbRegister.AppendLine("{END_IF}");
				}
				if (!CompilerVersions.GE_V35_11)
				{
					sbRegister.AppendLine("{IF defined(pou:VisuFctRegisterAlarmVariables) AND defined(variable:pElementCallParam^.bUnregister)}");
					// Registration is emitted only outside GE_V35_11, and only if the library
					// defines the function and the unregister member.
					sbRegister.AppendLine(string.Format(@"VisuFctRegisterAlarmVariables(generatedCodeCallback, ADR(gen_sarrName), ADR(gen_iarrCountAlarms), ADR(gen_iarrCountEvents), {0}, '{1}', '{2}', '{3}', '{4}', pElementCallParam^.bUnregister);",
						_iArrayUpperBoundIndexAlarmGroupInformation, AlarmConfigurationContainingApplication, stAlarmVariablePrefix, stAlarmStubSuffix, stEventStubSuffix));
					sbRegister.AppendLine("{END_IF}");
				}
			}
			return sbRegister.ToString();
		}
		#endregion

		#region CreateInitializationStatements
		/// <summary>
		/// Emits code only when groups, classes, delegate, toolkit and application are all
		/// available. iTargetIndex counts the alarms that pass the filters and becomes
		/// iCountAlarms.
		/// </summary>
		string CreateInitializationStatements()
		{
			StringBuilder sbAssignments									= new StringBuilder();

			IAlarmManagerToolkit alarmManagerToolkit					= AlarmManagerToolkit;
			
			if (_alarmGroups != null && _alarmClasses != null
			    && _alarmTableComplexElementDelegate != null
			    && alarmManagerToolkit != null
			    && _mosAppl != null)
			{
				byte byPriorityFrom										= _alarmTableComplexElementDelegate.GetPriorityFrom();
				byte byPriorityTo										= _alarmTableComplexElementDelegate.GetPriorityTo();
				string stGeneratedAlarmGVL 								= GeneratedAlarmGVL;
				IAlarmManagerToolkit2 alarmManagerToolkit2				= alarmManagerToolkit as IAlarmManagerToolkit2;
				
				sbAssignments.AppendLine("iTargetIndex := 0;");
				sbAssignments.AppendLine("{implicit on}");

				for (int i = 0; i < _alarmGroups.Length; i++)
				{						
					// GetAlarms is called on each group instance before its arrays are read.
					sbAssignments.AppendLine(string.Format(
						"{0}.g_inst.gen_Inst_{1}_AlarmGroup.GetAlarms();", stGeneratedAlarmGVL, _alarmGroups[i].MetaObject.Name));
					if (CompilerVersions.LT_V35_1)
					{
						CreateInitializationStatementsLT3_5_1(_alarmGroups[i], sbAssignments, byPriorityFrom, byPriorityTo, alarmManagerToolkit2, alarmManagerToolkit);
					}
					else
					{
						CreateInitializationStatementsGE3_5_1(_alarmGroups[i], sbAssignments, byPriorityFrom, byPriorityTo, alarmManagerToolkit2);
					}
				}

				sbAssignments.AppendLine("{implicit off}");

				sbAssignments.AppendLine("iCountAlarms := iTargetIndex;");

				sbAssignments.AppendLine(string.Format(
					"FOR i := 0 TO {0} DO", _iArrayUpperBoundIndexActive));
				// Each interface element is bound to its implementation element. When latch
				// variables are in use, each stub also gets its own latch row and the used count.
				sbAssignments.AppendLine(
					"genp_ArrActiveAlarmStubs[i] := genp_ArrActiveAlarmStubsImpl[i];");
				bool bUseLatchVars									= 0 < _iMaxUsedLatchVarIndex;
				if (CompilerVersions.GE_V35_8 & bUseLatchVars)
				{
					sbAssignments.AppendLine(
						"genp_ArrActiveAlarmStubsImpl[i].m_paLatchVariables := ADR(m_aLatchVariablesActive[i]);");
					sbAssignments.AppendLine(string.Format(
						"genp_ArrActiveAlarmStubsImpl[i].m_usiCountLatchVariables := {0};", _iMaxUsedLatchVarIndex));
				}
				sbAssignments.AppendLine("END_FOR");
				// Storage stubs always get a latch row of the full capacity. Under GE_V35_1 they
				// are also bound through the second interface array.
				sbAssignments.AppendLine(string.Format(
					"FOR i := 0 TO {0} DO", _iArrayUpperBoundIndexAlarmStorage));
				sbAssignments.AppendLine(
					"genp_ArrAlarmStorageAlarmStubs[i] := genp_ArrAlarmStorageAlarmStubsImpl[i];");
				if (CompilerVersions.GE_V35_8)
				{
					sbAssignments.AppendLine(
					    "genp_ArrAlarmStorageAlarmStubsImpl[i].m_paLatchVariables := ADR(m_aLatchVariablesStorage[i]);");
					sbAssignments.AppendLine(string.Format(
					    "genp_ArrAlarmStorageAlarmStubsImpl[i].m_usiCountLatchVariables := {0};", _iMaxCountLatchVariables));
				}
				if (CompilerVersions.GE_V35_1)
				{
					sbAssignments.AppendLine(
						"genp_ArrAlarmStorageAlarmStubs2[i] := genp_ArrAlarmStorageAlarmStubsImpl[i];");
				}
				sbAssignments.AppendLine("END_FOR");
				
				// Banner remote stubs are bound in a separate loop, with rows sized to the remote
				// latch maximum.
				if (VisualizationProfileVersions.GE_V35_16 && _visuElem.ElementName.Equals("AlarmBanner") && _nRemoteAlarmsCount > 0)
				{
					sbAssignments.AppendLine(string.Format(
						"FOR i := 0 TO {0} DO", _nRemoteAlarmsCount - 1));
					sbAssignments.AppendLine(
						"genp_ArrRemoteActiveAlarmStubs[i] := genp_ArrRemoteActiveAlarmStubsImpl[i];");
					sbAssignments.AppendLine(
						"genp_ArrRemoteActiveAlarmStubsImpl[i].m_paLatchVariables := ADR(m_aRemoteLatchVariablesActive[i]);");
					sbAssignments.AppendLine(string.Format(
						"genp_ArrRemoteActiveAlarmStubsImpl[i].m_usiCountLatchVariables := {0};", _nRemoteMaxUsedLatchVarIndex));
					sbAssignments.AppendLine("END_FOR");
				}
			}
			
			return sbAssignments.ToString();
		}
		#endregion

		#region AddPriorityFilter
		void AddPriorityFilter(
			StringBuilder sbAssignments, 
			string stPriority, 
			string stArrayVariable, 
			byte byPriorityFrom, 
			byte byPriorityTo)
		{
			// Example: a priority range of 2 to 5 on usiPriority emits "IF usiPriority >= 2 AND
			// usiPriority <= 5 THEN". A matching element's address goes to the next free
			// genp_ArrAlarms slot.
			sbAssignments.AppendFormat("IF {0} >= {1} AND {0} <= {2} THEN", stPriority, byPriorityFrom, byPriorityTo);
			sbAssignments.AppendLine();
			sbAssignments.AppendFormat("genp_ArrAlarms[iTargetIndex] := ADR({0}[i]);", stArrayVariable);
			sbAssignments.AppendLine();
			sbAssignments.AppendLine("iTargetIndex := iTargetIndex + 1;");
			sbAssignments.AppendLine("END_IF");
		}
		#endregion

		#region AddAlarmClassFilter
		void AddAlarmClassFilter(StringBuilder sbAssignments, string stVariableToCompare)
		{
			// Opens an IF only when classes are restricted. The caller must close it with END_IF
			// under the same condition. Example: classes "Err" and "Warn" give "IF x = 'Err' OR x
			// = 'Warn'THEN".
			if (!_bAllAlarmClassesSelected && _alarmClasses != null)
			{
				sbAssignments.Append("IF ");
				for (int i = 0; i < _alarmClasses.Length; ++i)
				{
					if (0 < i)
					{
						sbAssignments.Append(" OR ");
					}
					sbAssignments.AppendFormat("{0} = '{1}'", stVariableToCompare, _alarmClasses[i].MetaObject.Name);
				}
				sbAssignments.AppendLine("THEN");
			}
		}
		#endregion

		#region CreateInitializationStatementsGE3_5_1
		void CreateInitializationStatementsGE3_5_1(
			IAlarmGroupObject alarmGroup,
			StringBuilder sbAssignments, 
			string stArrayPrefix,
			string stArraySuffix,
			int iCountAlarms,
			byte byPriorityFrom,
			byte byPriorityTo,
			IAlarmManagerToolkit2 alarmManagerToolkit2)
		{
			// The array name is built as application prefix, toolkit prefix, group name and
			// suffix, and the loop covers iCountAlarms entries.
			string stArray	= string.Format("{0}{1}{2}{3}",
				AlarmConfigurationContainingApplication,
				stArrayPrefix, 
				alarmGroup.MetaObject.Name,
				stArraySuffix);

			sbAssignments.AppendLine(
				string.Format("FOR i := 0 TO {0} DO", iCountAlarms - 1));
			string			stAlarmClass	= string.Format("{0}[i].m_alarmClass.m_sName", stArray);
			string			stPriority		= string.Format("{0}[i].m_AlarmClass.m_usiPriority", stArray);
			
			if (CompilerVersions.GE_V35_7)
			{
				// Two alternatives are emitted, chosen when the code compiles: read the class
				// through its interface methods, or read the class fields directly.
				sbAssignments.AppendLine(string.Format("{{IF defined(variable:{0})}}", _identifiers.AlarmTableIdentifiers._ALARMMANAGER_VERSION_LARGEROREQUAL_3_5_7_0_));
				sbAssignments.AppendLine(string.Format(
					"itfAlarmClass := {0}[i].GetAlarmClass();",
					stArray
				));
				sbAssignments.AppendLine(
					"usiPriority := itfAlarmClass.GetPriority();"
				);
				sbAssignments.AppendLine(
					"sAlarmClassName := itfAlarmClass.GetName();"
				);

				if (_alarmClasses != null && _alarmClasses.Length != 0)
				{
					AddAlarmClassFilter(sbAssignments, "sAlarmClassName");
				}
				string stPriorityAssignment						= string.Format("usiPriority", stArray);
				AddPriorityFilter(sbAssignments, stPriorityAssignment, stArray, byPriorityFrom, byPriorityTo);

				if (!_bAllAlarmClassesSelected && _alarmClasses != null && _alarmClasses.Length != 0)
				{
					sbAssignments.AppendLine("END_IF");
				}

				sbAssignments.AppendLine("{ELSE}");

				if (_alarmClasses != null && _alarmClasses.Length != 0)
				{
					AddAlarmClassFilter(sbAssignments, stAlarmClass);
				}

				AddPriorityFilter(sbAssignments, stPriority, stArray, byPriorityFrom, byPriorityTo);

				if (!_bAllAlarmClassesSelected && _alarmClasses != null && _alarmClasses.Length != 0)
				{
					sbAssignments.AppendLine("END_IF");
				}

				sbAssignments.AppendLine("{END_IF}");
			}
			else
			{
				AddAlarmClassFilter(sbAssignments, stAlarmClass);
				AddPriorityFilter(sbAssignments, stPriority, stArray, byPriorityFrom, byPriorityTo);
				if (!_bAllAlarmClassesSelected && _alarmClasses != null)
				{
					sbAssignments.AppendLine("END_IF");
				}
			}
			sbAssignments.AppendLine("END_FOR");
		}
		#endregion

		#region CreateInitializationStatementsV35_0_1
		void CreateInitializationStatementsGE3_5_1(
			IAlarmGroupObject alarmGroup, 
			StringBuilder sbAssignments,
			byte byPriorityFrom,
			byte byPriorityTo,
			IAlarmManagerToolkit2 alarmManagerToolkit2)
		{
			// Separate loops are emitted for the alarm array and the event array, each only when
			// it has entries. Nothing is emitted without IAlarmManagerToolkit2.
			if (alarmManagerToolkit2 != null)
			{
				string		stAlarmVariablePrefix	= string.Empty;
				string		stAlarmStubSuffix		= string.Empty;
				string		stEventStubSuffix		= string.Empty;
				alarmManagerToolkit2.GetGeneratedArraySubstrings(
					out stAlarmVariablePrefix,
					out stAlarmStubSuffix,
					out stEventStubSuffix);
				
				int iCountAlarms												= 0;
				int iCountEvents												= 0;
				
				DetermineAlarmAndEventCount(alarmGroup, out iCountAlarms, out iCountEvents);
				if (0 < iCountAlarms)
				{
					CreateInitializationStatementsGE3_5_1(alarmGroup, sbAssignments, 
						stAlarmVariablePrefix, stAlarmStubSuffix, iCountAlarms,
						byPriorityFrom, byPriorityTo, alarmManagerToolkit2);
				}
				if (0 < iCountEvents)
				{
					CreateInitializationStatementsGE3_5_1(alarmGroup, sbAssignments, 
						stAlarmVariablePrefix, stEventStubSuffix, iCountEvents,
						byPriorityFrom, byPriorityTo, alarmManagerToolkit2);
				}
			}
		}
		#endregion

		#region CreateInitializationStatementsLT3_5_1
		private void CreateInitializationStatementsLT3_5_1(
			IAlarmGroupObject alarmGroup, 
			StringBuilder sbAssignments,
			byte byPriorityFrom,
			byte byPriorityTo,
			IAlarmManagerToolkit2 alarmManagerToolkit2,
			IAlarmManagerToolkit alarmManagerToolkit)
		{
			string stArray																= null;
			if (alarmManagerToolkit2 == null)
			{
				// The toolkit supplies the array name, qualified by the GVL when
				// IAlarmManagerToolkit2 is available.
				stArray																= alarmManagerToolkit.GetGeneratedArrayName(alarmGroup);
			}
			else
			{
				stArray																= alarmManagerToolkit2.GetGeneratedArrayName(alarmGroup, GeneratedAlarmGVL);
			}
			IAlarm[] alarms																= alarmGroup.Alarms;
			if (alarms != null)
			{
				// Elements here are pointers, so they are dereferenced with ^ and stored without
				// ADR, unlike the GE_V35_1 path.
				sbAssignments.AppendLine(
					string.Format("FOR i := 0 TO {0} DO", alarms.Length - 1));
				if (!_bAllAlarmClassesSelected && _alarmClasses != null)
				{
					sbAssignments.Append("IF ");
					for (int j = 0; j < _alarmClasses.Length; ++j)
					{
						if (0 < j)
						{
							sbAssignments.Append(" OR ");
						}
						sbAssignments.AppendFormat("{0}[i]^.m_alarmClass.m_sName = '{1}'", stArray, _alarmClasses[j].MetaObject.Name);
					}
					sbAssignments.AppendLine("THEN");
				}

				string stPriority														= string.Format("{0}[i]^.m_AlarmClass.m_usiPriority", stArray);
				sbAssignments.AppendFormat("IF {0} >= {1} AND {0} <= {2} THEN", stPriority, byPriorityFrom, byPriorityTo);
				sbAssignments.AppendLine();
				sbAssignments.AppendFormat("genp_ArrAlarms[iTargetIndex] := {0}[i];", stArray);
				sbAssignments.AppendLine();
				sbAssignments.AppendLine("iTargetIndex := iTargetIndex + 1;");
				sbAssignments.AppendLine("END_IF");

				if (!_bAllAlarmClassesSelected && _alarmClasses != null)
				{
					sbAssignments.AppendLine("END_IF");
				}
				sbAssignments.AppendLine("END_FOR");
			}
		}
		#endregion
		#endregion

		#region CreateUpdateStatements
		string CreateUpdateStatements()
		{
			StringBuilder sbUpdate													= new StringBuilder();
			
			if (CompilerVersions.GE_V35_2)
			{
				sbUpdate.AppendLine(
					"{IF defined(pou:DetermineActiveAlarms2) AND defined(variable:pElementCallParam^.bGetAlarmsReplyPending) AND defined(variable:pElementCallParam^.diRequestID) AND defined(variable:pElementCallParam^.pausiRowSpans) AND defined(variable:pElementCallParam^.iCountRowSpans)}");
				sbUpdate.AppendLine(FunctionCallDetermineActiveAlarms2);
				sbUpdate.AppendLine("{ELSIF defined(pou:DetermineActiveAlarms) AND defined(variable:pElementCallParam^.bGetAlarmsReplyPending) AND defined(variable:pElementCallParam^.diRequestID)}");
				sbUpdate.AppendLine(FunctionCallDetermineActiveAlarms);
				sbUpdate.AppendLine("{ELSE}");
				sbUpdate.AppendLine(MethodCallDetermineActiveAlarms);
				sbUpdate.AppendLine("{END_IF}");
			}
			else if (CompilerVersions.GE_V35_1)
			{
				sbUpdate.AppendLine(
					"{IF defined(pou:DetermineActiveAlarms) AND defined(variable:pElementCallParam^.bGetAlarmsReplyPending) AND defined(variable:pElementCallParam^.diRequestID)}");
				sbUpdate.AppendLine(FunctionCallDetermineActiveAlarms);
				sbUpdate.AppendLine("{ELSE}");
				sbUpdate.AppendLine(MethodCallDetermineActiveAlarms);
				sbUpdate.AppendLine("{END_IF}");
			}
			else
			{
				sbUpdate.AppendLine(MethodCallDetermineActiveAlarms);
			}

			return sbUpdate.ToString();
		}
		#endregion

		#region CreateDataAlarmGroup
		string CreateAlarmGroupDeclarations()
		{
			int		iCountGroupsUpperBound			= 0;
			int		iCountGroups					= 0;
			string	stDefault						= string.Empty;
			// When groups are restricted, their InternalIDs fill the array. Example: IDs 7 and 9
			// give ARRAY[0..1] OF UDINT := [7,9] and a count of 2. With all groups selected or
			// none resolved, this is a one-element array without an initializer and a count of 0.
			if (!_bAllAlarmGroupsSelected && _alarmGroups != null)
			{
				iCountGroups						= _alarmGroups.Length;
				iCountGroupsUpperBound				= Math.Max(0, iCountGroups - 1);
				
				StringBuilder sbVals						= new StringBuilder();
				for (int i = 0; i < iCountGroups; ++i)
				{
					if (0 < i)
					{
						sbVals.Append(",");
					}
					sbVals.Append(_alarmGroups[i].InternalID);
				}
				if (0 < sbVals.Length)
				{
					stDefault = string.Format(" := [{0}]", sbVals.ToString());
				}
			}

			// The bool is written in its .NET string form as the initial value of bAllAlarmGroups.
			return string.Format(
"gen_ArrAlarmGroups : ARRAY[0..{0}] OF UDINT{3};\r\n"
+ "\tiCountAlarmGroups : INT := {1};\r\n"
+ "\tbAllAlarmGroups : BOOL := {2};\r\n",
iCountGroupsUpperBound,
iCountGroups,
_bAllAlarmGroupsSelected,
stDefault
);
		}
		#endregion

		#region CreateDataAlarmClass
		string CreateAlarmClassDeclarations()
		{
			int		iCountClasses				= 0;
			int		iCountClassesUpperBound		= 0;
			string	stDefault					= string.Empty;
			if (!_bAllAlarmClassesSelected && _alarmClasses != null)
			{
				iCountClasses						= _alarmClasses.Length;
				iCountClassesUpperBound				= Math.Max(0, iCountClasses - 1);
				
				StringBuilder sbVals				= new StringBuilder();
				for (int i = 0; i < iCountClasses; ++i)
				{
					if (0 < i)
					{
						sbVals.Append(",");
					}
					// InternalID is read through IAlarmClassObject2, so every resolved class must
					// implement that interface.
					sbVals.Append(((IAlarmClassObject2)_alarmClasses[i]).InternalID);
				}
				if (0 < sbVals.Length)
				{
					stDefault = string.Format(" := [{0}]", sbVals.ToString());
				}
			}

			return string.Format(
"gen_ArrAlarmClasses : ARRAY[0..{0}] OF UDINT{3};\r\n"
+ "\tiCountAlarmClasses : INT := {1};\r\n"
+ "\tbAllAlarmClasses : BOOL := {2};\r\n",
iCountClassesUpperBound,
iCountClasses,
_bAllAlarmClassesSelected,
stDefault
);
		}
		#endregion

		#region AlarmConfigurationContainingApplication
		/// <summary>
		/// Returns the name of the application containing the alarm configuration.
		/// </summary>
		private string AlarmConfigurationContainingApplication
		{
			// Returns the delegate's application name followed by a dot, or an empty string, so
			// callers can prefix it directly.
			get
			{
				string alarmConfigurationContainingApplication = string.Empty;
				IAlarmTableComplexElementDelegate3 tableDelegateExt = _alarmTableComplexElementDelegate as IAlarmTableComplexElementDelegate3;
				if (tableDelegateExt != null)
				{
					alarmConfigurationContainingApplication = tableDelegateExt.GetAlarmConfigurationContainingApplication();
				}
				if (!string.IsNullOrEmpty(alarmConfigurationContainingApplication))
				{
					alarmConfigurationContainingApplication += ".";
				}
				return alarmConfigurationContainingApplication;
			}
		}
		#endregion
		
		#region GeneratedAlarmGVL
		/// <summary>
		/// Returns the name of the alarm configuration GVL.
		/// </summary>
		private string GeneratedAlarmGVL
		{
			// Under GE_V35_1 the GVL name carries the application prefix, for example
			// "App.__Alm__GVL".
			get
			{
				string generatedAlarmGVL = "__Alm__GVL";
				if (CompilerVersions.GE_V35_1)
				{
					generatedAlarmGVL = AlarmConfigurationContainingApplication + generatedAlarmGVL;
				}
				return generatedAlarmGVL;
			}
		}
		#endregion

		#region AlarmManagerToolkit
		private IAlarmManagerToolkit AlarmManagerToolkit
		{
			get
			{
				// While creation keeps failing, each access retries and adds another error entry.
				if (_alarmManagerToolkit == null)
				{
					_alarmManagerToolkit					= APEnvironment.TryCreateAlarmManagerToolkit();
					
					if (_alarmManagerToolkit == null)
					{
						_lstCompileErrors.Add(Strings.NoAlarmManagerToolkit_Error);
					}
				}
				return _alarmManagerToolkit;
			}
		}
		#endregion
	}
}
