using System;
using System.Collections;
using System.Collections.Generic;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;

using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	/// <summary>
	/// Base class for alarm class objects (used for alarm class templates and alarm class instances).
	/// </summary>
	abstract class AbstractAlarmClassObject : AlarmConfigurationChildObject, IAlarmClassObject2, IUpdateableGuids
	{
		#region "constructor and destructor"

		/// <summary>
		/// Default constructor for class AbstractAlarmClassObject.
		/// </summary>
		public AbstractAlarmClassObject()
			: base()
		{
            // Subscribes for the object's lifetime so call parameter structures of notification
            // actions follow signature changes of functions.
            SubscribeWeak(this);
		}

		private static void SubscribeWeak(AbstractAlarmClassObject obj)
		{
            WeakReference weakTarget = new WeakReference(obj);
            SignatureChangedEventHandler handler = null;
            handler = delegate(object sender, SignatureChangedEventArgs e)
            {
                AbstractAlarmClassObject target = weakTarget.Target as AbstractAlarmClassObject;
                if (target != null)
                {
                    target.OnSignatureChanged(sender, e);
                }
                else
                {
                    APEnvironment.LanguageModelMgr.SignatureChanged -= handler;
                }
            };
            APEnvironment.LanguageModelMgr.SignatureChanged += handler;
		}

		/// <summary>
		/// Destructor for class AbstractAlarmClassObject.
		/// </summary>
		~AbstractAlarmClassObject()
		{
            // The subscription added in the constructor holds the object only weakly and detaches
            // itself on the first signature change after the object has been collected.
            APEnvironment.LanguageModelMgr.SignatureChanged -= new SignatureChangedEventHandler(OnSignatureChanged);
		}

        #endregion

		#region "IAlarmClassObject Members"

        /// <summary>
        /// Interface IAlarmClassObject: Gets or sets the unique ID of this alarm class.
        /// </summary>
        [DefaultSerialization("InternalID")]
        [StorageVersion("3.4.4.0")]
        [StorageDefaultValue((uint)0)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        protected uint _uiID = 0;
        [DefaultSerialization("Priority")]
        [StorageVersion("3.4.3.0")]
        [StorageDefaultValue((byte)0)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        protected byte _byPriority = 0;

        /// <summary>
        /// Interface IAlarmClassObject: True if alarms that are controlled by this alarm class
        /// shall be archived in an online session, false otherwise.
        /// </summary>
        [DefaultSerialization("Archiving")]
        [StorageVersion("3.4.3.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        protected bool _bArchiving = false;
        
        /// <summary>
        /// Interface IAlarmClassObject: True if alarms whose class is controlled by this alarm class can
        /// be acknowledged separately at an OPC UA client, false if all alarms of the current object tree can be
        /// acknowledged by one method call at an OPC UA client.
        /// </summary>
        [DefaultSerialization("AcknowledgeSeparately")]
        [StorageVersion("3.4.3.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        protected bool _bAcknowledgeSeparately = false;

        public abstract Guid Namespace { get; }

        /// <summary>
        /// Interface IAlarmClassObject: Gets or sets the acknowledge method to be used for this alarm class.
        /// </summary>
        [DefaultSerialization("AcknowledgeMethod")]
        [StorageVersion("3.4.3.0")]
        [StorageDefaultValue(AcknowledgeMethod.None)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        protected AcknowledgeMethod _acknowledgeMethod = AcknowledgeMethod.None;

        /// <summary>
        /// Interface IAlarmClassObject: Contains all defined actions of this alarm class.
        /// </summary>
        [DefaultSerialization("NotificationActions")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        protected ArrayList _notificationActions = new ArrayList();

        /// <summary>
        /// Interface IAlarmClassObject: Contains all display options (used by OPC UA server) of this alarm class. 
        /// </summary>
        [DefaultSerialization("DisplayOptions")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        protected Hashtable _htDisplayOptions = new Hashtable();

        private void OnSignatureChanged(object sender, SignatureChangedEventArgs e)
        {
            // Only signature changes of functions matter here; other POU types never affect call
            // parameter structures.
            if (Operator.FunType == e.OldSignature.POUType)
            {
                //update the parameter structure?
                bool bNeedUpdate = false;

                // Scans this instance only to decide whether an update is needed; the actual
                // change is made on a modifiable copy below.
                foreach (IAlarmNotificationAction notification in NotificationActions)
                {
                    CallNotifiable notifiable = notification.Executable as CallNotifiable;
                    if (notifiable != null)
                    {
                        // Stops at the first notifiable that uses the old signature, so one match
                        // is enough to trigger the update.
                        bNeedUpdate = notifiable.UsesAdditionalParameterStructure(e.OldSignature);
                        if (bNeedUpdate)
                        {
                            break;
                        }
                    }
                }

                if (bNeedUpdate)
                {
                    if (_metaObject != null)
                    {
                        IMetaObject metaObject = null;

                        try
                        {
                            // Reuses this object's meta object when it is already open for
                            // modification, otherwise asks the object manager for a modifiable
                            // one.
                            if (_metaObject != null
                                && _metaObject.IsToModify)
                            {
                                metaObject = _metaObject;
                            }
                            else
                            {
                                // Any failure here leaves metaObject null, and the update is then
                                // skipped without a message.
                                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(
                                    _metaObject.ProjectHandle, _metaObject.ObjectGuid);
                            }
                        }
                        catch(Exception)
                        {}

                        if (metaObject != null)
                        {
                            // Iterates the actions of the modifiable object, not of this instance,
                            // so the changes land in the object that is stored by SetObject.
                            foreach (IAlarmNotificationAction notification in 
                                ((IAlarmClassObject)metaObject.Object).NotificationActions)
                            {
                                CallNotifiable notifiable = notification.Executable as CallNotifiable;
                                if (notifiable != null 
                                    && notifiable.UsesAdditionalParameterStructure(e.OldSignature))
                                {
                                    notifiable.UpdateAdditionalParameterStructure(e.OldSignature, e.NewSignature);
                                }
                            }

                            //set the new object
                            APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
                        }
                    }
                }
            }
        }

        #region "IAlarmClassObject Properties"

        /// <summary>
        /// Interface IAlarmClassObject: Gets or sets the unique ID of this alarm class.
        /// </summary>
        public uint InternalID { get { return _uiID; } set { _uiID = value; } }

        /// <summary>
        /// Interface IAlarmClassObject: Gets or sets the priority of the alarms controlled
        /// by this alarm object (where 0 has highest priority and 255 has low priority).
        /// </summary>
		public byte Priority { get { return _byPriority; } set { _byPriority = value; } }

        /// <summary>
        /// Interface IAlarmClassObject: Gets or sets the acknowledge method to be used for this alarm class.
        /// </summary>
        public AcknowledgeMethod AcknowledgeMethod { get { return _acknowledgeMethod; } set { _acknowledgeMethod = value; } }

        /// <summary>
		/// Interface IAlarmClassObject: True if alarms whose class is controlled by this alarm class object
        /// can be acknowledged separately at an OPC UA client, false if all alarms of the current object tree can be
        /// acknowledged by one method call at an OPC UA client.
        /// </summary>
		public bool AcknowledgeSeparately { get { return _bAcknowledgeSeparately; } set { _bAcknowledgeSeparately = value; } }

        /// <summary>
        /// Interface IAlarmClassObject: True if alarms that are controlled by this alarm class shall be archived
        /// in an online session, false otherwise.
        /// </summary>
		public bool Archiving { get { return _bArchiving; } set { _bArchiving = value; } }

        /// <summary>
        /// Gets all alarm actions that are defined.
        /// </summary>
        public IAlarmNotificationAction[] NotificationActions
        {
            // Returns a new array on each call, so adding or removing elements of the result does
            // not change the stored list.
            get
            {
                IAlarmNotificationAction[] result =
                    new IAlarmNotificationAction[_notificationActions.Count];

                for (int iIndex = 0; iIndex < _notificationActions.Count; iIndex++)
                {
                    result[iIndex] = (IAlarmNotificationAction)_notificationActions[iIndex];
                }

                return result;
            }
        }

        /// <summary>
        /// Adds an alarm notification action to this alarm class.
        /// </summary>
        /// <param name="alarmNotificationAction">The alarm notification action to add.</param>
        public void AddNotificationAction(IAlarmNotificationAction alarmNotificationAction)
        {
            _notificationActions.Add(alarmNotificationAction);
        }

        /// <summary>
        /// Removes an alarm notification action from this alarm class.
        /// </summary>
        /// <param name="alarmNotificationAction">The alarm notification action to remove.</param>
        public void RemoveNotificationAction(IAlarmNotificationAction alarmNotificationAction)
        {
            // Does nothing when the action is not in the list.
            _notificationActions.Remove(alarmNotificationAction);
        }

        /// <summary>
        /// Removes an alarm notification action at the defined index from this alarm class.
        /// </summary>
        /// <param name="iIndex">Index of alarm notification action to remove.</param>
        public void RemoveNotificationActionAt(int iIndex)
        {
            // An index out of range is ignored without an error.
            if ((0 <= iIndex) && (iIndex < _notificationActions.Count))
            {
                _notificationActions.RemoveAt(iIndex);
            }
        }

        /// <summary>
        /// Inserts an alarm notification action to this alarm class at the defined index.
        /// </summary>
        /// <param name="alarmNotificationAction">The alarm notification action to add.</param>
        /// <param name="iIndex">Index at which the alarm notification action shall be added.</param>
        public void InsertNotificationActionAt(IAlarmNotificationAction alarmNotificationAction, int iIndex)
        {
            // An index of Count appends; any other index outside 0..Count is ignored. For example,
            // with 3 actions, index 3 appends and index 4 does nothing.
            if ((0 <= iIndex) && (iIndex < _notificationActions.Count))
            {
                _notificationActions.Insert(iIndex, alarmNotificationAction);
            } 
            else if (iIndex == _notificationActions.Count)
            {
                // special case: shall be used to insert an notification action at the last position!
                _notificationActions.Add(alarmNotificationAction);
            }
        }

        /// <summary>
        /// Returns null when no display options are set for the state.
        /// </summary>
        public IDisplayOptions GetDisplayOptions(AlarmState alarmState)
        {
            IDisplayOptions result = null;

            if (_htDisplayOptions.ContainsKey(alarmState))
            {
                result = (IDisplayOptions)_htDisplayOptions[alarmState];
            }

            return result;
        }

        public void SetDisplayOptions(AlarmState alarmState, IDisplayOptions displayOptions)
        {
            // Removing first is needed because Hashtable.Add throws when the key already exists.
            RemoveDisplayOptions(alarmState);    // remove existing (first)
            _htDisplayOptions.Add(alarmState, displayOptions);
        }

        public void RemoveDisplayOptions(AlarmState alarmState)
        {
            if (_htDisplayOptions.ContainsKey(alarmState))
            {
                _htDisplayOptions.Remove(alarmState);
            }
        }

        #endregion
        #endregion

		#region "IObjectWithSearchableText Members"

		/// <summary>
		/// see IObjectWithSearchableText
		/// </summary>
		public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
		{
			return GetSearchableTextBlocks();
		}

		/// <summary>
		/// see IObjectWithSearchableText
		/// </summary>
		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			List<SearchableTextBlock> textBlocks = new List<SearchableTextBlock>();
            // The priority is always searchable, even when it is 0.
            AddSearchableTextBlock(textBlocks, _byPriority.ToString(), EditorPosition.Priority);

            int columnIndex = 0;
            EditorPosition editorPos = EditorPosition.None;

            // * alarm notification details
            for (int iRow = 0, rows = _notificationActions.Count; iRow < rows; iRow++)
            {
                IAlarmNotificationAction currentAlarmNotificationAction = (IAlarmNotificationAction)_notificationActions[iRow];

                // The column layout depends on the number of state graph transitions of each
                // action, so it is reinitialized per row before column indices are looked up.
                APEnvironment.AlarmNotificationTableColumns.Initialize(
                    currentAlarmNotificationAction.StateGraph.Transitions.Length);

                columnIndex = APEnvironment.AlarmNotificationTableColumns.GetColumnIndex(AlarmNotificationActionProperty.ExecutableService);
                editorPos = Utils.EditorPositionCalculator.CalculateEditorPosition(
                    EmbeddedSubelement.AlarmNotification, 
                    iRow, 
                    (byte)columnIndex);

                // Actions without an executable contribute no text blocks for the executable
                // column.
                if (currentAlarmNotificationAction.Executable != null)
                {
                    SearchableTextBlock[] stbExecutable = currentAlarmNotificationAction.Executable.GetSearchableTextBlocks(editorPos, iRow);
                    if (stbExecutable != null && stbExecutable.Length > 0)
                    {
                        textBlocks.AddRange(stbExecutable);
                    }
                }
                
                // deactivation
                if (!string.IsNullOrEmpty(currentAlarmNotificationAction.Deactivation))
                {
                    columnIndex = APEnvironment.AlarmNotificationTableColumns.GetColumnIndex(AlarmNotificationActionProperty.Deactivation);
                    editorPos = Utils.EditorPositionCalculator.CalculateEditorPosition(
                        EmbeddedSubelement.AlarmNotification, 
                        iRow, 
                        (byte)columnIndex);
                    AddSearchableTextBlock(textBlocks, currentAlarmNotificationAction.Deactivation, editorPos);
                }
            }

            // * display options
            foreach (object alarmStateObject in _htDisplayOptions.Keys)
            {
                // Only AlarmState keys are searched; the row identifier of a display option is the
                // integer value of its AlarmState.
                if (alarmStateObject is AlarmState)
                {
                    // cast
                    AlarmState alarmState = (AlarmState)alarmStateObject;
                    IDisplayOptions displayOptions = (IDisplayOptions)_htDisplayOptions[alarmStateObject];

                    // bitmap
                    if (displayOptions != null && displayOptions.BitmapID != null)
                    {
                        columnIndex = APEnvironment.DisplayOptionsTableColumns.GetColumnIndex(DisplayOptionsProperty.BitmapId);
                        editorPos = Utils.EditorPositionCalculator.CalculateEditorPosition(
                            EmbeddedSubelement.DisplayOptions, 
                            (int)alarmState, 
                            (byte)columnIndex);
                        AddSearchableTextBlock(textBlocks, displayOptions.BitmapID, editorPos);
                    }
                }
            }
			
			return textBlocks.ToArray();
		}

		/// <summary>
		/// see IObjectWithSearchableText
		/// </summary>
		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			// Delegates to the base class, which resolves the position and calls the Replace
			// overloads below.
			Replace2(nPosition, nLength, stReplacement);
		}

		#endregion

        #region "IUpdateableGuids Members"

        public virtual void UpdateGuids()
        {
            // NotificationActions always returns an array, so the null check never fails; only
            // actions implementing IUpdateableGuids are updated.
            IAlarmNotificationAction[] aActions = this.NotificationActions;
            if (null != aActions)
            {
                for (int iNotif = 0; iNotif < aActions.Length; iNotif++)
                {
                    if (aActions[iNotif] is IUpdateableGuids)
                    {
                        ((IUpdateableGuids)aActions[iNotif]).UpdateGuids();
                    }
                }
            }
        }

        #endregion

		#region "AlarmConfigurationChildObject Members"

		/// <summary>
		/// override de base class
		/// </summary>
		protected override string GetContentString(EditorPosition position)
		{
            // Only the priority has content at a top-level position; every other position yields
            // an empty string.
            if (EditorPosition.Priority == position)
            {
                return _byPriority.ToString();
            }
			
			return String.Empty;
		}

        protected override string GetContentString(
            EmbeddedSubelement subElement, 
            int iRowIdentifier, 
            byte byCol, 
            EditorPosition position)
        {
            string result = string.Empty;

            IAlarmNotificationAction anSelected = null;
            AlarmNotificationActionProperty anap = AlarmNotificationActionProperty.Invalid;
            switch (subElement)
            {
                case EmbeddedSubelement.AlarmNotification: // row identifier is index of alarm notification
                    anap = this.DetermineAlarmNotificationAction(
                        iRowIdentifier,
                        byCol,
                        out anSelected);
                    if (AlarmNotificationActionProperty.ExecutableService == anap)
                    {
                        // Assumes the selected action has an executable when the column resolves
                        // to ExecutableService.
                        result = anSelected.Executable.GetContentString(position);
                    }
                    else if (AlarmNotificationActionProperty.Deactivation == anap)
                    {
                        result = anSelected.Deactivation;
                    }
                    break;

                case EmbeddedSubelement.DisplayOptions: // row identifier is enum AlarmState
                    {
                        IDisplayOptions displayOptionsSelected = null;
                        DisplayOptionsProperty dopSelected = this.DetermineDisplayOptions(
                            iRowIdentifier,
                            byCol,
                            out displayOptionsSelected);
                        if (DisplayOptionsProperty.BitmapId == dopSelected)
                        {
                            if (displayOptionsSelected.BitmapID != null)
                            {
                                result = displayOptionsSelected.BitmapID;
                            }
                        }
                    }
                    break;

                case EmbeddedSubelement.AlarmNotificationParameter: // row identifier is row number of parameter
                    // For parameters the notification index travels in the position value, and the
                    // column argument 0 only selects the action.
                    int iNotificationIndex = (int)position;
                    anap = this.DetermineAlarmNotificationAction(
                        iNotificationIndex,
                        0, // no column here!
                        out anSelected);
                    if (anSelected != null && anSelected.Executable != null)
                    {
                        EditorPosition epParam = Utils.EditorPositionCalculator.CalculateEditorPosition(
                            EmbeddedSubelement.AlarmNotificationParameter,
                            iRowIdentifier, 
                            byCol);
                        result = anSelected.Executable.GetContentString(epParam);
                    }
                    break;
            }

            return result;
        }

		/// <summary>
		/// override de base class
		/// </summary>
        protected override IMessage Replace(long nPosition, EditorPosition position, short nPositionOffset, int nLength, string stReplacement)
		{
            if (EditorPosition.Priority == position)
			{
                // get new value
                string value = _byPriority.ToString();
                // The replacement is applied to the text form of the priority and then parsed
                // again. For example, replacing "5" in "25" with "1" gives "21" and priority 21.
                AlarmCommon.Replace(ref value, nPositionOffset, nLength, stReplacement);

				byte byPrio = 0;
				// Values outside 0..255 or non-numeric text fail to parse, leave the priority
				// unchanged and return an error message.
				if(byte.TryParse(value, out byPrio))
				{
					_byPriority = byPrio;
				} 
				else
				{
					return new AlarmManagementMessage(Strings.NoReplacePriority_Error,
                        _metaObject.ProjectHandle,
                        _metaObject.ObjectGuid,
                        nPosition, Severity.Error);
				}
			}

			return null;
		}

        protected override IMessage Replace(
            long nPosition,
            EmbeddedSubelement subElement, 
            int iRowIdentifier, 
            byte byCol, 
            EditorPosition position, 
            short nPositionOffset, 
            int nLength, 
            string stReplacement)
        {
            IMessage result = null;

            IAlarmNotificationAction anaSelected = null;
            AlarmNotificationActionProperty anaProp;
            switch (subElement)
            {
                case EmbeddedSubelement.AlarmNotification: // row identifier is index of alarm notification
                    anaSelected = null;
                    anaProp = this.DetermineAlarmNotificationAction(
                        iRowIdentifier,
                        byCol,
                        out anaSelected);
                    // anaSelected is null when the row is out of range, so callers must pass a
                    // valid notification index.
                    result = anaSelected.Replace(anaProp, position, nPositionOffset, nLength, stReplacement);
                    break;

                case EmbeddedSubelement.DisplayOptions: // row identifier is enum AlarmState
                    {
                        IDisplayOptions displayOptionsSelected = null;
                        DisplayOptionsProperty dopSelected = this.DetermineDisplayOptions(
                            iRowIdentifier,
                            byCol,
                            out displayOptionsSelected);
                        if (DisplayOptionsProperty.BitmapId == dopSelected)
                        {
                            // Bitmap IDs cannot be replaced; a hint is returned and the value
                            // stays unchanged.
                            result = new AlarmManagementMessage(Strings.NoReplaceBitmapId_Error,
                                _metaObject.ProjectHandle,
                                _metaObject.ObjectGuid,
                                nPosition, Severity.Hint);
                        }
                    }
                    break;

                case EmbeddedSubelement.AlarmNotificationParameter: // row identifier is row number of parameter
                    // Same encoding as in GetContentString: position holds the notification index,
                    // and the parameter position is rebuilt from row and column.
                    int iNotificationIndex = (int)position;
                    anaProp = this.DetermineAlarmNotificationAction(
                        iNotificationIndex,
                        0, // no column here!
                        out anaSelected);
                    if (anaSelected != null && anaSelected.Executable != null)
                    {
                        EditorPosition epParam = Utils.EditorPositionCalculator.CalculateEditorPosition(
                            EmbeddedSubelement.AlarmNotificationParameter,
                            iRowIdentifier, 
                            byCol);
                        result = anaSelected.Replace(
                            AlarmNotificationActionProperty.ExecutableService, 
                            epParam,
                            nPositionOffset, nLength, stReplacement);
                    }
                    break;
            }

            return result;
        }
		
        private AlarmNotificationActionProperty DetermineAlarmNotificationAction(
			int iRowIdentifier,
			byte byCol, 
			out IAlarmNotificationAction alarmNotificationAction)
		{
			alarmNotificationAction = null;
			
			if ((0 <= iRowIdentifier) && (iRowIdentifier < _notificationActions.Count))
			{
				alarmNotificationAction = (IAlarmNotificationAction)_notificationActions[iRowIdentifier];
                // The column layout must be initialized for this action's transition count before
                // a column can be mapped to a property.
                APEnvironment.AlarmNotificationTableColumns.Initialize(
                    alarmNotificationAction.StateGraph.Transitions.Length);
                return APEnvironment.AlarmNotificationTableColumns.GetProperty(byCol);
			}

			// Returned for rows out of range; alarmNotificationAction is then null.
			return AlarmNotificationActionProperty.Invalid;
		}

        private DisplayOptionsProperty DetermineDisplayOptions(
            int iRowIdentifier,
            byte byCol, 
            out IDisplayOptions displayOptions)
        {
            displayOptions = null;

            DisplayOptionsProperty result = DisplayOptionsProperty.Invalid;

            // The row identifier is cast to AlarmState without a range check; an unknown state
            // simply finds no entry and yields Invalid.
            AlarmState state = (AlarmState)iRowIdentifier;
            if (_htDisplayOptions.ContainsKey(state))
            {
                displayOptions = (IDisplayOptions)_htDisplayOptions[state];
                result = APEnvironment.DisplayOptionsTableColumns.GetProperty(byCol);
            }

            return result;
        }

		/// <summary>
		/// The source is cloned first so the lists and the hashtable come from the deep duplication
		/// of the clone; target then owns its own copies and shares no references with source. The
		/// cast requires source to be an AlarmClassTemplateObject, and the internal ID is not
		/// copied.
		/// </summary>
		protected void Copy(AbstractAlarmClassObject source, AbstractAlarmClassObject target)
        {
            // clone source (to use the shallow <-> deep duplication in GenericObject base class)
            AlarmClassTemplateObject clone = (AlarmClassTemplateObject)source.Clone();

			target._byPriority				= clone._byPriority;
			target._bArchiving				= clone._bArchiving;

            target._acknowledgeMethod       = clone._acknowledgeMethod;
            target._bAcknowledgeSeparately  = clone._bAcknowledgeSeparately;

            target._notificationActions     = clone._notificationActions;

            target._htDisplayOptions        = clone._htDisplayOptions;
		}

		#endregion
	}
}
