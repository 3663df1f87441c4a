using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// The blob init data of a visualization's elements, collected element by element (CurrentElementNumber is the
    /// element's place in the flat element list): one array of entries an init id, and beside it an index array that
    /// gives for every element the place of its entry (-1: none). The generated code hands each element its entries
    /// through ElementInfo, or hands the arrays to the client object manager (BlobInit).
    /// </summary>
    internal class VisuBlobInitInitialization
    {
        /// <summary>The requested info by which an element receives its blob init data (dwParam1: the entry's address, dwParam2: the init id).</summary>
        internal const string ELEMINFO_BLOBINIT = "VisuElems.VISU_ELEMINFO_BLOBINIT";

        private const string ARRAY_VAR = "_visu_blobinit_{0}";
        private const string INDEX_ARRAY_VAR = "_visu_blobinit_index_{0}";

        private readonly CodeGenContext _context;

        /// <summary>The entries by init id, each with the number of its element, in element order.</summary>
        private readonly SortedDictionary<int, List<Tuple<int, VisuBlobInitCodeBuilder>>> _entries = new SortedDictionary<int, List<Tuple<int, VisuBlobInitCodeBuilder>>>();

        internal VisuBlobInitInitialization(CodeGenContext context)
        {
            Debug.Assert(context != null, "context != null");
            _context = context;
        }

        /// <summary>The number of the element whose data is added next.</summary>
        internal int CurrentElementNumber { get; set; }

        /// <summary>Whether no element has blob init data.</summary>
        internal bool Empty => _entries.Count == 0;

        /// <summary>The arrays, by init id: the id and the name of the array variable.</summary>
        internal IEnumerable<Tuple<int, string>> BlobInitArrays =>
            _entries.Keys.Select(id => Tuple.Create(id, ArrayVar(id))).ToList();

        /// <summary>Adds the data to the current element's.</summary>
        internal void AddBlobInitForCurrentElement(VisuBlobInitCodeBuilder builder)
        {
            Debug.Assert(builder != null, "builder != null");
            AddEntry(CurrentElementNumber, builder);
        }

        /// <summary>Adds the overlay's data to every element.</summary>
        internal void AddBlobInitForOverlay(VisuOverlayBlobInitCodeBuilder builder)
        {
            Debug.Assert(builder != null, "builder != null");
            for (int i = 0; i < ElementCount; i++)
            {
                AddEntry(i, builder);
            }
        }

        /// <summary>
        /// The declarations of the arrays: the entries of an init id, with their values where every entry has one, and
        /// the index of each element's entry.
        /// </summary>
        internal IEnumerable<VarInfo> GetVariableDeclaration()
        {
            var result = new List<VarInfo>();
            foreach (var pair in _entries)
            {
                List<Tuple<int, VisuBlobInitCodeBuilder>> entries = pair.Value;
                string stType = string.Format("ARRAY[0..{0}] OF {1}", entries.Count - 1, entries[0].Item2.ElementType);
                if (entries.All(e => e.Item2.InitValue != null))
                    result.Add(VarInfo.Create(ArrayVar(pair.Key), stType, "[" + string.Join(", ", entries.Select(e => e.Item2.InitValue)) + "]"));
                else
                    result.Add(VarInfo.Create(ArrayVar(pair.Key), stType));

                int nCount = Math.Max(ElementCount, entries.Max(e => e.Item1) + 1);
                var indices = Enumerable.Repeat(-1, nCount).ToArray();
                for (int i = 0; i < entries.Count; i++)
                {
                    indices[entries[i].Item1] = i;
                }
                result.Add(VarInfo.Create(IndexArrayVar(pair.Key), string.Format("ARRAY[0..{0}] OF DINT", nCount - 1),
                    "[" + string.Join(", ", indices.Select(i => i.ToString(CultureInfo.InvariantCulture))) + "]"));
            }
            return result;
        }

        /// <summary>
        /// The code that hands the element at loopVar of the interface array its entries, for the loop over the
        /// elements: the element's number is loopVar plus the offset nElementOffset. invariantStmt is the part that
        /// does not change from element to element (the requested info), for before the loop.
        /// </summary>
        internal IStatement GenerateAssignment(IExpression itfArray, IExpression loopVar, IExpression infoVar, int nElementOffset, out IStatement invariantStmt)
        {
            Debug.Assert(itfArray != null, "itfArray != null");
            Debug.Assert(loopVar != null, "loopVar != null");
            Debug.Assert(infoVar != null, "infoVar != null");

            LanguageModelHelper lmHelp = _context.LMHelp;
            ILanguageModelBuilder3 builder = lmHelp.Builder;

            invariantStmt = builder.CreateAssignmentStatement(null, Member(lmHelp.Duplicate(infoVar), "iRequestedInfo"), lmHelp.CreateObjectExpression(ELEMINFO_BLOBINIT));

            var result = lmHelp.CreateSequenceStatement();
            foreach (int nInitId in _entries.Keys)
            {
                IExpression elemNumber = nElementOffset == 0
                    ? lmHelp.Duplicate(loopVar)
                    : builder.CreateOperatorExpression(null, Operator.Add, lmHelp.Duplicate(loopVar), builder.CreateLiteralExpression(null, (long)nElementOffset));
                IExpression entryIndex = builder.CreateIndexAccessExpression(null, lmHelp.CreateVarExpr(IndexArrayVar(nInitId)), elemNumber);

                IExpression entry = builder.CreateIndexAccessExpression(null, lmHelp.CreateVarExpr(ArrayVar(nInitId)), lmHelp.Duplicate(entryIndex));
                ISequenceStatement2 handOver = lmHelp.CreateSequenceStatement(
                    builder.CreateAssignmentStatement(null, Member(lmHelp.Duplicate(infoVar), "dwParam1"), builder.CreateOperatorExpression(null, Operator.ADDRESS_OF, entry)),
                    builder.CreateAssignmentStatement(null, Member(lmHelp.Duplicate(infoVar), "dwParam2"), builder.CreateLiteralExpression(null, (long)nInitId)),
                    lmHelp.CreateMethodCallStatement(builder.CreateIndexAccessExpression(null, lmHelp.Duplicate(itfArray), lmHelp.Duplicate(loopVar)), "ElementInfo",
                        builder.CreateOperatorExpression(null, Operator.ADDRESS_OF, lmHelp.Duplicate(infoVar))));

                IExpression hasEntry = builder.CreateOperatorExpression(null, Operator.GreaterEqual, entryIndex, builder.CreateLiteralExpression(null, 0L));
                result.AddStatement(builder.CreateIfStatement(null, hasEntry, handOver));
            }
            return result;
        }

        private int ElementCount => _context.AllElementsFlat.Count;

        private void AddEntry(int nElementNumber, VisuBlobInitCodeBuilder builder)
        {
            List<Tuple<int, VisuBlobInitCodeBuilder>> entries;
            if (!_entries.TryGetValue(builder.InitId, out entries))
            {
                entries = new List<Tuple<int, VisuBlobInitCodeBuilder>>();
                _entries.Add(builder.InitId, entries);
            }
            // one entry an element and init id: the last data added counts
            entries.RemoveAll(e => e.Item1 == nElementNumber);
            entries.Add(Tuple.Create(nElementNumber, builder));
            entries.Sort((a, b) => a.Item1.CompareTo(b.Item1));
        }

        private IExpression Member(IExpression expr, string stMember)
        {
            return _context.LMHelp.Builder.CreateCompoAccessExpression(null, expr, _context.LMHelp.CreateVarExpr(stMember));
        }

        private static string ArrayVar(int nInitId) => string.Format(CultureInfo.InvariantCulture, ARRAY_VAR, nInitId);

        private static string IndexArrayVar(int nInitId) => string.Format(CultureInfo.InvariantCulture, INDEX_ARRAY_VAR, nInitId);
    }
}
