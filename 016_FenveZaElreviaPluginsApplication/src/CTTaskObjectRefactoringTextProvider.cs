using System;
using System.Collections.Generic;

using _3S.ElreVia.CodeGeneration;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Storage;
// using _3S.ElreVia.Core.Tool; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.TaskConfig;
using _3S.ElreVia.TextDocument;
using _3S.ElreVia.Utilities;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    // PRQA S 1211 L500
    [StorageVersion(CTTaskObjectRefactoringTextProvider.CurrentStorageVersion)]
    [TypeGuid("{D138D448-2C66-48E9-A96C-19334669E087}")]
    public class CTTaskObjectRefactoringTextProvider : GenericObject2, ITextDocument
    {
        /// <summary>
        /// The current project storage version.
        /// </summary>
        internal const string CurrentStorageVersion = "1.9.3.2";

        public CTTaskObjectRefactoringTextProvider() { }
        /// <summary>
        /// Presents each POU call of the task as one text line, plus one extra line holding the
        /// event expression for event or status tasks, so refactoring can edit names in place.
        /// </summary>
        public CTTaskObjectRefactoringTextProvider(ITaskObject taskObject)
        {
            _taskObject = taskObject;
            // Capacity includes one slot for the possible event line.
            _taskList = new LList<AbstractTextGetSet>(_taskObject.POUs.Count + 1);
            _byId = new Dictionary<long, AbstractTextGetSet>(_taskObject.POUs.Count);
            // Line numbers live in the upper 16 bits of an offset, so more than 65535 lines cannot
            // be addressed.
            if (_taskObject.POUs.Count > ushort.MaxValue)
            {
                throw new InvalidOperationException("To much task calls: " + _taskObject.POUs.Count);
            }
            for (int i = 0; i < _taskObject.POUs.Count; i++)
            {
                IPouObject pou = _taskObject.POUs[i];
                TaskNameTextGetSet get = new TaskNameTextGetSet(i, pou);
                _byId[pou.Id] = get;
                _taskList.Add(get);
                System.Diagnostics.Trace.Assert(_taskList[i] == get);
                // Each line starts with a 2-character margin, so a name of 65534 characters would
                // reach column 65535, the largest 16-bit value.
                if (pou.Name.Length > ushort.MaxValue - 2) // Else the offset into the colum breaks.
                {
                    throw new InvalidOperationException("Task call expression to long: " + pou.Name);
                }
            }
            if (_taskObject.KindOf == KindOfTask.Event || _taskObject.KindOf == KindOfTask.Status)
            {
                // The event line's number equals the current count, so it is always the last line.
                EventFakePouObject fake = new EventFakePouObject(_taskList.Count, _taskObject);
                _byId[fake.Id] = fake;
                _taskList.Add(fake);
                System.Diagnostics.Trace.Assert(_taskList[fake.LineNumber] == fake);
                if (fake.Name.Length > ushort.MaxValue - 2) // Else the offset into the colum breaks.
                {
                    throw new InvalidOperationException("Event or status expression to long: " + fake.Name);
                }
            }
        }

        private readonly Dictionary<long, AbstractTextGetSet> _byId;
        private readonly LList<AbstractTextGetSet> _taskList;
        private readonly ITaskObject _taskObject;

        public void AppendEmptyLine(long nLineId)
        {
            throw new NotSupportedException();
        }
        public int FindLineById(long nLineId)
        {
            // Throws KeyNotFoundException for an unknown id.
            return _byId[nLineId].LineNumber;
        }
        /// <summary>
        /// Returns the line number held in the upper 16 bits of the offset.
        /// </summary>
        /// <param name="nOffset">
        ///  Offset with the line number in the upper and the column in the lower 16 bits.
        /// </param>
        public int FindLineByOffset(int nOffset)
        {
            // Example: offset 0x00030007 gives line 3; the lower 16 bits, 7, are margin plus
            // column.
            return (ushort.MaxValue & (nOffset >> 16));
        }
        /// <summary>
        /// Returns the text at the specified position.
        /// </summary>
        /// <param name="nPosition">
        /// <para>In: Start position, i.e. 0 the start of the document.</para>
        /// <para>Out: Start offset of the result string.</para>
        /// </param>
        /// <param name="nLength">
        /// <para>In: Maximum length, or 0 for up to the end.</para>
        /// <para>Out: Effective length of the result string.</para>
        /// </param>
        /// <param name="bWord">
        /// If true, the maximum length will be replaced by using the next word.
        /// </param>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            try
            {
                long lineId;
                short column;
                PositionHelper.SplitPosition(nPosition, out lineId, out column);
                // Columns include the 2-character margin; column 5 maps to character index 3 of
                // the name.
                column -= 2; // To row content coordinates.
                AbstractTextGetSet get = _byId[lineId];
                string name = get.Name;
                string result;
                if (nLength != 0)
                {
                    // A length past the end of the name is cut to the rest of the name.
                    result = name.Substring(column, Math.Min(nLength, name.Length - column));
                    nLength = result.Length;
                }
                else if (!bWord)
                {
                    nPosition = PositionHelper.CombinePosition(lineId, 2);
                    nLength = name.Length;
                    result = name;
                }
                else
                {
                    int start = TextUtilities.FindWordStart(name, column);
                    // Word end is searched from the character after the column so a
                    // single-character word still yields length 1.
                    int end = TextUtilities.FindWordEnd(name, column + 1);
                    nPosition = PositionHelper.CombinePosition(lineId, (short)(start + 2));
                    nLength = end - start;
                    result = name.Substring(start, nLength);
                }
                return result;
            }
            catch
            {
                // Any bad id or out-of-range position yields null instead of an exception.
                return null;
            }
        }
        public int GetLineEndOffset(int nLine)
        {
            return GetLineStartOffset(nLine) + GetLineLength(nLine);
        }
        public long GetLineId(int nLine)
        {
            return _taskList[nLine].Id;
        }
        public int GetLineLength(int nLine)
        {
            return _taskList[nLine].Name.Length;
        }
        public int GetLineStartOffset(int nLine)
        {
            // Example: line 2 starts at offset 131072 (2 << 16); the margin is not added here.
            return nLine << 16;
        }
        public IArchivable GetLineTag(int nLine)
        {
            throw new NotSupportedException();
        }
        public string GetLineText(int nLine)
        {
            return _taskList[nLine].Name;
        }
        public string GetPositionText(long nPosition)
        {
            throw new NotSupportedException();
        }
        public string GetText(int nOffset, int nLength)
        {
            int nLine = FindLineByOffset(nOffset);
            int lineStart = GetLineStartOffset(nLine);
            // Subtracting the 2-character margin converts a document offset into a name index.
            int newOffset = nOffset - lineStart - 2;
            return GetLineText(nLine).Substring(newOffset, nLength);
        }
        public void Insert(int nOffset, string stText)
        {
            int nLine = FindLineByOffset(nOffset);
            int lineStart = GetLineStartOffset(nLine); //line offset start with the marker margin/collum.
            int newOffset = nOffset - lineStart - 2;
            AbstractTextGetSet get = _taskList[nLine];
            // Writes straight through to the POU or task object, so edits rename the underlying
            // object.
            get.Name = get.Name.Insert(newOffset, stText);
        }
        public void Remove(int nOffset, int nLength)
        {
            int nLine = FindLineByOffset(nOffset);
            int lineStart = GetLineStartOffset(nLine);
            int newOffset = nOffset - lineStart - 2; // Remove margin.
            AbstractTextGetSet get = _taskList[nLine];
            get.Name = get.Name.Remove(newOffset, nLength);
        }
        public void SetLineTag(int nLine, IArchivable tag)
        {
            throw new NotSupportedException();
        }
        public void SetUniqueIdGenerator(IUniqueIdGenerator idGen)
        {
            return;// PRQA S 3999
        }

        public int Length
        {
            get
            {
                // With no lines, the document is empty.
                if (_taskList.Count == 0)
                {
                    return 0;
                }
                return GetLineEndOffset(_taskList.Count - 1) + 2; // Add the offset for the line number column
            }
        }
        public int LineCount
        {
            get
            {
                return _taskList.Count;
            }
        }

        public string Text
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public IObject OwnerObject
        {
            get
            {
                return _taskObject;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        #region Subclasses
        private abstract class AbstractTextGetSet
        {
            internal readonly int LineNumber;
            internal abstract string Name { get; set; }
            internal abstract long Id { get; }

            protected AbstractTextGetSet(int lineNumber)
            {
                LineNumber = lineNumber;
            }
        }

        private sealed class TaskNameTextGetSet : AbstractTextGetSet
        {
            private readonly IPouObject _pouObject;
            internal TaskNameTextGetSet(int lineNumber, IPouObject pouObject)
                : base(lineNumber)
            {
                _pouObject = pouObject;
            }
            internal override long Id
            {
                get
                {
                    return _pouObject.Id;
                }
            }
            internal override string Name
            {
                get
                {
                    return _pouObject.Name;
                }
                set
                {
                    // A null name is stored as an empty string.
                    _pouObject.Name = value ?? string.Empty;
                }
            }
        }
        private sealed class EventFakePouObject : AbstractTextGetSet
        {
            private readonly ITaskObject _taskObject;
            public EventFakePouObject(int lineNumber, ITaskObject taskObject)
                : base(lineNumber)
            {
                _taskObject = taskObject;
            }

            internal override string Name
            {
                get
                {
                    return _taskObject.Event;
                }
                set
                {
                    _taskObject.Event = value ?? string.Empty;
                }
            }

            internal override long Id
            {
                get
                {
                    // A fixed id; the comment's requirement that it not collide with POU ids is
                    // not checked anywhere.
                    return 7;  // Must not collide with ids from TaskObject or linecount, otherwise we run into problems if ther is reuse of the dictionary.
                }
            }
        }
        #endregion
    }
}
