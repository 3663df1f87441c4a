/*
 * Holds one alarm of an alarm configuration: its IDs, observation type, alarm class, deactivation
 * condition, minimum pending time, latch variables and additional message IDs, all persisted
 * through the serialization attributes. The alarm class is kept in two forms: a serialized
 * name-and-Guid reference and a cached object. GetAlarmClass resolves the cached object on demand,
 * and an object-manager notification or ReleaseAlarmClassReference clears it. Latch variables 1
 * and 2 live in their own fields, while later latch variables and additional messages are numbered
 * from the two constants and mapped onto lazily created lists by two index helpers. The
 * refactoring entry points pick the property to edit by comparing a table column index with the
 * columns of the deactivation and latch properties, and DetermineExpressions gathers the non-empty
 * expression texts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Refactoring;
using _3S.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring;
using _3S.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	/// <summary>
	/// Represents an alarm in an alarm configuration.
	/// </summary>
    [TypeGuid("{24DB3D30-991E-4330-9002-3D2815BBA445}")]
	[StorageVersion("3.4.3.0")]
	internal sealed class Alarm : GenericObject2, IAlarm3, IAlarm2, IAlarm
        , ISupportsRefactoringRenameOperation
        , ISupportsRefactoringRemoveOperation
        , ISupportsGenericRefactoringOperation
        , IHasExpression
	{
		/// <summary>
		/// Number of the first latch variable that is stored in the list of additional latch variables.
		/// </summary>
		const int lowestLatch = 3;

		/// <summary>
		/// Number of the first message that is stored in the list of additional messages.
		/// </summary>
		const int firstAdditionalMessage = 2;

		/// <summary>
		/// Internal ID of the alarm (determines the order of the alarms in the alarm list of an alarm group.
		/// </summary>
        [DefaultSerialization("InternalID")]
		[StorageVersion("3.4.3.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		uint _uiID = 0;

		/// <summary>
		/// The ID of the alarm
		/// </summary>
        [DefaultSerialization("ID")]
		[StorageVersion("3.4.3.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		String _stID;

		/// <summary>
		/// The type of supervision 
		/// </summary>
		/// <remarks>
		/// binary alarm, analogue alarm, etc.
		/// </remarks>
        [DefaultSerialization("ObservationType")]
		[StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
		IObservationType _observationType;

        /// <summary>
        /// The alarm class to which this alarm belongs.
        /// </summary>
        [DefaultSerialization("AlarmClass")]
		[StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        NameGuidReference _alarmClassReference;

        /// <summary>
		/// Defines when an alarm is reset.
		/// </summary>
        [DefaultSerialization("Deactivation")]
		[StorageVersion("3.4.3.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		String _stDeactivation;

        /// <summary>
        /// Used to define the minimum PENDING time (ON time) of an alarm. 
        /// By setting a time in milliseconds, you can prevent unnecessary alarms which could be caused by short leakage currents instead of 
        /// actual alarm states (for example: cardboard box falls down from a conveyor belt, interrupts a light barrier for a few milliseconds and then safely glides on the belt).
        /// </summary>
        [DefaultSerialization("MinPendingTime")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        String _stMinPendingTime;

		/// <summary>
		/// The variable, variable element or generic alarm group parameter which defines the reset behavior of the alarm.
		/// </summary>
        [DefaultSerialization("LatchVariable1")]
		[StorageVersion("3.4.3.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		String _stLatchVariable1;

        /// <summary>
        /// Second latch variable: GetLatchVariable and SetLatchVariable map number 2 here, number 1
        /// to the field above, and numbers from lowestLatch on to _latchVariables.
        /// </summary>
        [DefaultSerialization("LatchVariable2")]
		[StorageVersion("3.4.3.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		String _stLatchVariable2;

		/// <summary>
		/// Must be unique within one group, used for interdependent state assignment.
		/// </summary>
        [DefaultSerialization("HigherPrioAlarm")]
		[StorageVersion("3.4.3.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		String _stHigherPrioAlarm;

        /// <summary>
        /// Additional variables which reset the alarm, List of Strings.
        /// </summary>
        [DefaultSerialization("AdditionalLatchVariables")]
        [StorageVersion("3.5.8.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        ArrayList _latchVariables;


		/// <summary>
		/// Additional message IDs (one up to ten), List of Strings.
		/// </summary>
		/// <remarks>
		/// These IDs are used for effecting additional status changes.
		/// </remarks>
        [DefaultSerialization("AdditionalMessageIDs")]
        [StorageVersion("3.5.8.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Reference)]
		ArrayList _messages;

		/// <summary>
		/// The alarm class resolved from the alarm class reference.
		/// </summary>
		IAlarmClassObject _alarmClass;


		/// <summary>
		/// Default constructor
		/// </summary>
		public Alarm()
		{
            // Subscribes so a changed alarm class can be detected. The subscription holds the
            // alarm only weakly and removes itself once the alarm has been collected.
            APEnvironment.ObjectMgr.ObjectModified += new WeakObjectModifiedHandler(this).OnObjectModified;

			_uiID = 0;
		}

        /// <summary>
        /// Forwards object manager notifications to an alarm without keeping the alarm alive.
        /// </summary>
        private sealed class WeakObjectModifiedHandler
        {
            /// <summary>
            /// Held weakly so that the event subscription does not by itself keep the alarm
            /// reachable.
            /// </summary>
            private readonly WeakReference _alarm;

            public WeakObjectModifiedHandler(Alarm alarm)
            {
                _alarm = new WeakReference(alarm);
            }

            /// <summary>
            /// The handler removes itself only when an event arrives after the alarm was collected,
            /// so this small handler object stays registered until then.
            /// </summary>
            public void OnObjectModified(object sender, ObjectModifiedEventArgs e)
            {
                Alarm alarm = _alarm.Target as Alarm;
                if (alarm != null)
                    alarm.OnObjectMgr_ObjectModified(sender, e);
                else
                    APEnvironment.ObjectMgr.ObjectModified -= OnObjectModified;
            }
        }

        /// <summary>
        /// When the referenced alarm class has been modified, reset the resolved alarm class and update the language model of its owner.
        /// </summary>
        private void OnObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            // reset the alarm class stored in this alarm
            if (_alarmClassReference != null
                && e.ObjectGuid.Equals(_alarmClassReference.Guid))
            {
                // Clearing the cache makes the next GetAlarmClass call read the modified alarm
                // class again through its reference.
                _alarmClass = null;

                // Looks up the alarm configuration object that owns the modified alarm class, so
                // that its language model can be put again below.
                IMetaObjectStub metaObjectStubAlarmClassOwner = APEnvironment.ObjectMgrUtilities.FindOwningObject(e.ProjectHandle, _alarmClassReference.Guid, typeof(IAlarmConfigurationObject));

                if (metaObjectStubAlarmClassOwner != null)
                {
                    object objectAlarmClassOwner = APEnvironment.ObjectMgr.GetObjectToRead(metaObjectStubAlarmClassOwner.ProjectHandle, metaObjectStubAlarmClassOwner.ObjectGuid).Object;

                    // Only owners that provide a language model are updated; otherwise the
                    // notification just clears the cache.
                    if (objectAlarmClassOwner is ILanguageModelProvider)
                    {
                        ILanguageModelProvider languageModelProvider = objectAlarmClassOwner as ILanguageModelProvider;
                        APEnvironment.LanguageModelMgr.PutLanguageModel(languageModelProvider, false);
                    }
                }
            }
        }
        

		/// <summary>
		/// Returns the index in the array of additional latch variables which has to be used to access the specified latech variable.
		/// </summary>
		/// <param name="iWhichLatchVariable"></param>
		/// <returns></returns>
		int GetEffectiveLatchVarIndex(int iWhichLatchVariable)
		{
			// Latch numbers start at lowestLatch, so the list index is the number minus 3: latch 3
			// maps to index 0 and latch 5 to index 2. A missing list or a number below 3 throws
			// ArgumentException.
			if(_latchVariables == null)
				throw new ArgumentException();
			if(iWhichLatchVariable < lowestLatch)
				throw new ArgumentException();
			int index = iWhichLatchVariable - lowestLatch;
			if(iWhichLatchVariable - lowestLatch > _latchVariables.Count)
				throw new ArgumentException();
			return index;
		}

		/// <summary>
		/// Returns the index in the array of additional messages which has to be used to access the specified message.
		/// </summary>
		/// <param name="iWhichMessage"></param>
		/// <returns></returns>
		int GetEffectiveMessageIndex(int iWhichMessage)
		{
			// Message numbers start at firstAdditionalMessage, so message 2 maps to index 0 and
			// message 4 to index 2. A missing list or a number below 2 throws ArgumentException.
			if(_messages == null)
				throw new ArgumentException();
			if(iWhichMessage < firstAdditionalMessage)
				throw new ArgumentException();
			int index = iWhichMessage - firstAdditionalMessage;
			if(iWhichMessage - firstAdditionalMessage > _messages.Count)
				throw new ArgumentException();
			return index;
		}

		#region IAlarm Members

        /// <summary>
        /// Gets and sets the internal ID.
        /// </summary>
        public uint InternalID
        {
            get
            {
                return _uiID;
            }

            set
            {
                _uiID = value;
            }
        }

        /// <summary>
		/// Gets and sets the ID.
		/// </summary>
		public string ID
		{
			get
			{
				return _stID;
			}
			set
			{
				_stID = value;
			}
		}

		/// <summary>
		/// Gets and sets the related observation type
		/// </summary>
        public IObservationType ObservationType
        {
            get
            {
                return _observationType;
            }
            set
            {
                _observationType = value;
            }
        }

        /// <summary>
        /// Gets the alarm class, if not yet done.
        /// </summary>
        /// <param name="iProjectHandle">The project this alarm configuration resides in.</param>
        /// <returns>The alarm class which is associated to this alarm.</returns>
        public IAlarmClassObject GetAlarmClass(int iProjectHandle)
        {
            // Resolves when nothing is cached but a reference exists, or when the cached object
            // has lost its MetaObject. Otherwise the cached value is returned unchanged, which is
            // null when no reference was ever set.
            if (_alarmClass == null && _alarmClassReference != null ||
                _alarmClass != null && _alarmClass.MetaObject == null)
            {
                try
                {
                    // The first lookup uses the stored Guid. The name is used only if the object
                    // manager rejects that Guid with InvalidObjectGuidException.
                    IMetaObject metaAlarmClass = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, _alarmClassReference.Guid);
                    _alarmClass = (IAlarmClassObject)metaAlarmClass.Object;
                    }
                catch (InvalidObjectGuidException)
                {
                    string name = _alarmClassReference.Name;
                    // As a fallback, the code searches all alarm class objects of the project,
                    // skipping templates, for the first one whose name equals the stored name,
                    // ignoring case under the invariant culture. For example, a stored name
                    // "Error" matches a class named "ERROR". The loop leaves i on the match, which
                    // is why i is read after the loop.
                    List<IObject> alarmClassList = APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, typeof(IAlarmClassObject));
                    bool bFound = false;
                    int i = 0;
                    if (alarmClassList != null)
                    {
                        while(i<alarmClassList.Count && !bFound)
                        {
                            IObject objAlarmClass = alarmClassList[i];

                            if (objAlarmClass is IAlarmClassTemplateObject)
                            {
                                ++i;
                            }
                            else if (string.Compare(objAlarmClass.MetaObject.Name, name, StringComparison.InvariantCultureIgnoreCase) == 0)
                            {
                                bFound = true;
                            }
                            else
                            {
                                ++i;
                            }
                        }
                    }
                    // No match, or no list at all, ends in AlarmClassNotFoundException carrying
                    // the searched name.
                    if (bFound)
                    {
                        // The matched class is cached, but the reference keeps its old Guid, so a
                        // later resolve tries that Guid again first.
                        _alarmClass = (IAlarmClassObject)alarmClassList[i];
                    }
                    else
                    {
                        throw new AlarmClassNotFoundException(name);
                    }
                }
            }

            return _alarmClass;
        }

        /// <summary>
        /// Sets the alarm class
        /// </summary>
        /// <param name="value">The alarm class that shall be set.</param>
        public void SetAlarmClass(IAlarmClassObject value)
        {
            // Passing null only clears the cache and keeps the old reference, so a later
            // GetAlarmClass resolves the previous class again from it.
            _alarmClass = value;
            if (value != null)
            {
                // The reference captures the class's current Guid and name. The name is what the
                // fallback search in GetAlarmClass matches when the Guid no longer resolves.
                _alarmClassReference = new NameGuidReference(_alarmClass.MetaObject.ObjectGuid, _alarmClass.MetaObject.Name);
            }
        }

		/// <summary>
		/// Gets and sets the deactivation condition.
		/// </summary>
		public string Deactivation
		{
			get
			{
				return _stDeactivation;
			}
			set
			{
				_stDeactivation = value;
			}
		}

        /// <summary>
        /// Gets and sets the minimum pending time (in milliseconds)
        /// </summary>
        public String MinPendingTime
        { 
            get
            {
                 return _stMinPendingTime;    
            }
            set
            { 
                _stMinPendingTime = value;
            }
        }

        /// <summary>
        /// Gets and sets the first latch variable.
        /// </summary>
        public string LatchVariable1
        {
            get
            {
                return _stLatchVariable1;
            }
            set
            {
                _stLatchVariable1 = value;
            }
        }

        /// <summary>
        /// Gets and sets the second latch variable.
        /// </summary>
        public string LatchVariable2
        {
            get
            {
                return _stLatchVariable2;
            }
            set
            {
                _stLatchVariable2 = value;
            }
        }

        /// <summary>
        /// Gets and sets the alarm with higher priority.
        /// </summary>
        public string HigherPrioAlarm
        {
            get
            {
                return _stHigherPrioAlarm;
            }
            set
            {
                _stHigherPrioAlarm = value;
            }
        }

		/// <summary>
		/// Replaces a text range within the specified property.
		/// </summary>
		/// <param name="prop"></param>
		/// <param name="stReplacement"></param>
        public IMessage Replace(AlarmProperty prop, long nPosition, EditorPosition position,
            short nPositionOffset, int nLength,
            string stReplacement, IMetaObject moAlarmGroup)
        {
            // Stays null when a text is edited or the property has no case. Only the alarm ID case
            // and the observation type can produce a message.
            IMessage errorMessage = null;
            switch(prop)
            {
                // The alarm ID cannot be edited this way: an error message carrying the group's
                // project handle, its Guid and nPosition is returned, and the ID is left
                // unchanged.
                case AlarmProperty.AlarmID:
                    {
                        errorMessage = new AlarmManagementMessage(Strings.NoReplaceAlarmID_Error,
                            moAlarmGroup.ProjectHandle, moAlarmGroup.ObjectGuid,
                            nPosition, Severity.Error);
                    }
                    break;

                // Text properties are edited in place through ref, passing nPositionOffset,
                // nLength and the replacement to AlarmCommon.Replace; nPosition and position are
                // not used for them.
                case AlarmProperty.Deactivation:
                {
                    AlarmCommon.Replace(ref _stDeactivation, nPositionOffset, nLength, stReplacement);
                }
                break;

                case AlarmProperty.MinPendingTime:
                {
                    AlarmCommon.Replace(ref _stMinPendingTime, nPositionOffset, nLength, stReplacement);
                    break;
                }

                case AlarmProperty.LatchVariable1:
					{
						AlarmCommon.Replace(ref _stLatchVariable1, nPositionOffset, nLength, stReplacement);
					}
					break;
				case AlarmProperty.LatchVariable2:
					{
						AlarmCommon.Replace(ref _stLatchVariable2, nPositionOffset, nLength, stReplacement);
					}
					break;
				// The observation type receives all the position data and performs its own edit.
				// Without an observation type nothing changes and null is returned.
				case AlarmProperty.ObservationType:
				{
					if(_observationType != null)
                        errorMessage = _observationType.Replace(nPosition, position, nPositionOffset, nLength, stReplacement, moAlarmGroup);
				}
					break;
            }
            // Properties without a case, such as HigherPrioAlarm or latch variables from 3 on,
            // fall through with no change and a null result.
            return errorMessage;
        }

        #endregion

        #region ISupportsRefactoringRenameOperation Members

        /// <summary>
        /// This overload never renames anything; alarm texts are renamed per table column by the
        /// overload that takes byCol.
        /// </summary>
        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            return false;
        }

        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node, byte byCol)
        {
            bool bRet = false;
            int nDeactivationColumn = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.Deactivation);
            int nLatchVariable1Column = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.LatchVariable1);
            int nLatchVariable2Column = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.LatchVariable2);

            // The checks run in this order and the first matching column wins. The matching string
            // is replaced by the result of AlarmCommon.Replace for the rename operation and node.
            if (byCol == nDeactivationColumn)
            {
                _stDeactivation = AlarmCommon.Replace(_stDeactivation, renameOperation, node);
                bRet = true;
            }
            else if (byCol == nLatchVariable1Column)
            {
                _stLatchVariable1 = AlarmCommon.Replace(_stLatchVariable1, renameOperation, node);
                bRet = true;
            }
            else if (byCol == nLatchVariable2Column)
            {
                _stLatchVariable2 = AlarmCommon.Replace(_stLatchVariable2, renameOperation, node);
                bRet = true;
            }
            else
            {
                // Other columns may belong to additional latch variables. Each number from
                // lowestLatch up to the count is mapped to its property and column: with a count
                // of 5 the loop checks latches 3, 4 and 5 (list indices 0 to 2) and stops at the
                // first match. A column that matches nothing returns false.
                int count = CountLatchVariables;
                if (count > 2)
                {
                    for (int i = lowestLatch; i <= count; i++)
                    {
                        int nLatchVariableColumn = APEnvironment.AlarmTableColumns.GetColumnIndex(GetPropertyForLatchVariable(i));
                        if (nLatchVariableColumn == byCol)
                        {
                            string stLatchVariable = AlarmCommon.Replace(GetLatchVariable(i), renameOperation, node);
                            SetLatchVariable(i, stLatchVariable);
                            bRet = true;
                            break;
                        }
                    }
                }
            }

            return bRet;
        }

        #endregion

        #region IAlarm2 Members

        /// <summary>
        /// Creates the list on first use and appends an empty entry. The new latch variable's
        /// number is then CountLatchVariables.
        /// </summary>
        public void AddLatchVariable()
        {
            if (_latchVariables == null)
            {
                _latchVariables = new ArrayList();
            }
            _latchVariables.Add(string.Empty);
        }

        public void RemoveLatchVariable(int iWhichLatchVariable)
        {
            // Later entries shift down: after removing latch 3, the former latch 4 is read as
            // latch 3. Latch variables 1 and 2 cannot be removed this way, because numbers below
            // lowestLatch throw.
            int index = GetEffectiveLatchVarIndex(iWhichLatchVariable);
            _latchVariables.RemoveAt(index);
        }

        public string GetLatchVariable(int iWhichLatchVariable)
        {
            string ret = null;
            // Numbers 1 and 2 read the fixed fields. Any other number, including 0 or a negative
            // one, goes through GetEffectiveLatchVarIndex, which throws ArgumentException when the
            // number is below lowestLatch or no list exists. A list entry that is not a string
            // yields null.
            switch (iWhichLatchVariable)
            {
                case 1:
                    ret = _stLatchVariable1;
                    break;

                case 2:
                    ret = _stLatchVariable2;
                    break;

                default:
                    int index = GetEffectiveLatchVarIndex(iWhichLatchVariable);
                    ret = _latchVariables[index] as string;
                    break;
            }

            return ret;
        }

        public void SetLatchVariable(int iWhichLatchVariable, string stVariable)
        {
            // Uses the same number mapping as GetLatchVariable. An additional latch variable must
            // already exist, since this replaces a list entry and never appends one.
            switch (iWhichLatchVariable)
            {
                case 1:
                    _stLatchVariable1 = stVariable;
                    break;

                case 2:
                    _stLatchVariable2 = stVariable;
                    break;

                default:
                    int index = GetEffectiveLatchVarIndex(iWhichLatchVariable);
                    _latchVariables[index] = stVariable;
                    break;
            }
        }

        public int CountLatchVariables
        {
            get
            {
                // The fixed latch variables are counted by AlarmCommon.GetDefaultNumberLatchVars,
                // and each list entry adds one.
                int ret = AlarmCommon.GetDefaultNumberLatchVars();

                if (_latchVariables != null)
                {
                    ret += _latchVariables.Count;
                }

                return ret;
            }
        }

        public AlarmProperty GetPropertyForLatchVariable(int iWhichLatchVariable)
        {
            // Numbers outside 1 to 10 have no case and return the initial LatchVariable1.
            AlarmProperty ret = AlarmProperty.LatchVariable1;

            switch (iWhichLatchVariable)
            {
                case 1:
                    ret = AlarmProperty.LatchVariable1;
                    break;

                case 2:
                    ret = AlarmProperty.LatchVariable2;
                    break;

                case 3:
                    ret = AlarmProperty.LatchVariable3;
                    break;

                case 4:
                    ret = AlarmProperty.LatchVariable4;
                    break;

                case 5:
                    ret = AlarmProperty.LatchVariable5;
                    break;

                case 6:
                    ret = AlarmProperty.LatchVariable6;
                    break;

                case 7:
                    ret = AlarmProperty.LatchVariable7;
                    break;

                case 8:
                    ret = AlarmProperty.LatchVariable8;
                    break;

                case 9:
                    ret = AlarmProperty.LatchVariable9;
                    break;

                case 10:
                    ret = AlarmProperty.LatchVariable10;
                    break;

            }

            return ret;
        }

        /// <summary>
        /// Creates the list lazily, like AddLatchVariable. The new message's number is then
        /// CountMessages, so the first message added is number 2.
        /// </summary>
        public void AddMessage()
        {
            if (_messages == null)
            {
                _messages = new ArrayList();
            }
            _messages.Add(string.Empty);
        }

        public void RemoveMessage(int iWhichMessage)
        {
            int index = GetEffectiveMessageIndex(iWhichMessage);
            _messages.RemoveAt(index);
        }

        /// <summary>
        /// Only numbers from firstAdditionalMessage on are stored here. Asking for message 1 throws
        /// ArgumentException, as does any call before the first AddMessage.
        /// </summary>
        public string GetMessageID(int iWhichMessage)
        {
            int index = GetEffectiveMessageIndex(iWhichMessage);
            return _messages[index] as string;
        }

        public void SetMessageID(int iWhichMessage, string stID)
        {
            int index = GetEffectiveMessageIndex(iWhichMessage);
            _messages[index] = stID;
        }

        public int CountMessages
        {
            get
            {
                // Starts at 1 so the count includes one message that is not held in _messages.
                // With two added messages the count is 3, numbered 1 to 3.
                int ret = 1;

                if (_messages != null)
                {
                    ret += _messages.Count;
                }

                return ret;
            }
        }

        #endregion
        #region ISupportsRefactoringRemoveOperation Members

        public bool Remove(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node, out bool bDeleteObject)
        {
            bool ret = false;
            // Always false here: removal edits the alarm's texts but never asks for the object to
            // be deleted.
            bDeleteObject = false;

            int nDeactivationColumn = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.Deactivation);
            int nLatchVariable1Column = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.LatchVariable1);
            int nLatchVariable2Column = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.LatchVariable2);

            EmbeddedSubelement nSubEmbElement = EmbeddedSubelement.NotEmbedded;
            int posInColl = 0;
            byte col = 0;

            // The node's position is cast to an EditorPosition, which DetermineEditorPosition
            // splits up. Only the resulting column is used to pick the property.
            long pos = node.Position;
            EditorPosition editorPos = (EditorPosition)pos;
            CodeGeneration.Utils.EditorPositionCalculator.DetermineEditorPosition(editorPos, out nSubEmbElement, out posInColl, out col);

            if (col == nDeactivationColumn)
            {
                // The deactivation text is passed by ref to the refactoring helper, whose result
                // tells whether the operation was performed.
                ret = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, pos, ref _stDeactivation);
            }
            else if (col == nLatchVariable1Column)
            {
                // A removed latch variable 1 or 2 is cleared completely rather than edited, and
                // the removal reports success.
                _stLatchVariable1 = string.Empty;
                ret = true;
            }
            else if (col == nLatchVariable2Column)
            {
                _stLatchVariable2 = string.Empty;
                ret = true;
            }

            // Columns of additional latch variables and of other properties are not handled and
            // return false.
            return ret;
        }

        #endregion
        #region ISupportsGenericRefactoringOperation Members

        public bool Refactor(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node)
        {
            bool ret = false;

            int nDeactivationColumn = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.Deactivation);
            int nLatchVariable1Column = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.LatchVariable1);
            int nLatchVariable2Column = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.LatchVariable2);

            EmbeddedSubelement nSubEmbElement = EmbeddedSubelement.NotEmbedded;
            int posInColl = 0;
            byte col = 0;

            long pos = node.Position;
            EditorPosition editorPos = (EditorPosition)pos;
            CodeGeneration.Utils.EditorPositionCalculator.DetermineEditorPosition(editorPos, out nSubEmbElement, out posInColl, out col);

            // Unlike Remove, all three properties go through the helper here. An empty or null
            // text is skipped and returns false without calling the helper.
            if (col == nDeactivationColumn)
            {
                if (!String.IsNullOrEmpty(_stDeactivation))
                {
                    ret = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, pos, ref _stDeactivation);
                }
            }
            else if (col == nLatchVariable1Column)
            {
                if (!String.IsNullOrEmpty(_stLatchVariable1))
                {
                    ret = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, pos, ref _stLatchVariable1);
                }
            }
            else if (col == nLatchVariable2Column)
            {
                if (!String.IsNullOrEmpty(_stLatchVariable2))
                {
                    ret = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, pos, ref _stLatchVariable2);
                }
            }

            return ret;
        }

        #endregion

        #region IHasExpression Members

        public ICollection<string> DetermineExpressions()
        {
            List<String> exprList;
            exprList = new List<string>();
            // Collects in a fixed order: deactivation, latch variables 1 and 2, the additional
            // latch variables, then whatever the observation type reports if it implements
            // IHasExpression. Empty, null or non-string entries are skipped, and MinPendingTime
            // and HigherPrioAlarm are not collected.
            if (!String.IsNullOrEmpty(_stDeactivation))
            {
                exprList.Add(_stDeactivation);
            }
            if (!String.IsNullOrEmpty(_stLatchVariable1))
            {
                exprList.Add(_stLatchVariable1);
            }
            if (!String.IsNullOrEmpty(_stLatchVariable2))
            {
                exprList.Add(_stLatchVariable2);
            }
            if(_latchVariables != null)
            {
            	int count = _latchVariables.Count;
            	for (int i = 0; i < count; ++i)
            	{
            		string expr= _latchVariables[i] as string;
            		if (!String.IsNullOrEmpty(expr))
            			{
            				exprList.Add(expr);
            			}
             	}
            }
            IHasExpression obsType = _observationType as IHasExpression;
            if (obsType != null)
            {
                exprList.AddRange(obsType.DetermineExpressions());
            }

            return exprList;
        }

        #endregion
        #region for IDentifiable
        public override bool Equals(object obj)
        {
            if (obj is Alarm)
            {
                Alarm other = (Alarm)obj;
                // Two alarms are equal when their ID strings match ordinally, whatever their
                // internal ID, class or other content. Two alarms without an ID are also equal.
                return string.Equals(this._stID, other._stID);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Matches Equals: every alarm with a null ID hashes to 0.
            if (_stID == null)
                return 0;
            else
                return _stID.GetHashCode();
        }
        #endregion
        #region Internal members

        
        /// <summary>
        /// Returns the stored reference object itself, which ReleaseAlarmClassReference may replace
        /// with a new one.
        /// </summary>
        internal NameGuidReference AlarmClassReference
        {
            get
            {
                return _alarmClassReference;
            }
        }

        
        internal void ReleaseAlarmClassReference(int nProjectHandle)
        {
            if(_alarmClassReference != null)
            {
                // Keeps a name for the reference: the current name from the object manager when
                // its stub can be read, otherwise the stored one, since any exception from the
                // lookup is swallowed.
                string stName = _alarmClassReference.Name;
                try
                {
                    stName = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, _alarmClassReference.Guid).Name;
                }
                catch (Exception)
                {

                }
                // The new reference pairs Guid.Empty with that name, and the cache is cleared so
                // that the next GetAlarmClass has to resolve the class again from this reference.
                NameGuidReference reference = new NameGuidReference(Guid.Empty, stName);
                _alarmClassReference = reference;
                _alarmClass = null;
            }
        }

        #endregion
    }
}
