/*
 * Applies rename and remove refactorings to the variables and conditions of a trend recording
 * object. Supports accepts a trend recording object only when it has no embedded types, and then
 * only for the rename-signature, rename-variable and remove-variable operations. Perform groups
 * the cross references by position. It maps each node to an editor position, which is either a
 * variable slot or the packet condition, and edits the packet in place. Rename edits splice the
 * new name into the stored text through Replace, at the node's offset.
 */
using System;
using System.Collections.Generic;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.Refactoring;
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.TrendRecordingObjects.Refactoring
{
    [_3S.ElreVia.Core.Components.TypeGuid("{EAD42843-513C-4123-9F25-6F1FC792D364}")]
    public class TrendRecordingObjectRefactoringSupport : ISupportExternalRefactoring
    {
        /// <summary>
        /// This method decides whether Perform is offered for this object. Objects that have
        /// embedded object types are refused, even when the operation itself would match.
        /// </summary>
        public bool Supports(Type operation, Type objectType, Type[] embeddedObjectTypes)
        {
            if (typeof(TrendRecordingObject).IsAssignableFrom(objectType))
            {
                if (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0)
                {
                    return typeof(IRefactoringRenameSignatureOperation).IsAssignableFrom(operation) ||
                        typeof(IRefactoringRenameVariableOperation).IsAssignableFrom(operation) ||
                        typeof(IRefactoringRemoveVariableOperation).IsAssignableFrom(operation);
                }
            }

            return false;
        }

        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo, _3S.ElreVia.Refactoring.ICrossRefCollection crossReferences)
        {
            // The grouping step returns one collection per position id. The code below walks every
            // node in every group.
            IDictionary<long, _3S.ElreVia.Refactoring.ICrossRefCollection> dictionaryByPosition = crossReferences.SplitByPositionId();

            TrendRecordingObject trendObject = mo.Object as TrendRecordingObject;
            bool bModified = false;

            foreach (_3S.ElreVia.Refactoring.ICrossRefCollection referenceCollection in dictionaryByPosition.Values)
            {
                if (referenceCollection is _3S.ElreVia.Refactoring.ICrossRefCollection)
                {
                    foreach (ICrossReferenceNode node in referenceCollection)
                    {
                        int offsetInEditorPosition;
                        // The editor position returned here selects the target. Locals means a
                        // variable name, LocalsVersions means that variable's record condition,
                        // and Meta means the packet condition. For the two variable positions, the
                        // offset is an index into Packet.Variables.
                        EEditorPosition editorPosition = APEnvironment.EditorPositionCalculator.DetermineEditorPosition(node.Position, out offsetInEditorPosition);

                        // The operation for a node is looked up in the collection. A single node
                        // is checked below for both a rename and a remove.
                        IRefactoringRenameOperation renameOperation = referenceCollection[node] as IRefactoringRenameOperation;
                        if (renameOperation != null)
                        {
                            if (editorPosition == EEditorPosition.Locals || editorPosition == EEditorPosition.LocalsVersions)
                            {
                                // rename variable
                                ITraceMgrVariable[] variables = trendObject.Packet.Variables;
                                // An index outside the variable array is skipped without an error,
                                // and no modification is reported for it.
                                if (offsetInEditorPosition >= 0 && offsetInEditorPosition < variables.Length)
                                {
                                    if (editorPosition == EEditorPosition.Locals)
                                    {
                                        string variableName = variables[offsetInEditorPosition].VariableName;
                                        variableName = Replace(variableName, renameOperation, node);
                                        variables[offsetInEditorPosition].VariableName = variableName;
                                        bModified = true;
                                    }
                                    else
                                    {
                                        // Only ITraceMgrVariable8 variables have a record
                                        // condition. For older variable types nothing is changed
                                        // and bModified stays unchanged.
                                        if (editorPosition == EEditorPosition.LocalsVersions)
                                        {
                                            if (variables[offsetInEditorPosition] is ITraceMgrVariable8)
                                            {
                                                ITraceMgrVariable8 v = variables[offsetInEditorPosition] as ITraceMgrVariable8;
                                                string condition = v.RecordCondition;
                                                condition = Replace(condition, renameOperation, node);
                                                v.RecordCondition = condition;
                                                bModified = true;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (editorPosition == EEditorPosition.Meta)
                            {
                                string condition = trendObject.Packet.Condition;
                                condition = Replace(condition, renameOperation, node);

                                trendObject.Packet.Condition = condition;
                                bModified = true;
                            }
                        }

                        // A remove operation drops the entire variable entry, or clears the whole
                        // packet condition. It does not edit text.
                        IRefactoringRemoveVariableOperation removeOperation = referenceCollection[node] as IRefactoringRemoveVariableOperation;
                        if (removeOperation != null)
                        {
                            if (editorPosition == EEditorPosition.Locals || editorPosition == EEditorPosition.LocalsVersions)
                            {
                                // remove variable
                                ITraceMgrVariable[] variables = trendObject.Packet.Variables;
                                if (offsetInEditorPosition >= 0 && offsetInEditorPosition < variables.Length)
                                {
                                    // The array is copied into a list, the entry at the given
                                    // index is removed, and the result is assigned back. The
                                    // packet therefore gets a new, shorter array.
                                    List<ITraceMgrVariable> newVariables = new List<ITraceMgrVariable>(variables);
                                    newVariables.RemoveAt(offsetInEditorPosition);

                                    trendObject.Packet.Variables = newVariables.ToArray();

                                    bModified = true;
                                }
                            }
                            else if (editorPosition == EEditorPosition.Meta)
                            {
                                // For a removal at the Meta position, the entire condition is
                                // cleared, not just the reference.
                                trendObject.Packet.Condition = String.Empty;
                                bModified = true;
                            }
                        }
                    }
                }
            }
            // The result is true if at least one edit was made, in any group.
            return bModified;
        }


        /// <summary>
        /// This method replaces the old name at the node's offset. Only ByName matches are edited;
        /// any other match type returns the text unchanged.
        /// </summary>
        private string Replace(string stExpression, IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            if (CrossReferenceMatchType.ByName == node.MatchType)
            {

                int oldNameLen = renameOperation.OldName.Length;
                // Worked example: the expression is "a + oldVar", the offset is 4, OldName is
                // "oldVar" (length 6) and NewName is "x". The result is "a + " + "x" + "" = "a +
                // x". The text at the offset is not checked against OldName.
                return stExpression.Substring(0, node.PositionOffset) + renameOperation.NewName + stExpression.Substring(node.PositionOffset + oldNameLen);
            }

            return stExpression;
        }
    }
}
