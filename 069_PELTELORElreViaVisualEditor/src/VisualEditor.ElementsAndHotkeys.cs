/*
 * Part of the visual editor control that manages element bookkeeping, hotkey wiring and
 * property-view data for the visualization being edited. When elements are added, helpers insert a
 * trace library or create the system text list that certain element types need, and they fill
 * initial values from provider objects. Element ids come either from the visual object or, after
 * SetUseNonCompactElementId runs, from a counter seeded by a recursive scan of all elements.
 * AttachToElement and DetachFromElement must stay paired, because the hotkey events they subscribe
 * to feed the visual object's hotkey configuration and raise HotkeysReload. Lookups by id,
 * identification or index walk the flat or top-level element list. PropertyRootNodes builds the
 * property view's nodes from the selection and rewrites child categories along the way.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Collections.Generic;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Core.Components;
// using _3S.ElreVia.Core.Accelerators; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.Core.OnlineHelp;
// using _3S.ElreVia.Core.ImagePool; // host namespace that nothing here uses (the stand-in has no type in it)

using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Controls;
using _3S.ElreVia.DeviceObject;
// using _3S.ElreVia.Engine; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.ObjectManagerUtilities;
using _3S.ElreVia.OnlineUI;
using _3S.ElreVia.PropertyView;
using _3S.ElreVia.Utilities;
// using _3S.ElreVia.VisualEditorOldCode; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualPaintCommands;
using NotifyCollectionChangedEventArgs = System.Collections.Specialized.NotifyCollectionChangedEventArgs;
using NotifyCollectionChangedEventHandler = System.Collections.Specialized.NotifyCollectionChangedEventHandler;
using _3S.ElreVia.TaskConfigUtilities;
using _3S.ElreVia.RuntimeStorage;
using _3S.ElreVia.Refactoring;
using _3S.ElreVia.VisuGenerated;
// using _3S.ElreVia.Core.Controls; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.ToolBox;
using _3S.ElreVia.PropertyView2;
using _3S.ElreVia.MessageService;
// using _3S.ElreVia.ObjectManager; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.ProjectCompare;

using _3S.ElreVia.VisualEditor;
namespace PELTELOR.ElreVia.VisualEditor
{
	public partial class VisualEditor : System.Windows.Forms.UserControl, IVisualEditor3
	{
        /*
         * #41691 VisuFbElemTrace and VisuFbElemRuntimeTrace need a trace library. Insert the matching library
         * if one of those visu element types was added by the user.
         */
        private void InsertTraceLibraryIfNecessary(IVisualElem visElem)
        {
            // Type names are compared case-insensitively, so any casing of either trace element
            // type triggers a library insert.
            bool traceVisElemTypeUsed = visElem.TypeName.Equals("VisuFbElemTrace", StringComparison.OrdinalIgnoreCase);
            bool runtimeTraceVisElemTypeUsed = visElem.TypeName.Equals("VisuFbElemRuntimeTrace", StringComparison.OrdinalIgnoreCase);

            if (traceVisElemTypeUsed || runtimeTraceVisElemTypeUsed)
            {
                // The application is located through the owning-object chain of the edited object.
                // When no application owns it, the library utility still gets called, with
                // Guid.Empty as the application id.
                IMetaObjectStub appStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid, typeof(_3S.ElreVia.ApplicationObject.IApplicationObject));             
                Guid appGuid = Guid.Empty;               

                if(appStub != null)
                {                
                    appGuid = appStub.ObjectGuid;
                }

                // Only one library is inserted per call, because the two type-name flags cannot
                // both be true for one element.
                if (traceVisElemTypeUsed)
                {
                    LibraryUtility.TryToInsertTraceManagerLibrary(_metaObject.ProjectHandle, appGuid);
                }
                else //runtimeTraceVisElemTypeUsed
                {
                    LibraryUtility.TryToInsertCmpTraceMgrLibrary(_metaObject.ProjectHandle, appGuid);
                }
            }
        }

        /*
         * #40071 VisuFbCalendarElement and VisuFbDateTimePicker use the system textlist.
         * Create it if it does not exist yet.
         */
        private void AddSystemTextlistIfNecessary(IVisualElem visElem)
        {
            bool addSystemTextlistIfPossible;
            // Either of two element types, compared case-insensitively, asks for the system text
            // list.
            addSystemTextlistIfPossible = visElem.TypeName.Equals("VisuFbCalendarElement", StringComparison.OrdinalIgnoreCase);
            if (!addSystemTextlistIfPossible)
            {
                addSystemTextlistIfPossible = visElem.TypeName.Equals("VisuFbDateTimePicker", StringComparison.OrdinalIgnoreCase);
            }            

            if (addSystemTextlistIfPossible)
            {
                int primProjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                // A handle of -1 or below is treated as "no primary project", and nothing is
                // created.
                if (primProjHandle > -1)
                {
                    // When the text list already exists, creating it again is skipped, so adding a
                    // second calendar element does nothing here.
                    if (APEnvironment.ObjectMgr.ExistsObject(primProjHandle, Utilities.SystemTextListObject))
                    {
                        return;
                    }
                    else if (APEnvironment.ObjectMgrUtilities.FindOwningObject(primProjHandle, ObjectGuid, typeof(IApplicationObject)) == null)
                    {
                        return;
                    }
                    else
                    {
                        // The newer command manager interface can run the create command directly.
                        // Otherwise the command is fetched and run in batch mode with the
                        // arguments it builds itself, and it is skipped if either step yields
                        // null.
                        if (APEnvironment.Engine.CommandManager is ICommandManager2)
                        {
                            ((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteStandardCommand(Utilities.CreateSystemTextListCommand, false);
                        }
                        else
                        {                            
                            IStandardCommand command = APEnvironment.Engine.CommandManager.GetCommand(Utilities.CreateSystemTextListCommand) as IStandardCommand;
                            if (command != null)
                            {
                                string[] args = command.CreateBatchArguments();
                                if (args != null)
                                {
                                    command.ExecuteBatch(args);
                                }
                            }                            
                        }
                    }
                }                
            }
        }
        
        //#46065 ExecuteFrameSelection
        private void ScheduleOpenFrameSelectionDialog()
        {
            // The dialog is opened later, through the primary thread dispatcher, not inside the
            // current call. The cursor change and reset therefore happen when the delegate
            // actually runs.
            APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(delegate
            {
                try
                {
                    Cursor = Cursors.WaitCursor;
                    ExecuteFrameSelection(true);
                }
                catch (InvalidOperationException)// #53282 Invoked command removed the active view (e.g. by closing)
                {
                    return;
                }
                finally
                {
                    // The finally block restores the default cursor even when the command throws
                    // or the early return is taken.
                    Cursor = Cursors.Default;
                }
            }), null, true);
        }

        private void ScheduleChooseImageDialog()
        {
            // This follows the same deferred pattern as ScheduleOpenFrameSelectionDialog, but
            // opens the image chooser instead.
            APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(delegate
            {
                try
                {
                    Cursor = Cursors.WaitCursor;
                    ExecuteChooseImage();
                }
                catch (InvalidOperationException)// #53282 Invoked command removed the active view (e.g. by closing)
                {
                    return;
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
            }), null, true);
        }
        
        /// <summary>
        /// Recursively walks an element and all its nested elements, raising nElemId whenever an id
        /// exceeds it. A raise sets it to that id plus one, not to the id itself. Null elements,
        /// and nested arrays that are null, end the walk for that branch.
        /// </summary>
        private void CheckMaxElementId(IVisualElem6 elem, ref int nElemId)
        {
            if (elem != null)
            {
                if (elem.Id > nElemId)
                {
                    nElemId = elem.Id + 1;
                }
                // The cast to IVisualElem5 assumes every IVisualElem6 also implements it.
                IVisualElem[] moreElements = ((IVisualElem5)elem).NestedElements;
                if (moreElements != null)
                {
                    foreach (IVisualElem element in moreElements)
                    {
                        CheckMaxElementId(element as IVisualElem6, ref nElemId);
                    }
                }
            }
        }   
        
        public void SetUseNonCompactElementId()
        {
            // Example with three top-level elements whose ids are 0, 1 and 2: id 0 > -1 sets
            // nMaxId to 1, id 1 is not > 1, and id 2 > 1 sets it to 3. The counter then starts at
            // 4.
            int nMaxId = -1; // start with negative since the minimum allowed id is 0)
            // This runs once. After the flag is set, later calls keep the running counter and do
            // not rescan.
            if (!_bUseNonCompactElementId)
            {
                IVisualElemList list = CurrentVisualElemList;
                for (int i = 0; i < list.Count; i++)
                {
                    CheckMaxElementId(list.GetVisualElem(i) as IVisualElem6, ref nMaxId);
                }

                // From here on, UniqueId hands out ids from this counter instead of asking the
                // visual object.
                _nNextElementId = nMaxId + 1;
                _bUseNonCompactElementId = true;
            }
        }

        /// <summary>
        /// Return a new unique ID taken from the associated VisualObject.
        /// If no VisualObject is existing, -1 shall be returned.
        /// </summary>
        /// <returns>Unique ID inside this VisualObject, -1 if no VisualObject is existing</returns>
        public int UniqueId
        {
            get
            {
                // In compact mode each id comes from the visual object. In non-compact mode each
                // read returns the counter and then increments it, so reading the property twice
                // uses up two ids.
                if (!_bUseNonCompactElementId)
                {
                    IVisualObject3 vo = CurrentVisualObject as IVisualObject3;
                    if (vo == null)
                    {
                        return -1;
                    }

                    return vo.UniqueId;
                }
                else
                {
                    return _nNextElementId++;
                }
            }
        }
        
        private void DeleteSelectedElements()
        {
            // A null result means the object cannot be modified, so nothing is deleted.
            if (GetObjectToModify() == null)
            {
                return;
            }

            IVisualElem[] selectedStuff = CurrentVisualElemList.SelectedElements;

            bool allElementsAreFromAGroupElement;
            // When every selected element has the same group parent, the group removes them as one
            // operation. The parent is read from the last selected element, which works because
            // they all share it.
            if (HasSameNestedElementParent(selectedStuff, out allElementsAreFromAGroupElement) && allElementsAreFromAGroupElement)
            {
                List<Guid> identifications = new List<Guid>();
                foreach (IVisualElem selected in selectedStuff)
                {
                    identifications.Add(selected.Identification);
                }
                RemoveElementsFromGroup(((IVisualElem13)selectedStuff[selectedStuff.Length - 1]).NestedElementParent.Identification, identifications.ToArray(), false);
            }
            else
            {
                // Otherwise each element gets its own undoable remove action, collected into one
                // list.
                List<IUndoableAction> actionList = new List<IUndoableAction>(selectedStuff.Length);
                
                foreach (IVisualElem visselem in selectedStuff)
                {
                    // Event handlers are detached before removal, so a removed element no longer
                    // reports changes or hotkey updates to this editor.
                    DetachFromElement(visselem);
                    // The element's position and id are captured while it is still in the list,
                    // before Redo is called on the next step.
                    RemoveVisualElemAction removeAction = new RemoveVisualElemAction(this,
                                                                    visselem,
                                                                    CurrentVisualElemList.FindElement(visselem),
                                                                    FindElementId(visselem));
                    // The removal is applied right away through Redo. The list is then handed to
                    // PerformUndoActions with false.
                    removeAction.Redo();
                    actionList.Add(removeAction);
                }

                PerformUndoActions(actionList, false);
            }
            UpdatePropertyView();
            // redraw all
            Invalidate();
            // After deleting, the toolbox view becomes the active view.
            APEnvironment.Engine.Frame.ActiveView = _toolBoxView;
        }
        
        private void DetermineInitialValues(IVisualElem element)
        {
            // Elements without a description tree, or whose tree has no type nodes, are left
            // unchanged.
            if (element.DescriptionTree != null
                // Only process member nodes with TDescriptionTree and TypeNodes
                && element.DescriptionTree.TypeNodes != null)
            {
                foreach (ITypeNode node in element.DescriptionTree.TypeNodes)
                {
                    DetermineInitialValues(element, node);
                }
            }
        }
        
        /// <summary>
        /// Depth-first walk over the type node tree. Every basic node that carries an
        /// InitialValueProvider attribute gets its value from that provider, and children are
        /// visited whatever the outcome.
        /// </summary>
        private void DetermineInitialValues(IVisualElem element, ITypeNode typeNode)
        {
            IBasicTypeNode basicNode = typeNode as IBasicTypeNode;
            if (basicNode != null && basicNode.Attributes.HasAttribute("InitialValueProvider"))
            {
                string providerGuid = basicNode.Attributes.GetAttributeValue("InitialValueProvider");
                // The attribute value is parsed with new Guid(string), which throws
                // FormatException if the text is not a valid GUID.
                IInitialValueProvider provider = APEnvironment.TryCreateInitialValueProvider(new Guid(providerGuid));
                if (provider != null)
                {
                    // The value is written to the type node first and then copied to the element
                    // member with the same complete path, if there is one, so both stay in
                    // agreement.
                    basicNode.Value = provider.GetInitialValue(basicNode);

                    // Set this initial value on the appropriate visu member
                    IVisualElemMember memberToUpdate = element.GetVisualElemMember(basicNode.CompletePath);
                    if (memberToUpdate != null)
                    {
                        memberToUpdate.Value = basicNode.Value;
                    }
                }
                else
                {
                    // If no provider can be created for the GUID, an error is reported through the
                    // message service and this node keeps its value. The walk still goes on into
                    // its children.
                    string msg =
                        String.Format(Strings.NoIInitialValueProvider_Error, providerGuid);
                    APEnvironment.MessageService.Error(msg, "VisualEditor_NoIInitialValueProvider_Error");
                }
            }

            int childCount = typeNode.ChildCount;
            if (childCount > 0)
            {
                for (int i = 0; i < childCount; i++)
                {
                    DetermineInitialValues(element, typeNode.GetChild(i));
                }
            }
        }      
        
        /// <summary>
        /// Attach the visualization editor to this element.
        /// </summary>
        /// <param name="element">Element to attach to.</param>
        internal void AttachToElement(IVisualElem element)
        {
            // Only one hotkey event is subscribed per element. The access-rights event of
            // IVisualElem18 takes priority over the plain IVisualElem7 event.
            System.Diagnostics.Debug.Assert(element != null);
            element.ElementChanged += OnVisualElementChanged;
            if (element is IVisualElem18)
            {
                (element as IVisualElem18).HotkeysWithAccessRightsChanged += OnVisualElementHotkeysWithAccessRightsChanged;
            }
            else if (element is IVisualElem7)
            {
                (element as IVisualElem7).HotkeysChanged += OnVisualElementHotkeysChanged;
            }
        }

        /// <summary>
        /// Detach the visualization editor from this element.
        /// </summary>
        /// <param name="element">Element to detach from.</param>
        internal void DetachFromElement(IVisualElem element)
        {
            // This mirrors AttachToElement branch for branch, so the handler removed here is the
            // same one that was added there.
            System.Diagnostics.Debug.Assert(element != null);
            element.ElementChanged -= OnVisualElementChanged;
            if (element is IVisualElem18)
            {
                (element as IVisualElem18).HotkeysWithAccessRightsChanged -= OnVisualElementHotkeysWithAccessRightsChanged;
            }
            else if (element is IVisualElem7)
            {
                (element as IVisualElem7).HotkeysChanged -= OnVisualElementHotkeysChanged;
            }
        }

        /// <summary>
        /// Handle the change of the hotkeys of a visualization element. Connected with the element at
        /// <see cref="AttachToElement"/>.
        /// </summary>
        /// <param name="sender">Visualization element.</param>
        /// <param name="e">Special event arguments.</param>
        private void OnVisualElementHotkeysChanged(object sender, VisualElementHotkeyConfigurationChangedEventArgs e)
        {
            // Null arguments are ignored.
            if (e == null)
            {
                return;
            }

            if (GetObjectToModify() == null) // Check if vo. is locked
            {
                return;
            }

            // The plain-args path passes null for the extended arguments and false for the flag.
            HandleOnVisualElementHotkeysChangedEvent(sender, e, null, false);
        }

        private void OnVisualElementHotkeysWithAccessRightsChanged(object sender, VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights e)
        {
            if (e == null)
            {
                return;
            }

            if (GetObjectToModify() == null) // Check if vo. is locked
            {
                return;
            }

            // The access-rights path passes null for the plain arguments and true for the flag.
            // Only the matching argument is read downstream.
            HandleOnVisualElementHotkeysChangedEvent(sender, null, e, true);
        }


        /// <summary>
        /// Applies a hotkey change reported by an element to the visual object's hotkey
        /// configuration. bAccessRight decides which of e or eExtended is used, and the other one
        /// is null. Nothing happens when the object has no hotkey configuration or the reporting
        /// element id cannot be found.
        /// </summary>
        private void HandleOnVisualElementHotkeysChangedEvent(object sender, VisualElementHotkeyConfigurationChangedEventArgs e, VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights eExtended, bool bAccessRight)
        {
            IVisualObject4 vo = CurrentVisualObject as IVisualObject4;
            if (vo != null && vo.Hotkeys != null)
            {
                IVisualElem7 element = null;
                if (!bAccessRight)
                {
                    // FindElementById also matches sub-elements of groups. In that case it returns
                    // the group, so the group is the element updated below.
                    element = FindElementById(e.ElementId) as IVisualElem7;
                    if (element == null)
                    {
                        // Could not find element.
                        return;
                    }
                }
                else
                {
                    element = FindElementById(eExtended.ElementId) as IVisualElem7;
                    if (element == null)
                    {
                        // Could not find element.
                        return;
                    }
                }                

                // The helper works directly on the visual object's hotkey collection.
                HotkeysFromElementHelper helper =
                    new HotkeysFromElementHelper(vo.Hotkeys);
                bool isResetAll;
                bool bUpdatedSuccessful = false;

                if (!bAccessRight)
                {
                    bUpdatedSuccessful = helper.Update(e, out isResetAll);
                }
                else
                {
                    bUpdatedSuccessful = helper.UpdateWithAccessRights(eExtended, out isResetAll);
                }

                // Listeners are notified and the property view is refreshed only when the helper
                // reports a change. isResetAll is only read in that case.
                if (bUpdatedSuccessful)
                {
                    RaiseHotkeysReload();
                    if (isResetAll)
                    {
                        // After a reset-all, the element's region is redrawn.
                        element.Update(VisualUpdateFlags.Region);
                    }
                    UpdatePropertyView();
                }
            }
        }       

        /// <summary>
        /// Raised by RaiseHotkeysReload after a hotkey configuration change has been applied.
        /// </summary>
        internal event EventHandler HotkeysReload;


        /// <summary>
        /// Only top-level elements of the current list are visited here, not nested ones. Each one
        /// that implements IVisualElem7 gets its region updated.
        /// </summary>
        internal void HotkeysModified()
        {
            if (CurrentVisualElemList != null)
            {
                foreach (IVisualElem elem in CurrentVisualElemList)
                {
                    if (elem is IVisualElem7)
                    {
                        elem.Update(VisualUpdateFlags.Region);
                    }
                }
            }
            UpdatePropertyView();
        }

        /// <summary>
        /// Replaces the providers used for hotkeys and target constraints. All four target caches
        /// and the constraint array are cleared first. When several providers of the same kind are
        /// passed, the last one wins for the stored reference, while constraints are gathered from
        /// every constraints provider.
        /// </summary>
        internal void AssignAvailableTargetProviders(IAvailableTargetProvider[] providers)
        {
            _targetConstraints = null;
            _htAvailableTargetVisualElements.Clear();
            _htAdditionalAvailableTargetVisualElements.Clear();
            _htNotAvailableTargetVisualElements.Clear();
            _htInverseAvailableTargetVisualElements.Clear();
            bool needUpdate = false;

            List<IVisualElemTargetConstraint> lstConstraints = new List<IVisualElemTargetConstraint>();
            // A null providers array makes this foreach throw a NullReferenceException.
            foreach (IAvailableTargetProvider provider in providers)
            {
                if (provider is IAvailableHotkeysProvider)
                {
                    _hotkeysProvider = provider as IAvailableHotkeysProvider;
                }
                else if (provider is IAvailableTargetConstraintsProvider)
                {
                    _targetConstraintsProvider = provider as IAvailableTargetConstraintsProvider;
                    // The constraints are read through the TargetConstraints property right after
                    // the provider field has been set.
                    lstConstraints.AddRange(TargetConstraints);
                    InvalidateToolBox();
                    // Each constraints provider triggers a toolbox invalidation and a region
                    // update of every element in the flattened list.
                    IFlatVisualElementList flatVisualElementList = APEnvironment.CreateFlatVisualElementWrapper();
                    flatVisualElementList.Initialize(CurrentVisualElemList);
                    foreach (IVisualElem elem in flatVisualElementList)
                    {
                        elem.Update(VisualUpdateFlags.Region);
                    }
                    needUpdate = true;
                }
            }

            // Without any constraints provider, the regions are still updated once, so hotkey-only
            // changes are redrawn too.
            if(!needUpdate)
            {
                IFlatVisualElementList flatVisualElementList = APEnvironment.CreateFlatVisualElementWrapper();
                flatVisualElementList.Initialize(CurrentVisualElemList);
                foreach (IVisualElem elem in flatVisualElementList)
                {
                    elem.Update(VisualUpdateFlags.Region);
                }
            }
            
            // _targetConstraints stays null when no constraints were collected, and the renderer
            // then receives null.
            if (lstConstraints.Count > 0)
            {
                _targetConstraints = lstConstraints.ToArray();
            }
            _offlineRenderer.TargetConstraints = _targetConstraints;
            // The cached editor context is dropped so it no longer reflects the previous
            // providers.
            _editorCtx = null;
        }

        internal IAvailableHotkeysProvider HotkeysProvider
        {
            get { return _hotkeysProvider; }
        }

        /// <summary>
        /// Every element of the object's flattened list is handed the current editor context or
        /// provider data. A null object or element list does nothing.
        /// </summary>
        internal void AssignToElementsForReading(IVisualObject vo)
        {
            if ((vo != null) && (vo.VisualElemList != null))
            {
                IFlatVisualElementList flatVisualElementList = APEnvironment.CreateFlatVisualElementWrapper();
                flatVisualElementList.Initialize(vo.VisualElemList);
                foreach (IVisualElem elem in flatVisualElementList)
                {
                    AssignToElementForReading(elem);
                }
            }
        }

        private void AssignToElementForReading(IVisualElem elem)
        {
            // IVisualElem12 elements receive the whole editor context in one call. Older elements
            // get target constraints and hotkey information separately, through the interfaces
            // they implement.
            IVisualElem12 visuElem12 = elem as IVisualElem12;
            if (visuElem12 != null)
            {
                visuElem12.SetEditorContext(EditorContext);
            }
            else
            {
                // Target constraints are only passed on when providers have supplied some.
                if (_targetConstraints != null)
                {
                    if (elem is IVisualElem8)
                    {
                        (elem as IVisualElem8).SetTargetConstraints(_targetConstraints);
                    }
                }

                if (elem is IVisualElem7)
                {
                    (elem as IVisualElem7).SetHotkeysInformation(_hotkeysProvider, CurrentHotkeysConfiguration);
                }
            }
        }

        internal IHotkeysConfiguration CurrentHotkeysConfiguration
        {
            get
            {
                // Returns null when the current visual object does not implement IVisualObject4.
                IVisualObject4 vo = CurrentVisualObject as IVisualObject4;
                if (vo == null)
                {
                    return null;
                }

                return vo.Hotkeys;
            }
        }

        internal void RaiseHotkeysReload()
        {
            if (HotkeysReload != null)
            {
                HotkeysReload(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Linear search of the flattened list for the first element whose identification equals
        /// gdIdent. Returns null if none matches.
        /// </summary>
        private IVisualElem FindElementByIdentification(Guid gdIdent)
        {
            IFlatVisualElementList flatVisualElementList = APEnvironment.CreateFlatVisualElementWrapper();
            flatVisualElementList.Initialize(CurrentVisualElemList);
            foreach (IVisualElem visualElement in flatVisualElementList)
            {
                if (visualElement.Identification == gdIdent)
                {
                    return visualElement;
                }
            }
            return null;
        }

        internal  IVisualElem FindElementById(int iId)
        {
            IVisualElem visualElemToSelect;
            IVisualElem visualElemContainingPosition;
            // The containing-position result is discarded. For a sub-element of a group, this
            // overload therefore returns the group.
            FindElementById(iId, out visualElemToSelect, out visualElemContainingPosition);

            return visualElemToSelect;
        }
        
        /// <summary>
        /// Searches the flattened list for an element with the given id. A direct match is returned
        /// in both out parameters. A match among an IVisualElem8's sub-elements returns the parent
        /// in visualElemToSelect and the sub-element in visualElemContainingPosition. Returns
        /// false, with both set to null, when nothing matches.
        /// </summary>
        internal bool FindElementById(int iId, out IVisualElem visualElemToSelect, out IVisualElem visualElemContainingPosition)
        {
            IFlatVisualElementList flatVisualElementList = APEnvironment.CreateFlatVisualElementWrapper();
            flatVisualElementList.Initialize(CurrentVisualElemList);
            foreach (IVisualElem visualElement in flatVisualElementList)
            {
                IVisualElem6 visu6 = visualElement as IVisualElem6;
                if ((visu6 != null) && (visu6.Id == iId))
                {
                    visualElemToSelect = (visu6 as IVisualElem);
                    visualElemContainingPosition = (visu6 as IVisualElem);
                    return true;
                }
                else
                {
                    // #22732 If visElem is TVisuElemGroup or derived TVisuElemGroup, try to find elem in TVisuElemGroups child elems.
                    IVisualElem8 visu8 = (visualElement as IVisualElem8);
                    if (visu8 != null)
                    {
                        // The sub-elements are checked only after the parent's own id did not
                        // match.
                        foreach (IVisualElem childElem in visu8.GetSubElements())
                        {
                            visu6 = childElem as IVisualElem6;
                            if ((visu6 != null) && (visu6.Id == iId))
                            {
                                visualElemToSelect = visualElement;
                                visualElemContainingPosition = (visu6 as IVisualElem);
                                return true;
                            }
                        }
                    }
                }
            }

            visualElemToSelect = null;
            visualElemContainingPosition = null;
            return false;
        }

        /// <summary>
        /// Reference search in the flattened list. Returns -1 if the element is not found or does
        /// not implement IVisualElem6.
        /// </summary>
        public int FindElementId(IVisualElem elem)
        {
            IFlatVisualElementList flatVisualElementList = APEnvironment.CreateFlatVisualElementWrapper();
            flatVisualElementList.Initialize(CurrentVisualElemList);
            int nId = -1;
            foreach (IVisualElem visualElement in flatVisualElementList)
            {
                if (elem == visualElement)
                {
                    IVisualElem6 visu6 = elem as IVisualElem6;
                    if (visu6 != null)
                    {
                        return visu6.Id;
                    }
                }
            }
            return nId;
        }

        /// <summary>
        /// Only top-level positions are searched. A nested element gives -1 even when it exists.
        /// </summary>
        public int FindElementIndex(IVisualElem elem)
        {
            IVisualElemList elemList = CurrentVisualElemList;
            for (int i = 0; i < elemList.Count; i++)
            {
                if (elem == elemList.GetVisualElem(i))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Clears the whole selection first. An nSel of -1 or -2 means no current position: forward
        /// selects index 0 and backward selects the last index. With an empty list, -1 is returned
        /// and nothing is selected.
        /// </summary>
        private int SelectNextElement(IVisualElemList elemList, int nSel, bool bBackward)
        {
            elemList.SelectAll(false);

            if ((nSel == -1) || (nSel == -2))
            {
                int nNewSel = -1;

                if (bBackward)
                {
                    if (elemList.Count > 0)
                    {
                        nNewSel = elemList.Count - 1;
                    }
                }
                else if (elemList.Count > 0)
                {
                    nNewSel = 0;
                }

                if (nNewSel > -1)
                {
                    elemList.GetVisualElem(nNewSel).Selected = true;
                }
                return nNewSel;
            }
            return SelectNextElementByIndex(elemList, nSel, bBackward);
        }

        /// <summary>
        /// Moves one step with wrap-around. Example with 5 elements: forward from 4 wraps to 0,
        /// backward from 0 or from an out-of-range value goes to 4, and backward from 3 goes to 2.
        /// </summary>
        private int SelectNextElementByIndex(IVisualElemList elemList, int nOwnNumber, bool bBackward)
        {
            int nIndex = 0;
            int nNewSel = -1;

            if (bBackward)
            {
                nIndex = nOwnNumber;
                if ((nIndex > elemList.Count - 1) || (nIndex <= 0))
                {
                    nIndex = elemList.Count - 1;
                }
                else
                {
                    nIndex--;
                }
                nNewSel = nIndex;
                elemList.GetVisualElem(nNewSel).Selected = true;
            }
            else
            {
                nIndex = nOwnNumber;
                if (nIndex >= elemList.Count - 1)
                {
                    nIndex = 0;
                }
                else
                {
                    nIndex++;
                }
                nNewSel = nIndex;
                elemList.GetVisualElem(nNewSel).Selected = true;
            }

            // If the step lands on the starting index, as in a one-element list going forward from
            // 0, -1 is returned. That element remains selected by the earlier assignment.
            if (nIndex == nOwnNumber)
            {
                return -1;
            }

            elemList.GetVisualElem(nNewSel).Selected = true;

            return nNewSel;
        }

        private bool HasSelectedElements()
        {
            // While online, this always reports no selection, whatever the list holds.
            if (IsOnline())
            {
                return false;
            }
            IVisualElemList elemList = CurrentVisualElemList;
            return elemList.SelectedElements.Length != 0;
        }

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                return Icons.VisuIconSmall;
            }
        }

        public DockingPosition PossibleDockingPositions
        {
            get
            {
                return DockingPosition.Document;
            }
        }
        /// <summary>
        /// Reads the TypeGuidAttribute declared on VisualEditor. Indexing [0] throws if the
        /// attribute is missing.
        /// </summary>
        public static Guid TypeGuid
        {
            get
            {
                return ((TypeGuidAttribute)typeof(VisualEditor).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }

		protected override void Dispose( bool disposing )
		{
			// Owned components and the zoom control are disposed only on explicit disposal, not on
			// finalization.
			if( disposing )
			{
                if (components != null)
                {
                    components.Dispose();
                }

				this._zoomControl.Dispose();
			}
			base.Dispose( disposing );
		}
        
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VisualEditor));
			this.SuspendLayout();
			// 
			// VisualEditor
			// 
            this.AllowDrop = true;
			resources.ApplyResources(this, "$this");
			this.Name = "VisualEditor";
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragEnter);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.OnDragOver);
			this.ResumeLayout(false);

		}		
		#endregion

        /// <summary>
        /// Always returns null.
        /// </summary>
        public IPropertyNode GetPropertyRootNode()
        {
            return null;
        }

        /// <summary>
        /// Returns the element name of the first selected top-level element, or an empty string
        /// when none is selected.
        /// </summary>
        public string ProviderName
        {
            get
            {
                for (int i = 0; i < CurrentVisualElemList.Count; i++)
                {
                    if (CurrentVisualElemList[i].Selected)
                    {
                        return CurrentVisualElemList[i].ElementName;
                    }
                }
                return "";
            }
        }

        /// <summary>
        /// Walks up from parentNode to the nearest node, itself included, whose item has a
        /// non-empty category. Returns an empty string when no ancestor has one.
        /// </summary>
        private string FindParentCategory(IPropertyViewNode parentNode)
        {
            while (parentNode != null)
            {
                if (!string.IsNullOrEmpty(parentNode.Item.Category))
                {
                    return parentNode.Item.Category;
                }
                parentNode = parentNode.ParentNode;
            }
            return string.Empty;
        }

        /// <summary>
        /// A node counts as the input configuration root if its item is named "Inputs" or its tag
        /// is the string "InputConfigurationRoot".
        /// </summary>
        private bool IsInputConfigurationRootNode(IPropertyViewNode node)
        {
            Debug.Assert(node != null);
            return node.Item.Name == "Inputs"
                || (node.Item.Tag is string && (string)node.Item.Tag == "InputConfigurationRoot");
        }

        /// <summary>
        /// Recursively narrows each child's category to the parts its parent's inherited category
        /// also contains, rewrites the child's category in place, and adds every resulting part to
        /// categories once. A child or parent without a category leaves the child's category as it
        /// is.
        /// </summary>
        private void FilterChildCategories(IPropertyViewNode2 parentNode, List<string> categories)
        {
            if (parentNode != null)
            {
                for (int i = 0; i < parentNode.ChildCount; i++)
                {
                    IPropertyViewNode childNode = parentNode.GetChild(i);
                    string sCat = childNode.Item.Category;
                    string sParentCat = FindParentCategory(parentNode);
                    // An input root child is treated as if its parent's category were "Input", but
                    // only while categories does not yet hold the default category.
                    if(IsInputConfigurationRootNode(childNode) && !categories.Contains(SpecialVisuElemCategories.DefaultCategory))
                    {
                        sParentCat = "Input";
                    }
                    
                    if (parentNode != null && !string.IsNullOrEmpty(sParentCat) && !string.IsNullOrEmpty(sCat))
                    {
                        // multiple categories possible, compare for each
                        string[] splits = sCat.Split('|');
                        List<string> lstNewMultipleCategory = new List<string>();
                        for (int j = 0; j < splits.Length; j++)
                        {
                            // This is a substring test on the parent's category string, not a
                            // match on its split parts. Example: parent "A|B", child "B|C" becomes
                            // "B", and a child of only "C" is cleared to an empty string.
                            if (sParentCat.Contains(splits[j]))
                            {
                                lstNewMultipleCategory.Add(splits[j]);
                            }
                        }
                        if (lstNewMultipleCategory.Count > 0)
                        {
                            sCat = lstNewMultipleCategory[0];
                            for (int j = 1; j < lstNewMultipleCategory.Count; j++)
                            {
                                sCat = sCat + "|" + lstNewMultipleCategory[j];
                            }
                            // if parentCategory contains column but current one does not, put to both categories
                            // #47106
                            if((!lstNewMultipleCategory.Contains(SpecialVisuElemCategories.ColumnsCategory)) && 
                                (sParentCat.Contains(SpecialVisuElemCategories.ColumnsCategory)))
                            {
                                sCat = sCat + "|" + SpecialVisuElemCategories.ColumnsCategory;  
                            }
                        }
                        else
                        {
                            sCat = "";
                        }
                    }
                    if (!string.IsNullOrEmpty(sCat))
                    {
                        string[] lstCats = sCat.Split('|');
                        for (int k = 0; k < lstCats.Length; k++)
                        {
                            if (!categories.Contains(lstCats[k]))
                            {
                                categories.Add(lstCats[k]);
                            }
                        }
                    }
                    // The filtered category is written back before recursing, so grandchildren
                    // inherit the narrowed value through FindParentCategory.
                    childNode.Item.Category = sCat;
                    this.FilterChildCategories(childNode as IPropertyViewNode2, categories);
                }
            }
        }

        public IPropertyViewNode[] PropertyRootNodes
        {
            get
            {
                ArrayList nodes = new ArrayList();
                List<Guid> selectedIds = new List<Guid>();
                // The shared category list is rebuilt on every read, and the category filtering
                // rewrites each node's categories as a side effect.
                _lstCategories.Clear();
                // Without an element list or a primary project, an empty array is returned and the
                // remembered selection ids are cleared.
                if (CurrentVisualElemList != null && APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    foreach (IVisualElem elem in CurrentVisualElemList.SelectedElements)
                    {
                        IPropertyViewNode node = (IPropertyViewNode)elem.GetPropertyRootNode();
                        this.FilterChildCategories((IPropertyViewNode2)node, _lstCategories);
                        nodes.Add(node);
                        selectedIds.Add(elem.Identification);
                    }
                }
                IPropertyViewNode[] retNodes = new IPropertyViewNode[nodes.Count];
                nodes.CopyTo(retNodes);
                // The identifications of the elements whose nodes were returned are kept in
                // _lastPropertyViewSelectedIds, in the same order as the nodes.
                _lastPropertyViewSelectedIds = selectedIds.ToArray();
                return retNodes;
            }
        }

	}
}
