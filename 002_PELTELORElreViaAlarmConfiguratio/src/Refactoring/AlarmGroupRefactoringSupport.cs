/*
 * Lets the refactoring service apply rename, remove, add and reorder variable operations to an
 * alarm group and its alarms. Supports admits only alarm group objects with no embedded types and
 * these five operation kinds. Perform splits the cross references by position id. For every node
 * it decodes the editor position into a subelement, an alarm id and a column, then hands a
 * one-node collection to the group, the matching alarm or that alarm's observation type. A
 * dictionary keyed by the combined node position records handled positions; once one is claimed,
 * later nodes and targets at that position are skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using _3S.ElreVia;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;


using _3S.ElreVia.Refactoring;
using _3S.ElreVia.CodeGeneration;
using _3S.ElreVia.Utilities;

using CodeGen = PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.Utils;
using ALM = PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring
{
	/// <summary>
	/// Support for external refactoring operations.
	/// </summary>
	[TypeGuid("{C8FB61AE-C44B-4486-8B39-D4F8620535B7}")]
	public class AlarmGroupRefactoringSupport : ISupportExternalRefactoring
	{
		#region ISupportExternalRefactoring Members

		/// <summary>
		/// Supports the specified operation.
		/// </summary>
		/// <param name="operation">The operation.</param>
		/// <param name="objectType">Type of the object.</param>
		/// <param name="embeddedObjectTypes">The embedded object types.</param>
		public bool Supports(Type operation, Type objectType, Type[] embeddedObjectTypes)
		{			
			// Derived alarm group types qualify too, because IsAssignableFrom accepts subclasses.
			if (typeof(AlarmGroupObject).IsAssignableFrom (objectType)) 
			{
				// Any embedded object type rules the request out; a null array counts as none.
				if (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0) 
				{
					return (typeof(IRefactoringRenameSignatureOperation).IsAssignableFrom (operation) ||
						typeof(IRefactoringRenameVariableOperation).IsAssignableFrom (operation) ||
						typeof(IRefactoringRemoveVariableOperation).IsAssignableFrom (operation) ||
						typeof(IRefactoringAddVariableOperation).IsAssignableFrom (operation) ||
						typeof(IRefactoringReorderVariablesOperation).IsAssignableFrom (operation));
				}
			}

			return false;
		}


		/// <summary>
		/// Performs the specified refactoring operations.
		/// </summary>
		/// <param name="refactoringEvent">The refactoring event.</param>
		/// <param name="mo">The meta object.</param>
		/// <param name="crossReferences">The cross references.</param>
		public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, 
			                IMetaObject mo, 
			                ICrossRefCollection crossReferences)
		{
			// Keys are combined positions and the values stay null, so the dictionary serves as a
			// set of claimed positions.
			IDictionary<long,object> performedOperations = new Dictionary<long,object>();
			IDictionary<long,ICrossRefCollection> splitCrossReferences = crossReferences.SplitByPositionId();

			AlarmGroupObject alarmGroupObject = mo.Object as AlarmGroupObject;
			bool result = false;

			// Without IRefactoringHelper3 no one-node collections can be built, so nothing is
			// changed and false is returned.
			IRefactoringHelper3 helper3 = APEnvironment.RefactoringService.Helper as IRefactoringHelper3;
			if (helper3 != null) 
			{
				foreach (ICrossRefCollection collection in splitCrossReferences.Values) 
				{
					if (collection != null) 
					{
						foreach (ICrossReferenceNode node in collection) 
						{
							// Each target receives a collection holding just this node and its
							// operation, not the whole position group.
							ICrossRefCollection refactorable =  helper3.CreateCrossRefCollection( new ICrossReferenceNode[] { node },  collection[node] );

							// This combined position is the key checked before every handler call
							// below.
							long pos = PositionHelper.CombinePosition (node.Position, node.PositionOffset);
							EditorPosition editorPos = (EditorPosition)node.Position;
							EmbeddedSubelement pgbSubElement = 0;
							int id = 0;
							byte column = 0;
							// A subelement of 0 is routed to the group itself in the rename
							// branch; Alarms routes to the alarm found by id.
							CodeGen.EditorPositionCalculator.DetermineEditorPosition (editorPos, out pgbSubElement, out id, out column);


							if (collection[node] is IRefactoringRenameOperation) 
							{							
								IRefactoringRenameOperation renameOp = collection [node] as IRefactoringRenameOperation;
								ISupportsRefactoringRenameOperation renameSupport = null;

								// A nonzero subelement other than Alarms leaves the rename
								// unhandled.
								if (pgbSubElement != 0) {
									if (pgbSubElement == EmbeddedSubelement.Alarms) {
										IAlarm alarmObject = null;
										int alarmRow = FindRow(id, alarmGroupObject);
										if (0 <= alarmRow) {											
											alarmObject = alarmGroupObject.Alarms[alarmRow];

											renameSupport = alarmObject as ISupportsRefactoringRenameOperation;
											// Only the alarm's rename receives the decoded column.
											// On success the position is claimed, which skips the
											// observation type below.
											if (renameSupport != null && !performedOperations.ContainsKey (pos) && renameSupport.Rename (renameOp, node, column)) {
												performedOperations.Add (pos, null);
												result = true;
											}

											renameSupport = alarmObject.ObservationType as ISupportsRefactoringRenameOperation;

											// Reached only if the alarm left the position
											// unclaimed. The position is claimed here whether or
											// not this rename succeeds, and result turns true only
											// on success.
											if (renameSupport != null && !performedOperations.ContainsKey (pos)) {
												result |= renameSupport.Rename (renameOp, node);
												performedOperations.Add (pos, null);
											}
										}
									} 
								} else {
									// Subelement 0 means the node belongs to the group itself.
									renameSupport = alarmGroupObject as ISupportsRefactoringRenameOperation;
									if (renameSupport != null && !performedOperations.ContainsKey (pos)) {
										result |= renameSupport.Rename (renameOp, node);
										performedOperations.Add (pos, null);
									}
								}
							} 



							#region Handle operation RemoveVariable
							if (collection [node] is IRefactoringRemoveVariableOperation) 
							{
								bool removeGroupObject = false;
								ISupportsRefactoringRemoveOperation removeSupport = null;

								// check for removal of the structure 
								if (editorPos == EditorPosition.BodyDefinition) {
									// A node at the body definition targets the group as a whole.
									// Unlike rename, this branch tests editorPos rather than the
									// subelement.
									removeSupport = alarmGroupObject;
									if (removeSupport != null && !performedOperations.ContainsKey (pos) && 
										removeSupport.Remove (helper3, refactoringEvent, refactorable, mo.ObjectGuid, node, out removeGroupObject)) 
									{
										performedOperations.Add (pos, null);
										result = true;
									}
								}  // Subelements
								else if (pgbSubElement == EmbeddedSubelement.Alarms) {
									// Same alarm-then-observation-type order as rename: the
									// observation type runs only if the alarm left the position
									// unclaimed, and it claims the position regardless of its
									// result.
									int alarmRow = FindRow (id, alarmGroupObject);
									if (0 <= alarmRow) {
										IAlarm alarmObject = null;
										alarmObject = alarmGroupObject.Alarms[alarmRow];

										removeSupport = alarmObject as ISupportsRefactoringRemoveOperation;
										if (removeSupport != null && !performedOperations.ContainsKey (pos) && 
											removeSupport.Remove (helper3, refactoringEvent, refactorable, mo.ObjectGuid, node, out removeGroupObject)) 
										{
											performedOperations.Add (pos, null);
											result = true;
										}

										removeSupport = alarmObject.ObservationType as ISupportsRefactoringRemoveOperation;
										if (removeSupport != null && !performedOperations.ContainsKey (pos)) {
											result |= removeSupport.Remove (helper3, refactoringEvent, refactorable, mo.ObjectGuid, node, out removeGroupObject);
											performedOperations.Add (pos, null);
										}
									}
								}
							}
							#endregion //Handle operation IRefactoringRemoveVariableOperation




							#region Handle operation AddVariable || ReorderVariables
							// Add and reorder share one handler method, Refactor. They follow the
							// same group, alarm, observation type dispatch as removal.
							if (collection [node] is IRefactoringAddVariableOperation || collection [node] is IRefactoringReorderVariablesOperation) 
							{
								ISupportsGenericRefactoringOperation refactoringOp = null;

								// check for add/reorder of the structure 
								if (editorPos == EditorPosition.BodyDefinition) {
									refactoringOp = alarmGroupObject;
									if (refactoringOp != null && !performedOperations.ContainsKey (pos) && 
										refactoringOp.Refactor (helper3, refactoringEvent, refactorable, mo.ObjectGuid, node)) 
									{
										performedOperations.Add (pos, null);
										result = true;
									}
								}  // Subelements
								else if (pgbSubElement == EmbeddedSubelement.Alarms) {
									int alarmRow = FindRow (id, alarmGroupObject);
									if (0 <= alarmRow) {
										IAlarm alarmObject = null;
										alarmObject = alarmGroupObject.Alarms[alarmRow];

										refactoringOp = alarmObject as ISupportsGenericRefactoringOperation;
										if (refactoringOp != null && !performedOperations.ContainsKey (pos) && 
											refactoringOp.Refactor (helper3, refactoringEvent, refactorable, mo.ObjectGuid, node)) 
										{
											performedOperations.Add (pos, null);
											result = true;
										}

										refactoringOp = alarmObject.ObservationType as ISupportsGenericRefactoringOperation;
										if (refactoringOp != null && !performedOperations.ContainsKey (pos)) {
											result |= refactoringOp.Refactor (helper3, refactoringEvent, refactorable, mo.ObjectGuid, node);
											performedOperations.Add (pos, null);
										}
									}
								}
							}
							#endregion
						}
					}
				}
			}
			// True when at least one handler reported success; false when the helper was missing
			// or no handler succeeded.
			return result;
		}


		/// <summary>
		/// Maps a row identifier to an alarm index by comparing it with the hash code of each
		/// alarm's ID, and the first match wins. Example: if the alarm at index 2 has an ID hashing
		/// to 42, FindRow(42, group) returns 2. Returns -1 when Alarms is null, empty or has no
		/// match.
		/// </summary>
		private int FindRow(int iRowIdentifier, AlarmGroupObject alarmGroupObject) {
			int result = -1;

			IAlarm[] alarms = alarmGroupObject.Alarms;
			if (alarms != null) 
			{
				bool bFound = false;
				int i = 0;
				while( !bFound && i < alarms.Length )
				{
					// Alarms without an ID are skipped. i advances only while no match has been
					// found, so the loop stops on the matching index.
					if (alarms [i].ID != null)
						bFound = iRowIdentifier == alarms[i].ID.GetHashCode ();
					
					if (bFound)
						result = i;
					else
						i++;
				}
			}

			return result;
		}
		
		#endregion
	}
}
