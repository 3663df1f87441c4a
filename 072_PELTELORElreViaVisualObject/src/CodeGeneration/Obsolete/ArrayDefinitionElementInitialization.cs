using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Components;

using PELTELOR.ElreVia.VisualElem;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// Provides the logic for complex set instructions (here "Histogram").
	/// </summary>
	[TypeGuid("{96DB6EF0-7924-4c65-912F-5CFFCECFA56E}")]
	public class ArrayDefinitionElementInitialization : AbstractComplexInitialization, IComplexElementInitializationProvider2
	{
		/// <summary>
		/// Name of the generated function block, inserted as {0} in the FUNCTION_BLOCK header.
		/// </summary>
		private string _stFbName;
		/// <summary>
		/// Stays empty unless initData is a string. An empty name makes the generated code set pVar
		/// to 0 and leaves out the per-index registration loop.
		/// </summary>
		private string _stVariableName = String.Empty;
		/// <summary>
		/// Library-specific type and function names used by every Generate method, so it is null
		/// until Initialize has run.
		/// </summary>
		private ILibraryIdentifiers _identifiers;

		private List<string> _lstCompileErrors = new List<string>();
		
		/// <summary>
		/// Sets internal member variables.
		/// </summary>
		/// <param name="moVisu">Visualization FB.</param>
		/// <param name="elem">Visu element which implements this provider.</param>
		/// <param name="initData">Name of the array variable.</param>
		/// <param name="stFbName">Name for the complex set code generation function block.</param>
		/// <param name="bImplicit">unused</param>
		public void Initialize(IMetaObject moVisu, IVisualElem elem, object initData, string stFbName, bool bImplicit)
		{
			Debug.Assert(moVisu != null);
			Debug.Assert(elem != null);
			Debug.Assert(stFbName != null);

			_stFbName = stFbName;
			_visuElem = elem;
			// Any initData that is not a string, including null, leaves the variable name empty.
			if ((initData != null) && (initData is string))
			{
				_stVariableName = (string)initData;
			}

			// The identifiers are derived from the visualization object, so the emitted names
			// depend on which object is passed here.
			_identifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers(moVisu);
		}

		/// <summary>
		/// Generates the complex element initialization.
		/// </summary>
		public string GenerateInitFbDeclaration()
		{
			string res = String.Format("{{implicit}}FUNCTION_BLOCK {0} EXTENDS {2} IMPLEMENTS {3}\r\nVAR\r\n    {1}\r\nEND_VAR\r\n",
				_stFbName, String.Empty, _identifiers.Visu_FbComplexElementCallBase, _identifiers.Interfaces.IComplexElementCall);
			return res;
		}

		/// <summary>
		/// Generates function for initalization.
		/// </summary>
		public string GenerateInitFbInitializeDeclaration(string stMethodName, bool bImplicit)
		{
			// The flags type depends on the compiler version: __XWORD from GE_V35_5 on, DWORD
			// before it.
			string stFlagsType = "__XWORD";
			if (!(CompilerVersions.GE_V35_5))
			{
				stFlagsType = "DWORD";
			}

			// Declares the locals the body relies on: pHistogram, which is set from pVisElement;
			// pClientData; bUnregister for the register branch; sVariable, which is built for each
			// index; and the loop counter i.
			string res = String.Format("METHOD {0} : BOOL\r\n" +
				"\r\n" +
				"VAR_INPUT\r\n" +
				"      pVisElement : POINTER TO BYTE;\r\n" +
				"      parentVis : {1};\r\n" +
				"      dwFlags : {3};\r\n" +
				"END_VAR\r\n" +
				"VAR\r\n" +
				"    pHistogram : POINTER TO VisuFbHistogram;\r\n" +
				"    pClientData : POINTER TO {2};\r\n" +
				"    bUnregister : BOOL;\r\n" +
				"    sVariable : STRING;\r\n" +
				"    i : INT;\r\n" +
				"END_VAR\r\n",
				stMethodName, _identifiers.Interfaces.IVisualization, _identifiers.VisuStructClientData, stFlagsType);
			return res;
		}

		/// <summary>
		/// Generates the code for initialization.
		/// </summary>
		public string GenerateInitFbInitializeImplementation(string stMethodName, bool bImplicit)
		{
			StringBuilder sbImplementation = new StringBuilder();
			// If the element is not an IVisualElem5, no CASE is built and only the pHistogram and
			// pClientData lines are returned.
			if ((_visuElem is IVisualElem5) && (_stVariableName != null))
			{
				IVisualElem5 elem = (IVisualElem5)_visuElem;
				string posPragmaVariable = _stVariableName;
				if (_position != null)
				{
					posPragmaVariable = string.Format("{{p {0}}}{1}", _position.Position, _stVariableName);
				}

				sbImplementation.AppendLine("CASE dwFlags OF");
				sbImplementation.Append(ArrayComplexElementCallConstants.INITIALIZE).AppendLine(":");
				sbImplementation.AppendLine("{implicit on}\r\n");
				// The flag is ANDed across the three member lookups. Once one member is missing,
				// the later values keep their defaults even if they exist. For example, a missing
				// iStartIndex gives start 0, end 0 and type Int, and an error is recorded at the
				// end.
				bool bHistogramMembersFound = true;
				int iStartIndex = 0;
				IVisualElemMember visuElemMember = elem.GetVisualElemMember("m_DataArrayType.iStartIndex");
				bHistogramMembersFound = bHistogramMembersFound && (visuElemMember != null);
				if (bHistogramMembersFound)
				{
					iStartIndex = (int)visuElemMember.Value;
				}
				sbImplementation.AppendLine(String.Format("pHistogram^.m_DataArrayType.iStartIndex := {0};", iStartIndex));


                int iEndIndex = 0;
                visuElemMember = elem.GetVisualElemMember("m_DataArrayType.iEndIndex");
                bHistogramMembersFound = bHistogramMembersFound && (visuElemMember != null);
                if (bHistogramMembersFound)
                {
                    iEndIndex = (int)visuElemMember.Value;
                }
                sbImplementation.AppendLine(String.Format("pHistogram^.m_DataArrayType.iEndIndex := {0};", iEndIndex));


                // Without a bound variable, pVar becomes a null address. Otherwise it takes the
                // address of the variable, which may carry the position prefix.
                if (String.IsNullOrEmpty(_stVariableName))
                {
                    sbImplementation.AppendLine("pHistogram^.m_DataArrayType.pVar := 0;");
                }
                else
                {
                    sbImplementation.AppendLine(String.Format("pHistogram^.m_DataArrayType.pVar := ADR({0});", posPragmaVariable));
                }


                // Int is the default when dwVarType is missing. The same value drives the base
                // type check near the end.
                TypeClass type = TypeClass.Int;
				visuElemMember = elem.GetVisualElemMember("m_DataArrayType.dwVarType");
				bHistogramMembersFound = bHistogramMembersFound && (visuElemMember != null);
				if (bHistogramMembersFound)
				{
					type = (TypeClass)visuElemMember.Value;
				}
				// From GE_V35_2 on, the GetVisuType result is wrapped in INT_TO_DWORD. The
				// TypeClass is passed as its integer enum value.
				if (CompilerVersions.GE_V35_2)
				{
					sbImplementation.AppendLine(String.Format("pHistogram^.m_DataArrayType.dwVarType := INT_TO_DWORD({0}({1}));",
								_identifiers.Visu_FctGetVisuType, (int)type));
				}
				else
				{
					sbImplementation.AppendLine(String.Format("pHistogram^.m_DataArrayType.dwVarType := {0}({1});", 
								_identifiers.Visu_FctGetVisuType, (int)type));
				}


				sbImplementation.AppendLine("{implicit off}\r\n");
				// REGISTER and UNREGISTER share one branch. bUnregister becomes TRUE only for
				// UNREGISTER, so the same loop either registers or unregisters each element.
				sbImplementation.Append(String.Format("{0},{1}", ArrayComplexElementCallConstants.REGISTER, ArrayComplexElementCallConstants.UNREGISTER)).AppendLine(":");
				sbImplementation.AppendLine(String.Format("IF dwFlags = {0} THEN", ArrayComplexElementCallConstants.UNREGISTER));
				sbImplementation.AppendLine("bUnregister := TRUE;");
				sbImplementation.AppendLine("END_IF");
				if (!String.IsNullOrEmpty(_stVariableName))
				{
					// If the subrange flag is missing or false, the loop covers the full range
					// iStartIndex to iEndIndex.
					bool bSubRangeSpecified = false;
					visuElemMember = elem.GetVisualElemMember("m_ArraySubRange.bSubRange");
					if (visuElemMember != null)
					{
						bSubRangeSpecified = (bool)visuElemMember.Value;
					}

					if (bSubRangeSpecified)
					{
						int iSubRangeStart = 0;
						int iSubRangeEnd = 0;

						visuElemMember = elem.GetVisualElemMember("m_ArraySubRange.iStartIndex");
						// Subrange bounds are accepted when boxed as Int16 or Int32. A missing
						// member or any other type leaves 0; for example, start 2 and end 5 give
						// "FOR i := 2 TO 5 DO".
						if ((visuElemMember != null) && (visuElemMember.Value is Int16))
						{
							iSubRangeStart = (Int16)visuElemMember.Value;
						}
						else if ((visuElemMember != null) && (visuElemMember.Value is Int32))
						{
							iSubRangeStart = (Int32)visuElemMember.Value;
						}


						visuElemMember = elem.GetVisualElemMember("m_ArraySubRange.iEndIndex");
						if ((visuElemMember != null) && (visuElemMember.Value is Int16))
						{
							iSubRangeEnd = (Int16)visuElemMember.Value;
						}
						else if ((visuElemMember != null) && (visuElemMember.Value is Int32))
						{
							iSubRangeEnd = (Int32)visuElemMember.Value;
						}

						sbImplementation.AppendLine(String.Format("FOR i := {0} TO {1} DO", iSubRangeStart, iSubRangeEnd));
					}
					else
					{
						sbImplementation.AppendLine(String.Format("FOR i := {0} TO {1} DO", iStartIndex, iEndIndex));
					}
					// From visualization profile GE_V35_10 on, the position prefix is removed. It
					// stays removed for the rest of the method, which includes the UPDATE branch.
					if (VisualizationProfileVersions.GE_V35_10)
					{
						posPragmaVariable = _stVariableName;
					}
					// Builds the element path as a string; for example, arr with i = 3 gives
					// 'arr[3]'. Its address is then passed to the activation function.
					sbImplementation.AppendLine(String.Format("sVariable := '{0}[';", posPragmaVariable));
					sbImplementation.AppendLine(String.Format("sVariable := {0}(sVariable, INT_TO_STRING(i));", _identifiers.StandardConcat));
					sbImplementation.AppendLine(String.Format("sVariable := {0}(sVariable, ']');", _identifiers.StandardConcat));

					// From GE_V35_10 on, the data-sources activation function is called; before
					// that version the data-server one is called.
					if (VisualizationProfileVersions.GE_V35_10)
					{
						sbImplementation.AppendLine(String.Format("{0}(ADR(sVariable), bUnregister);", _identifiers.Visu_FctActivateDataSourcesVar));
					}
					else
					{
						sbImplementation.AppendLine(String.Format("{0}(ADR(sVariable), bUnregister);", _identifiers.Visu_FctActivateDataServerVar));
					}

					sbImplementation.AppendLine("END_FOR");
				}
				// The UPDATE branch is emitted only from compiler GE_V35_9_30 on, and it points
				// pVar at the variable again.
				if (CompilerVersions.GE_V35_9_30)
				{
					sbImplementation.Append(ArrayComplexElementCallConstants.UPDATE).AppendLine(":");
					if (String.IsNullOrEmpty(_stVariableName))
					{
						sbImplementation.AppendLine("pHistogram^.m_DataArrayType.pVar := 0;");
					}
					else
					{
						sbImplementation.AppendLine(String.Format("pHistogram^.m_DataArrayType.pVar := ADR({0});", posPragmaVariable));
					}
				}
				sbImplementation.AppendLine("END_CASE");
				visuElemMember = elem.GetVisualElemMember("m_DataArrayTypeAsString");
				if (visuElemMember != null && visuElemMember.Value is string && !string.IsNullOrEmpty(_stVariableName))
				{
					string stMessage = String.Format(Strings.TableArrayTypeMismatch_Error, new object[] { _stVariableName, _visuElem.InstanceName });
                    sbImplementation.AppendFormat("{{assert(hastype(variable:{0}, {1}), '{2}')}}", 
								_stVariableName, visuElemMember.Value, stMessage);

				}
				// If any histogram descriptor member is missing, this error is recorded.
				if (!bHistogramMembersFound)
				{
					_lstCompileErrors.Add(String.Format(Strings.HistogramOnlyOneDimArrays_Error, elem.ElementName));
				}
				// The element base type must be one of the listed integer, bit-string or real
				// classes. Any other TypeClass records an error.
				switch (type)
				{
					case TypeClass.Byte:
					case TypeClass.Word:
					case TypeClass.DWord:
					case TypeClass.LWord:
					case TypeClass.SInt:
					case TypeClass.Int:
					case TypeClass.DInt:
					case TypeClass.LInt:
					case TypeClass.USInt:
					case TypeClass.UInt:
					case TypeClass.UDInt:
					case TypeClass.ULInt:
					case TypeClass.Real:
					case TypeClass.LReal:
						break;
					default:
						_lstCompileErrors.Add(
							String.Format(Strings.HistogramWrongBaseType_Error, elem.ElementName));
						break;
				}
			}

			StringBuilder sbListOfErrors = new StringBuilder();
			if (_lstCompileErrors.Count > 0)
			{
				foreach (string stError in _lstCompileErrors)
				{
					sbListOfErrors.AppendFormat("{{error '{0}' show_compile}}", stError);
				}
				return sbListOfErrors.ToString();
			}
			else
			{
				// pHistogram and pClientData are assigned ahead of the CASE, so every branch can
				// dereference them.
				string stHistogram = String.Format("\r\npHistogram := pVisElement;\r\npClientData := pHistogram^.GetClientData();\r\n{0}\r\n", sbImplementation);
				return stHistogram;
			}

		}

		

		#region implement abstract members from base class AbstractComplexInitialization

		/// <summary>
		/// Returns the same GUID as the TypeGuid attribute on the class, without braces.
		/// </summary>
		protected override string TypeGuid
		{
			get { return "96DB6EF0-7924-4c65-912F-5CFFCECFA56E"; }
		}

		#endregion

	}
}
