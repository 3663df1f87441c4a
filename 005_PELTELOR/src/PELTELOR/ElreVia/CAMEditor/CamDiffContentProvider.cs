/*
 * Gives a project-compare viewer two trees that describe a CAM object in each project, and applies
 * the differences a user accepts to the left project's object. GetTree builds the same layout for
 * both sides. It starts with the scalar settings, then the segments with their start and end
 * points, then the tappet tracks with their tappets. Each value leaf holds a setter that takes the
 * target object as a parameter, so it acts on the object being modified rather than on the object
 * that was read. AcceptSingle records accepted entries in a shared modifications table, and Finish
 * later assigns them all to the left object fetched for modification.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using _3S.ElreVia.CAMObject;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ProjectCompare;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CAMEditor {
    class CamDiffContentProvider : IDiffGenericContentProvider {

        #region Construction

        public CamDiffContentProvider(
            int nProjLeft, Guid gdObjLeft,
            int nProjRight, Guid gdObjRight
        ) {
            m_nProjLeft  = nProjLeft;
            m_gdObjLeft  = gdObjLeft;
            m_nProjRight = nProjRight;
            m_gdObjRight = gdObjRight;
            // The table collects every accepted change until Finish assigns them, and IsDirty
            // simply delegates to it.
            m_modifications = APEnvironment.CreateDiffModificationsTable();
        }

        #endregion Construction


        #region IDiffGenericContentProvider implementation

        public IDiffGenericViewer ParentViewer {
            get { return m_parentViewer; }
            set { m_parentViewer = value; }
        }

        /// <summary>
        /// Writes only when the caller commits and something was accepted; otherwise nothing is
        /// fetched for modification. The finally block passes the object back to SetObject even if
        /// assigning the modifications throws. If fetching it throws, obj stays null and nothing is
        /// passed back.
        /// </summary>
        public void Finish(bool commit) {

            if (commit && IsDirty()) {

                IObject obj = null;
                try {
                    obj = GetLeftToModify();
                    m_modifications.AssignModifications(obj);
                }
                finally {
                    if (obj != null) {
                        APEnvironment.ObjectMgr.SetObject(obj.MetaObject, commit, this);
                    }
                }
            }
        }

        /// <summary>
        /// Accepts pairs of simple values, and any pair where one side is a list member and the
        /// other is a list member or absent. A list member paired with a simple value returns
        /// false, and so does a pair with both sides absent.
        /// </summary>
        public bool CanAcceptSingle(IDiffGenericNodePair selection) {

            if (selection is null) {
                throw new ArgumentNullException("selection");
            }

            // regular value diffs can always be matched up
            if (IsSimpleValueModification(selection)) {
                // can accept: special case
                return true;
            }

            // CamPoint/CamSegment diffs can always be matched up
            // Direct override of element? Always possible.
            if (selection.Left is IDiffGenericListMemberNode && selection.Right is null) {
                return true;
            }
            if (selection.Right is IDiffGenericListMemberNode && selection.Left is null) {
                return true;
            }
            if (selection.Left is IDiffGenericListMemberNode && selection.Right is IDiffGenericListMemberNode) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Follows the same cases as CanAcceptSingle. Value overrides fall through to the final
        /// return false, so true is returned only when a list member was deleted or inserted.
        /// </summary>
        public bool AcceptSingle(IDiffGenericNodePair selection) {

            if (selection is null) {
                throw new ArgumentNullException("selection");
            }

            var leftNode  = selection.Left as IDiffGenericListMemberNode;
            var rightNode = selection.Right as IDiffGenericListMemberNode;

            if (IsSimpleValueModification(selection)) {

                m_modifications.AcceptValueModification(selection);

            } else if (leftNode != null && rightNode != null) {

                // Default handling for this case: perform a coordinate override.
                m_modifications.AcceptValueModification(selection);

            } else if (leftNode != null) {

                // deletion of point, move up
                var parentListNode = GetParentListNode(selection);
                // A member present only on the left is removed from the left list, so that the
                // left side matches the right.
                m_modifications.AcceptDeletionFromList(parentListNode, leftNode);
                return true;

            } else if (rightNode != null) {

                // insertion of point, move up
                var parentListNode= GetParentListNode(selection);
                // A member present only on the right is added to the left list.
                m_modifications.AcceptInsertionToList(parentListNode, rightNode);
                return true;

            } else {
                System.Diagnostics.Debug.Assert(false, "Selection should have already been checked by CanAcceptSingle()");
            }

            return false;
        }

        #endregion IDiffGenericContentProvider implementation


        #region Acceptance settings

        /**
         * <returns>
         *    True if the diff entry is a "simple" node whose value can simply be copied.
         * </returns>
         */
        private static bool IsSimpleValueModification(IDiffGenericNodePair selection) {
            // Both sides must carry simple values. A pair with one side missing is not simple and
            // falls to the list checks.
            return selection.Left  is IDiffGenericNodeWithSimpleValue
                && selection.Right is IDiffGenericNodeWithSimpleValue;
        }

        /**
         * <summary>Retrieves parent node for "Accept" function.</summary>
         *
         * <remarks>
         * The parent node will actually be the other filter component,
         * since this is about changing the other project so that this
         * project should match.
         * </remarks>
         */
        private IDiffGenericListNode GetParentListNode(IDiffGenericNodePair selection) {
            // The parent pair comes from the viewer, so ParentViewer must be set first. The as
            // cast yields null when the parent's left side is not a list node.
            return GetParent(selection).Left as IDiffGenericListNode;
        }

        private IDiffGenericNodePair GetParent(IDiffGenericNodePair selection) {
            return ParentViewer.GetParentNode(selection);
        }

        #endregion Acceptance settings


        #region Content Access

        /**
         * <summary>Retrieves actual object to be modified.</summary>
         *
         * <remarks>
         * This function will be called only when an acceptance action happens.
         * </remarks>
         */
        private IObject GetLeftToModify() {
            // Only the left project's object is ever fetched for modification; the right side is
            // only read.
            var mo = APEnvironment.ObjectMgr.GetObjectToModify(m_nProjLeft, m_gdObjLeft);
            return mo.Object;
        }

        public IDiffGenericNode GetLeftTree() {
            return GetTree(m_nProjLeft, m_gdObjLeft);
        }

        /// <summary>
        /// Both sides are built by the same routine, so the two trees have the same structure for
        /// the viewer to compare.
        /// </summary>
        public IDiffGenericNode GetRightTree() {
            return GetTree(m_nProjRight, m_gdObjRight);
        }

        public bool IsDirty() {
            return m_modifications.IsDirty();
        }

        #endregion Content Access


        #region Navigation Tree (read-only)

        /// Creates nodes for construction
        private IDiffGenericNode GetTree(int nProj, Guid gdObj) {

            // Each side is read through GetObjectToRead, and the cast requires the object to
            // implement ICAMObject3.
            var camObjLeft = (ICAMObject3)APEnvironment.ObjectMgr.GetObjectToRead(nProj, gdObj).Object;
            var retTree = new DiffNodeTitle(""); // dummy title parent node
            var dim = camObjLeft.Dimension;

            // Each setting pairs the value read from this side with a display formatter and a
            // setter. The setter writes to whichever object co_ it receives and casts the accepted
            // value back to the property's type.
            retTree.AddChild(SettingNode(
                SA.rgs(Strings.Diff_MasterStart, dim.dMasterStart, DoubleToStr), (co_, o) => co_.Dimension.dMasterStart = (double)o
            ));
            retTree.AddChild(SettingNode(
                SA.rgs(Strings.Diff_MasterEnd, dim.dMasterEnd, DoubleToStr), (co_, o) => co_.Dimension.dMasterEnd = (double)o
            ));
            retTree.AddChild(SettingNode(
                SA.rgs(Strings.Diff_SlaveStart, dim.dSlaveStart, DoubleToStr), (co_, o) => co_.Dimension.dSlaveStart = (double)o
            ));
            retTree.AddChild(SettingNode(
                SA.rgs(Strings.Diff_SlaveEnd, dim.dSlaveEnd, DoubleToStr), (co_, o) => co_.Dimension.dSlaveEnd = (double)o
            ));
            retTree.AddChild(SettingNode(
                SA.rgs(Strings.Diff_Periodic, camObjLeft.Periodic, BoolToStr), (co_, o) => co_.Periodic = (bool)o
            ));
            retTree.AddChild(SettingNode(
                SA.rgs(Strings.Diff_Period, camObjLeft.Period, DoubleToStr), (co_, o) => co_.Period = (double)o
            ));
            // The four continuity flags are shown as a single mask value, so accepting that node
            // overwrites all four flags at once.
            retTree.AddChild(SettingNode(
                SA.rgs(Strings.Diff_ContinuityRequirements, GetContinuityReq(camObjLeft), ContinuityReqToStr), (co_, o) => SetContinuityReq(co_, (uint)o)
            ));
            retTree.AddChild(SettingNode(
                SA.rgs(Strings.Diff_CompileType, camObjLeft.Properties.CompileType, ToStr), (co_, o) => co_.Properties.CompileType = (CAMCompileType)o
            ));
            retTree.AddChild(SettingNode(
                SA.rgs(Strings.Diff_NumPoints, camObjLeft.Properties.Points, IntToStr), (co_, o) => co_.Properties.Points = (int)o
            ));

            // Segments and tappet tracks follow as list nodes, whose members AcceptSingle can
            // delete or insert one at a time.
            retTree.AddChild(SegmentList(Strings.Diff_Segments, camObjLeft));
            retTree.AddChild(TappetTrackList(Strings.Diff_TappetTracks, camObjLeft));


            return retTree;
        }

        private static DiffNodeList SegmentList(string stTitle, ICAMObject3 co) {

            // The factory lambda builds the list adapter from whatever object it is passed, not
            // from co.
            var pList = new DiffNodeList(stTitle, co_ => new CamSegListAdapter(co_));

            var nSegs = co.NumberOfSegments;
            // One child per segment index, in segment order.
            for (int i = 0; i < nSegs; ++i) {
                pList.AddChild(SegmentNode(co, i));
            }

            return pList;
        }

        private static DiffNodeList TappetTrackList(string stTitle, ICAMObject3 co) {

            var pList = new DiffNodeList(stTitle, co_ => new CamTappetTrackListAdapter(co_));

            // Create tappet tracks
            var nTappetTracks = co.NumberOfTappetTracks;
            for (int i = 0; i < nTappetTracks; ++i) {
                pList.AddChild(TappetTrackNode(co, i));
            }

            return pList;
        }

        private static IDiffGenericNode TappetTrackNode(ICAMObject3 co, int idxTappetTrack) {

            var tt = co.GetTappetTrack(idxTappetTrack);
            var pTappetTrack = new DiffNodeTappetTrack(tt);

            // The tappet list adapter is bound to the track's ID rather than to its index, so it
            // refers to the track with that ID in the object it is given.
            var listTappets = new DiffNodeList(
                Strings.TabnameCamTappetTab,
                co_ => new CamTappetListAdapter(co_, tt.ID)
            );
            pTappetTrack.AddChild(listTappets);

            int nTappets = tt.NumberOfTappets;
            for (int i = 0; i < nTappets; ++i) {
                var pTappet = tt.GetTappet(i);
                listTappets.AddChild(TappetNode(pTappet, tt.ID, i));
            }

            return pTappetTrack;
        }

        private static IDiffGenericNode TappetNode(ICAMTappet tappet, int tappetTrackID, int tappetIdx) {

            var tn = new DiffNodeTappet(tappet, tappetTrackID, tappetIdx);

            tn.AddChild(SettingNodeTappet(
                SA.rgs(Strings.PositivePass_Description, tappet.PositivePass.ActionType, TappetActionToStr),
                tappet, tappetTrackID, tappetIdx,
                (t_, o) => t_.PositivePass.ActionType = (CAMTappetActionType)o
            ));

            tn.AddChild(SettingNodeTappet(
                SA.rgs(Strings.NegativePass_Description, tappet.NegativePass.ActionType, TappetActionToStr),
                tappet, tappetTrackID, tappetIdx,
                (t_, o) => t_.NegativePass.ActionType = (CAMTappetActionType)o
            ));

            return tn;
        }

        /// <summary>
        /// The setter looks the tappet up again when it is applied, finding the track by ID and the
        /// tappet by its position in that track. The change therefore lands on the matching tappet
        /// of the object passed in, not on the tappet read here.
        /// </summary>
        private static IDiffGenericNode SettingNodeTappet(SA args, ICAMTappet tappet, int tappetTrackID, int tappetIdx, Action<ICAMTappet, object> modifyTappet) {
            return SettingNode(args, (co_, o) => {
                var tt = co_.GetTappetTrackByID(tappetTrackID);
                var t_ = tt.GetTappet(tappetIdx);
                modifyTappet(t_, o);
            });
        }

        private static DiffNodeSeg SegmentNode(ICAMObject3 co, int idxSeg) {

            var seg = (ICAMSegment2)co.GetSegment(idxSeg);
            var pSeg = new DiffNodeSeg(seg, idxSeg);

            // The start and end points become separate title nodes, each holding the X, Y, V, A
            // and J coordinates.
            pSeg.AddChild(CamPointNode(Strings.Diff_StartPoint, co, idxSeg, new CamPointSelector(CamPointSelector.ESel.START)));
            pSeg.AddChild(CamPointNode(Strings.Diff_EndPoint, co, idxSeg, new CamPointSelector(CamPointSelector.ESel.END)));

            return pSeg;
        }

        private static IDiffGenericNode CamPointNode(string stTitle, ICAMObject3 co, int idxSeg, CamPointSelector selPoint) {

            System.Diagnostics.Debug.Assert(idxSeg >= 0 && idxSeg < co.NumberOfSegments);

            var seg = (ICAMSegment2)co.GetSegment(idxSeg);

            var pPoint = new DiffNodeTitle(stTitle);

            pPoint.AddChild(SettingNodeCoord("X", co, idxSeg, selPoint, new CamXYVASelector(CamXYVASelector.ESel.X)));
            pPoint.AddChild(SettingNodeCoord("Y", co, idxSeg, selPoint, new CamXYVASelector(CamXYVASelector.ESel.Y)));
            pPoint.AddChild(SettingNodeCoord("V", co, idxSeg, selPoint, new CamXYVASelector(CamXYVASelector.ESel.V)));
            pPoint.AddChild(SettingNodeCoord("A", co, idxSeg, selPoint, new CamXYVASelector(CamXYVASelector.ESel.A)));
            pPoint.AddChild(SettingNodeCoord("J", co, idxSeg, selPoint, new CamXYVASelector(CamXYVASelector.ESel.J)));

            return pPoint;
        }

        class CamPointSelector {
            public enum ESel { START, END }

            private ESel m_sel;

            public CamPointSelector(ESel sel) {
                m_sel = sel;
            }

            /// <summary>
            /// Returns null only for a selector value outside ESel.
            /// </summary>
            public ICAMPoint GetPoint(ICAMSegment2 seg) {
                switch (m_sel) {
                case ESel.START:
                    return seg.StartPoint;
                case ESel.END:
                    return seg.EndPoint;
                }
                return null;
            }

            /// <summary>
            /// Segments are not edited in place. A new segment of the same type is created through
            /// the segment manager, with the selected endpoint replaced and the other one kept from
            /// seg. For END, a segment from S to E becomes a segment from S to p.
            /// </summary>
            public ICAMSegment2 SetPoint(ICAMSegmentManager csm, ICAMSegment2 seg, ICAMPoint p) {
                switch (m_sel) {
                case ESel.START:
                    return (ICAMSegment2)csm.CreateSegment(seg.SegmentType, p, seg.EndPoint);
                case ESel.END:
                    return (ICAMSegment2)csm.CreateSegment(seg.SegmentType, seg.StartPoint, p);
                }
                return null;
            }

        }

        class CamXYVASelector {
            public enum ESel { X, Y, V, A, J }

            private ESel m_sel;

            public CamXYVASelector(ESel sel) {
                m_sel = sel;
            }

            /// <summary>
            /// An unmatched selector yields 0.
            /// </summary>
            public double GetCoord(ICAMPoint p) {
                switch (m_sel) {
                case ESel.X:
                    return p.X;
                case ESel.Y:
                    return p.Y;
                case ESel.V:
                    return p.V;
                case ESel.A:
                    return p.A;
                case ESel.J:
                    return p.J;
                }
                return 0;
            }

            /// <summary>
            /// Clones pSrc before writing, so the point held by the existing segment stays
            /// unchanged and only the clone carries the new coordinate.
            /// </summary>
            public ICAMPoint SetCoord(ICAMPoint pSrc, double d) {
                var pNew = (ICAMPoint)pSrc.Clone();
                switch (m_sel) {
                case ESel.X:
                    pNew.X = d;
                    break;
                case ESel.Y:
                    pNew.Y = d;
                    break;
                case ESel.V:
                    pNew.V = d;
                    break;
                case ESel.A:
                    pNew.A = d;
                    break;
                case ESel.J:
                    pNew.J = d;
                    break;
                }
                return pNew;
            }
        }

        /// <summary>
        /// All the IEC formatters below share this converter, which is created once when the class
        /// is initialized.
        /// </summary>
        private static readonly IConverterToIEC s_converterToIEC =
            APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);

        /// <summary>
        /// Bit i of the mask sets requirement i, for i from 0 to 3, and higher bits are ignored. A
        /// mask of 5 (binary 0101) sets requirements 0 and 2 and clears requirements 1 and 3.
        /// </summary>
        private static void SetContinuityReq(ICAMObject3 co, uint uiMask) {
            for (int i = 0; i <= 3; ++i) {
                co.SetContinuityRequirement(i, ((uiMask >> i) & 1) != 0);
            }
        }

        /// <summary>
        /// Does the reverse of SetContinuityReq: requirement i sets bit i, so requirements 0 and 2
        /// give 1 | 4 = 5.
        /// </summary>
        private static uint GetContinuityReq(ICAMObject3 co) {
            uint uiMask = 0;
            for (int i = 0; i <= 3; ++i) {
                if (co.GetContinuityRequirement(i)) {
                    uiMask |= ((uint)1 << i);
                }
            }
            return uiMask;
        }

        private static string ContinuityReqToStr(object o) {
            uint uiMask = (uint)o;
            // Each set bit appends a word followed by a space, so mask 5 gives "Pos Acc ".
            return ((uiMask & 1) != 0 ? "Pos " : "")
                 + (((uiMask >> 1) & 1) != 0 ? "Vel " : "")
                 + (((uiMask >> 2) & 1) != 0 ? "Acc " : "")
                 + (((uiMask >> 3) & 1) != 0 ? "Jerk " : "");
        }

        // Needed in C# parameter list, cannot be inferred from call
        private struct SA {
            /// <summary>
            /// Bundles a setting's display name, its value as read, the formatter that shows it and
            /// the comparer handed to the value leaf.
            /// </summary>
            public readonly string                 stName;
            public readonly object                 value;
            public readonly Func<object,string>    toStr;
            public readonly IEqualityComparer      eq;

            /// <summary>
            /// This overload uses EqualityComparer&lt;object&gt;.Default, which calls Equals on the
            /// boxed values, so two boxed doubles of 1.5 compare equal.
            /// </summary>
            static public SA rgs(string stName_, object value_, Func<object,string> toStr_)
            { return new SA(stName_, value_, toStr_, EqualityComparer<object>.Default); }

            static public SA rgs(string stName_, object value_, Func<object,string> toStr_, IEqualityComparer eq_)
            { return new SA(stName_, value_, toStr_, eq_); }

            internal SA(
                string stName_,
                object value_,
                Func<object,string> toStr_,
                IEqualityComparer eq_
            ) {
                stName  = stName_;
                value   = value_;
                toStr   = toStr_;
                eq      = eq_;
            }
        }

        /// <summary>
        /// Every setting becomes a title node with exactly one value leaf. The leaf holds the
        /// value, formatter, comparer and setter.
        /// </summary>
        private static IDiffGenericNode SettingNode(SA args, Action<ICAMObject3, object> assignValue) {
            var node = new DiffNodeTitle(args.stName);
            var leaf = new DiffNodeValue(args.value, args.toStr, args.eq, assignValue);
            node.AddChild(leaf);
            return node;
        }

        /// <summary>
        /// When applied, the setter fetches segment idxSeg from the object passed in, lets
        /// modifySeg build a replacement and swaps it in with ModifySegment. The target must
        /// therefore have a segment at that index.
        /// </summary>
        private static IDiffGenericNode SettingNodeSeg(SA args, int idxSeg, Func<ICAMSegmentManager, ICAMSegment2, object, ICAMSegment2> modifySeg) {
            return SettingNode(args, (co_, o) => {
                var newSeg = modifySeg(co_.CAMSegmentManager, (ICAMSegment2)co_.GetSegment(idxSeg), o);
                co_.ModifySegment(idxSeg, newSeg);
            });
        }

        /// <summary>
        /// The displayed value comes from this side's segment, but the setter reads the point again
        /// from the target segment seg_, so only the selected coordinate changes. For example, if
        /// the target end point has X 10 and Y 2 and Y 5 is accepted, the new end point has X 10
        /// and Y 5, and the start point is kept.
        /// </summary>
        private static IDiffGenericNode SettingNodeCoord(string stTitle, ICAMObject3 co, int idxSeg, CamPointSelector selPoint, CamXYVASelector selCoord) {
            var seg = (ICAMSegment2)co.GetSegment(idxSeg);
            return SettingNodeSeg(
                SA.rgs(stTitle, selCoord.GetCoord(selPoint.GetPoint(seg)), DoubleToStr),
                idxSeg,
                (csm, seg_, o) => selPoint.SetPoint(csm, seg_, selCoord.SetCoord(selPoint.GetPoint(seg_), (double)o))
            );
        }

        private static string TappetActionToStr(object o) {
            var toa = (CAMTappetActionType)o;
            switch (toa) {
            case CAMTappetActionType.TAPPET_OVERRIDE_NONE:
                return Strings.TappetAction_None;
            case CAMTappetActionType.TAPPET_OVERRIDE_ON:
                return Strings.TappetAction_On;
            case CAMTappetActionType.TAPPET_OVERRIDE_OFF:
                return Strings.TappetAction_Off;
            case CAMTappetActionType.TAPPET_OVERRIDE_INV:
                return Strings.TappetAction_Inv;
            }
            // Values outside the four named actions fall back to the enum's own text, which is its
            // number when the value has no name.
            return toa.ToString();
        }

        private static string ToStr(object v) {
            return v.ToString();
        }

        private static string BoolToStr(object o) {
            return ConvertToIEC(o, TypeClass.Bool);
        }

        private static string UintToStr(object v) {
            return ConvertToIEC(v, TypeClass.UInt);
        }

        private static string IntToStr(object v) {
            return ConvertToIEC(v, TypeClass.Int);
        }

        public static string DoubleToStr(object v) {
            return ConvertToIEC(v, TypeClass.LReal);
        }

        /// <summary>
        /// IntToStr, UintToStr, BoolToStr and DoubleToStr share the static converter and differ
        /// only in the IEC type class they pass.
        /// </summary>
        private static string ConvertToIEC(object o, TypeClass tc) {
            return s_converterToIEC.GetLiteralText(o, tc);
        }
        #endregion Navigation Tree (read-only)


        #region Fields

        /// <summary>
        /// A project handle and an object GUID identify each side. The left pair is also the target
        /// of every accepted change.
        /// </summary>
        private readonly int m_nProjLeft;
        private readonly Guid m_gdObjLeft;

        private readonly int m_nProjRight;
        private readonly Guid m_gdObjRight;

        /// <summary>
        /// Assigned through ParentViewer and used by GetParent, so it must be set before a list
        /// insertion or deletion is accepted.
        /// </summary>
        private IDiffGenericViewer m_parentViewer;
        private readonly IDiffGenericModificationsTable m_modifications;

        #endregion Fields
    }
}
