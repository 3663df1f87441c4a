/*
 * Decides whether a property node is shown by evaluating one rule string. The first token, split
 * on the separator, names the kind of rule. Rules read the value of a node found by attribute in
 * the instance or description tree, the visualization style derived for the project and owning
 * object, or the overlay and integrated-visu state. AGGREGATE builds nested evaluators over the
 * remaining tokens with '|' as separator and combines their results with OR or AND. An empty value
 * or an unknown key leaves the node visible, and the out flag, which asks the caller to hide the
 * whole subtree, is set only by VALUEOFNODEWITHATTR and AGGREGATE.
 */
using System;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualStyles;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    #region VisibilityConditionEvaluator
    internal sealed class VisibilityConditionEvaluator
    {
        #region fields
        private readonly string _stAttrValue;
        private readonly ITypeNode _nodeToCheck;
        private readonly ITypeNodeTree _descriptionTree;
        private readonly bool _bTargetVisuLight;
        private readonly int _nProjectHandle;
        private readonly Guid _owningObjectGuid;
        private readonly char _separator;
        #endregion

        #region construction
        /// <summary>
        /// Only stores its arguments, and all parsing happens in IsVisible. The separator is ','
        /// for top-level rules and '|' for rules nested under AGGREGATE.
        /// </summary>
        internal VisibilityConditionEvaluator(string stAttrValue, ITypeNode nodeToCheck, ITypeNodeTree descriptionTree, bool bTargetVisuLight, int nProjectHandle, Guid owningObjectGuid, char separator = ',')
        {
            _stAttrValue = stAttrValue;

            _nodeToCheck = nodeToCheck;
            _descriptionTree = descriptionTree;
            _bTargetVisuLight = bTargetVisuLight;
            _nProjectHandle = nProjectHandle;
            _owningObjectGuid = owningObjectGuid;
            _separator = separator;
        }
        #endregion

        #region methods
        internal bool IsVisible(out bool bHideCompleteSubTree)
        {
            // The node is visible unless a rule proves otherwise. Empty text, an unknown key, or a
            // rule whose node is not found all return true.
            var bRtc = true;
            bHideCompleteSubTree = false;
            if (!string.IsNullOrEmpty(_stAttrValue))
            {
                var stKeyvalues = _stAttrValue.Split(_separator);
                if (stKeyvalues.Length >= 1)
                {
                    // Only the key is trimmed and upper-cased, and later tokens are used as
                    // written. For example, 'not' is not taken as the NOT operator, and the
                    // hide-complete and static-case tokens must be upper case to match.
                    string stKey = stKeyvalues[0].Trim().ToUpperInvariant();
                    switch (stKey)
                    {
                        case "VALUEOFNODEWITHATTR":
                            // Tokens are: key, attribute name, type, compare value, then
                            // optionally an operator, a hide-complete flag and a static case. For
                            // example, "VALUEOFNODEWITHATTR,Mode,INT,3" hides the node when the
                            // node carrying attribute Mode holds a non-null value whose text is
                            // not "3". With fewer than four tokens the rule is ignored and the
                            // node stays visible.
                            if (stKeyvalues.Length >= 4) // only valid with 4 args incl key
                            {
                                string stAttr = stKeyvalues[1];
                                string stAttrType = stKeyvalues[2];
                                string stValueToCompare = stKeyvalues[3];
                                string stOperator = string.Empty;

                                // optional operator
                                if (stKeyvalues.Length >= 5)
                                {
                                    stOperator = stKeyvalues[4];
                                }
                                // The two-quote token means compare against an empty string.
                                if (stValueToCompare.Equals("''"))
                                    stValueToCompare = string.Empty;
                                var stHideComplete = string.Empty;
                                if (stKeyvalues.Length >= 6)
                                {
                                    stHideComplete = stKeyvalues[5];
                                }
                                var stStaticCase = string.Empty;
                                if (stKeyvalues.Length >= 7)
                                {
                                    stStaticCase = stKeyvalues[6];
                                }
                                // Requires a basic type node. If no such node carries the
                                // attribute, the result stays true, and the hide-complete step
                                // below still runs.
                                if (FindNodeFromRootWithAttribute(stAttr) is IBasicTypeNode node1)
                                {
                                    // BOOL compares as booleans, so a compare value of "True"
                                    // matches a stored true; the compare value must be text that
                                    // Convert.ToBoolean accepts. A null node value leaves the node
                                    // visible, and the operator is not applied in this branch.
                                    if ("BOOL".Equals(stAttrType, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        if (node1.Value != null)
                                        {
                                            // convert in bool and compare
                                            var bValueToCompare = Convert.ToBoolean(stValueToCompare);
                                            var node1Val = Convert.ToBoolean(node1.Value);
                                            bRtc = bValueToCompare == node1Val;
                                        }
                                    }
                                    else if (stOperator.Equals("NOT"))
                                    {
                                        // With NOT, the node is hidden when the value's text
                                        // equals the compare value. A null value counts as equal
                                        // to an empty compare value.
                                        if (node1.Value != null && node1.Value.ToString() == stValueToCompare)
                                            bRtc = false;
                                        if (node1.Value == null && stValueToCompare == string.Empty)
                                            bRtc = false;
                                    }
                                    else
                                    {
                                        // Plain equality hides the node only when a non-null
                                        // value's text differs from the compare value. A null
                                        // value leaves the node visible.
                                        if (node1.Value != null && node1.Value.ToString() != stValueToCompare)
                                        {
                                            bRtc = false;
                                        }
                                    }

                                    // With static case TARGETVISULIGHT, the comparison only
                                    // matters when generating a light target visu; otherwise the
                                    // node is shown regardless of the value.
                                    if ((string.Empty != stStaticCase) && (stStaticCase.Equals("TARGETVISULIGHT")) && (!_bTargetVisuLight))
                                    {
                                        //for static showing always when not generating a light visu
                                        bRtc = true;
                                    }
                                }

                                // The subtree flag follows the outcome, so a node hidden with
                                // "TRUE" here hides its whole subtree.
                                if (stHideComplete.Equals(@"TRUE"))
                                {
                                    //hide complete sub tree on invisibility
                                    bHideCompleteSubTree = !bRtc;
                                }
                            }
                            break;
                        // The node is visible only while the node holding attribute
                        // AttachedInstanceVariable has a null or empty value. If no such node
                        // exists, the result stays true.
                        case "ATTACHEDELEMENTINSTANCENOTSET":
                            if (FindNodeFromRootWithAttribute("AttachedInstanceVariable") is IBasicTypeNode node2)
                            {
                                bRtc = node2.Value == null || (string.IsNullOrEmpty(node2.Value.ToString()));
                            }
                            break;
                        case "NOTWITHSTYLE":
                            {
                                bRtc = true;
                                var numberofStrings = stKeyvalues.Length;
                                if (numberofStrings >= 2)
                                {
                                    IVisualizationStyle style = null;
                                    // A style is derived only for a project the engine knows by
                                    // this handle; otherwise the no-style path below is taken.
                                    if (APEnvironment.Engine.Projects.GetProjectByHandle(_nProjectHandle) != null)
                                    {
                                        style = APEnvironment.StyleUtilities.DeriveStyle(_nProjectHandle, _owningObjectGuid, out string _);
                                    }

                                    //read style name and corresponding version
                                    var usedStyleName = string.Empty;
                                    Version usedStyleVersion = null;
                                    // Without a style the name stays empty, so rules that name a
                                    // style do not match.
                                    if (null == style)
                                    {
                                        //if there is no style for the visu, define max version so every visibility test will evaluate to true
                                        usedStyleVersion = new Version(int.MaxValue, 0, 0, 0);
                                    }
                                    else
                                    {
                                        // The style name comes from the style's "Style" entry,
                                        // cast to string. If that entry is missing, the name stays
                                        // empty while the version is still read.
                                        style.TryGetEntry("Style", out var styleAttr);
                                        usedStyleVersion = style.Identification.Version;
                                        //if no style is available is set to empty -> so every visibility test will evaluate to true
                                        if (styleAttr != null)
                                        {
                                            usedStyleName = (string)styleAttr.Value;
                                        }
                                    }
                                    // check until rules list is empty or one rule matches and visibility is set
                                    int index = 1;
                                    // Stops at the first rule whose name matches. Later rules are
                                    // not examined, even when that rule's version test failed.
                                    while (index < numberofStrings)
                                    {
                                        string compareStyleName = null;

                                        Version compareStyleVersionConstraint;
                                        // Two-character operators are searched first, so that
                                        // ">=1.2" is not split as ">" followed by "=1.2". Only the
                                        // first operator kind found in a token is used.
                                        var ineqIndex = stKeyvalues[index].IndexOf(">=");
                                        int operatorLength = 0;
                                        if (0 <= ineqIndex)
                                        {
                                            operatorLength = 2;
                                        }
                                        else
                                        {
                                            ineqIndex = stKeyvalues[index].IndexOf("<=");
                                            if (0 <= ineqIndex)
                                            {
                                                operatorLength = 2;
                                            }
                                            else
                                            {
                                                ineqIndex = stKeyvalues[index].IndexOf(">");
                                                if (0 <= ineqIndex)
                                                {
                                                    operatorLength = 1;
                                                }
                                                else
                                                {
                                                    ineqIndex = stKeyvalues[index].IndexOf("<");
                                                    if (0 <= ineqIndex)
                                                    {
                                                        operatorLength = 1;
                                                    }
                                                    else
                                                    {
                                                        // do nothing, no operator-sign found
                                                    }
                                                }
                                            }
                                        }

                                        Operator compareOperator = Operator.elementaryEqual;
                                        // Splits a token such as "StyleA<=2.1" into the name
                                        // "StyleA", the symbol "<=" and the version text "2.1".
                                        if (0 <= ineqIndex)
                                        {
                                            //parse inequality comparison
                                            compareStyleName = stKeyvalues[index].Substring(0, ineqIndex);
                                            string compareSymbol = stKeyvalues[index].Substring(ineqIndex, operatorLength);
                                            string compareVersionAsString = stKeyvalues[index].Substring(ineqIndex + operatorLength);
                                            switch (compareSymbol)
                                            {
                                                case ">=":
                                                    compareOperator = Operator.elementaryGreaterEqual;
                                                    break;
                                                case ">":
                                                    compareOperator = Operator.elementaryGreater;
                                                    break;
                                                case "<=":
                                                    compareOperator = Operator.elementaryLesserEqual;
                                                    break;
                                                case "<":
                                                    compareOperator = Operator.elementaryLesser;
                                                    break;
                                            }

                                            // A version text that Version.TryParse rejects is
                                            // reported through the message service, and the rule
                                            // falls back to >= 0.0.0.0.
                                            if (!Version.TryParse(compareVersionAsString, out compareStyleVersionConstraint))
                                            {
                                                //invalid version constraint
                                                // log
                                                APEnvironment.MessageService.Error(string.Format(Strings.VisisbleIfInvalidVersionConstraint_Error, compareVersionAsString),
                                                    nameof(Strings.VisisbleIfInvalidVersionConstraint_Error));
                                                //setting version number to (0.0.0.0)
                                                compareStyleVersionConstraint = new Version(0, 0, 0, 0);

                                                //performing comparision >= (0.0.0.0);
                                                compareOperator = Operator.elementaryGreaterEqual;
                                            }
                                        }
                                        else
                                        {
                                            //parse equality comparison against 0.0.0.0
                                            compareStyleName = stKeyvalues[index];
                                            compareStyleVersionConstraint = new Version(0, 0, 0, 0);

                                            //performing comparision >= (0.0.0.0);
                                            compareOperator = Operator.elementaryGreaterEqual;
                                        }

                                        // The name comparison is ordinal and case-sensitive, and
                                        // the token is not trimmed, so "StyleA " does not match
                                        // "StyleA".
                                        if (compareStyleName.Equals(usedStyleName))
                                        {
                                            bool newBRtc = false;
                                            switch (compareOperator)
                                            {
                                                case Operator.elementaryGreaterEqual:
                                                    newBRtc = usedStyleVersion >= compareStyleVersionConstraint;
                                                    break;
                                                case Operator.elementaryGreater:
                                                    newBRtc = usedStyleVersion > compareStyleVersionConstraint;
                                                    break;
                                                case Operator.elementaryLesserEqual:
                                                    newBRtc = usedStyleVersion <= compareStyleVersionConstraint;
                                                    break;
                                                case Operator.elementaryLesser:
                                                    newBRtc = usedStyleVersion < compareStyleVersionConstraint;
                                                    break;
                                                default:
                                                    //impossible, because in all cases compareStyleVersionConstraint is set above
                                                    break;
                                            }

                                            // Visibility is the inverse of the version test,
                                            // because the rule lists where the node is not shown.
                                            bRtc = !newBRtc;
                                            break;
                                        }

                                        index++;
                                    }
                                }
                            }
                            break;
                        // Tokens are: key, attribute name, type; the code reads tokens 1 and 2
                        // without checking the count. Only type STRING is evaluated: the node is
                        // visible when the value is a non-empty string, and hidden when the value
                        // is some other type, because the cast then yields null. A missing node, a
                        // null value or another type name keeps the node visible.
                        case "VALUEOFNODEWITHATTREXISTS":
                            {
                                string stAttr = stKeyvalues[1];
                                string stAttrType = stKeyvalues[2];
                                if (FindNodeFromRootWithAttribute(stAttr) is IBasicTypeNode node3 &&
                                           (node3.Value != null) &&
                                           "STRING".Equals(stAttrType, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    bRtc = !string.IsNullOrEmpty(node3.Value as string);
                                }
                            }
                            break;
                        // OVERLAY,TRUE shows the node only while an overlay visu is active, and
                        // any other second token shows it only while no overlay is active. The
                        // code reads the second token without checking that it exists.
                        case "OVERLAY":
                            if (stKeyvalues[1].ToUpperInvariant() == @"TRUE")
                            {
                                bRtc = Utilities.IsOverlayVisuActive;
                            }
                            else
                            {
                                bRtc = !Utilities.IsOverlayVisuActive;
                            }

                            break;

                        // Same pattern for the integrated visu of the application that owns the
                        // object, looked up through the project handle and the owning object guid.
                        case "INTEGRATEDVISU":
                            {
                                bool isIntegratedVisu = Utilities.IsIntegratedVisuActive(_nProjectHandle, Utilities.GetApplicationGuid(_nProjectHandle, _owningObjectGuid));
                                if (stKeyvalues[1].ToUpperInvariant() == @"TRUE")
                                {
                                    bRtc = isIntegratedVisu;
                                }
                                else
                                {
                                    bRtc = !isIntegratedVisu;
                                }
                            }
                            break;
                        // The form is AGGREGATE,OR|AND,rule,rule..., where each later token is a
                        // whole rule with '|' between its own parts. For example,
                        // "AGGREGATE,OR,OVERLAY|TRUE,INTEGRATEDVISU|TRUE" is visible when either
                        // condition holds.
                        case "AGGREGATE":
                            var stAggregation = stKeyvalues[1].Trim().ToUpperInvariant();

                            // OR starts false and AND starts true, so the first sub-rule alone
                            // sets the result. With any other aggregation word the result stays
                            // true and no sub-rule is evaluated. With no sub-rules, OR yields
                            // false and AND yields true.
                            if (stAggregation == @"OR")
                            {
                                bRtc = false;
                            }
                            else if (stAggregation == @"AND")
                            {
                                bRtc = true;
                            }
                            for (int i = 2; i < stKeyvalues.Length; i++)
                            {
                                VisibilityConditionEvaluator rule = new VisibilityConditionEvaluator(
                                    stKeyvalues[i], _nodeToCheck, _descriptionTree, _bTargetVisuLight, _nProjectHandle, _owningObjectGuid, '|');
                                // Evaluation stops at the first true sub-rule for OR, or the first
                                // false one for AND. The subtree flag is the one from the last
                                // sub-rule that was evaluated.
                                if (stAggregation == @"OR")
                                {
                                    if (bRtc == true) break; // condition is true, so we can break of.
                                    else bRtc = bRtc || rule.IsVisible(out bHideCompleteSubTree);
                                    bHideCompleteSubTree = bHideCompleteSubTree || bHideCompleteSubTree;
                                }
                                else if (stAggregation == @"AND")
                                {
                                    if (bRtc == false) break; // condition is false, so we can break of.
                                    else bRtc = bRtc && rule.IsVisible(out bHideCompleteSubTree);
                                    bHideCompleteSubTree = bHideCompleteSubTree && bHideCompleteSubTree;
                                }
                            }
                            break;
                        default:
                            // return true
                            break;
                    }
                }
            }

            return bRtc;
        }

        /// <summary>
        /// Searches by attribute and returns the first match, or null if none is found. A node
        /// without a parent is treated as having no instance tree, so only the description tree is
        /// searched. Otherwise the code climbs to the instance root, searches that tree, and falls
        /// back to the description tree when nothing is found there.
        /// </summary>
        private ITypeNode FindNodeFromRootWithAttribute(string stAttr)
        {
            ITypeNode tnFound = null;
            var root = _nodeToCheck;
            // there is no instance tree: try description tree directly
            if (root != null && root.Parent == null && _descriptionTree != null)
            {
                var nodes = Utilities.FindTypeNodesByAttribute(_descriptionTree, stAttr);
                if (nodes != null && nodes.Length > 0)
                    tnFound = nodes[0];
            }

            else
            {
                // walk up the tree until we find root
                while (root != null && root.Parent != null)
                    root = root.Parent;
                // found root: find type node
                var foundNodes = Utilities.FindTypeNodesByAttribute(root, stAttr);
                if (foundNodes != null && foundNodes.Length > 0)
                    tnFound = foundNodes[0];
                else
                {
                    var nodes2 = Utilities.FindTypeNodesByAttribute(_descriptionTree, stAttr);
                    if (nodes2 != null && nodes2.Length > 0)
                        tnFound = nodes2[0];
                }
            }

            return tnFound;
        }
        #endregion
    }
    #endregion
}
