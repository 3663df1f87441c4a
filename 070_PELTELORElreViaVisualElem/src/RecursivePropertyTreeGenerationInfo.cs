/*
 * Tracks, during a recursive walk over type nodes, which node names are currently hidden and which
 * description overrides apply. The walker calls PushIfNeeded when it enters a node and PopIfNeeded
 * when it leaves it. Both read the same attribute and take the same early returns, so each push is
 * undone by its pop and the reference counts return to their earlier values. Names from the
 * element identification given to the constructor are seeded into the complete-subtree set with a
 * count of one. IsHidden and GetOverrideDescriptionIf are the queries used while nodes are
 * generated, and all keys ignore case.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElemRepository;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    #region RecursivePropertyTreeGenerationInfo
    internal class RecursivePropertyTreeGenerationInfo
    {
        #region fields
        /// <summary>
        /// Reference count per name hidden through Push. A name stays hidden until as many Pops as
        /// Pushes have run, so nested nodes that carry the same name keep it hidden.
        /// </summary>
        readonly Dictionary<string, int> _dictRecursivelyHiddenNodes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Reference count per name whose whole subtree is hidden. It is filled by the constructor
        /// and by the WITHVISIBLECHILDRENINFO form, and it is the only source of the
        /// complete-subtree flag in IsHidden.
        /// </summary>
        readonly Dictionary<string,int> _dictRecursivelyHiddenNodesCompleteSubTree = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Maps a variable name to its localized description. A pushing node sets the entry and its
        /// pop removes it.
        /// </summary>
        readonly Dictionary<string, string> _dictDescriptionOverrideByVarName = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly IVisualElemTargetConstraint[] _targetConstraints;
        readonly IVisualElementIdentification5 _veIdent;
        #endregion

        #region construction
        public RecursivePropertyTreeGenerationInfo(IVisualElemTargetConstraint[] targetConstraints, IVisualElementIdentification5 veIdent)
        {
            _targetConstraints = targetConstraints;
            _veIdent = veIdent;

            string stVal;
            // The value is split on '|' and each name gets count 1 in the complete-subtree set, so
            // "A|B" seeds A and B. A repeated name overwrites the same key. Unlike PushIfNeeded,
            // no constraint check is made here.
            if ((_veIdent != null) && _veIdent.TryGetRecursivelyHideByNameAttributeValue(out stVal))
            {
                if (!string.IsNullOrEmpty(stVal))
                {
                    // this node has the attribute, we need to construct the dictionary
                    var vals = stVal.Split('|');
                    foreach (var val in vals)
                        _dictRecursivelyHiddenNodesCompleteSubTree[val] = 1;
                }
            }
        }
        #endregion


        #region properties
        /// <summary>
        /// True only when neither hidden set holds a name. Description overrides are not
        /// considered.
        /// </summary>
        public bool Empty
        {
            get
            {

                return 0 == _dictRecursivelyHiddenNodes.Count && 0 == _dictRecursivelyHiddenNodesCompleteSubTree.Count;
            }
        }
        #endregion
        #region methods

        public string GetOverrideDescriptionIf(ITypeNode tn)
        {
            System.Diagnostics.Debug.Assert(tn != null, "tn != null");
            // Looks up the node's own name, ignoring case. Null tells the caller to keep the
            // normal description.
            if (!string.IsNullOrEmpty(tn.Name) && _dictDescriptionOverrideByVarName.TryGetValue(tn.Name, out var stNewDescription))
            {
                return stNewDescription;
            }
            return null;
        }

        /// <summary>
        /// A name is hidden when it is in either set, but the out flag comes only from the
        /// complete-subtree set. For example, a name added only by Push yields true with the flag
        /// false. A null or empty name is never hidden.
        /// </summary>
        public bool IsHidden(string stNode, out bool bHideCompleteSubTree)
        {
            bHideCompleteSubTree = false;
            if (string.IsNullOrEmpty(stNode))
                return false;
            if (_dictRecursivelyHiddenNodesCompleteSubTree.ContainsKey(stNode))
                bHideCompleteSubTree = true;
            return _dictRecursivelyHiddenNodes.ContainsKey(stNode) || _dictRecursivelyHiddenNodesCompleteSubTree.ContainsKey(stNode);
        }

        /// <summary>
        /// Handles "WITHVISIBLECHILDRENINFO,name|TRUE,...". Returns true when that form is present,
        /// so the plain handling is skipped. Names are upper-cased here, which is harmless because
        /// the keys ignore case. An entry without '|' is skipped.
        /// </summary>
        private bool PushWithVisibleChildrenInfo(string stVal)
        {

            // Upper-casing the whole value makes the marker test case-insensitive. For example,
            // "withVisibleChildrenInfo,Foo|true,Bar|false" increments FOO and skips BAR, and an
            // entry without '|' is skipped as well.
            var subvalues = stVal.Trim().ToUpperInvariant().Split(',');
            if (subvalues != null && subvalues.Length > 0)
            {
                if (subvalues[0].Equals(@"WITHVISIBLECHILDRENINFO"))
                {
                    for (int i = 1; i < subvalues.Length; i++)
                    {
                        var subvalue = subvalues[i].Trim().ToUpperInvariant().Split('|');
                        if (subvalue.Length > 1 && subvalue[1].Equals(@"TRUE"))
                        {
                            int nCounter;
                            if (_dictRecursivelyHiddenNodesCompleteSubTree.TryGetValue(subvalue[0], out nCounter))
                            {
                                _dictRecursivelyHiddenNodesCompleteSubTree[subvalue[0]] = nCounter + 1;
                            }
                            else
                            {
                                _dictRecursivelyHiddenNodesCompleteSubTree[subvalue[0]] = 1;
                            }
                        }
                    }
                    // Returns true once the marker matches, even if no entry qualified, so the
                    // caller skips the plain '|' handling.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Pushes the name of the node (if any) the childs of which should not be visualized (if they are not visible) .
        /// </summary>
        /// <param name="tn">Type node with the corresponding attribute</param>
        public void PushIfNeeded(ITypeNode tn)
        {
            if (tn == null)
                return;

            if (tn.TryGetRecursivelyHideByNameAttributeValue(out string stVal))
            {
                if (string.IsNullOrEmpty(stVal))
                    return;

                // Each early return in this block is mirrored in PopIfNeeded, which keeps the
                // counts balanced. These returns also skip the description overrides below.
                if (PushWithVisibleChildrenInfo(stVal))
                    return;

                var stVals = stVal.Split('|');

                // check for constraints first
                if (_targetConstraints != null)
                {
                    // If any listed name equals the name of an active constraint (compared
                    // case-sensitively), none of the names is pushed, because that constraint
                    // already hides the node.
                    foreach (var v in stVals)
                    {
                        foreach (IVisualElemTargetConstraint c in _targetConstraints)
                        {
                            if (c.Active && v.Equals(c.Name))
                                return; // there is a constraint which would hide this one anyway
                        }
                    }
                }

                // no constraints, push to dict
                foreach (var v in stVals)
                    Push(v);
}

            // Runs for every non-null node that gets past the returns above. A later node
            // overwrites an existing entry with the same name.
            foreach (var pairOverride in GetDescriptionOverrides(tn))
            {
                _dictDescriptionOverrideByVarName[pairOverride.Key] = pairOverride.Value;
            }

        }

        /// <summary>
        /// Lazily parses "name:textId|name:textId" from the DescriptionRecursiveOverrideByName
        /// attribute, and only when the node is an ITypeNode3. For example, "Speed:SpeedText"
        /// yields the key Speed with the localized text for SpeedText from the node's library.
        /// Entries without a colon, or whose localization is empty, yield nothing.
        /// </summary>
        private IEnumerable<KeyValuePair<string, string>> GetDescriptionOverrides(ITypeNode tn)
        {
            if (tn.Attributes.HasAttribute("DescriptionRecursiveOverrideByName"))
            {
                if (tn is ITypeNode3 tn3)
                {
                    var split = tn.Attributes.GetAttributeValue("DescriptionRecursiveOverrideByName").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var s in split)
                    {
                        var entry = s.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                        if (entry.Length >= 2)
                        {
                            var stNewValue = LocalizedProperties.Singleton.GetLocalizedName(tn3.LibraryId, entry[1]);
                            if (!string.IsNullOrEmpty(stNewValue))
                            {
                                yield return new KeyValuePair<string, string>(entry[0], stNewValue);
                            }
                        }
                    }
                }
            }
        }

        private bool PopWithVisibleChildrenInfo(string stVal)
        {

            // Mirrors PushWithVisibleChildrenInfo. It decrements each TRUE entry and removes the
            // entry at count 1, and it ignores a name that is not present. It can also remove a
            // name that the constructor seeded.
            var subvalues = stVal.Trim().ToUpperInvariant().Split(',');
            if (subvalues != null && subvalues.Length > 0)
            {
                if (subvalues[0].Equals(@"WITHVISIBLECHILDRENINFO"))
                {
                    for (int i = 1; i < subvalues.Length; i++)
                    {
                        var subvalue = subvalues[i].Trim().ToUpperInvariant().Split('|');
                        if (subvalue.Length > 1 && subvalue[1].Equals(@"TRUE"))
                        {
                            int nCounter;
                            if (_dictRecursivelyHiddenNodesCompleteSubTree.TryGetValue(subvalue[0], out nCounter))
                            {
                                if(nCounter > 1)
                                {
                                    _dictRecursivelyHiddenNodesCompleteSubTree[subvalue[0]] = nCounter - 1;

                                }
                                else
                                {
                                    _dictRecursivelyHiddenNodesCompleteSubTree.Remove(subvalue[0]);
                                }
                            }

                        }
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Pops the name of the node (if any) which should not be visualized (if they are not visible) .
        /// </summary>
        /// <param name="tn">Type node with the corresponding attribute</param>
        public void PopIfNeeded(ITypeNode tn)
        {
            if (tn == null)
                return;

            if (tn.TryGetRecursivelyHideByNameAttributeValue(out string stVal))
            {
                if (string.IsNullOrEmpty(stVal))
                    return;

                // Uses the same checks in the same order as PushIfNeeded, so a node undoes exactly
                // what its push added.
                if (PopWithVisibleChildrenInfo(stVal))
                    return;

                var stVals = stVal.Split('|');

                // check for constraints first
                if (_targetConstraints != null)
                {
                    foreach (var v in stVals)
                    {
                        foreach (IVisualElemTargetConstraint c in _targetConstraints)
                        {
                            if (c.Active && v.Equals(c.Name))
                                return; // there is a constraint which would hide this one anyway
                        }
                    }
                }

                // no constraints, pop from dict
                foreach (var v in stVals)
                    Pop(v);
            }

            // Re-runs the same parse and removes every key this node produced.
            foreach (var pairOverride in GetDescriptionOverrides(tn))
            {
                _dictDescriptionOverrideByVarName.Remove(pairOverride.Key);
            }
        }

        /// <summary>
        /// add name to be checked for recursive visualitaion
        /// </summary>
        public void Push(string stNode)
        {
            if (string.IsNullOrEmpty(stNode))
                return; // invalid parameter, but might happen due to modeling errors

            int nCounter;
            // The first push of a name stores 1, and each further push of the same name (in any
            // case) adds 1.
            if (_dictRecursivelyHiddenNodes.TryGetValue(stNode, out nCounter))
                _dictRecursivelyHiddenNodes[stNode] = nCounter + 1;
            else
                _dictRecursivelyHiddenNodes[stNode] = 1;
        }

        /// <summary>
        /// remove name to be checked for recursive visualitaion
        /// </summary>
        public void Pop(string stNode)
        {
            if (string.IsNullOrEmpty(stNode))
                return; // invalid parameter, but might happen due to modeling errors

            // The dictionary indexer throws KeyNotFoundException for a name that was never pushed,
            // so Pop needs a matching earlier Push. At count 1 the key is removed and IsHidden
            // turns false for that name.
            var nCounter = _dictRecursivelyHiddenNodes[stNode];
            if (nCounter <= 1)
                _dictRecursivelyHiddenNodes.Remove(stNode);
            else
                _dictRecursivelyHiddenNodes[stNode] = nCounter - 1;
        }
        #endregion
    }
    #endregion
}
