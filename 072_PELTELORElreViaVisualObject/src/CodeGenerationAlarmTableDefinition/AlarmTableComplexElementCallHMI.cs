using System;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject.CodeGenerationAlarmTableDefinition
{
	/// <summary>
	/// The init function block of an alarm table (or banner) whose alarms come from a data source: the
	/// element's alarms are not read from this application's alarm configuration; each call is handed to the
	/// generated-code callback of the call, with the data source's name, which serves it.
	/// </summary>
	internal class AlarmTableComplexElementCallHMI
	{
		private readonly ILibraryIdentifiers _identifiers;
		private readonly string _stDataSource;
		private string _stFbName;

		internal AlarmTableComplexElementCallHMI(ILibraryIdentifiers identifiers, string stDataSource)
		{
			_identifiers = identifiers;
			_stDataSource = stDataSource;
		}

		internal void Initialize(IMetaObject moVisu, IVisualElem elem, object initData, string stFbName, bool bImplicit)
		{
			_stFbName = stFbName;
		}

		internal string GenerateInitFbDeclaration()
		{
			return string.Format("{{implicit}}FUNCTION_BLOCK {0} EXTENDS {1} IMPLEMENTS {2}\r\n"
				+ "VAR\r\n"
				+ "\tgeneratedCodeCallback : {3};\r\n"
				+ "\tsDataSource : STRING := '{4}';\r\n"
				+ "END_VAR\r\n",
				_stFbName,
				_identifiers.Visu_FbComplexElementCallBase,
				_identifiers.Interfaces.IComplexElementCall,
				_identifiers.AlarmTableIdentifiers.IGeneratedCodeCallback,
				_stDataSource.Replace("'", "$'"));
		}

		internal string GenerateInitFbInitializeDeclaration(string stMethodName, bool bImplicit)
		{
			return string.Format("METHOD {0} : BOOL\r\n"
				+ "\r\n"
				+ "VAR_INPUT\r\n"
				+ "      pVisElement : POINTER TO BYTE;\r\n"
				+ "      parentVis : {1};\r\n"
				+ "      dwFlags : {2};\r\n"
				+ "END_VAR\r\n"
				+ "VAR\r\n"
				+ "\tpElementCallParam : POINTER TO {3};\r\n"
				+ "END_VAR\r\n",
				stMethodName,
				_identifiers.Interfaces.IVisualization,
				CompilerVersions.GE_V35_5 ? "__XWORD" : "DWORD",
				_identifiers.AlarmTableIdentifiers.VisuStructAlarmTableElementCallParam3);
		}

		internal string GenerateInitFbInitializeImplementation(string stMethodName, bool bImplicit)
		{
			return "pElementCallParam := dwFlags;\r\n"
				+ "generatedCodeCallback := pElementCallParam^.generatedCodeCallback;\r\n"
				+ "generatedCodeCallback.RetrieveData(pElementCallParam);\r\n"
				+ stMethodName + " := TRUE;\r\n";
		}
	}
}
