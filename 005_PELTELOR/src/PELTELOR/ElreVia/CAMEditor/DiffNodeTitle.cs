/*
 * A tree node that carries only a caption and an ordered list of children. CamDiffContentProvider
 * uses it for the root, for setting names and for point groups, and other node types can override
 * its virtual icon and flat comparison.
 */
using System.Drawing;
using System.Collections.Generic;
using System.Collections;

using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.ProjectCompare;

using _3S.ElreVia.CAMObject;

namespace PELTELOR.ElreVia.CAMEditor {
    class DiffNodeTitle : IDiffGenericNode {

        #region Construction

        public DiffNodeTitle(string stTitle) {
            this.m_children = new LList<IDiffGenericNode>();
            this.m_stTitle = stTitle;
        }

        #endregion Construction


        #region IDiffGenericNode Implementation

        public IList<IDiffGenericNode> ChildNodes {
            get { return m_children; }
        }

        /// <summary>
        /// Compares captions only, not children, and the as cast lets subclasses match too. Two
        /// title nodes with equal text therefore match whatever lies beneath them.
        /// </summary>
        public virtual bool EqualsFlat(IDiffGenericNode other) {
            var other_ = other as DiffNodeTitle;
            return other_ != null && other_.GetString() == GetString();
        }

        #endregion IDiffGenericNode Implementation

        #region Other member functions

        public virtual Icon Icon {
            get { return null; }
        }

        public string GetString() {
            return m_stTitle;
        }

        #endregion Other member functions


        #region Auxiliary functions

        internal void AddChild(IDiffGenericNode node) {
            m_children.Add(node);
        }

        #endregion Auxiliary functions

        #region Fields

        // own fields

        private LList<IDiffGenericNode> m_children;
        private readonly string m_stTitle;

        #endregion Fields

    }
}
