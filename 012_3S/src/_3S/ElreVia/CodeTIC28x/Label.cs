/*
 * Tracks one named jump target by entry index: whether and where it is defined, and every entry
 * index that refers to it. CompiledCode uses these to compute branch distances.
 */
using System.Collections.Generic;

namespace _3S.ElreVia.CodeTIC28x {

    public class Label {

        string _stLabelString;
        List<int> _alUsages = new List<int>();
        bool _bDefined;
        /// <summary>
        /// Index of the entry whose end is the target; -1 while the label has only been used.
        /// </summary>
        int _iInstructionIndex;

        public Label(string stLabel, int iInstructionIndex, bool bDefined)  {
            _stLabelString = stLabel;
            _iInstructionIndex = iInstructionIndex;
            _bDefined = bDefined;
        }

        public int InstructionIndex {
            get {
                return _iInstructionIndex;
            }
            set {
                _iInstructionIndex = value;
            }
        }

        public bool Defined {
            get {
                return _bDefined;
            }
            set {
                _bDefined = value;
            }
        }

        public string LabelString {
            get {
                return _stLabelString;
            }
        }

        public void AddUsage(int iInstructionIndex) {
            _alUsages.Add(iInstructionIndex);
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the stored usages; duplicates are kept.
        /// </summary>
        public int[] Usages {
            get {
                int[] ia;

                ia = new int[_alUsages.Count];
                _alUsages.CopyTo(ia);
                return ia;
            }
        }
    }

}
