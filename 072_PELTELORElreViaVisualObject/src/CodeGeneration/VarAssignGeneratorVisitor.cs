using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualElem;
using System.Diagnostics;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	partial class VarAssignGeneratorVisitor : ITypeNodeVisitor, IComplexInputsProvider
	{
		/// <summary>
		/// Returns true if the node is initialized with a default value.
		/// </summary>
		static bool IsDefaultInitialisation(ITypeNode node, IExpression value, bool bNeedsCenter)
		{
			// The checks below compare only the node's CompletePath and the literal. The path is
			// the node's dotted member path, e.g. "m_StaticColors.NormalColors.dwFillColor".
			Debug.Assert(node != null, "node != null");
			Debug.Assert(value != null, "value != null");

			String st = node.CompletePath;

			// The result is null when the value is not a literal. The numeric checks below are
			// skipped then, while the enum checks still run.
			ILiteralExpression litExpr = value as ILiteralExpression;

			//m_StaticType == VISU_ST_RECTANGLE       -> no element visualization
			if (IsEnumDefaultValue(value, "VISU_ST_RECTANGLE"))
				return true;

			if (litExpr != null)
			{
				if (st == "m_StaticColors.NormalColors.dwFillColor"
					&& IsNumericLiteralOfValue(0xffffffff, litExpr))
					return true;

				if (st == "m_StaticColors.NormalColors.dwFrameColor"
					&& IsNumericLiteralOfValue(0xff000000, litExpr))
					return true;

				if (st == "m_StaticColors.AlarmColors.dwFillColor"
					&& IsNumericLiteralOfValue(0xffffffff, litExpr))
					return true;

				if (st == "m_StaticColors.AlarmColors.dwFrameColor"
					&& IsNumericLiteralOfValue(0xff000000, litExpr))
					return true;

				if (st == "m_StaticElementLook.iLineWidth"
					&& IsNumericLiteralOfValue(1, litExpr))
					return true;
			}

			if (st == "m_StaticElementLook.dwFillFlags" && IsEnumDefaultValue(value, "BS_SOLID"))
				return true;

			if (st == "m_StaticElementLook.dwFrameFlags" && IsEnumDefaultValue(value, "PS_SOLID"))
				return true;

			if (st == "m_StaticElementLook.dwFillFlags" && IsEnumDefaultValue(value, "BS_SOLID"))
				return true;

			if (st == "m_StaticElementLook.dwFrameFlags" && IsEnumDefaultValue(value, "PS_SOLID"))
				return true;

			// The center coordinates count as default only when the caller says the element does
			// not need a center. Their actual value is never inspected.
			if (st == "m_StaticCenter.iX" || st == "m_StaticCenter.iY")
			{
				if (!bNeedsCenter)
					return true;
			}

			if (st == "m_Radius.m_RadiusSelectedValue" && IsEnumDefaultValue(value, "VISU_ST_RELATIVE"))
				return true;

			if (litExpr != null && st == "m_Radius.m_iRadius" && IsNumericLiteralOfValue(5, litExpr))
				return true;

			// Any path or value not matched above needs an explicit assignment.
			return false;
		}

		/// <summary>
		/// Applies only to elements named "Rectangle". The two radius members count as default when
		/// m_StaticType holds VISU_ST_RECTANGLE or VISU_ST_CIRCLE. For example, a Rectangle whose
		/// m_StaticType is VISU_ST_CIRCLE skips "m_Radius.m_iRadius" whatever that member holds.
		/// </summary>
		private bool IsDefaultInitialisationForElement(IVisualElem elem, IBasicTypeNode node)
		{
			Debug.Assert(elem != null, "elem != null");
			Debug.Assert(node != null, "node != null");

			string st = node.CompletePath;
			if (elem.ElementName == "Rectangle")
			{
				IVisualElemMember st_member = elem.GetVisualElemMember("m_StaticType");
				// The member value is compared through ToString, so the enum or string stored
				// there must print exactly as the constant name.
				if (st_member != null && st_member.Value != null &&
					(st_member.Value.ToString() == "VISU_ST_RECTANGLE" || st_member.Value.ToString() == "VISU_ST_CIRCLE") &&
					(st == "m_Radius.m_RadiusSelectedValue" || st == "m_Radius.m_iRadius"))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Returns if the given literal has the default value for a given TypeClass.
		/// </summary>
		static bool IsDefaultValue(IExpression expr, TypeClass tc)
		{
			// Non-literal expressions and literals without a value are never treated as default,
			// so they always produce an assignment.
			ILiteralExpression litExpr = (expr as ILiteralExpression);

			if (litExpr==null)
				return false;

			ILiteralValue litValue = litExpr.LiteralValue;

			if (litValue==null) 
				return false;

			switch (tc)
			{
				case TypeClass.Bool:
					// Only a boolean literal holding false counts as default for Bool.
					return litValue.KindOf == KindOfLiteral.Bool && !litValue.Bool;

                case TypeClass.Bit:
					// When GE_V35_14 holds, Bit values are never omitted, even zero. Before that,
					// a zero integer literal counted as default, as it does for the integer types
					// below.
					if (CompilerVersions.GE_V35_14)	// #25852, [0B#1] darf nicht weggelassen werden, für BOOL wird [FALSE] weggelassen
						return false;
					else
						return litValue.KindOf == KindOfLiteral.SignedLong && litValue.SignedLong == 0
							|| litValue.KindOf == KindOfLiteral.UnsignedLong && litValue.UnsignedLong == 0;

                case TypeClass.Byte:
                case TypeClass.Date:
                case TypeClass.DInt:
                case TypeClass.DWord:
                case TypeClass.Int:
                case TypeClass.LInt:
                case TypeClass.LWord:
                case TypeClass.MemAddress:
                case TypeClass.Pointer:
                case TypeClass.SInt:
                case TypeClass.Time:
                case TypeClass.UDInt:
                case TypeClass.UInt:
                case TypeClass.ULInt:
                case TypeClass.UsInt:
                case TypeClass.Word:
                    {
                        // A zero counts whether the literal was stored as signed or unsigned, e.g.
                        // 0 parsed as SignedLong or as UnsignedLong.
                        return litValue.KindOf == KindOfLiteral.SignedLong && litValue.SignedLong == 0
                            || litValue.KindOf == KindOfLiteral.UnsignedLong && litValue.UnsignedLong == 0;
                    }

                case TypeClass.Real32:
                case TypeClass.Real64:
                    {
                        if(CompilerVersions.GE_V35_3)
                        {
                            // Floats closer to zero than 1e-15 count as zero, so 0.0 and 1e-16 are
                            // defaults while 1e-14 is not. Integer zero literals also count for
                            // real types.
                            return litValue.KindOf == KindOfLiteral.Float && Math.Abs(litValue.Float) < 1e-15
                                || litValue.KindOf == KindOfLiteral.SignedLong && litValue.SignedLong == 0
                                || litValue.KindOf == KindOfLiteral.UnsignedLong && litValue.UnsignedLong == 0;
                        }
                        else
                        {
                            return litValue.KindOf == KindOfLiteral.Float&&litValue.Float<1E+15 
								|| litValue.KindOf == KindOfLiteral.SignedLong && litValue.SignedLong == 0
								|| litValue.KindOf == KindOfLiteral.UnsignedLong && litValue.UnsignedLong == 0;
                        }
                    }

                case TypeClass.Char:
                case TypeClass.WChar:
                    // A character type is default only when its literal is the empty string.
                    return litValue.KindOf == KindOfLiteral.String && litValue.String == string.Empty;

                default:
                    // Any other type class (strings, structures and so on) is always assigned
                    // explicitly.
                    return false;
			}
		}

		private void HandleAnimationPointers(IPointerTypeNode node, LazyDuplicateExpression curAccess)
        {
			// Dynamic instances are normally assigned only in the init location. When GE_V35_17
			// holds, the init method is accepted as well.
			bool bAssignDynamicInstance = _assignLocation.Init;
			if (CompilerVersions.GE_V35_17)
				bAssignDynamicInstance = _assignLocation.Init || _assignLocation.InitMethod;

			// Only pointers to animations whose target is a structured node get an instance
			// address, and only when a dynamic instance provider exists.
			if (node.IsPointerToAnimation && bAssignDynamicInstance && _optDynamicInstances != null &&
				GetPointerChildNode(node) is IStructuredTypeNode)
			{
                // When the client animation handler claims the node, it produces the code itself
                // and nothing is emitted here.
                if (_optClientAnimations != null && _optClientAnimations.Handle(node))
                    return;

                IExpression dynamicInstanceExpr = _optDynamicInstances.GetInstance(node);
				if (dynamicInstanceExpr != null)
				{
					// GetInstance() returns null, falls Spalte ohne Werteeintrag #20431
					if (LanguageModelUtils.MustOmitColumnVarAssign(node))
						return;
					
					// When overlay visualizations are generated, nodes flagged
					// AddedForOverlayVisuOnly get no address assignment here.
					if (!Utilities.GenerateOverlayVisu ||
						!node.Attributes.HasAttribute("AddedForOverlayVisuOnly"))
					{
						// Emits an address assignment of the form ptr := ADR(instance) to the
						// access expression of the current node.
						AddStatement(LMHelp.CreateAddressAssignStatment(curAccess.DuplicatedExpression, dynamicInstanceExpr, false), node);
					}
				}
			}
		}

		/// <summary>
		/// Handles the assignment of dynamic array pointers.
		/// A dynamic array node itself represents a pointer, therefore this handling is similar to animation pointers
		/// Assignment to animation pointers:
		/// anim_5ff2104_ptr := ADR(_global.visu.isVisible);
		/// Assignment to dynamic array pointers:
		/// SensorGruen_items_ptr := ADR(Global_Data.SensorArray);
		/// </summary>
		private void HandleDynamicArrayPointers(IDynamicArrayNode node, LazyDuplicateExpression curAccess)
        {
			// Dynamic array pointers are assigned only in the init method. There, unlike animation
			// pointers, the provider returns the instance name as a string, which is wrapped in a
			// variable expression.
			if (_assignLocation.InitMethod &&
				_optDynamicInstances != null)
			{
                String instance = _optDynamicInstances.GetInstance(node);
                if (instance != null)
				{
					// GetInstance() returns null, falls Spalte ohne Werteeintrag #20431
					if (LanguageModelUtils.MustOmitColumnVarAssign(node))
						return;
					
					AddStatement(LMHelp.CreateAddressAssignStatment(curAccess.DuplicatedExpression, LMHelp.CreateVarExpr(instance), false), node);
				}
            }
		}

		private void HandleVisualizationNodes(IVisualizationNode node, LazyDuplicateExpression curAccess)
		{
			// Without a dynamic instance provider no referenced visualization gets any code.
			if (_optDynamicInstances == null)
				return;

			if (_assignLocation.InitMethod)
			{
				// A null instance means no instance is known for this node, so neither the init
				// nor the update code is generated.
				String instance = _optDynamicInstances.GetInstance(node);
				if (instance == null)
					return;

				String visuTypeName = Common.GetVisuTypename(node.ReferencedVisualization);
				// The login check is generated only when GE_V35_17 holds and the visualization has
				// a type name.
				if (CompilerVersions.GE_V35_17 && visuTypeName.Length > 0)
				{
					// Cuts off the last "__vis".Length characters of the type name, e.g.
					// "Main__vis" becomes "Main". The shorter name is used for the login type and
					// the error text.
					String visuName = visuTypeName.Remove(visuTypeName.Length - "__vis".Length);
					String loginTypeName = Common.GetVisuLoginTypename(visuName);
					String loginMessage = String.Format(Strings.LoginVisuNotAllowed, visuName);
					IExprementPosition loginPos = NodePosition(node);
					loginPos.Position |= 15L;
					IDefinedExpression loginDefined = ((ILanguageModelBuilder)LMBuilder).CreateDefinedExpression(null,
						((ILanguageModelBuilder)LMBuilder).CreatePouReference(null, LMHelp.CreateObjectExpression(loginTypeName)));
					IStatement loginMessageStatement = LMHelp.CreateMessageStatement(loginMessage, Severity.Error, loginPos, true);
					IStatement loginPragmaIf = ((ILanguageModelBuilder)LMBuilder).CreatePragmaIfStatement(
						null,
						loginDefined,
						LMHelp.CreateSequenceStatement(new IStatement[] { loginMessageStatement }),
						null);
					AddStatement(loginPragmaIf, node);
				}

				IExpression instanceExpr = LMHelp.CreateVarExpr(instance);
				// Assigns the instance to the node's access expression first. The profile
				// compatibility check for the visualization type follows it.
				AddStatement(((ILanguageModelBuilder)LMBuilder).CreateAssignmentStatement(NodePosition(node), curAccess.DuplicatedExpression, instanceExpr), node);
				AddStatement(StructuralLanguageModelUtils.GetProfileCompatibilityError(visuTypeName, _context.VisualObject.ProfileCompatibilityId, LMHelp), node);

				// The condition is true when the referenced visualization POU lacks the interface
				// checksum attribute. In that case a precompile message is emitted.
				IExpression noChecksumCondition = ((ILanguageModelBuilder)LMBuilder).CreatePragmaOperatorExpression(
					null,
					Operator.Not,
					LMHelp.CreatePouHasAttribute(visuTypeName, "visuattr_hasinterfacechecksum"),
					null);
				IStatement noChecksumMessage = GetCompilerMessagePrecomp("OldProjectNoInterfaceChecksum", false, false, node, node.ReferencedVisualization);
				IStatement noChecksumPragmaIf = ((ILanguageModelBuilder)LMBuilder).CreatePragmaIfStatement(
					null,
					noChecksumCondition,
					LMHelp.CreateSequenceStatement(new IStatement[] { noChecksumMessage }),
					null);
				AddStatement(noChecksumPragmaIf, node);

				// Visualizations with parameters (child nodes) are also checked, when GE_V35_7
				// holds, for being a dialog referenced as a visualization.
				if (node.ChildCount > 0 && CompilerVersions.GE_V35_7)
				{
					IExpression dialogCondition = LMHelp.CreatePouHasAttribute(visuTypeName, "dialogvisualization");
					IStatement dialogMessage = GetCompilerMessagePrecomp("DialogReferencedAsVisualization", false, false, node, node.ReferencedVisualization);
					AddStatement(((ILanguageModelBuilder)LMBuilder).CreatePragmaIfStatement(
						null,
						dialogCondition,
						LMHelp.CreateSequenceStatement(new IStatement[] { dialogMessage }),
						null), node);
				}

				// The expected checksum is computed from this node's parameters and turned into an
				// attribute name. If the referenced POU carries that attribute, its interface
				// matches what is assigned here.
				String checksumAttribute = Attributes.GeneratedVisuAttributes.GetInterfaceChecksumAttribute(CalculateVisualizationNodeChecksum(node));
				IExpression ignoreChecksDefined = LMHelp.CreateCompilerDefineDefined("VISU_ITFCHECKS_IGNORE");
				IExpression hasChecksum = LMHelp.CreatePouHasAttribute(visuTypeName, checksumAttribute);
				IExpression hasEmptyInterface = LMHelp.CreatePouHasAttribute(visuTypeName, "visuattr_emptyinterface");
				IExpression ignoreChecks = ((ILanguageModelBuilder)LMBuilder).CreatePragmaOperatorExpression(null, Operator.Or, ignoreChecksDefined, LMHelp.Duplicate(noChecksumCondition));
				IExpression checksumMatches = ((ILanguageModelBuilder)LMBuilder).CreatePragmaOperatorExpression(null, Operator.Or, hasChecksum, hasEmptyInterface);
				// The parameter assignments are compiled when checks are ignored by define, when
				// the POU has no checksum at all, or when the checksum matches or the interface is
				// empty. Otherwise the mismatch message is compiled instead.
				IExpression assignCondition = ((ILanguageModelBuilder)LMBuilder).CreatePragmaOperatorExpression(null, Operator.Or, ignoreChecks, checksumMatches);
				ISequenceStatement2 assignments = GenerateVisuParameterAssignments(node, instance);
				IStatement mismatchMessage = GetCompilerMessagePrecomp("InterfaceChecksum_Mismatch", true, false, node, node.ReferencedVisualization);
				AddStatement(((ILanguageModelBuilder)LMBuilder).CreatePragmaIfStatement(
					null,
					assignCondition,
					assignments,
					LMHelp.CreateSequenceStatement(new IStatement[] { mismatchMessage })), node);
			}
			else if (_assignLocation.UpdateMethod)
			{
				String instance = _optDynamicInstances.GetInstance(node);
				if (instance == null)
					return;

				bool bHasAssignmentStatement = false;
				// Basic children are assigned directly. Structured children that hold a value are
				// assigned as a whole, those without one are walked recursively, and hierarchical
				// category nodes are also walked. Any other child is ignored.
				foreach (ITypeNode child in node)
				{
					IBasicTypeNode btn = child as IBasicTypeNode;
					if (btn != null)
					{
						CreateAssignmentStatement(node, instance, btn, null, ref bHasAssignmentStatement);
					}
					else
					{
						IStructuredTypeNodeHasValue stnhv = child as IStructuredTypeNodeHasValue;
						if (stnhv != null)
						{
							if (stnhv.Value != null)
								CreateAssignmentStatement(node, instance, null, stnhv, ref bHasAssignmentStatement);
							else
								CreateAssignmentStatementRec(node, instance, child as IStructuredTypeNode, ref bHasAssignmentStatement);
						}
						else if (Common.IsHierarchicalCategoryNode(child as IStructuredTypeNode, _context.LanguageModelVersionCombined))
						{
							CreateAssignmentStatementRec(node, instance, child as IStructuredTypeNode, ref bHasAssignmentStatement);
						}
					}
				}

				// When GE_V35_3 holds and no assignment was produced, an empty statement is still
				// added as the case for this instance.
				if (!bHasAssignmentStatement && CompilerVersions.GE_V35_3)
					_frameCaseGen.AddCaseStatement(instance, ((ILanguageModelBuilder)LMBuilder).CreateEmptyStatement(null));
			}
		}

		/// <summary>
		/// Applies the same child classification as the update branch of HandleVisualizationNodes,
		/// recursing into nested structures. The flag is passed through by reference so that the
		/// leaf calls can set it.
		/// </summary>
		private void CreateAssignmentStatementRec(IVisualizationNode node, String instInfo, IStructuredTypeNode typeNode, ref bool bHasAssignmentStatement)
		{
			foreach (Object child in typeNode)
			{
				IBasicTypeNode btn = child as IBasicTypeNode;
				if (btn != null)
				{
					CreateAssignmentStatement(node, instInfo, btn, null, ref bHasAssignmentStatement);
				}
				else
				{
					IStructuredTypeNodeHasValue stnhv = child as IStructuredTypeNodeHasValue;
					if (stnhv != null)
					{
						if (stnhv.Value != null)
							CreateAssignmentStatement(node, instInfo, null, stnhv, ref bHasAssignmentStatement);
						else
							CreateAssignmentStatementRec(node, instInfo, child as IStructuredTypeNode, ref bHasAssignmentStatement);
					}
					else if (Common.IsHierarchicalCategoryNode(child as IStructuredTypeNode, _context.LanguageModelVersionCombined))
					{
						CreateAssignmentStatementRec(node, instInfo, child as IStructuredTypeNode, ref bHasAssignmentStatement);
					}
				}
			}
		}

		/// <summary>
		/// Decides whether a value may be assigned. Null node or value fails at once. The later
		/// checks can only turn the result to false, never back to true.
		/// </summary>
		private bool IsInterfaceVariableCheckOk(IVisualizationNode node, object value, string instInfo, ITypeNode tn)
		{
			if (tn == null || value == null)
				return false;

			string stValue = value.ToString();
			bool bRetVal = true;

			// An empty value gets no assignment, but for basic nodes the interface initializations
			// are still checked, so a missing input declaration can still be reported.
			if (string.IsNullOrEmpty(stValue))
			{
				// BugId #18002: check also if we have a VisuInputDeclaration (dependent on color)
				IBasicTypeNode basicTypeNode = tn as IBasicTypeNode;
				if (basicTypeNode != null)
					CheckInterfaceInitializations(node, instInfo, basicTypeNode);

				bRetVal = false;
			}
			// Nodes flagged AssignmentSuppressedVisuOverlay are not assigned, as the existing
			// comment explains for constants.
			if (tn is IBasicTypeNode2 && ((IBasicTypeNode2)tn).HasFlag(BasicTypeNodeFlags.AssignmentSuppressedVisuOverlay))
			{
				bRetVal = false; // Bug 12834: wir wollen nicht mit einer Konstanten etwas zuweisen, denn eine Zuweisung auf eine Konstante geht nicht!
				// Bei Online Changes ist aber das Symbol der Konstante auf dem Rechner, dabei bekommt man einen Simulationsfehler!
			}

			String stProperty;
			// For hierarchical property nodes the property name must not be blank, otherwise the
			// value is not assigned.
			if (Common.IsHierarchicalPropertyNode(tn, this._context.LanguageModelVersionCombined, out stProperty))
			{
				if (String.IsNullOrWhiteSpace(stProperty))
					bRetVal = false;
			}
			return bRetVal;
		}

		/// <summary>
		/// Tells if the given string is the name of a variable in the visualization interface
		/// </summary>
		/// <param name="stValue">String to test</param>
		/// <returns></returns>
		private Boolean IsVariableFromParameterInterface(String stValue)
		{
			if (_context.VisualObject != null &&
				_context.VisualObject.FrameInterfaceConfiguration != null)
			{
				// Does a linear scan over all flat frame interface entries, matching the variable
				// name exactly. With no visual object or no interface configuration the answer is
				// false.
				foreach (IHierarchicalPropertiesNodeBase hpNode in _context.VisualObject.FrameInterfaceConfiguration.EntriesFlat)
				{
					if (hpNode.DataEntry.Variable.Equals(stValue))
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Handles assignment statements for text. The variable that gets a value in the visu element and the variable in which the
		/// data is stored is of type pstText, but the FrameInterface might provide a STRING instead of a pstText.
		/// </summary>
		/// <param name="node">The visu element to generate assignment statements for</param>
		/// <param name="typeNode">The pstText type node in the visualization element (A subnode of node)</param>
		/// <param name="instInfo">The name of the instance</param>
		/// <returns>true if assignment statement were generated</returns>
		private Boolean HandleTextAssignmentStatement(IVisualizationNode node, ITypeNode typeNode, String instInfo, Boolean bRefAssign)
		{
			// Text parameters are handled in two parts: the text itself, and for literal texts
			// also its text id.
			Boolean bHasAssignmentStatement;
			String stGeneratedVariableNameOrg = string.Empty;
			ITypeNodeAttributes4 attributes = typeNode.Attributes as ITypeNodeAttributes4;
			Boolean hasAttr;
			// The name to generate is read when the frame interface parameter check succeeds, or
			// when it reports the attribute and VariableNameToGenerate exists. Otherwise the name
			// stays empty and the assert fires in debug builds.
			if (attributes.HasAttribute(CommonAttributes.IsFrameInterfaceParameter, _context.LanguageModelVersionCombined, out hasAttr) ||
				hasAttr && attributes.HasAttribute("VariableNameToGenerate"))
			{
				stGeneratedVariableNameOrg = attributes.GetAttributeValue("VariableNameToGenerate");
			}
			Debug.Assert(!String.IsNullOrEmpty(stGeneratedVariableNameOrg), "!string.IsNullOrEmpty(stGeneratedVariableNameOrg)");

			// With a generated name "Txt1" this gives ["Txt1", "pstText"], so arDotted[0] names
			// the structure member and arDotted[1] the pstText field.
			String[] arDotted = (stGeneratedVariableNameOrg + ".pstText").Split('.');
			// Check if the namedObject represents an interface variable
			IVisualElemMember elemMember = _elem.GetVisualElemMember(typeNode.CompletePath);

			Object objValue = elemMember.Value;
			bool bFrameInterface = false;
			// If the element's value is itself the name of a frame interface variable, that
			// variable is passed on instead of a literal.
			if (IsVariableFromParameterInterface(objValue as String))
			{
				bFrameInterface = true;
			}

			IExpression lvalue;
			// For a literal text the target is instInfo.Txt1.pstText. For a frame interface
			// variable it is instInfo.Txt1 itself, which receives the variable as a whole.
			if (!bFrameInterface)
				lvalue = ((ILanguageModelBuilder)LMBuilder).CreateCompoAccessExpression(null,
							((ILanguageModelBuilder)LMBuilder).CreateCompoAccessExpression(null,
								LMHelp.CreateVarExpr(instInfo),
								LMHelp.CreateVarExpr(arDotted[0])),
							LMHelp.CreateVarExpr(NodePositionVisuInputDeclaration(typeNode, _optBasePos.ElementNumber), arDotted[1]));
			else
				lvalue = ((ILanguageModelBuilder)LMBuilder).CreateCompoAccessExpression(null,
							LMHelp.CreateVarExpr(instInfo),
							LMHelp.CreateVarExpr(NodePositionVisuInputDeclaration(typeNode, _optBasePos.ElementNumber), arDotted[0]));

			IExpression rvalue;
			if (bFrameInterface)
			{
				rvalue = LMBuilder.ParseExpression(NodePositionPragma(typeNode) + objValue.ToString(), true);
			}
			else
			{
				// Literal texts are passed by address. Double quotes are used when unicode strings
				// are enabled, single quotes otherwise, e.g. ADR("Hello") versus ADR('Hello').
				if (VisualOptionsWatcher.Singleton.UseUnicodeStrings)
					rvalue = LMBuilder.ParseExpression(NodePositionPragma(typeNode) + "ADR(\"" + objValue.ToString() + "\")", true);
				else
					rvalue = LMBuilder.ParseExpression(NodePositionPragma(typeNode) + "ADR('" + objValue.ToString() + "')", true);
			}
			bHasAssignmentStatement = CreateAssignmentStatement(node, instInfo, typeNode as IBasicTypeNode, bRefAssign, lvalue, rvalue);
			if (!bFrameInterface)
			{
				// Literal texts also get their text id assigned to the pstTextId field, taken from
				// the member at the node path plus the text id suffix. This id always uses single
				// quotes.
				arDotted = (stGeneratedVariableNameOrg + ".pstTextId").Split('.');
				elemMember = _elem.GetVisualElemMember(typeNode.CompletePath + VisuUtilities.TextParameterStructure.TEXT_ID_SUFFIX);
				if (elemMember != null)
				{
					objValue = elemMember.Value;

					lvalue = ((ILanguageModelBuilder)LMBuilder).CreateCompoAccessExpression(null,
								((ILanguageModelBuilder)LMBuilder).CreateCompoAccessExpression(null,
									LMHelp.CreateVarExpr(instInfo),
									LMHelp.CreateVarExpr(arDotted[0])),
								LMHelp.CreateVarExpr(NodePositionVisuInputDeclaration(typeNode, _optBasePos.ElementNumber), arDotted[1]));

					rvalue = LMBuilder.ParseExpression(NodePositionPragma(typeNode) + "ADR('" + objValue.ToString() + "')", true);
					// if Value was not set by typeNode, set it by generated id.
					bHasAssignmentStatement = CreateAssignmentStatement(node, instInfo, typeNode as IBasicTypeNode, bRefAssign, lvalue, rvalue) || bHasAssignmentStatement;
				}
			}

			return bHasAssignmentStatement;
		}

		private void CreateAssignmentStatement(IVisualizationNode node, String instInfo, IBasicTypeNode btn, IStructuredTypeNodeHasValue stnhv, ref bool bHasAssignmentStatement)
		{
			ITypeNode typeNode;
			// Takes the value from the basic node if it has one, else from the structured node.
			// typeNode is set to whichever supplied it.
			object value = GetValueFromNode(btn, stnhv, out typeNode);
			if (!IsInterfaceVariableCheckOk(node, value, instInfo, typeNode))
				return;

			bool fIsVisuNode = false;
			// Nodes flagged AssigmentGenerated are passed on as a reference assignment to the text
			// handler and to the final assignment builder.
			if ((btn is IBasicTypeNode2)
				&& ((IBasicTypeNode2)btn).HasFlag(BasicTypeNodeFlags.AssigmentGenerated))
			{
				fIsVisuNode = true;
			}

			// Text frame interface parameters take their own path, and the flag is set from the
			// text handler's result.
			if (VisuUtilities.TextParameterStructure.IsTextFrameInterfaceParameter(typeNode))
			{
				bHasAssignmentStatement = HandleTextAssignmentStatement(node, typeNode, instInfo, fIsVisuNode);
				return;
			}

			// Flagged nodes are assigned only when GE_V35_5 holds, or when GE_V35_3_120 holds
			// without GE_V35_4. Unflagged nodes are always assigned.
			if (!fIsVisuNode || CompilerVersions.GE_V35_5
				|| (CompilerVersions.GE_V35_3_120 && !CompilerVersions.GE_V35_4))
			{
				IExpression lvalue = CreateVisuParameterAssignLValue(instInfo, typeNode);
				IStatement checkedAssignResult;
				IExpression rvalue = CreateVisuParameterAssignRValue(btn, stnhv, lvalue, out checkedAssignResult);
				// A null rvalue with a statement means a handler built a checked assignment
				// itself. That statement becomes the case for this instance instead of a plain
				// assignment.
				if (checkedAssignResult != null && rvalue == null)
				{
					_frameCaseGen.AddCaseStatement(instInfo, checkedAssignResult);
				}

				if (lvalue == null || rvalue == null)
					return;

				bHasAssignmentStatement = CreateAssignmentStatement(node, instInfo, btn, fIsVisuNode, lvalue, rvalue);
				return;
			}
		}

		/// <summary>
		/// The basic node wins when both have a value. With neither, typeNode stays null and null
		/// is returned, which IsInterfaceVariableCheckOk rejects.
		/// </summary>
		private Object GetValueFromNode(IBasicTypeNode btn, IStructuredTypeNodeHasValue stnhv, out ITypeNode typeNode)
		{
			typeNode = null;
			if (btn != null && btn.Value != null)
			{
				typeNode = btn;
				return btn.Value;
			}
			else if (stnhv != null && stnhv.Value != null)
			{
				typeNode = stnhv;
				return stnhv.Value;
			}
			return null;
		}

        private IExpression CreateVisuParameterAssignRValue(IBasicTypeNode btn, IStructuredTypeNodeHasValue stnhv, IExpression lvalue, out IStatement checkedAssignResult)
        {
			checkedAssignResult = null;

			// Named objects on basic nodes and font descriptions on structured nodes are handled
			// by their own builders. When a builder succeeds, null is returned and its statement
			// is passed out.
			if (btn != null && HandleNamedObjectAssignment(btn, null, lvalue, out checkedAssignResult))
				return null;

			if (stnhv != null && HandleFontDescriptionIf(stnhv, null, lvalue, out checkedAssignResult))
				return null;


			ITypeNode typeNode;
			Object value = GetValueFromNode(btn, stnhv, out typeNode);

			IExpression rvalue;

			// A constant with an optional expression uses the expression text if one is given.
			// Otherwise it uses the named style object's fallback value, or else the constant's
			// text.
			IConstantWithOptionalExpression cwoe = value as IConstantWithOptionalExpression;
			if(cwoe != null)
            {
                if(!String.IsNullOrEmpty(cwoe.Expression))
                {
                    rvalue = LMBuilder.ParseExpression(NodePositionPragma(typeNode) + cwoe.Expression, true);
				}
                else
                {
					INamedStyleObject nso = cwoe.Constant as INamedStyleObject;
					if (nso != null)
                        rvalue = LMBuilder.ParseExpression(NodePositionPragma(typeNode) + nso.FallbackValue.ToString(), true);
					else
                        rvalue = LMBuilder.ParseExpression(NodePositionPragma(typeNode) + cwoe.Constant.ToString(), true);
                }
            }
            else
            {
                rvalue = LMBuilder.ParseExpression(NodePositionPragma(typeNode) + value.ToString(), true);
            }

			return rvalue;
		}
	}
}
