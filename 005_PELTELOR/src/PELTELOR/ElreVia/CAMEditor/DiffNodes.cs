/*
 * Builds the tree that project compare walks to diff a CAM object. DiffNodeList groups child nodes
 * under a title, while the segment, tappet track and tappet nodes each wrap one object, define
 * flat equality and write one changed value back. When a list differs, DiffNodeList builds one of
 * the adapters for the target object and passes it to the environment's list-modification
 * executor. Each adapter's AssignListContent clears or trims the existing list, then rebuilds it
 * in the given order from value entries or original member nodes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

using _3S.ElreVia.CAMObject;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ProjectCompare;

using Icon = System.Drawing.Icon;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CAMEditor {
	/// <summary>
	/// Two lists match when their titles match, whatever their children are.
	/// </summary>
	internal class DiffNodeList : IDiffGenericListNode {
		LList<IDiffGenericNode> m_children = new LList<IDiffGenericNode>();
		readonly string m_stTitle;
		readonly Func<ICAMObject3, IDiffGenericListModificationAdapter> m_adapt;

		public DiffNodeList(string stTitle, Func<ICAMObject3, IDiffGenericListModificationAdapter> adapt) {
			m_stTitle = stTitle;
			m_adapt = adapt;
		}

		#region IDiffGenericListNode Members

		public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions) {
			ICAMObject3 co = (ICAMObject3)obj;
			// The adapter is built per call for the object being changed, and this node is passed
			// as the list whose members are merged.
			APEnvironment.CreateDiffGenericListModification().ExecuteListModifications(m_adapt(co), this, insertions, deletions);
		}

		public IList<IDiffGenericNode> ChildNodes { get { return m_children; } }

		public bool EqualsFlat(IDiffGenericNode other) {
			var n = other as DiffNodeList;
			return n != null && n.GetString() == GetString();
		}

		public Icon Icon { get { return null; } }

		public string GetString() { return m_stTitle; }
		#endregion
		/// <summary>
		/// ChildNodes returns children in the order they were added here.
		/// </summary>
		internal void AddChild(IDiffGenericNode node) {
			m_children.Add(node);
		}
	}
	internal class DiffNodeSeg : DiffNodeTitle, IDiffGenericListMemberNode, IDiffGenericNodeWithSimpleValue {
		/// <summary>
		/// Starts at -1 and only changes through the VirtualIndex setter.
		/// </summary>
		int m_vidx = -1;
		ICAMSegment2 m_seg;
		/// <summary>
		/// The segment's position in its object, fixed at construction and used by AssignValue.
		/// </summary>
		int m_idxSeg;

		public DiffNodeSeg(ICAMSegment2 seg, int idxSeg) : base(seg.SegmentType) {
			m_seg = seg;
			m_idxSeg = idxSeg;
		}

		#region IDiffGenericListMemberNode Members

		public int VirtualIndex { get { return m_vidx; } set { m_vidx = value; } }

		#endregion

		#region IDiffGenericNode Members

		public override bool EqualsFlat(IDiffGenericNode other) {
			var n = other as DiffNodeSeg;
			return n != null && CamSegEquals(Segment, n.Segment);
		}
		/// <summary>
		/// Segments match when the type and every coordinate of both end points are equal under ==,
		/// with no tolerance.
		/// </summary>
		private static bool CamSegEquals(ICAMSegment2 seg1, ICAMSegment2 seg2) {
			return CamPointEquals(seg1.StartPoint, seg2.StartPoint) && CamPointEquals(seg1.EndPoint, seg2.EndPoint) && seg1.Type == seg2.Type;
		}
		private static bool CamPointEquals(ICAMPoint p1, ICAMPoint p2) {
			return p1.X == p2.X && p1.Y == p2.Y && p1.V == p2.V && p1.A == p2.A && p1.J == p2.J;
		}

		#endregion

		public ICAMSegment2 Segment { get { return m_seg; } }

		#region IDiffGenericNodeWithSimpleValue Members

		public object Value { get { return Segment; } }
		public void AssignValue(IObject modifiableObject, object value) {
			ICAMObject3 co = (ICAMObject3)modifiableObject;
			// The value is read as ICAMSegment and rebuilt by the object's segment manager before
			// it replaces the segment at m_idxSeg.
			var seg = (ICAMSegment)value;
			co.ModifySegment(m_idxSeg, co.CAMSegmentManager.CreateSegment(seg.Type, seg.StartPoint, seg.EndPoint));
		}

		#endregion
	}
	internal class DiffNodeTappetTrack : DiffNodeTitle, IDiffGenericListMemberNode, IDiffGenericNodeWithSimpleValue {
		int m_vidx = -1;
		readonly ICAMTappetTrack m_tt;

		public DiffNodeTappetTrack(ICAMTappetTrack tt) : base(tt.ID.ToString()) { m_tt = tt; }

		#region IDiffGenericListMemberNode Members

		public int VirtualIndex { get { return m_vidx; } set { m_vidx = value; } }

		#endregion

		#region IDiffGenericNode Members

		public override bool EqualsFlat(IDiffGenericNode other) {
			var n = other as DiffNodeTappetTrack;
			return n != null && TappetTrack.ID == n.TappetTrack.ID;
		}

		#endregion

		public ICAMTappetTrack TappetTrack { get { return m_tt; } }

		#region IDiffGenericNodeWithSimpleValue Members

		public object Value { get { return TappetTrack.ID; } }

		public void AssignValue(IObject modifiableObject, object value) {
			ICAMObject3 co = (ICAMObject3)modifiableObject;
			// The old track is fetched before deletion so its tappets can still be copied. For
			// example, with node ID 3 and value 7, track 3 is deleted, track 7 appended, and track
			// 3's tappets copied into it.
			var ttOld = co.GetTappetTrackByID(TappetTrack.ID);
			co.DeleteTappetTrack(ttOld.ID);
			// The cast unboxes, so value must be a boxed int.
			co.AppendTappetTrack((int)value);
			CamTappetTrackListAdapter.CopyTappets(co.GetTappetTrackByID((int)value), ttOld);
		}

		#endregion
	}
	internal class DiffNodeTappet : DiffNodeTitle, IDiffGenericListMemberNode, IDiffGenericNodeWithSimpleValue {
		int m_vidx = -1;
		ICAMTappet m_tappet;
		int m_tappetTrackID;
		int m_tappetIdx;

		/// <summary>
		/// The title is the tappet's X as text; equality below compares X exactly.
		/// </summary>
		public DiffNodeTappet(ICAMTappet tappet, int tappetTrackID, int tappetIdx) : base(CamDiffContentProvider.DoubleToStr(tappet.X)) {
			m_tappet = tappet;
			m_tappetIdx = tappetIdx;
			m_tappetTrackID = tappetTrackID;
		}

		#region IDiffGenericListMemberNode Members

		public int VirtualIndex { get { return m_vidx; } set { m_vidx = value; } }

		#endregion

		#region IDiffGenericNode Members

		public override bool EqualsFlat(IDiffGenericNode other) {
			var n = other as DiffNodeTappet;
			return n != null && Tappet.X == n.Tappet.X;
		}

		#endregion

		public ICAMTappet Tappet { get { return m_tappet; } }

		#region IDiffGenericNodeWithSimpleValue Members

		public object Value { get { return Tappet.X; } }
		public void AssignValue(IObject modifiableObject, object value) {
			ICAMObject3 co = (ICAMObject3)modifiableObject;
			var tt = co.GetTappetTrackByID(m_tappetTrackID);
			var t1 = tt.GetTappet(m_tappetIdx);
			// The clone carries the tappet's other data, so only X changes when the copy is
			// written back at the same index.
			var t2 = (ICAMTappet)((ICloneable)t1).Clone();
			t2.X = (double)value;
			tt.ModifyTappet(m_tappetIdx, t2);
		}

		#endregion
	}
	internal class CamSegListAdapter : IDiffGenericListModificationAdapter {
		readonly ICAMObject3 m_co;
		public CamSegListAdapter(ICAMObject3 co) { m_co = co; }

		#region IDiffGenericListModificationAdapter Members

		public object MapOriginalListMemberToContent(IDiffGenericListMemberNode listMember) {
			return ((DiffNodeSeg)listMember).Segment;
		}

		public void AssignListContent(IEnumerable<IDiffGenericListModificationAssignmentBase> resultingList) {
			// Deletes the point at index 1 NumberOfPoints minus 2 times, keeping the first and
			// last points. With 5 points, 3 deletions leave 2, and with 2 or fewer points nothing
			// is deleted.
			for (int i = 0, c = m_co.NumberOfPoints; i < c - 2; i++) {
				var p = m_co.GetPoint(1);
				m_co.DeleteObject(p);
			}
			int idx = 0;
			foreach (var lma in resultingList) {
				var s = lma as IDiffGenericListModificationAssignmentValue;
				var l = lma as IDiffGenericListModificationAssignmentListMember;
				ICAMSegment2 seg;
				// A value entry carries a segment object, and a list-member entry gives back its
				// original node's segment. Any other entry is skipped and takes no index.
				if (s != null) seg = (ICAMSegment2)s.Value;
				else if (l != null) seg = ((DiffNodeSeg)l.ListMember).Segment;
				else continue;
				// Segment 0 reuses the two points kept above. Each later segment first inserts its
				// start point, so 3 entries grow the object from 2 to 4 points.
				if (idx != 0) InsertPoint(m_co, seg.StartPoint);
				m_co.ModifySegment(idx, seg);
				++idx;
			}
		}

		private static void InsertPoint(ICAMObject3 co, ICAMPoint p) {
			co.InsertPoint(p.X, p.Y, p.V, p.A, p.J);
		}
		#endregion
	}
	/// <summary>
	/// Rebuilds the object's tappet tracks from a merged list, recreating each track by ID.
	/// </summary>
	internal class CamTappetTrackListAdapter : IDiffGenericListModificationAdapter {
		readonly ICAMObject3 m_co;
		public CamTappetTrackListAdapter(ICAMObject3 co) { m_co = co; }

		#region IDiffGenericListModificationAdapter Members

		public object MapOriginalListMemberToContent(IDiffGenericListMemberNode listMember) {
			return ((DiffNodeTappetTrack)listMember).TappetTrack;
		}

		public void AssignListContent(IEnumerable<IDiffGenericListModificationAssignmentBase> resultingList) {
			// Deletes whichever track is first, by its ID, until none remain.
			while (m_co.NumberOfTappetTracks != 0) {
				var tt = m_co.GetTappetTrack(0);
				m_co.DeleteTappetTrack(tt.ID);
			}
			foreach (var lma in resultingList) {
				var s = lma as IDiffGenericListModificationAssignmentValue;
				var l = lma as IDiffGenericListModificationAssignmentListMember;
				ICAMTappetTrack tt;
				if (s != null) tt = (ICAMTappetTrack)s.Value;
				else if (l != null) tt = ((DiffNodeTappetTrack)l.ListMember).TappetTrack;
				else continue;
				// The track is recreated under the source ID, then looked up again so tappets are
				// copied into the new instance.
				m_co.AppendTappetTrack(tt.ID);
				var ttCopy = m_co.GetTappetTrackByID(tt.ID);
				CopyTappets(ttCopy, tt);
			}
		}

		private static void InsertPoint(ICAMObject3 co, ICAMPoint p) {
			co.InsertPoint(p.X, p.Y, p.V, p.A, p.J);
		}

		public static void CopyTappets(ICAMTappetTrack ttDst, ICAMTappetTrack ttSrc) {
			// Each tappet is inserted by X, then overwritten in full at index j. That index
			// assumes the destination track starts empty.
			for (int i = ttSrc.NumberOfTappets, j = 0; j < i; j++) {
				var t = ttSrc.GetTappet(j);
				ttDst.InsertTappet(t.X);
				ttDst.ModifyTappet(j, t);
			}
		}
		#endregion
	}
	/// <summary>
	/// Rebuilds the tappets of the single track whose ID was given at construction.
	/// </summary>
	internal class CamTappetListAdapter : IDiffGenericListModificationAdapter {
		readonly ICAMObject3 m_co;
		readonly int m_tappetTrackID;
		public CamTappetListAdapter(ICAMObject3 co, int tappetTrackID) { m_co = co; m_tappetTrackID = tappetTrackID; }

		#region IDiffGenericListModificationAdapter Members

		public object MapOriginalListMemberToContent(IDiffGenericListMemberNode listMember) {
			return ((DiffNodeTappet)listMember).Tappet;
		}

		public void AssignListContent(IEnumerable<IDiffGenericListModificationAssignmentBase> resultingList) {
			// The track is found by the stored ID, then emptied by deleting index 0 until no
			// tappets remain.
			var tt = (ICAMTappetTrack)m_co.GetTappetTrackByID(m_tappetTrackID);
			while (tt.NumberOfTappets != 0) {
				tt.DeleteTappet(0);
			}
			int idx = 0;
			foreach (var lma in resultingList) {
				var s = lma as IDiffGenericListModificationAssignmentValue;
				var l = lma as IDiffGenericListModificationAssignmentListMember;
				ICAMTappet tappet;
				if (s != null) tappet = (ICAMTappet)s.Value;
				else if (l != null) tappet = ((DiffNodeTappet)l.ListMember).Tappet;
				else continue;
				// InsertTappet creates the entry from X, and ModifyTappet at the running idx
				// writes the full tappet. Skipped entries leave idx unchanged.
				tt.InsertTappet(tappet.X);
				tt.ModifyTappet(idx, tappet);
				++idx;
			}
		}

		public static void CopyTappets(ICAMTappetTrack ttDst, ICAMTappetTrack ttSrc) {
			// Same copy as in CamTappetTrackListAdapter: insert by X, then overwrite at index j,
			// assuming the destination starts empty.
			for (int i = ttSrc.NumberOfTappets, j = 0; j < i; j++) {
				var t = ttSrc.GetTappet(j);
				ttDst.InsertTappet(t.X);
				ttDst.ModifyTappet(j, t);
			}
		}

		private static void InsertPoint(ICAMObject3 co, ICAMPoint p) {
			co.InsertPoint(p.X, p.Y, p.V, p.A, p.J);
		}

		#endregion
	}
}
