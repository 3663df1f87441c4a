/*
 * Builds method bodies for the generated visualization function block: the dialog interface
 * getter, the exit handler and the optional antialiasing query, along with helpers that turn group
 * membership data into nested CASE statements. The two FillGroupIDAndOffsetList overloads walk the
 * element tree depth-first. They record each element's position and the start offset of each
 * group's child block. GenerateCaseListForGroupOffset then emits CASE branches that add those
 * offsets to an index. Statements are created through LMBuilder and LMHelp and added to
 * implementations taken from _visuFb, so each Generate method edits the function block in place.
 */
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;
using System.Collections;
using System.Collections.Generic;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Application;
using _3S.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisualElem;
using Debug = System.Diagnostics.Debug;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	partial class CodeGenerationVisu
	{
		/// <summary>
		/// Emits GetDialogInterface. After the dialog debug call, and only when interface info
		/// yields at least one relevant variable, an IF pInterface &lt;&gt; 0 block stores the
		/// pointer in _pInterface and writes each variable into the interface structure. The method
		/// ends by returning TRUE whether or not that block was generated.
		/// </summary>
		void GenerateDialogGetInterface()
		{
			Method getInterfaceMethod = _visuFb.GetMethod("GetDialogInterface");
			Debug.Assert(getInterfaceMethod != null, "getInterfaceMethod != null");
			var impl = getInterfaceMethod.AssureImplementation(LMBuilder);
			AddDialogDebugFunctionCall(false, impl);
			if (_context.InterfaceInfo != null)
			{
				var relevantInterfaceVariables = GetRelevantInterfaceVariables();
				if (relevantInterfaceVariables.Length != 0)
				{
					var statements = LMHelp.CreateSequenceStatement();
					// The pointer is stored first because each following member access
					// dereferences _pInterface, not the parameter.
					statements.AddStatement(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("_pInterface"), LMHelp.CreateVarExpr("pInterface")));

					foreach (var PItem in relevantInterfaceVariables)
					{
						// VAR_IN_OUT variables are assigned with the address-assign operator, so
						// the interface member takes the variable's address instead of its value.
						if (PItem.vartype == Operator.Var_InOut)
						{
							statements.AddStatement(LMBuilder.CreateExpressionStatement(
							LMBuilder.CreateAssignmentExpression(null, LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), PItem.name),
							LMHelp.CreateVarExpr(PItem.name), Operator.AssignAddr)));
						}
						// Reference members are rebound to what the variable refers to, not written through.
						else if (VisualizationInterfaceInfo.IsReferenceVariable(PItem))
						{
							statements.AddStatement(LMHelp.CreateAddressAssignStatment(LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), PItem.name),
							LMHelp.CreateVarExpr(PItem.name), true));
						}
						else
						{
							// All remaining variables are assigned by value at the time of the
							// call.
							statements.AddStatement(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), PItem.name),
							LMHelp.CreateVarExpr(PItem.name)));
						}
					}
					// The guard keeps the generated code from dereferencing a zero pointer when no
					// interface is passed.
					var expr = LMBuilder.CreateOperatorExpression(null, Operator.NotEqual, LMHelp.CreateVarExpr("pInterface"), LMHelp.Value_0_Literal);
					impl.AddStatement(LMBuilder.CreateIfStatement(null, expr, statements));
				}
			}
			impl.AddStatement(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("GetDialogInterface"), LMHelp.Value_TRUE_Literal));
		}

		/// <summary>
		/// Emits FB_Exit. When the first input argument is FALSE and a background client index is
		/// set (not -1), the client data is unregistered and the index is reset to -1, so a later
		/// exit does not unregister it again. The resource exit helper is called with THIS^ only
		/// when ParentVisuVar is 0.
		/// </summary>
		void GenerateExit()
		{
			Method exitMethod = _visuFb.GetMethod("FB_Exit");
			Debug.Assert(exitMethod != null, "exitMethod != null");
			var impl = exitMethod.AssureImplementation(LMBuilder);
			var param = GetNthInputArgument(exitMethod, 0);
			Debug.Assert(param != null, "param != null");

			var clientDataExpr = LMHelp.CreateVarExpr(_variables.BackgroundClientIndexVar);
			var b2CallUnregister = LMHelp.CreateMethodCallStatement(LMHelp.CreateObjectExpression(_context.Identifiers.AddtionalClientDataManagerInst), "UnregisterClientData",
				clientDataExpr);

			// Resetting to -1 matches the sentinel tested in the condition below.
			var b2UnsetClientIndex = LMBuilder.CreateAssignmentStatement(null, DUP(clientDataExpr), LMBuilder.CreateLiteralExpression(null, -1));

			var b2 = LMBuilder.CreateOperatorExpression(null, Operator.And,
				LMBuilder.CreateOperatorExpression(null, Operator.Not, param),
				LMBuilder.CreateOperatorExpression(null, Operator.NotEqual, DUP(clientDataExpr), LMBuilder.CreateLiteralExpression(null, -1))
			);

			impl.AddStatement(LMBuilder.CreateIfStatement(null, b2, LMHelp.CreateSequenceStatement(b2CallUnregister, b2UnsetClientIndex)));

			var b3 = LMBuilder.CreateOperatorExpression(null, Operator.Equal, LMHelp.CreateVarExpr(_variables.ParentVisuVar), LMHelp.Value_0_Literal);

			impl.AddStatement(LMBuilder.CreateIfStatement(null, b3, LMHelp.CreateSequenceStatement(
				LMHelp.CreateFunctionCallStatement(_context.Identifiers.Visu_FctResourcesExitHelp, LMHelp.ThisDeref)
			)));
		}

		/// <summary>
		/// Maps each top-level element to its position in elemList. For every element with nested
		/// children, it records the element's flat index together with the offset where its
		/// children start. Child blocks follow the top level, starting at elemList.Count. Example:
		/// three top-level elements, where the second holds two children, get 0, 1 and 2; the group
		/// is recorded with offset 3 and its children get 3 and 4. Elements must implement
		/// IVisualElem14 and appear once, since Hashtable.Add rejects duplicates, and each group
		/// needs an entry in htElementToFlatIndex.
		/// </summary>
		private void FillGroupIDAndOffsetList(List<GroupIdAndOffset> groupIDAndOffset, Hashtable htElementToFlatIndex, Hashtable htElementIndexAndOffset, IVisualElemList elemList)
		{
			int iIndexInGroup = 0;
			int iCurrentOffset = elemList.Count;

			foreach (IVisualElem elem in elemList)
			{
				var elem14 = elem as IVisualElem14;
				htElementIndexAndOffset.Add(elem, iIndexInGroup);
				if (elem14.NestedElements != null && elem14.NestedElements.Length != 0)
				{
					groupIDAndOffset.Add(new GroupIdAndOffset((int) htElementToFlatIndex[elem], iCurrentOffset));
					FillGroupIDAndOffsetList(groupIDAndOffset, htElementToFlatIndex, htElementIndexAndOffset, elem14.NestedElements, ref iCurrentOffset);
				}

				iIndexInGroup++;
			}
		}

		/// <summary>
		/// Recursive step: the children take the block from iCurrentOffset up to iCurrentOffset +
		/// Length, and a nested group's children are placed after that block, depth-first.
		/// Continuing the example, if the first child were itself a group with one child, that
		/// group is recorded with offset 5 and its child gets 5, while the sibling still gets 4.
		/// </summary>
		private void FillGroupIDAndOffsetList(List<GroupIdAndOffset> groupIDAndOffset, Hashtable htElementToFlatIndex, Hashtable htElementIndexAndOffset, IVisualElem[] elemList, ref int iCurrentOffset)
		{
			int iIndexInGroup = 0;
			int iOffsetStart = iCurrentOffset;
			iCurrentOffset = iCurrentOffset + elemList.Length; // This guarantees that the next free index will be there, even if we don't really consume it's actually ok and not a bug

			foreach (IVisualElem elem in elemList)
			{
				var elem14 = elem as IVisualElem14;
				htElementIndexAndOffset.Add(elem, iIndexInGroup + iOffsetStart);
				if (elem14.NestedElements != null && elem14.NestedElements.Length != 0)
				{
					groupIDAndOffset.Add(new GroupIdAndOffset((int) htElementToFlatIndex[elem], iCurrentOffset));
					FillGroupIDAndOffsetList(groupIDAndOffset, htElementToFlatIndex, htElementIndexAndOffset, elem14.NestedElements, ref iCurrentOffset);
				}

				iIndexInGroup++;
			}
		}

		/// <summary>
		/// Builds one outer CASE branch per group id in GroupsHasInput. Each branch holds an inner
		/// CASE on iElemenNr whose labels are the element numbers listed for that group in
		/// ListInvisibleRight and ListVisibleRight, and every inner match sets retVal to FALSE.
		/// Element numbers without a label leave retVal unchanged.
		/// </summary>
		private void GenerateCaseListForHasInputAccess(List<int> GroupsHasInput, List<ICase> GroupCaseList, IExpression iElemenNr, IExpression retVal, List<UserGroupandElement> ListInvisibleRight, List<UserGroupandElement> ListVisibleRight)
		{
			ICaseStatement case2;
			ISequenceStatement2 seq;
			ICase case1;

			List<ICase> cases = new List<ICase>();
			bool ret = false;
			IStatement assign = LMBuilder.CreateAssignmentStatement(null,
				retVal,
				LMBuilder.CreateLiteralExpression(null, ret));

			ISequenceStatement2 seqCase1 = LMHelp.CreateSequenceStatement();
            seqCase1.AddStatement(assign);

            List<IExpression> lableNummer = new List<IExpression>();
			List<IExpression> expressionList = new List<IExpression>();
			foreach(int Groupid in GroupsHasInput)
			{
				lableNummer.Add(LMBuilder.CreateLiteralExpression(null, Groupid));

                ICaseLabelStatement caseLable1 = LMBuilder.CreateCaseLabelStatement(null, lableNummer);

                // Every entry from the first match to the last match is taken, so a group's
                // entries must be contiguous in the list; otherwise entries of other groups lying
                // between them are included too.
                int index = ListInvisibleRight.FindIndex(Entry => Entry.GroupId == Groupid);
				if (index != -1)
				{
					int last = ListInvisibleRight.FindLastIndex(Entry => Entry.GroupId == Groupid);

					for (int i = index; i <= last; i++)
					{
						UserGroupandElement temp = ListInvisibleRight[i];
						expressionList.Add(LMBuilder.CreateLiteralExpression(null, temp.ElementNo));
					}
				}

				index = ListVisibleRight.FindIndex(Entry => Entry.GroupId == Groupid);
				if (index != -1)
				{
					int last = ListVisibleRight.FindLastIndex(Entry => Entry.GroupId == Groupid);

					for (int i = index; i <= last; i++)
					{
						UserGroupandElement temp = ListVisibleRight[i];
						expressionList.Add(LMBuilder.CreateLiteralExpression(null, temp.ElementNo));
					}					
				}

				ICaseLabelStatement CaseLable2 = LMBuilder.CreateCaseLabelStatement(null, expressionList);
				// The same seqCase1 statement serves as the body of every inner case.
				ICase case3 = LMBuilder.CreateCase(CaseLable2, seqCase1);
				cases.Add(case3);
				
				 case2 = LMBuilder.CreateCaseStatement(null, iElemenNr, cases, null);
			
				 seq = LMHelp.CreateSequenceStatement(case2);

				 case1 = LMBuilder.CreateCase(caseLable1, seq);
				GroupCaseList.Add(case1);

				expressionList.Clear();
				lableNummer.Clear();
				cases.Clear();
            }
		}

		/// <summary>
		/// Has the same structure as the input-access variant, but the inner labels come only from
		/// the ListInvisibleRight entries of each group.
		/// </summary>
		private void GenerateCaseListForHasVisibilityAccess(List<int> GroupsHasVisibility, List<ICase> GroupCaseListVis, IExpression iElemenNrVisibility, IExpression retValVis, List<UserGroupandElement> ListInvisibleRight, List<UserGroupandElement> ListVisibleRight)
		{
			ICaseStatement caseVis;
			ISequenceStatement2 seqVis;
			ICase case1Vis;

			List<ICase> caseListVis = new List<ICase>();
			bool retVis = false;
			IStatement assignVis = LMBuilder.CreateAssignmentStatement(null,
				retValVis,
				LMBuilder.CreateLiteralExpression(null, retVis));

			ISequenceStatement2 seqCase1Vis = LMHelp.CreateSequenceStatement(assignVis);
           
            List<IExpression> lableNummerVis = new List<IExpression>();
			List<IExpression> expressionListVis = new List<IExpression>();
			foreach (int Groupid in GroupsHasVisibility)
			{
				lableNummerVis.Add(LMBuilder.CreateLiteralExpression(null, Groupid));

				ICaseLabelStatement caseLable1Vis = LMBuilder.CreateCaseLabelStatement(null, lableNummerVis);

				int indexVis = ListInvisibleRight.FindIndex(Entry => Entry.GroupId == Groupid);
				if (indexVis != -1)
				{
					int lastVis = ListInvisibleRight.FindLastIndex(Entry => Entry.GroupId == Groupid);

					for (int i = indexVis; i <= lastVis; i++)
					{
						UserGroupandElement temp = ListInvisibleRight[i];
						expressionListVis.Add(LMBuilder.CreateLiteralExpression(null, temp.ElementNo));
					}
				}

				ICaseLabelStatement CaseLable2Vis = LMBuilder.CreateCaseLabelStatement(null, expressionListVis);
				ICase case3Vis = LMBuilder.CreateCase(CaseLable2Vis, seqCase1Vis);
				caseListVis.Add(case3Vis);

				caseVis = LMBuilder.CreateCaseStatement(null, iElemenNrVisibility, caseListVis, null);

				seqVis = LMHelp.CreateSequenceStatement(caseVis);

				case1Vis = LMBuilder.CreateCase(caseLable1Vis, seqVis);
				GroupCaseListVis.Add(case1Vis);

				expressionListVis.Clear();
				lableNummerVis.Clear();
				caseListVis.Clear();
			}
		}

		/// <summary>
		/// Emits one CASE branch per recorded group that sets iElemenIndex := iElemenIndex +
		/// offset. This turns an index inside a group into its position in the layout built by
		/// FillGroupIDAndOffsetList. Example: a group recorded with offset 3 maps child index 1 to
		/// 4.
		/// </summary>
		private void GenerateCaseListForGroupOffset(List<ICase> GroupOffsetCaseList, List<GroupIdAndOffset> GroupIdAndOffset, IExpression iElemenID, IExpression iElemenIndex)
		{
			List<IExpression> lableNummer = new List<IExpression>();

			foreach(GroupIdAndOffset groupIDandOffset in GroupIdAndOffset)
			{
				var rightHandSide = LMBuilder.CreateOperatorExpression(null, Operator.Add, iElemenIndex, LMBuilder.CreateLiteralExpression(null, groupIDandOffset._iOffset));

				var assignement = LMBuilder.CreateAssignmentStatement(null, iElemenIndex, rightHandSide);

				lableNummer.Add(LMBuilder.CreateLiteralExpression(null, groupIDandOffset._iGroupId));
				var caseLable1 = LMBuilder.CreateCaseLabelStatement(null, lableNummer);
				var case1 = LMBuilder.CreateCase(caseLable1, LMHelp.CreateSequenceStatement(assignement));
				GroupOffsetCaseList.Add(case1);
				lableNummer.Clear();
			}
		}

		/// <summary>
		/// When CompilerVersions.GE_V35_12 holds and groups are listed, the method sets
		/// IsAntialiasingInactive to a CASE on param1 with one branch per entry's Item2, each
		/// reading the array _axGenAntialisingInactive_&lt;Item2&gt; at index param2, and returns
		/// true. Otherwise the method is removed from the function block and false is returned. A
		/// null list makes the ?. comparison false, which also takes the removal path.
		/// </summary>
		bool GenerateIsAntialiasingInactiveIfNeeded()
		{
			var now = false;
			if (CompilerVersions.GE_V35_12 && _context.GroupsWithInactiveAntialiasing?.Count > 0)
			{
				now = true;
				var method = _visuFb.GetMethod("IsAntialiasingInactive");
				var param1 = GetNthInputArgument(method, 0);
				var param2 = GetNthInputArgument(method, 1);

				var groupIdCases = new List<ICase>();

				foreach (var gidAndIndex in _context.GroupsWithInactiveAntialiasing)
				{
					IExpression literal = LMBuilder.CreateLiteralExpression(null, gidAndIndex.Item2);

					var lableNummer = new List<IExpression>();
					lableNummer.Add(literal);
					var caseLable = LMBuilder.CreateCaseLabelStatement(null, lableNummer);

					// For Item2 = 7 this reads _axGenAntialisingInactive_7[param2].
					var readingArray = LMBuilder.CreateIndexAccessExpression(
						null,
						LMBuilder.CreateVariableExpression(null, $"{"_axGenAntialisingInactive"}_{gidAndIndex.Item2}"),
						param2);

					var lhs = LMBuilder.CreateVariableExpression(null, "IsAntialiasingInactive");
					var statement = LMBuilder.CreateAssignmentStatement(null, lhs, readingArray);
					var sequence = LMBuilder.CreateSequenceStatement(null);
					sequence.AddStatement(statement);
					var @case = LMBuilder.CreateCase(caseLable, sequence);

					groupIdCases.Add(@case);
				}

				var mainCases = LMBuilder.CreateCaseStatement(null,
					param1, // Discrimantor
					groupIdCases, // The cases
					null); // No else, as no match does not generate an error, but will not change the output var!

				var mainSequence = LMBuilder.CreateSequenceStatement(null);
				mainSequence.AddStatement(mainCases);
				method.Implementation = mainSequence;
			}
			else
				_visuFb.RemoveMethod("IsAntialiasingInactive");

			return now;
		}
	}
}
