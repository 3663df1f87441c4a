using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using _3S.ElreVia.Controls.Common;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.MessageStorage;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.OnlineHelp;
// using _3S.ElreVia.Core.OptionStorage; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.Core.Printing;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.ImagePool;
// using _3S.ElreVia.Objects; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.OnlineUI;
// using _3S.ElreVia.OptionStorage; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.PInvoke;
using _3S.ElreVia.PropertyView;
using _3S.ElreVia.PropertyView2;
// using _3S.ElreVia.PropertyView.Objects.PropertyViewNodes; // host namespace that nothing here uses (the stand-in has no type in it)
// using _3S.ElreVia.TargetSettings; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.ToolBox;
using _3S.ElreVia.VisualElem;
// using _3S.ElreVia.VisualElem.Commands.CommandManager; // host namespace that nothing here uses (the stand-in has no type in it)
// using _3S.ElreVia.VisualElem.Objects.InternalElements; // host namespace that nothing here uses (the stand-in has no type in it)
// using _3S.ElreVia.VisualElem.Objects.MemberAccess; // host namespace that nothing here uses (the stand-in has no type in it)
// using _3S.ElreVia.VisualElem.ToolBoxItemHandling; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.VisualObject;
// using _3S.ElreVia.VisualObject.Objects; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.VisualStyles;
using Cursors = System.Windows.Forms.Cursors;
using DataFormats = System.Windows.Forms.DataFormats;
using DataObject = System.Windows.Forms.DataObject;
using DialogResult = System.Windows.Forms.DialogResult;
using DrawItemEventArgs = System.Windows.Forms.DrawItemEventArgs;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using UserControl = System.Windows.Forms.UserControl;

using _3S.ElreVia.VisualEditor;
namespace PELTELOR.ElreVia.VisualEditor
{
    #region - Class VisualEditor -
    public partial class VisualEditor : UserControl, IVisualEditor3, IVisualEditorCopyPasteCounter
    {
        /// <summary>
        /// Updates the frame parameters.
        /// </summary>
        /// <param name="elem6">The elem6.</param>
        /// <param name="frameinfo">The VisualFrameInfo.</param>
        private void ShowUpdateFrameParametersDialog(IVisualElem6 elem6, IVisualFrameInfo frameinfo)
        {
            int iProject = 0;
            Guid g = Guid.Empty;
            try
            {
                // Only the first contained visualization of the frame is resolved. The dialog is
                // skipped when it cannot be found in the project context of this object's parent.
                if (((IVisualObjectSearchAlgorithms2)APEnvironment.CreateVisualizationAlgorithmHelper()).FindVisualization(frameinfo.ContainedVisualizations[0], _metaObject.ProjectHandle, _metaObject.ParentObjectGuid, out iProject, out g))
                {
                    IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
                    IVisualInterfaceService interfaceService = APEnvironment.CreateVisualInterfaceService();
                    IVisualObject visu = APEnvironment.ObjectMgr.GetObjectToRead(iProject, g).Object as IVisualObject;
                    interfaceService.Initialize(visu);
                    var variables = interfaceService.GetVariables(GetVariablesRequest.All);
                    // The dialog appears only for visualizations without hierarchical properties
                    // that have at least one variable to parameterize.
                    if (!ContainsHierarchicalProperties(visu) && ContainsVariablesToParameterize(variables))
                    {
                        var ufp = new UpdateFrameParametersDialog(iProject, g, false, metaObjectStub, elem6);
                        // The dialog's position and state are kept under this fixed GUID, so it
                        // reopens where the user last left it.
                        var id = new Guid("{CFDA47B4-32C3-4786-88CD-EAC308A810F3}");
                        DialogHelper.RestoreStateWithPosition(ufp, id);
                        ufp.ShowDialog(APEnvironment.FrameForm);
                        DialogHelper.StoreState(ufp, id);
                    }
                }
            }
            catch (UpdateFrameParametersNothingToDoException)
            {
            }
        }

        ///<summary>Handles the chose image action.</summary>
        internal void ExecuteChooseImage()
        {
            IVisualElem[] selection = CurrentVisualElemList.SelectedElements;
            // Exactly one element named "Image" must be selected, and it must implement
            // IVisualElem6. Otherwise InvalidOperationException is thrown.
            if (selection.Length != 1 || (selection[0].ElementName != "Image"))
                throw new InvalidOperationException(Strings.SingleSelectedImageNecessary);
            IVisualElem6 elem = selection[0] as IVisualElem6;
            if (elem == null)
                throw new InvalidOperationException("Implementation of IVisualElem6 necessary");

            if (elem is IVisualElem8)
            {
                // An image that already has a non-empty m_stStaticID is left unchanged and no
                // dialog is shown.
                IVisualElemMember member = ((IVisualElem8)elem).GetVisualElemMember("m_stStaticID", false, null);
                if (member != null && !string.IsNullOrEmpty(member.Value.ToString()))
                    return;
            }

            IImagePoolInputAssistantHelper helper = APEnvironment.CreateInputAssistantImagePoolTreeTableViewEditor();
            helper.Initialize(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
            string result = helper.OpenImagePoolInputAssistantDialog(null, this, string.Empty);
            // An empty result from the dialog leaves the image rectangle unchanged.
            if (!String.IsNullOrEmpty(result))
                SetImageRect(result, elem);
        }

        ///<summary>Handles the group action.</summary>
        internal void GroupSelectedElements()
        {
            // Selected elements are passed to the action by identification, not by reference.
            List<Guid> groupedIDs = new List<Guid>();
            // Collect all Elements that shall be grouped
            foreach (IVisualElem elem in CurrentVisualElemList.SelectedElements)
                groupedIDs.Add(elem.Identification);

            SetUseNonCompactElementId();

            // Group Action
            int v = UniqueId;
            // Grouping runs as a single undoable action using the id read from UniqueId.
            PerformUndoActions(new IUndoableAction[] { new GroupSelectedElementsAction(this, groupedIDs.ToArray(), v) }, true);
            Invalidate();
        }

        ///<summary>Handles the ungroup action.</summary>
        internal void UngroupSelectedGroups()
        {
            // Only selected group elements are ungrouped. Other selected elements are ignored.
            IVisualElem[] selected = CurrentVisualElemList.SelectedElements.Where(delegate(IVisualElem elem)
            {
                return Utilities.IsGroupElement(elem);
            }).ToArray();

            // Ungroup Action
            PerformUndoActions(new IUndoableAction[] { new UngroupSelectedGroupsAction(this, selected) }, true);
            Invalidate();
        }

        /// <summary> Determines if a selected Element is positioned in a group Element's surrounding rectangle.</summary>
        /// <param name="surrRect"> Surrounding rectangle the Element has to be situated in.</param>
        /// <param name="elemGroup"> Group Element to check for Element's position.</param>
        /// <param name="elemToInsert">Selected Element.</param>
        /// <param name="bIsInGroup">Return value</param>
        private void IsInGroupLocation(Rectangle surrRect, IVisualElem elemGroup, IVisualElem elemToInsert,
                                               out bool bIsInGroup, out Guid ident, out bool alreadyContained)
        {
            bIsInGroup = false;
            ident = Guid.Empty;
            alreadyContained = false;
            IsInGroupLocationRecursive(surrRect, elemGroup, elemToInsert, ref bIsInGroup, ref ident, ref alreadyContained);
        }

        private void IsInGroupLocationRecursive(Rectangle surrRect, IVisualElem elemGroup, IVisualElem elemToInsert, 
            ref bool bIsInGroup, ref Guid ident, ref bool alreadyContained)
        {
            Rectangle r = new Rectangle();
            IVisualElem13 gecko = elemGroup as IVisualElem13;
            if (null == gecko)
                return;
            ScaledElementPropertiesCache.DetermineFrameType(elemGroup.DescriptionTree);
            gecko.GetRect(ref r, true, true, true);
            // A group counts only when it fully contains surrRect, and an element never counts as
            // its own group.
            if (r.Contains(surrRect) && elemToInsert != elemGroup)
            {
                bIsInGroup = true;
                ident = elemGroup.Identification;
                IVisualElem13 g2 = elemToInsert as IVisualElem13;
                // alreadyContained checks only the direct parent, not deeper ancestors.
                alreadyContained = g2 != null && g2.NestedElementParent == elemGroup;
            }

            // Nested groups are visited after their parent and overwrite ident. The innermost, and
            // among siblings the last, containing group is the one reported.
            foreach (IVisualElem elem in gecko.NestedElements)
            {
                if (Utilities.IsGroupElement(elem) && elem is IVisualElem13)
                    IsInGroupLocationRecursive(surrRect, elem, elemToInsert, ref bIsInGroup, ref ident, ref alreadyContained);
            }
        }

        internal bool HasSameNestedElementParent()
        {
            bool bDummy;
            return HasSameNestedElementParent(CurrentVisualElemList.SelectedElements, out bDummy);
        }

        internal bool HasSameNestedElementParent(out bool bHasParent)
        {
            return HasSameNestedElementParent(CurrentVisualElemList.SelectedElements, out bHasParent);
        }

        ///<summary>Determines if elements have same nested elements parent.</summary>
        ///<param name="elems">The selected elements to compare.</param>
        ///<param name="bHasParent">Indicates whether the elements have the same parent or even do not have one.</param>
        internal bool HasSameNestedElementParent(IVisualElem[] elems, out bool bHasParent)
        {
            bHasParent = false;
            // An empty selection reports false, and callers rely on this before they index the
            // first selected element.
            if (elems.Length < 1)
                return false;
            IVisualElem reference = null;
            int iCount = 0;
            foreach (IVisualElem elem in elems)
            {
                IVisualElem13 gecko = elem as IVisualElem13;
                // Any element that is not IVisualElem13 makes the whole selection fail. This is
                // why callers may later cast every selected element to IVisualElem13 without
                // checking.
                if (gecko == null)
                    return false;
                // The first element fixes the reference parent, which may be none. A later element
                // fails the check if it has no parent while the first had one, has a parent while
                // the first had none, or has a different parent. With two top-level elements the
                // result is true and bHasParent is false.
                if ((gecko.NestedElementParent != null) && (reference == null) && (iCount == 0))
                    reference = gecko.NestedElementParent;
                else if ((gecko.NestedElementParent == null) && (reference != null))
                    return false;
                else if ((gecko.NestedElementParent != null) && (reference == null) && (iCount != 0))
                    return false;
                else if ((gecko.NestedElementParent != null) && (reference != null) && (iCount != 0) && (gecko.NestedElementParent != reference))
                    return false;
                iCount++;
            }
            bHasParent = reference != null;
            return true;
        }

        /// <summary>
        ///  Method is called before any other handling on an element is done.
        ///
        ///  Decides whether group or ungroup action should be executed from current visu element selection
        ///  and then handle this. The inner representation will be replaced within according undo actions.
        ///</summary>
        private void GroupOrUngroupIfNecessary(bool shiftPressed)
        {
            CheckForGroupUngroupAction(
                shiftPressed,
                (group, affectedElems) => AddElementsToGroup(group, affectedElems.ToArray()),
                (group, affectedElems, moveOnly) => RemoveElementsFromGroup(group, affectedElems.ToArray(), moveOnly));
        }

        private void CheckForGroupUngroupAction(bool shiftPressed, GroupHandler groupHandler,
            UngroupHandler ungroupHandler)
        {
            Debug.Assert(groupHandler != null, "groupHandler != null");
            Debug.Assert(ungroupHandler != null, "ungroupHandler != null");

            bool bHasParent;
            // Nothing happens unless all selected elements share one parent or none has a parent.
            // That check also guarantees that selectedElements[0] exists and that the
            // IVisualElem13 casts below succeed.
            if (!HasSameNestedElementParent(CurrentVisualElemList.SelectedElements, out bHasParent))
                return;
            List<Guid> selectedIDs = new List<Guid>();
            foreach (IVisualElem elem in CurrentVisualElemList.SelectedElements)
                selectedIDs.Add(elem.Identification);

            List<IVisualElem> selectedElements = new List<IVisualElem>();
            selectedElements.AddRange(CurrentVisualElemList.SelectedElements);

            IVisualElem13 rep = selectedElements[0] as IVisualElem13;
            
            Rectangle r = new Rectangle();
            foreach (IVisualElem elem in selectedElements)
            {
                Rectangle other = new Rectangle();
                ((IVisualElem13)elem).GetRect(ref other, true, true, true);
                // Rectangle.Empty marks "no rectangle yet", so r ends up as the union of all
                // selected element bounds. For example, (0,0,10,10) and (20,5,10,10) give
                // (0,0,30,15).
                if (r == Rectangle.Empty)
                    r = other;
                else
                    r = Rectangle.Union(other, r);
            }

            if (bHasParent)
            {
                // Leaving or re-entering a parent is only handled when the common parent is a
                // GroupBox whose frame type is StdScaledFrame.
                if (ScaledElementPropertiesCache.DetermineFrameType(((IVisualElem13)selectedElements[0]).NestedElementParent.DescriptionTree) == ScaleType.StdScaledFrame && ((IVisualElem13)selectedElements[0]).NestedElementParent.ElementName == "GroupBox")
                {
                    Rectangle p = new Rectangle();
                    if (rep.NestedElementParent is IVisualElem13)
                        ((IVisualElem13)rep.NestedElementParent).GetRect(ref p, true, true, true);
                    else
                    {
                        // Without the IVisualElem13 overload, the parent rectangle is moved to the
                        // origin. Only its size then bounds the selection.
                        rep.NestedElementParent.GetRect(ref p, true, true);
                        p.X = 0;
                        p.Y = 0;
                    }
                    // When the selection's bounds are no longer fully inside the parent, the
                    // elements are taken out of it with the move flag set instead of being
                    // deleted.
                    if (!p.Contains(r))
                    {
                        ungroupHandler(rep.NestedElementParent.Identification, selectedIDs.ToArray(), true);
                    }
                    else
                    {
                        Guid parentIdent = rep.NestedElementParent.Identification;
                        Guid groupIdent;
                        bool bIsInGroup;
                        bool alreadyContained;
                        IsInGroupLocation(r, rep.NestedElementParent, selectedElements[0], out bIsInGroup, out groupIdent, out alreadyContained);
                        // When the selection is still inside the parent but lies in a different
                        // nested group that does not yet hold it, the elements first leave the
                        // current parent. The loop below can then add them to that group.
                        if (groupIdent != Guid.Empty && parentIdent != groupIdent && !alreadyContained && ShouldAddElemToGroup(groupIdent, shiftPressed))
                        {
                            UngroupHandler ungroup = ungroupHandler;
                            ungroup(rep.NestedElementParent.Identification, selectedIDs, true);
                        }
                    }
                }
            }

            // The loop runs over a copy, so changes the group handler makes to the element list
            // cannot disturb the enumeration.
            List<IVisualElem> allElems = new List<IVisualElem>();
            foreach (IVisualElem element in CurrentVisualElemList)
            {
                allElems.Add(element);
            }

            foreach (IVisualElem elem in allElems)
            {
                // Only unselected group elements are candidates, and the first selected element is
                // skipped, so the selection is never offered to itself. The handler may run once
                // for each top-level group that contains the selection.
                if (Utilities.IsGroupElement(elem) && elem is IVisualElem13 && elem != selectedElements[0] && !elem.Selected)
                {
                    Guid groupident;
                    bool bIsInGroup;
                    bool alreadyContained;
                    IsInGroupLocation(r, elem, selectedElements[0], out bIsInGroup, out groupident, out alreadyContained);
                    if (bIsInGroup && !alreadyContained && ShouldAddElemToGroup(groupident, shiftPressed))
                    {
                        GroupHandler group = groupHandler;
                        group(groupident, selectedIDs);
                    }
                }
            }
        }

        private bool ShouldAddElemToGroup(Guid groupIdent, bool shiftPressed)
        {
            IVisualElem group = FindElementByIdentification(groupIdent);
            // ! binds tighter than ^, and ^ tighter than &&, so this reads group != null &&
            // (!IsGroupElement(group, true) ^ shiftPressed). Without Shift, elements are added
            // only when that check is false for the group; holding Shift inverts the choice. A
            // group id that no longer resolves never accepts elements.
            return group != null && !Utilities.IsGroupElement(group, true) ^ shiftPressed;
        }

        internal void AddElementsToGroup(Guid gdGroup, Guid[] selectedIds)
        {
            // Add Action
            PerformUndoActions(new IUndoableAction[] { new AddElementsToGroupAction(this, selectedIds, gdGroup) }, true);
            Invalidate();
        }

        internal void RemoveElementsFromGroup(Guid gdGroup, Guid[] selectedIds, bool bMoveInsteadOfDelete)
        {
            // Remove Action
            PerformUndoActions(new IUndoableAction[] { new RemoveElementsFromGroupAction(this, selectedIds, gdGroup, bMoveInsteadOfDelete) }, true);
            Invalidate();
        }

        internal void MoveElementsInGroup(Guid gdGroup, Guid[] selectedIds, bool bMoveInsteadOfDelete)
        {
            // Move Action
            PerformUndoActions(new IUndoableAction[] { new RemoveElementsFromGroupAction(this, selectedIds, gdGroup, bMoveInsteadOfDelete) }, true);
            Invalidate();
        }
        
        internal void MoveElementsInGroupOrder(Guid gdGroup, Guid[] selectedIds, bool bInFront, bool bByOne)
        {
            // Move Action
            PerformUndoActions(new IUndoableAction[] { new MoveElementsInGroupAction(this, selectedIds, gdGroup, bInFront, bByOne) }, true);
            Invalidate();
        }

        /// <summary>
        /// Returns a reference to the alarm table element if exactly one alarm table
        /// element is selected for the actual visualization element list (VEL),
        /// otherwise 'null' will be returned.
        /// </summary>
        internal IVisualElem8 CurrentlySelectedAlarmTable
        {
            get
            {
                IVisualElem8 alarmTable = null;
                IVisualElem[] elements = CurrentVisualElemList.SelectedElements;
                // The type name is compared case-insensitively. The result is also null when the
                // single match does not implement IVisualElem8. The trace and banner properties
                // below follow the same rule.
                if (1 == elements.Length && elements[0].TypeName.Equals("VisuFbElemAlarmTable", StringComparison.OrdinalIgnoreCase))
                    alarmTable = elements[0] as IVisualElem8;
                return alarmTable;
            }
        }
        
        /// <summary>
        /// Returns a reference to the alarm banner element if exactly one alarm banner
        /// element is selected for the actual visualization element list (VEL),
        /// otherwise 'null' will be returned.
        /// </summary>
        internal IVisualElem8 CurrentlySelectedAlarmBanner
        {
            get
            {
                IVisualElem8 alarmBanner = null;
                IVisualElem[] elements = CurrentVisualElemList.SelectedElements;
                if (1 == elements.Length && elements[0].TypeName.Equals("VisuFbElemAlarmBanner", StringComparison.OrdinalIgnoreCase))
                    alarmBanner = elements[0] as IVisualElem8;
                return alarmBanner;
            }
        }

        /// <summary>
        /// Returns a reference to the trace element if exactly one trace
        /// element is selected for the actual visualization element list (VEL),
        /// otherwise 'null' will be returned.
        /// </summary>
        internal IVisualElem8 CurrentlySelectedTrace
        {
            get
            {
                IVisualElem8 trace = null;
                IVisualElem[] elements = CurrentVisualElemList.SelectedElements;
                if (1 == elements.Length && elements[0].TypeName.Equals("VisuFbElemRuntimeTrace", StringComparison.OrdinalIgnoreCase))
                    trace = elements[0] as IVisualElem8;
                return trace;
            }
        }

        /// <summary>
        /// Returns a reference to the trend element if exactly one trend element
        /// is selected for the actual visualization element list (VEL),
        /// otherwise 'null' will be returned.
        /// </summary>
        /// <remarks>
        /// When 'null' will be returned, then the integer value "index" contains '-1'.
        /// Otherwise the integer value "index" will be set up to the index of the selected trend element
        /// within all trend elements of the actual visualization element list (VEL).
        /// </remarks>
        /// <param name="iIndexOfTrendWithinAllTrends">
        /// See remarks.
        /// </param>
        /// <returns>
        /// See remarks.
        /// </returns>
        internal IVisualElem8 GetCurrentlySelectedTrend(out int iIndexOfTrendWithinAllTrends)
        {
            return GetCurrentlySelectedElement("VisuFbElemTrend", out iIndexOfTrendWithinAllTrends);
        }

        internal IVisualElem8 GetCurrentlySelectedXYChart(out int iIndexOfXYChartdWithinAllTrends)
        {
            return GetCurrentlySelectedElement("VisuFbElemXYChart", out iIndexOfXYChartdWithinAllTrends);
        }

        internal IVisualElem8 GetCurrentlySelectedElement(string elementName, out int iIndexOfWithinAllElements)
        {
            iIndexOfWithinAllElements = -1;
            IVisualElem8 element = null;
            IVisualElem[] elements = CurrentVisualElemList.SelectedElements;
            if (elements.Length == 1 && elements[0].TypeName.Equals(elementName, StringComparison.OrdinalIgnoreCase))
                element = elements[0] as IVisualElem8;
            if (element != null)
            {
                IVisualElemList list = CurrentVisualElemList;
                int c = list.Count;
                int i = 0;
                // The position is counted from 1 among elements of the same type name, in list
                // order. With the list [Trend, Rectangle, Trend] and the second trend selected,
                // the result is 2. It stays -1 only when no single matching IVisualElem8 is
                // selected.
                iIndexOfWithinAllElements = 0;
                bool done = false;
                // The scan stops at the selected element itself, so i is left at its position in
                // the full list.
                while (i < c && !done)
                {
                    IVisualElem item = list[i];
                    if (item.TypeName.Equals(elementName, StringComparison.OrdinalIgnoreCase))
                    {
                        iIndexOfWithinAllElements++;
                        done = item == element;
                    }
                    if (!done)
                        i++;
                }
            }
            return element;
        }

        ///<summary>Updates the property view and invalidates the VisualEditor.</summary>
        internal void UpdateAndInvalidate()
        {
            UpdatePropertyView();
            Invalidate();
        }

        /// <summary> Searches for a type node with given id in an element's property tree.</summary>
        /// <param name="elem"> The (visualization) element to search in.</param>
        /// <param name="sId"> The id of the type node.</param>
        /// <param name="complexInput">Out: The complex input containing the id.</param>
        /// <returns> The found type node or "null".</returns>
        private ITypeNode FindTypeNodeById(IVisualElem elem, short sId, out IComplexInput complexInput)
        {
            return FindTypeNodeByPredicate(elem, delegate(ITypeNode node) { return node.IdNumber == sId; }, out complexInput);
        }

        ///<summary>Finds the property view node with the specified element ID.</summary>
        private IPropertyViewNode FindPropertyViewNodeById(IVisualElem elem, string sID)
        {
            Debug.Assert(elem != null);
            Debug.Assert(sID != null);
            IPropertyViewNode2 rootNode = elem.GetPropertyRootNode() as IPropertyViewNode2;
            if (rootNode != null)
            {
                for (int i = 0; i < rootNode.ChildCount; i++)
                {
                    // Only direct children of the root are searched, and children that are not
                    // IPropertyViewNode3 are skipped. The id comparison is ordinal and
                    // case-sensitive.
                    IPropertyViewNode3 node = rootNode.GetChild(i) as IPropertyViewNode3;
                    if (node != null && node.GetId() == sID)
                        return node;
                }
            }
            return null;
        }

        private ITypeNode FindPropertyNodeByPredicate(IVisualElem elem, Predicate<ITypeNode> pred, out IComplexInput complexInput)
        {
            complexInput = null;
            foreach (ITypeNode node in elem.DescriptionTree.TypeNodes)
            {
                ITypeNode searchedNode = FindTypeNodeByPred(node, pred);
                if (searchedNode != null)
                    return searchedNode;
            }

            foreach (IComplexInput input in elem.InputConfiguration.ComplexInputs)
            {
                foreach (ITypeNode node in input.DescriptionTree.TypeNodes)
                {
                    ITypeNode searchedNode = FindTypeNodeByPred(node, pred);
                    if (searchedNode != null)
                    {
                        complexInput = input;
                        return searchedNode;
                    }
                }
            }
            return null;
        }

        private ITypeNode FindTypeNodeByPredicate(IVisualElem elem, Predicate<ITypeNode> pred, out IComplexInput complexInput)
        {
            complexInput = null;
            // The element's own description tree is searched before its complex inputs.
            // complexInput stays null unless the match comes from a complex input, and the first
            // input containing a match wins.
            foreach (ITypeNode node in elem.DescriptionTree.TypeNodes)
            {
                ITypeNode searchedNode = FindTypeNodeByPred(node, pred);
                if (searchedNode != null)
                    return searchedNode;
            }

            foreach (IComplexInput input in elem.InputConfiguration.ComplexInputs)
            {
                foreach (ITypeNode node in input.DescriptionTree.TypeNodes)
                {
                    ITypeNode searchedNode = FindTypeNodeByPred(node, pred);
                    if (searchedNode != null)
                    {
                        complexInput = input;
                        return searchedNode;
                    }
                }
            }
            return null;
        }

        private ITypeNode FindTypeNodeByPred(ITypeNode tnParent, Predicate<ITypeNode> pred)
        {
            Debug.Assert(tnParent != null);
            Debug.Assert(pred != null);

            // The search is depth-first and checks a node before its children, so the first match
            // in that order is returned.
            if (pred(tnParent))
                return tnParent;

            foreach (ITypeNode node in tnParent)
            {
                ITypeNode searchedNode = FindTypeNodeByPred(node, pred);
                if (searchedNode != null)
                    return searchedNode;
            }
            return null;
        }

        private IPropertyView AssurePropertyViewShown()
        {
            return APEnvironment.Engine.Frame.OpenView(Guids.EffectivePropertyViewFactoryGuid, null) as IPropertyView;
        }

        private void OnVisuConnectionError(object sender, EventArgs e)
        {
            // connection error detected: stop current monitoring and logout as soon as possible
            _bLogoutOnNextMonitoringTick = true;
            // Only a flag and a start time are recorded here. Monitoring is stopped and the logout
            // happens on a later monitoring tick.
            _lLogoutOnNextMonitoringTickStartTime = Utilities.TickCount;
        }

        #region - IGenericInterfaceExtensionProvider -

        // for now, the new interface extensions for visu elements in VEL files
        //  are implemented by forwarding the calls to the base class provider
        public void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
            // Without a base provider, these three event calls throw NotImplementedException
            // rather than doing nothing.
            if (_baseGenericInterfaceExtensionProvider != null)
                _baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
            else
                throw new NotImplementedException();
        }
        public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
                _baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
            else
                throw new NotImplementedException();
        }
        public void RaiseEvent(string stEvent, System.Xml.XmlDocument eventData)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
                _baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
            else
                throw new NotImplementedException();
        }

        public bool IsFunctionAvailable(string stFunction)
        {
            if (stFunction == null)
                throw new ArgumentNullException("stFunction");
            // This list has to match the cases handled in CallFunction.
            switch (stFunction)
            {
                case "DoNotSaveProvider":
                case "GetExpansionType":
                case "GetPersistenceGuid":
                case "GetExpandedNodes":
                case "SetExpandedNodes":
                case "GetTopmostNode":
                case "SetTopmostNode":
                    return true;
                default:
                    return false;
            }
        }

        public System.Xml.XmlDocument CallFunction(string stFunction, System.Xml.XmlDocument functionData)
        {
            if (stFunction == null)
                throw new ArgumentNullException("stFunction");
            if (functionData == null)
                throw new ArgumentNullException("functionData");
            var output = new System.Xml.XmlDocument();
            output.AppendChild(output.CreateElement("Output"));
            Guid persistenceGuid = Guid.Empty;
            // An unknown function name yields an empty Output element rather than an error.
            switch (stFunction)
            {
                case "DoNotSaveProvider":
                    {
                        // prevent property view provider persistence mechanism from storing
                        //  node expansion states etc. which should not be saved in boiler.bil:
                        bool value = true;
                        // The value true tells the property view not to persist this provider's
                        // expansion states.
                        output.DocumentElement.InnerText = System.Xml.XmlConvert.ToString(value);
                    }
                    break;
                case "GetExpansionType":
                    {
                        output.DocumentElement.InnerText = System.Xml.XmlConvert.ToString((int)ExpansionType);
                    }
                    break;
                case "GetPersistenceGuid":
                    {
                        output.DocumentElement.InnerText = System.Xml.XmlConvert.ToString(PersistenceGuid);
                    }
                    break;
                case "GetExpandedNodes":
                    {
                        // Get requests carry the persistence GUID in a "Value" child, while Set
                        // requests use "PersistenceGuid". A missing child makes the indexer return
                        // null, and reading InnerText from it throws. A malformed GUID makes
                        // XmlConvert.ToGuid throw FormatException.
                        persistenceGuid = System.Xml.XmlConvert.ToGuid(functionData.DocumentElement["Value"].InnerText);
                        AddStringListToXmlElement(output, output.DocumentElement, GetExpandedNodes(persistenceGuid));
                    }
                    break;
                case "SetExpandedNodes":
                    {
                        persistenceGuid = System.Xml.XmlConvert.ToGuid(functionData.DocumentElement["PersistenceGuid"].InnerText);
                        string[] expandedTreeNodes = ReadStringListFromXmlElement(functionData.DocumentElement["ExpandedNodes"]);
                        SetExpandedNodes(persistenceGuid, expandedTreeNodes);
                    }
                    break;
                case "GetTopmostNode":
                    {
                        persistenceGuid = System.Xml.XmlConvert.ToGuid(functionData.DocumentElement["Value"].InnerText);
                        // The node name is escaped with EncodeName so it is a valid XML name, and
                        // SetTopmostNode reverses this with DecodeName. For example, "A B" is sent
                        // as "A_x0020_B".
                        output.DocumentElement.InnerText = System.Xml.XmlConvert.EncodeName(GetTopmostNode(persistenceGuid));
                    }
                    break;
                case "SetTopmostNode":
                    {
                        persistenceGuid = System.Xml.XmlConvert.ToGuid(functionData.DocumentElement["PersistenceGuid"].InnerText);
                        string topmostNode = System.Xml.XmlConvert.DecodeName(functionData.DocumentElement["TopmostNode"].InnerText);
                        SetTopmostNode(persistenceGuid, topmostNode);
                    }
                    break;
            }
            
            return output;
        }

        private void AddStringListToXmlElement(System.Xml.XmlDocument document, System.Xml.XmlElement element, string[] strings)
        {
            // The produced shape is <StringList><String>…</String>…</StringList>. An empty array
            // still adds an empty StringList element.
            System.Xml.XmlElement stringList = document.CreateElement("StringList");
            foreach (string s in strings)
            {
                System.Xml.XmlElement str = document.CreateElement("String");
                str.InnerText = s;
                stringList.AppendChild(str);
            }
            element.AppendChild(stringList);
        }

        private string[] ReadStringListFromXmlElement(System.Xml.XmlElement element)
        {
            var result = new List<string>();
            // GetElementsByTagName finds String elements at any depth below the given element, in
            // document order. A missing ExpandedNodes element arrives here as null and throws.
            foreach (System.Xml.XmlElement str in element.GetElementsByTagName("String"))
            {
                result.Add(str.InnerText);
            }
            return result.ToArray();
        }
        #endregion

        public bool InterceptKeys
        {
            get
            {
                // Keys are intercepted only while an online renderer exists, keyboard usage is
                // active, and the control found from the focused window handle is this editor's
                // Control. When nothing has focus, the result is false.
                if (_onlineRenderer != null && KeyboardUsageActive)
                {
                    IntPtr hwnd = User32.GetFocus();
                    return hwnd != IntPtr.Zero
                            && System.Windows.Forms.Control.FromChildHandle(hwnd) == Control;
                }
                return false;
            }
        }
    }
    #endregion
}
