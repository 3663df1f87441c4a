/*
 * Validates the elements of a visualization used as a login screen and collects LoginVisuError
 * entries. CheckElements resets the shared error and placeholder lists and reports any element
 * whose type is outside the supported six. For each supported element it walks every top-level
 * node of the description tree twice: first for variable expressions, then for placeholder
 * strings. It then checks complex inputs for variables, and input-event actions for URL text and
 * ST code. Variable and action findings are warnings; unsupported elements and misplaced or
 * duplicate placeholders are not. Placeholder strings are tried against six families in a fixed
 * order, and the first family that matches decides the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Holds per-call state in two lists, so one instance must not run CheckElements for two
	/// visualizations at once.
	/// </summary>
	[TypeGuid("{AA08A675-E887-4B7F-9B65-575EBBBDCF8C}")]
	public class CheckElementsForLoginVisu : IElementsForLoginVisu
	{
		/// <summary>
		/// Tokens are compared with exact, case-sensitive Equals. The _PH, _STAR_PH, _CUSTOMIZED
		/// and URL forms are only recognised through GetPlaceholder, which needs extra text after
		/// the token that ends in '$'.
		/// </summary>
		private const string PLACEH_USERNAME = "$USERNAME$";
		private const string PLACEH_USERNAME_STAR = "$USERNAME_STAR$";
		private const string PLACEH_USERNAME_PH = "$USERNAME_PH$";
		private const string PLACEH_USERNAME_STAR_PH = "$USERNAME_STAR_PH$";
		private const string PLACEH_PASSWORD = "$PASSWORD$";
		private const string PLACEH_PASSWORD_CLEARTEXT = "$PASSWORD_CLEARTEXT$";
		private const string PLACEH_PASSWORD_PH = "$PASSWORD_PH$";
		private const string PLACEH_PASSWORD_CLEARTEXT_PH = "$PASSWORD_CLEARTEXT_PH$";
		private const string PLACEH_LOGIN = "$LOGIN$";
		private const string PLACEH_LOGIN_DOT = "$LOGIN_DOT$";
		private const string PLACEH_LOGIN_EMPTY = "$LOGIN_EMPTY$";
		private const string PLACEH_LOGIN_OK = "$LOGIN_OK$";
		private const string PLACEH_LOGIN_CUSTOM = "$LOGIN_CUSTOMIZED$";
		private const string PLACEH_CANCEL = "$CANCEL$";
		private const string PLACEH_CANCEL_DOT = "$CANCEL_DOT$";
		private const string PLACEH_CANCEL_EMPTY = "$CANCEL_EMPTY$";
		private const string PLACEH_CANCEL_CUSTOM = "$CANCEL_CUSTOMIZED$";
		private const string PLACEH_SYS_ERROR = "$SYS_ERROR$";
		private const string PLACEH_URL = "$URL$";
		/// <summary>
		/// This same instance is returned by CheckElements, so a list the caller holds is emptied
		/// and refilled by the next call.
		/// </summary>
		private readonly List<LoginVisuError> _error = new List<LoginVisuError>(0);
		/// <summary>
		/// Families already seen. It is cleared at the start of each CheckElements call.
		/// </summary>
		private readonly List<string> _placeHolders = new List<string>(0);

		public CheckElementsForLoginVisu()
		{
		}

		/// <summary>
		/// The comparison is exact and case-sensitive. The six names are the union of the
		/// allowed-element lists used by the placeholder families.
		/// </summary>
		public bool IsSupportedElementByTypeName(string typeName)
		{
			if (typeName.Equals("VisuFbElemSimple") || typeName.Equals("VisuFbElemPolygon") ||
			    typeName.Equals("VisuFbElemImage") || typeName.Equals("VisuFbLabel") ||
			    typeName.Equals("VisuFbElemButton") || typeName.Equals("VisuFbElemTextfield"))
				return true;
			return false;
		}

		/// <summary>
		/// Errors come out in element order. Within an element they follow the order: tree
		/// variables, tree placeholders, complex-input variables, then event actions.
		/// </summary>
		public List<LoginVisuError> CheckElements(IVisualObject visu)
		{
			// Both the error list and the seen-placeholder list are reset here.
			_error.Clear();
			// Clearing here makes duplicate detection span every element of this visualization,
			// but not earlier calls.
			_placeHolders.Clear();
			foreach (IVisualElem elem in visu.VisualElemList)
			{
				if (IsSupportedElementByTypeName(elem.TypeName))
				{
					TraverseTree(elem);
					// Elements implementing IVisualElem4 derive their input configuration from the
					// description tree; others use the stored InputConfiguration.
					IInputConfiguration inputs =
						elem is IVisualElem4 ? ((IVisualElem4) elem).GetInputConfiguration(elem.DescriptionTree) : elem.InputConfiguration;
					TraverseInputTreeForInputs(inputs, elem);
					TraverseInputTreeForEvents(inputs, elem);
				}
				else
				{
					// No node is passed, so the position has no type node id; this is reported as
					// an error, not a warning.
					LoginVisuError error = GetLoginVisuError(null, elem, string.Format(Strings.LoginVisuElement, elem.ElementName), false);
					_error.Add(error);
				}
			}
			return _error;
		}

		private void TraverseTree(IVisualElem elem)
		{
			// For each top-level node, the whole subtree is checked for variables before it is
			// checked for placeholders.
			foreach (ITypeNode node in elem.DescriptionTree.TypeNodes)
			{
				ElaborateNodesVars(node, elem);
				ElaborateNodesPH(node, elem);
			}
		}

		private void TraverseInputTreeForInputs(IInputConfiguration inputs, IVisualElem elem)
		{
			// Complex-input trees are checked only for variable expressions, never for
			// placeholders.
			foreach (IComplexInput input in inputs.ComplexInputs)
			{
				foreach (ITypeNode node in input.DescriptionTree.TypeNodes)
				{
					ElaborateNodesVars(node, elem);
				}
			}
		}

		private void TraverseInputTreeForEvents(IInputConfiguration inputs, IVisualElem elem)
		{
			// Event and action numbers are zero-based indexes in enumeration order; GenerateError
			// stores them in the error position.
			int eventNr = 0;
			foreach (IInputEvent ev in inputs.InputEvents)
			{
				int actionNr = 0;
				foreach (IInputAction action in ev.Actions)
				{
					ElaborateAction(action, elem, eventNr, actionNr);
					actionNr++;
				}
				eventNr++;
			}
		}

		private void ElaborateAction(IInputAction action, IVisualElem elem, int eventNr, int actionNr)
		{
			string strAction = action.ToString();
			// Actions are recognised as URL navigation only by the text their ToString returns.
			// Such an action needs non-empty element text, and its ST snippets are not examined.
			if (!string.IsNullOrEmpty(strAction) && strAction.StartsWith("NavigateURL"))
			{
				if (string.IsNullOrEmpty(elem.Text))
				{
					string stError = Strings.LoginVisuURLTextMissing;
					LoginVisuError error = GenerateError(elem, eventNr, actionNr, stError);
					_error.Add(error);
				}
				return;
			}
			IInputAction4 acts = action as IInputAction4;
			if (acts != null)
			{
				foreach (IInputCodeSnippet inpcs in acts.STSnippets)
				{
					// Only snippets with tag 0 that are expressions rather than statements count.
					// The toggle/tap marker text and empty code are ignored.
					if (inpcs.Tag == 0 && inpcs.IsStatement == false && inpcs.Code.Length > 0 && inpcs.Code != "<toggle/tap variable>")
					{
						string stError = string.Format(Strings.LoginVisuVariables, inpcs.Code);
						LoginVisuError error = GenerateError(elem, eventNr, actionNr, stError);
						_error.Add(error);
					}
				}
			}
		}

		/// <summary>
		/// The error is always a warning. It relies on GetLoginVisuError having built a position,
		/// which happens only for IVisualElem6 elements. The event number and action number are set
		/// on successive clones of that position before it replaces the original.
		/// </summary>
		private LoginVisuError GenerateError(IVisualElem elem, int eventNr, int actionNr, string stError)
		{
			LoginVisuError error = GetLoginVisuError(null, elem, stError, true);
			VisualSourcePosition vs1 = (VisualSourcePosition) error.Position.Clone();
			vs1.ConfiguredInput = true;
			vs1.ConfiguredInputEventNr = eventNr;
			VisualSourcePosition vs2 = (VisualSourcePosition) vs1.Clone();
			vs2.ConfiguredInputActionNr = actionNr;
			error.Position = vs2;
			return error;
		}

		/// <summary>
		/// Recursion is depth-first and handles a parent before its children, so errors appear in
		/// tree pre-order.
		/// </summary>
		private void ElaborateNodesVars(ITypeNode node, IVisualElem elem)
		{
			LoginVisuError error = ElaborateNodeVars(node, elem);
			if (error != null)
				this._error.Add(error);
			if (node.ChildCount > 0)
			{
				for (int i = 0; i < node.ChildCount; i++)
				{
					ElaborateNodesVars(node.GetChild(i), elem);
				}
			}
		}

		/// <summary>
		/// A node is flagged only if it accepts an expression and has a value. For font-size
		/// objects the Expression text is tested; for any other value its ToString is tested. Any
		/// non-empty text other than the toggle/tap marker yields a warning.
		/// </summary>
		private LoginVisuError ElaborateNodeVars(ITypeNode node, IVisualElem elem)
		{
			LoginVisuError error = null;
			IBasicTypeNode basic = node as IBasicTypeNode;
			if (basic != null)
			{
				if (basic.Value != null && basic.AcceptsExpression)
				{
					IFontSizeObject fso = basic.Value as IFontSizeObject;
					if (fso != null)
					{
						if (fso.Expression.Length > 0 && fso.Expression != "<toggle/tap variable>")
						{
							error = GetLoginVisuError(node, elem, string.Format(Strings.LoginVisuVariables, fso.Expression), true);
						}
					}
					else if (basic.Value.ToString().Length > 0 && basic.Value.ToString() != "<toggle/tap variable>")
					{
						error = GetLoginVisuError(node, elem, string.Format(Strings.LoginVisuVariables, basic.Value.ToString()), true);
					}
				}
			}
			return error;
		}

		/// <summary>
		/// Same pre-order walk as ElaborateNodesVars. The order also decides which occurrence of a
		/// family is accepted and which is reported as a duplicate.
		/// </summary>
		private void ElaborateNodesPH(ITypeNode node, IVisualElem elem)
		{
			LoginVisuError error = ElaborateNodePH(node, elem);
			if (error != null)
				this._error.Add(error);
			if (node.ChildCount > 0)
			{
				for (int i = 0; i < node.ChildCount; i++)
				{
					ElaborateNodesPH(node.GetChild(i), elem);
				}
			}
		}

		private LoginVisuError ElaborateNodePH(ITypeNode node, IVisualElem elem)
		{
			LoginVisuError error = null;
			IBasicTypeNode basic = node as IBasicTypeNode;
			if (basic != null)
			{
				// Only string values can be placeholders; other value types are skipped.
				string placeH = basic.Value as string;
				if (placeH != null)
				{
					bool found;
					error = CheckPlaceHFam1(elem, node, placeH, out found);
					if (found)
						return error;
					error = CheckPlaceHFam2(elem, node, placeH, out found);
					if (found)
						return error;
					error = CheckPlaceHFam3(elem, node, placeH, out found);
					if (found)
						return error;
					error = CheckPlaceHFam4(elem, node, placeH, out found);
					if (found)
						return error;
					error = CheckPlaceHFam5(elem, node, placeH, out found);
					if (found)
						return error;
					// The last family's result is returned whether or not it matched; with no
					// match it is null.
					error = CheckPlaceHFam6(elem, node, placeH, out found);	
				}
			}
			return error;
		}

		private LoginVisuError CheckPlaceHFam1(IVisualElem elem, ITypeNode node, string placeH, out bool found)
		{
			LoginVisuError error = null;
			found = false;
			string newPlaceH = GetPlaceholder(placeH, PLACEH_USERNAME_PH);
			string newPlaceH2 = GetPlaceholder(placeH, PLACEH_USERNAME_STAR_PH);
			// Example: "$USERNAME_PH$Name$" makes newPlaceH "$USERNAME_PH$" and matches. A bare
			// "$USERNAME_PH$" becomes "" and matches nothing here.
			if (placeH.Equals(PLACEH_USERNAME) || placeH.Equals(PLACEH_USERNAME_STAR) ||
				newPlaceH.Equals(PLACEH_USERNAME_PH) || newPlaceH2.Equals(PLACEH_USERNAME_STAR_PH))
			{
				List<string> allowElems = new List<string>(0);
				allowElems.Add("VisuFbElemSimple");
				allowElems.Add("VisuFbElemPolygon");
				allowElems.Add("VisuFbElemImage");
				allowElems.Add("VisuFbLabel");
				allowElems.Add("VisuFbElemTextfield");
				// Both the plain and the star forms share the family key $USERNAME$, so using both
				// in one visualization counts as a duplicate.
				error = CheckPlaceholder(elem, node, allowElems, placeH, PLACEH_USERNAME);
				found = true;
			}
			return error;
		}

		private LoginVisuError CheckPlaceHFam2(IVisualElem elem, ITypeNode node, string placeH, out bool found)
		{
			LoginVisuError error = null;
			found = false;
			string newPlaceH = GetPlaceholder(placeH, PLACEH_PASSWORD_PH);
			string newPlaceH2 = GetPlaceholder(placeH, PLACEH_PASSWORD_CLEARTEXT_PH);
			if (placeH.Equals(PLACEH_PASSWORD) || placeH.Equals(PLACEH_PASSWORD_CLEARTEXT) ||
				newPlaceH.Equals(PLACEH_PASSWORD_PH) || newPlaceH2.Equals(PLACEH_PASSWORD_CLEARTEXT_PH))
			{
				List<string> allowElems = new List<string>(0);
				allowElems.Add("VisuFbElemSimple");
				allowElems.Add("VisuFbElemPolygon");
				allowElems.Add("VisuFbElemImage");
				allowElems.Add("VisuFbLabel");
				allowElems.Add("VisuFbElemTextfield");
				error = CheckPlaceholder(elem, node, allowElems, placeH, PLACEH_PASSWORD);
				found = true;
			}
			return error;
		}

		private LoginVisuError CheckPlaceHFam3(IVisualElem elem, ITypeNode node, string placeH, out bool found)
		{
			LoginVisuError error = null;
			found = false;
			// "$LOGIN$" does not start with the customized token, so it passes through unchanged.
			// "$LOGIN_CUSTOMIZED$Go$" is reduced to "$LOGIN_CUSTOMIZED$". The reduced text, not
			// the original, goes into the message.
			string newPlaceH = GetPlaceholder(placeH, PLACEH_LOGIN_CUSTOM);
			if (newPlaceH.Equals(PLACEH_LOGIN) || newPlaceH.Equals(PLACEH_LOGIN_DOT) ||
				newPlaceH.Equals(PLACEH_LOGIN_EMPTY) || newPlaceH.Equals(PLACEH_LOGIN_OK) ||
				newPlaceH.Equals(PLACEH_LOGIN_CUSTOM))
			{
				List<string> allowElems = new List<string>(0);
				allowElems.Add("VisuFbElemButton");
				allowElems.Add("VisuFbElemSimple");
				error = CheckPlaceholder(elem, node, allowElems, newPlaceH, PLACEH_LOGIN);
				found = true;
			}
			return error;
		}

		private LoginVisuError CheckPlaceHFam4(IVisualElem elem, ITypeNode node, string placeH, out bool found)
		{
			LoginVisuError error = null;
			found = false;
			string newPlaceH = GetPlaceholder(placeH, PLACEH_CANCEL_CUSTOM);
			// Mirrors the login family with the cancel tokens, and is allowed on the same two
			// element types.
			if (newPlaceH.Equals(PLACEH_CANCEL) || newPlaceH.Equals(PLACEH_CANCEL_DOT) ||
				newPlaceH.Equals(PLACEH_CANCEL_EMPTY) || newPlaceH.Equals(PLACEH_CANCEL_CUSTOM))
			{
				List<string> allowElems = new List<string>(0);
				allowElems.Add("VisuFbElemButton");
				allowElems.Add("VisuFbElemSimple");
				error = CheckPlaceholder(elem, node, allowElems, newPlaceH, PLACEH_CANCEL);
				found = true;
			}
			return error;
		}

		private LoginVisuError CheckPlaceHFam5(IVisualElem elem, ITypeNode node, string placeH, out bool found)
		{
			LoginVisuError error = null;
			found = false;
			// Only an exact match counts; this family has no prefixed form.
			if (placeH.Equals(PLACEH_SYS_ERROR))
			{
				List<string> allowElems = new List<string>(0);
				allowElems.Add("VisuFbElemSimple");
				allowElems.Add("VisuFbElemTextfield");
				error = CheckPlaceholder(elem, node, allowElems, placeH, PLACEH_SYS_ERROR);
				found = true;
			}
			return error;
		}

		private LoginVisuError CheckPlaceHFam6(IVisualElem elem, ITypeNode node, string placeH, out bool found)
		{
			LoginVisuError error = null;
			found = false;
			// Only text such as "$URL$x$" matches, since a bare "$URL$" reduces to "". Because
			// CheckPlaceholder2 is used, URL placeholders may repeat without a duplicate error.
			string newPlaceH = GetPlaceholder(placeH, PLACEH_URL);
			if (newPlaceH.Equals(PLACEH_URL))
			{
				List<string> allowElems = new List<string>(0);
				allowElems.Add("VisuFbElemSimple");
				allowElems.Add("VisuFbElemPolygon");
				allowElems.Add("VisuFbElemImage");
				allowElems.Add("VisuFbLabel");
				allowElems.Add("VisuFbElemTextfield");
				error = CheckPlaceholder2(elem, node, allowElems, placeH);
				found = true;
			}
			return error;
		}

		/// <summary>
		/// A family is recorded only when its element type is allowed. A placeholder on a
		/// disallowed element is reported as not allowed and does not block a later, valid use.
		/// </summary>
		private LoginVisuError CheckPlaceholder(IVisualElem elem, ITypeNode node, List<string> allowElems, string placeHolder, string placeHolderFamily)
		{
			LoginVisuError error = null;
			if (allowElems.Contains(elem.TypeName))
			{
				if (_placeHolders.Contains(placeHolderFamily))
				{
					error = GetLoginVisuError(node, elem, string.Format(Strings.LoginVisuPlaceHDuplicate, placeHolderFamily), false);
				}
				else
				{
					_placeHolders.Add(placeHolderFamily);
				}
			}
			else
			{
				error = GetLoginVisuError(node, elem, string.Format(Strings.LoginVisuPlaceHNotAllowed, placeHolder), false);
			}
			return error;
		}

		private LoginVisuError CheckPlaceholder2(IVisualElem elem, ITypeNode node, List<string> allowElems, string placeHolder)
		{
			LoginVisuError error = null;
			if (allowElems.Contains(elem.TypeName))
			{
				//nothing to do
			}
			else
			{
				error = GetLoginVisuError(node, elem, String.Format(Strings.LoginVisuPlaceHNotAllowed, placeHolder), false);
			}

			return error;
		}

		/// <summary>
		/// Text that does not start with the token is returned unchanged. If it starts with the
		/// token, the result is the token when more text follows and the last character is '$';
		/// otherwise the result is "". Example: ("$URL$abc$", "$URL$") gives "$URL$"; ("$URL$",
		/// "$URL$") gives "".
		/// </summary>
		private string GetPlaceholder(string text, string placeHolder)
		{
			string result = text;
			if (result.IndexOf(placeHolder) == 0)
			{
				if (result.Length > placeHolder.Length && result[result.Length - 1] == '$')
					result = placeHolder;
				else
					result = "";
			}
			return result;
		}

		private LoginVisuError GetLoginVisuError(ITypeNode node, IVisualElem elem, string msg, bool warning)
		{
			VisualSourcePosition pos = null;
			// A position is built only for IVisualElem6 elements; for other elements Position
			// stays null.
			IVisualElem6 element = elem as IVisualElem6;
			if (element != null)
			{
				pos = new VisualSourcePosition();
				pos.CompilePosition = true;
				// The element id is narrowed to short when stored.
				pos.ElementNumber = (short)element.Id;
				if (node != null)
					pos.TypeNodeId = node.IdNumber;
			}
			return new LoginVisuError(pos, msg, warning);
		}

		/// <summary>
		/// Warning is true for variable and action findings, and false for unsupported elements and
		/// placeholder problems.
		/// </summary>
		public class LoginVisuError
		{
			public LoginVisuError(VisualSourcePosition position, string text, bool warning)
			{
				Position = position;
				Text = text;
				Warning = warning;
			}
			
			public string Text { get; set; }
			
			public VisualSourcePosition Position { get; set; }
			
			public bool Warning { get; set; }
		}
	}
}
