using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.ApplicationObject;
// using _3S.ElreVia.Commands; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
// using _3S.ElreVia.Core.Framework; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.OnlineUI;
using _3S.ElreVia.PInvoke;
using _3S.ElreVia.PropertyView;
using _3S.ElreVia.PropertyView2;
using _3S.ElreVia.RuntimeStorage;
using _3S.ElreVia.TaskConfigUtilities;
using _3S.ElreVia.TrendRecordingObjects;
using _3S.ElreVia.ToolBox;
using _3S.ElreVia.VisuGenerated;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;
using MouseButtons = System.Windows.Forms.MouseButtons;


#pragma warning disable 649
using _3S.ElreVia.VisualEditor;
namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The visual editor.
	/// </summary>
	public partial class VisualEditor : System.Windows.Forms.UserControl, IVisualEditor3, IVisualEditor2, IPropertyViewModelProvider4, IHasOnlineMode2, IHasTagToolBoxItems, IVisualElemListProvider, INotifyOnVisibilityChanged, IPropertyViewModelProviderSaveWhenFocusedConditionally, IVisualEditorCopyPasteCounter, IPropertyView2Support
	{
	    private sealed partial class VisualEditorEventQueue
	    {
	        /// <summary>
	        /// One queued input event; Mouse selects whether ExecuteAll routes it to HandleMouse or
	        /// to the online renderer's key handling.
	        /// </summary>
	        private sealed class QueueElem
	        {
	            public EventDescription EventDesc;
	            public bool Mouse;
                
	            public QueueElem(bool bMouse, EventDescription eventDesc)
	            {
	                Mouse = bMouse;
	                EventDesc = eventDesc;
	            }
	        };

	        /// <summary>
	        /// Packs a mouse event with the coordinates in dwParam1 and dwParam2; negative
	        /// coordinates wrap to large uint values here and are cast back to int in ExecuteMouse.
	        /// </summary>
	        public void EnqueueMouseEvent(MessageType mtType, int xIn, int yIn, bool bOnline)
	        {
	            // create event
	            EventDescription eventDesc = new EventDescription
	            {
	                dwTag = (uint) mtType,
                    dwParam1 = (uint) xIn,
                    dwParam2 = (uint) yIn
	            };

	            // rewrite the event type
	            switch (mtType)
	            {
	                // The message type is replaced by the numeric tag ExecuteMouse maps back: 2
	                // down, 4 up, 16 move. Both switches must stay in step.
	                case MessageType.MouseDown:
	                    eventDesc.dwTag = 2; // mouse down
	                    break;

                    case MessageType.MouseUp:
	                    eventDesc.dwTag = 4; // mouse up
	                    break;

                    // Consecutive moves collapse into one queue entry, so only the latest position
                    // is handled; a down or up in between keeps both moves.
                    case MessageType.MouseMove:
	                    eventDesc.dwTag = 16; // mouse move

	                    // optimize a bit : if last elem is also a mousemove, we only have to transport the latest coordinates
	                    if (null != _lastQueueElem && _lastQueueElem.Mouse && _lastQueueElem.EventDesc.dwTag == 16)
	                    {
	                        // Overwrites the last queued element in place. This relies on
	                        // _lastQueueElem still being in the queue, which Dequeue ensures by
	                        // clearing it once the queue is empty.
	                        _lastQueueElem.EventDesc = eventDesc;
	                        // to avoid enqueue, it is not needed if we overwrite data from last one
	                        return;
	                    }
	                    break;
	            }

	            // enqueue it
	            Enqueue(new QueueElem(true, eventDesc));
	        }

	        /// <summary>
	        /// Key events use tag 128 for down and 256 for up, with the key code in dwParam1 and
	        /// the modifier flags in dwParam2.
	        /// </summary>
	        public void EnqueueKeyEvent(bool bDown, Keys key, Keys modifiers)
	        {
	            var eventDesc = new EventDescription();
	            
                // eventDesc's Tag: key down or key up
	            eventDesc.dwTag = (uint) (bDown ? 128 : 256);
	            
	            eventDesc.dwParam1 = (uint) key;
                eventDesc.dwParam2 = (uint) modifiers;

                Enqueue(new QueueElem(false, eventDesc));
	        }

	        /// <summary>
	        /// Character input gets tag 257 and only the character; the matching key-down event
	        /// carries the modifiers.
	        /// </summary>
	        public void EnqueueKeyCharEvent(char c)
	        {
	            var eventDesc = new EventDescription();

	            eventDesc.dwTag = 257; // key char
	            eventDesc.dwParam1 = c;
                // eventDesc's param2 doesn't contain any modifier, modifier is stored in param2 of the key down event

	            Enqueue(new QueueElem(false, eventDesc));;
	        }

			/// <summary>
			/// Handles the triggering mouse event directly, before any queued events, then drains
			/// the queue. The counter keeps Executing true for the whole call.
			/// </summary>
			public void ExecuteAllWithMouseEvent(VisualEditor editor, MessageType mtType, int xIn, int yIn) {
				try {
					++_nExecuting;

					editor.HandleMouse(mtType, new System.Drawing.Point(xIn, yIn));

					ExecuteAll(editor);
				} finally {
					--_nExecuting;
				}
			}

			/// <summary>
			/// executes events as long as events are in queue
			/// </summary>
			public void ExecuteAll(VisualEditor editor)
			{
				// _nExecuting is a counter, not a flag, so nested calls (this method from
				// ExecuteAllWithMouseEvent) leave Executing true until the outermost call returns.
				try
				{
	                ++_nExecuting;

				    // Events queued while handling an event are also processed, because the loop
				    // rechecks the count each pass.
				    while (_queue.Count > 0)
				    {
				        var queueElem = Dequeue();
				        if (queueElem.Mouse)
				        {
				            ExecuteMouse(editor, queueElem.EventDesc);
				        }
				        else
				        {
				            ExecuteKey(editor, queueElem.EventDesc);
				        }
				    }

                    // force a redraw
                    if (!editor._bPreventUpdateDuringMouseEvents && editor._dragInfo.DuringDragOperation)
				    {
				        // Update after Invalidate paints synchronously, so a drag shows each step
				        // instead of waiting for the message loop.
				        editor.Invalidate();
				        editor.Update();
				    }
	                
                    // notify element if there was a size or position change
                    if (editor._dragInfo.ObjectDrag != DragType.NONE)
				    {
				        // Runs whenever a drag mode is active, so position and size in the
				        // property view follow the drag.
				        editor.UpdatePropertyView();
				    }
				}
				finally
				{
	                --_nExecuting;
				}
			}

	        /// <summary>
	        /// Remembers the newest element so a following mouse move can be merged into it.
	        /// </summary>
	        private void Enqueue(QueueElem elem)
	        {
	            _queue.Enqueue(elem);
	            _lastQueueElem = elem;
	        }

	        private QueueElem Dequeue()
	        {
	            var elem = _queue.Dequeue();

                // Clearing here stops a later move from being merged into an element that has
                // already left the queue.
                if (0 == _queue.Count)
                    _lastQueueElem = null;

	            return elem;
	        }

	        /// <summary>
	        /// Key events are dropped when there is no online renderer; they only matter online.
	        /// </summary>
	        private void ExecuteKey(VisualEditor editor, EventDescription eventDescription)
	        {
	            if (null != editor._onlineRenderer)
	            {
	                editor._onlineRenderer.HandleKey(eventDescription);

	                // boost online value update - key handling might change expressions
	                s_scheduler.Boost(editor.OnMonitoringTick);
	            }
	        }

	        private void ExecuteMouse(VisualEditor editor, EventDescription eventDescription)
	        {
                MessageType mtType = MessageType.MouseDown;
	            // An unknown tag falls back to MouseDown because of the initial value.
	            switch (eventDescription.dwTag)
	            {
	                case 2: // mouse down
	                    mtType = MessageType.MouseDown;
	                    break;

                    case 4: // mouse up
	                    mtType = MessageType.MouseUp;
	                    break;

                    case 16: // mouse move
	                    mtType = MessageType.MouseMove;
	                    break;
	            }

	            editor.HandleMouse(mtType, new Point((int)eventDescription.dwParam1, (int)eventDescription.dwParam2));
	        }

	        private Queue<QueueElem> _queue = new Queue<QueueElem>();

			/// <summary>
			/// True while any ExecuteAll or ExecuteAllWithMouseEvent call is on the stack.
			/// </summary>
			public bool Executing {
				get {
					return 0 < _nExecuting;
				}
			}
		};

        /// <summary>
        /// Holds a toolbox element during placement until its own mouse handling reports creation
        /// as finished.
        /// </summary>
        private sealed class CreateElementByMouse
        {
            private readonly IVisualElem _elem;
            private readonly IToolBoxItem _toolBoxItem;

            private readonly VisualEditor _ed;

            internal CreateElementByMouse(VisualEditor ed, IVisualElem elem, IToolBoxItem toolBoxItem)
            {
                Guard.NotNull(ed, "ed");

                Debug.Assert(null != elem, "elem != null");
                Debug.Assert(null != toolBoxItem, "toolBoxItem != null");

                _ed = ed;
                _elem = elem;
                _toolBoxItem = toolBoxItem;
            }

            /// <summary>
            /// Returns the element's result. Only on true is the element moved into the allowed
            /// area, selected alone, and placement mode left.
            /// </summary>
            internal bool HandleMouseOnCreate(VisualEditor visualEditor, MessageType mtType, int x, int y)
            {
                Debug.Assert(null != visualEditor, "visualEditor != null");

                bool bResult = _elem.HandleMouseOnCreate(visualEditor, mtType, x, y);

                if (bResult)
                {
                    _ed.DragOffsetElemWithLimitations(_elem, x, y, false);
                    
                    // select pointer
                    visualEditor.SelectPointerTool(_toolBoxItem);

                    // Clearing this ends placement, so later mouse events go to normal editing.
                    visualEditor._createElemByMouse = null;

                    visualEditor.SelectAll(false);
                    _elem.Selected = true;
                    if (_elem is IVisualElem15)
                    {
                        ((IVisualElem15)_elem).FirstSelected = true;
                    }

                    // show config dialog - do not show dialog during this mouse down event, because otherwise nested message loop occurs in CAA editor framework - and that usually is not really good for stability, elements might be destroyed while processing their own mouse event...
                    visualEditor.ScheduleOpenElementSpecificConfigurationDialog(_elem);

                    visualEditor.Focus();

                    visualEditor.UpdatePropertyView();
                    visualEditor.Invalidate();
                }

                return bResult;
            }
        }

        /// <summary>
        /// Holds back online mode changes while the editor is hidden and applies them when it
        /// becomes visible.
        /// </summary>
        private sealed class VisibilityInfoForOnlineHandling
        {
            private bool _visible;
            private bool _visibilityActive;
            private bool _shouldAdaptOnlineMode;
            private bool _reconnect;

            private VisualEditor _owningEd;

            internal VisibilityInfoForOnlineHandling(VisualEditor owningEd)
            {
                Debug.Assert(null != owningEd, "owningEd != null");

                _owningEd = owningEd;
            }

            internal bool Visible
            {
                get { return _visible; }
            }

            /// <summary>
            /// Adapts online mode if it is currently delayed.
            /// </summary>
            /// <param name="bReconnect">whether to reconnect or not</param>
            /// <returns>true if adaption of online mode was actually performed, otherwise false</returns>
            internal bool DelayAdaptOnlineMode(bool bReconnect)
            {
                // Defers only after Enable has been called and while hidden. Repeated calls keep
                // the last reconnect value.
                if (_visibilityActive && !_visible)
                {
                    _shouldAdaptOnlineMode = true;
                    _reconnect = bReconnect;

                    return true;
                }

                return false;
            }

            /// <summary>
            /// Notifies the change of visibility.
            /// </summary>
            /// <param name="visible"> if set to <c>true</c> editor becomes visible.</param>
            internal void NotifyVisibilityChanged(bool visible)
            {
                // visibility has changed
                // if it becomes visible and the online mode changes have to be made then we can make now since they 
                // have been delayed 
                _visible = visible;

                // The pending change is kept while the editor stays invisible and is applied
                // once it becomes visible.
                if (_shouldAdaptOnlineMode && _visible)
                {
                    _shouldAdaptOnlineMode = false;

                    if (_visible)
                    {
                        _owningEd.SafeAdaptOnlineMode(true, _reconnect);
                    }
                }
            }

            internal void Enable()
            {
                _visibilityActive = true;
            }
        }

        private sealed class OnlineStateHelper
        {
            private VisualEditor _editor;

            private bool _online;

            internal OnlineStateHelper(VisualEditor ed)
            {
                Debug.Assert(null != ed, "ed != null");

                _editor = ed;
            }

            /// <summary>
            /// Setting the same value does nothing. A real change raises the mode event, and going
            /// online also resets the cursor to the arrow.
            /// </summary>
            internal bool Online
            {
                get { return _online; }

                set
                {
                    bool before = _online;

                    _online = value;

                    if (_online != before)
                    {
                        if (_online)
                        {
                            _editor.Cursor = Cursors.Arrow;
                        }

                        _editor.RaiseOnlineModeChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Inserts the objects a trend element needs: trend recording manager with its task,
        /// the trend recording itself and the trend storage access library.
        /// </summary>
        private sealed class TrendElementCreation
        {
            private readonly VisualEditor _parent;
            private readonly IVisualElem _elem;
            private readonly Guid _gdApplication;

            internal TrendElementCreation(VisualEditor parent, IVisualElem visElem, Guid guidApplication)
            {
                Debug.Assert(null != parent, "parent != null");
                Debug.Assert(null != visElem, "visElem != null");

                _parent = parent;
                _elem = visElem;
                _gdApplication = guidApplication;
            }

            private int ProjectHandle
            {
                get { return _parent.ProjectHandle; }
            }

            /// <summary>
            /// Order matters: the recording is added below the manager, and
            /// InsertTrendRecordingIfNecessary gives up unless exactly one manager exists.
            /// </summary>
            internal void InsertObjectsIfNecessary()
            {
                InsertTrendRecordingManagerIfNecessary();
                InsertTrendRecordingIfNecessary();
                InsertTrendStorageAccessLibraryIfNecessary();
            }

            private void InsertTrendRecordingIfNecessary()
            {
                // An empty application guid means there is nowhere to add objects.
                if (Guid.Empty == _gdApplication)
                    return;

                IMetaObject moApplication = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, _gdApplication);
                List<IObject> managers = APEnvironment.ObjectMgrUtilities.GetAllObjects(ProjectHandle, typeof(ITrendRecordingManagerObject), _gdApplication);
                Debug.Assert(1 == managers.Count, "Please call InsertTrendRecordingManagerIfNecessary before calling InsertTrendRecordingIfNecessary");
                if (1 != managers.Count)
                    return;

                Guid gdManager = managers[0].MetaObject.ObjectGuid;

                // the name of the recording is taken from the trace packet of the element
                string stRecordingName = null;
                IVisualElemMember member = _elem.GetVisualElemMember("Trace");
                ITraceMgrPacketContainer packetContainer = null;
                ITraceMgrPacket packet = null;
                if (null != member && null != member.Value)
                    packetContainer = member.Value as ITraceMgrPacketContainer;
                if (null != packetContainer && null != packetContainer.Packet)
                {
                    packet = packetContainer.Packet;
                    stRecordingName = packet.PacketName;
                }
                // Without a packet name from the element's Trace member, no recording is created.
                if (string.IsNullOrEmpty(stRecordingName))
                    return;

                // collect the names of the existing trend recordings
                Dictionary<string, object> existingNames = new Dictionary<string, object>();
                foreach (IObject existing in APEnvironment.ObjectMgrUtilities.GetAllObjects(ProjectHandle, typeof(ITrendRecordingObject2), gdManager))
                {
                    try
                    {
                        // Add throws on duplicate or null names; those are skipped and the rest
                        // still count.
                        existingNames.Add(existing.MetaObject.Name, null);
                    }
                    catch
                    {
                        // ignore names that can't be added
                    }
                }

                // make the name unique by counting up a trailing number or appending "_1"
                bool bRenamed = false;
                // Renaming repeats until free, e.g. "Trend" becomes "Trend_1", then "Trend_2";
                // "Rec9" becomes "Rec10". Index 0 is never treated as part of the number.
                while (existingNames.ContainsKey(stRecordingName))
                {
                    bRenamed = true;
                    int iLastNonDigit = stRecordingName.Length - 1;
                    while (iLastNonDigit > 0 && char.IsDigit(stRecordingName[iLastNonDigit]))
                        iLastNonDigit--;

                    if (iLastNonDigit < stRecordingName.Length - 1)
                    {
                        string stPrefix = stRecordingName.Substring(0, iLastNonDigit + 1);
                        // int.Parse throws if the trailing digits exceed int range.
                        int iNumber = int.Parse(stRecordingName.Substring(iLastNonDigit + 1)) + 1;
                        stRecordingName = string.Format("{0}{1}", stPrefix, iNumber);
                    }
                    else
                    {
                        stRecordingName += "_1";
                    }
                }
                // packet is non-null here, since a name could only come from it.
                if (bRenamed)
                    packet.PacketName = stRecordingName;

                // create the trend recording with default settings
                ITrendRecordingObject2 trendRecording = APEnvironment.CreateTrendRecordingObject();
                ITraceMgrPacket3 packetFactory = APEnvironment.CreateTraceMgrPacket();
                trendRecording.Packet = packetFactory.CreateDefaultInstance();
                trendRecording.Packet.PacketName = stRecordingName;
                // Default settings: at most 10 variables, stored every 10000 ms, with a 16 MB
                // storage limit.
                trendRecording.MaxNumberOfVariables = 10;
                trendRecording.StoreEveryNMilliseconds = 10000;

                IStorageSizeLimit limit = APEnvironment.CreateStorageSizeLimit();
                limit.Unit = StorageSizeUnit.MB;
                limit.Size = 16;
                trendRecording.Limit = (IFileLimit)limit;

                ITrendRecordingObject3 trendRecording3 = trendRecording as ITrendRecordingObject3;
                if (null != trendRecording3)
                    trendRecording3.RecordingMode = ETrendRecordingMode.Automatic;

                Guid gdRecording = Guid.NewGuid();
                APEnvironment.ObjectMgr.AddObject(ProjectHandle, gdManager, gdRecording, (IObject)trendRecording, stRecordingName, -1);

                // let the element refer to the new recording and its application
                IVisualElem8 elem8 = _elem as IVisualElem8;
                if (null == elem8)
                    return;

                // The element member is created with the recording name as its default if it does
                // not exist yet.
                member = elem8.GetVisualElemMember("m_sTrendRecording", true, stRecordingName);
                if (null != member)
                    member.Value = stRecordingName;

                INameGuidObject applicationRef = APEnvironment.CreateNameGuidObject();
                // The application reference holds both the guid and the full application name.
                member = elem8.GetVisualElemMember("m_sApplication", true, applicationRef);
                if (null != member && member.Value is INameGuidObject)
                {
                    applicationRef = (INameGuidObject)member.Value;
                    applicationRef.Guid = _gdApplication;
                    IMetaObjectStub mosApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(moApplication.ProjectHandle, moApplication.ObjectGuid);
                    applicationRef.Name = APEnvironment.ObjectMgrUtilities.GetFullApplicationName(mosApplication);
                }
            }

            private void InsertTrendRecordingManagerIfNecessary()
            {
                if (Guid.Empty == _gdApplication)
                    return;

                Guid gdManager;
                IMetaObject moApplication = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, _gdApplication);
                // A manager is created only when the application has none; otherwise the first
                // existing one is used.
                if (0 == APEnvironment.ObjectMgrUtilities.GetChildObjectCount(moApplication.Object, typeof(ITrendRecordingManagerObject)))
                {
                    IObject manager = APEnvironment.CreateTrendRecordingMgrObject();
                    gdManager = Guid.NewGuid();
                    APEnvironment.ObjectMgr.AddObject(ProjectHandle, _gdApplication, gdManager, manager, "Trend Recording Manager", -1);
                }
                else
                {
                    gdManager = APEnvironment.ObjectMgrUtilities.GetAllObjects(ProjectHandle, typeof(ITrendRecordingManagerObject), moApplication.ObjectGuid)[0].MetaObject.ObjectGuid;
                }

                // the manager needs its cyclic task
                ITaskConfigUtilities2 taskConfig = APEnvironment.CreateTaskConfigUtilities();
                ((ITaskConfigUtilities)taskConfig).Initialize(ProjectHandle, gdManager);
                // The task setup runs even when the manager already existed.
                taskConfig.AddTask("VisuTrendStorageAccess.GlobalInstances.g_TrendRecordingManager.CyclicCall", "TrendRecordingTask", "trendrecording", 100, false, false);
            }

            private void InsertTrendStorageAccessLibraryIfNecessary()
            {
                LibraryUtility.TryToInsertTrendStorageAccessLibrary(ProjectHandle, _gdApplication);
            }
        }

		/// <summary>
		/// The types of Cursors
		/// The id will be used to load the cursor.
		/// </summary>
		public enum CursorType
		{
			/// <summary>
			/// Default cursor
			/// </summary>
			ARROW = 0,

			/// <summary>
			/// Hand cursor
			/// </summary>
			HAND = 1,

			/// <summary>
			/// Move cursor
			/// </summary>
			MOVE = 2,

			/// <summary>
			/// Modify cursor
			/// </summary>
			MODIFY = 3,

			/// <summary>
			/// Edit cursor
			/// </summary>
			EDIT = 4,

			/// <summary>
			/// Left (resize) cursor
			/// </summary>
			LEFT = 5,

			/// <summary>
			/// Right (resize) cursor
			/// </summary>
			RIGHT = 6,

			/// <summary>
			/// Up (resize) cursor
			/// </summary>
			UP = 7,

			/// <summary>
			/// Down (resize) cursor
			/// </summary>
			DOWN = 8
		}

        private delegate void GroupHandler(Guid gdGroup, IEnumerable<Guid> affectedElems);

        private delegate void UngroupHandler(Guid gdGroup, IEnumerable<Guid> affectedElems, bool moveOnly);

        private delegate void VoidDelegate();
	}
}
