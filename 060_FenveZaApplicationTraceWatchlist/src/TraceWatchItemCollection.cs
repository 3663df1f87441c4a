/*
 * Keeps the trace watch items in a list, and every member that reads or changes it locks on that
 * list. Items hands out a snapshot copy. New items are built with the current InstancePath, so
 * that path should be set before expressions are inserted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using FenveZa.ElreVia.DralaTia;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Application.TraceWatchlist
{
    public class TraceWatchItemCollection
    {
        #region Fields

        /// <summary>
        /// Null until InstancePath is set, and items created before then receive null.
        /// </summary>
        private string _instancePath;
        private List<TraceWatchItem> _watchItems;

        #endregion

        #region Construction

        public TraceWatchItemCollection()
        {
            _watchItems = new List<TraceWatchItem>();
        }
        #endregion

        #region Properties
        public int Count
        {
            get { lock (_watchItems) { return _watchItems.Count; } }
        }

        public string InstancePath
        {
            get { return _instancePath; }
            set
            {
                // The value is trimmed, so " Root.Inst " is stored as "Root.Inst".
                if (value == null) { throw new ArgumentNullException(); }
                _instancePath = value.Trim();
            }
        }

        public IEnumerable<TraceWatchItem> Items
        {
            // Returns a copy taken under the lock, so enumerating it after the lock is released is
            // safe against concurrent changes.
            get { lock (_watchItems) { return new List<TraceWatchItem>(_watchItems); } }
        }

        #endregion

        #region Public Methods
        public void Clear()
        {
            lock (_watchItems)
            {
                _watchItems.Clear();
            }
        }

        public void Delete(TraceWatchItem item)
        {
            lock (_watchItems)
            {
                _watchItems.Remove(item);
            }
        }

        /// <summary>
        /// Null items and blank or whitespace-only expressions are skipped.
        /// </summary>
        public string[] GetAllExpressions()
        {
            List<string> expressions = new List<string>();
            lock (_watchItems)
            {
                expressions.AddRange(_watchItems
                                        .Where(traceWatchItem => (traceWatchItem != null && !traceWatchItem.IsEmpty))
                                        .Select(traceWatchItem => traceWatchItem.Expression));
            }
            return expressions.ToArray();
        }

        public TraceWatchItem GetExpression(string stExpression)
        {
            lock (_watchItems)
            {
                // Matching is ordinal and case-insensitive. The first match is returned, or null
                // when none matches.
                return _watchItems.FirstOrDefault(traceWatchItem =>
                                                traceWatchItem != null &&
                                                string.Equals(stExpression, traceWatchItem.Expression, StringComparison.OrdinalIgnoreCase));
            }
        }
        #endregion Public Methods

        #region Public Members
        public TraceWatchItem InsertExpression(int index, string expression)
        {
            // The item is built outside the lock because its constructor queries project and
            // online state; it is then appended to the end of the list.
            TraceWatchItem item = new TraceWatchItem(_instancePath, expression);
            lock (_watchItems)
            {
                _watchItems.Add(item);
            }
            return item;
        }

        public void SetDisplayMode(DisplayMode displayMode)
        {
            // Set display mode
            lock (_watchItems)
            {
                foreach (TraceWatchItem item in _watchItems)
                {
                    // Each setter raises that item's Changed event while the lock is still held,
                    // so handlers run inside it.
                    item.DisplayMode = displayMode;
                }
            }
        }
        #endregion
    }
}
