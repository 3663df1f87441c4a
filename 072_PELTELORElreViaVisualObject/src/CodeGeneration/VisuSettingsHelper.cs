using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>
	/// The visualization settings that the visual manager hands to the runtime's visu manager, written from its
	/// callers: each setting (a name such as TargetVisu.Start and a BOOL, DINT or STRING value, or an expression) is
	/// set in the FB_Init of the generated settings function block; warnings are compile pragmas at its start.
	/// </summary>
	internal class VisuSettingsHelper
	{
		private readonly List<string[]> _settings = new List<string[]>();
		private readonly StringBuilder _warnings = new StringBuilder();

		internal void AddBooleanSetting(string stName, bool bValue) => AddSetting("SetBoolSetting", stName, bValue ? "TRUE" : "FALSE", null);

		internal void AddDintSetting(string stName, int nValue) => AddSetting("SetDintSetting", stName, nValue.ToString(), null);

		internal void AddStringSetting(string stName, string stValue) => AddSetting("SetStringSetting", stName, "'" + stValue.Replace("'", "$'") + "'", null);

		/// <summary>A STRING setting whose value the expression gives (bImplicit: the expression names generated code).</summary>
		internal void AddStringExpressionSetting(string stName, string stExpression, bool bImplicit) =>
			AddSetting("SetStringSetting", stName, stExpression, bImplicit ? "{implicit on}" : null);

		/// <summary>A DINT setting whose value the expression gives; its messages at the position the pragma names.</summary>
		internal void AddDintExpressionSetting(string stName, string stExpression, bool bImplicit, string stPositionPragma) =>
			AddSetting("SetDintSetting", stName, stExpression, (bImplicit ? "{implicit on}" : string.Empty) + stPositionPragma);

		internal void AddWarning(string stWarningPragma) => _warnings.AppendLine(stWarningPragma);

		private void AddSetting(string stFunction, string stName, string stValue, string stPrefix) =>
			_settings.Add(new[] { stPrefix, stFunction, stName, stValue });

		/// <summary>The settings function block as language-model XML.</summary>
		internal string GenerateLanguageModelSnippet(GenericFbDescription fbDesc, string stPouName, ILibraryIdentifiers idents, string stMessageGuidPragma)
		{
			fbDesc.FbName = stPouName;
			FbHelper fb = new FbHelper(stPouName, " ", true);
			MethodHelper fbInit = new MethodHelper("FB_Init", "BOOL");
			fbInit.Declaration.AddVariable(_3S.ElreVia.Core.LanguageModel.Operator.Input, "BOOL", "bInitRetains");
			fbInit.Declaration.AddVariable(_3S.ElreVia.Core.LanguageModel.Operator.Input, "BOOL", "bInCopyCode");
			StatementList statements = new StatementList();
			statements.AddStatement(stMessageGuidPragma);
			if (_warnings.Length > 0)
				statements.AddStatement(_warnings.ToString());
			foreach (string[] setting in _settings)
			{
				if (!string.IsNullOrEmpty(setting[0]))
					statements.AddStatement(setting[0]);
				statements.AddStatement(string.Format("{0}.{1}('{2}', {3});", idents.VisuManagerItf, setting[1], setting[2], setting[3]));
				if (setting[0] != null && setting[0].StartsWith("{implicit on}"))
					statements.AddStatement("{implicit off}");
			}
			fbInit.Statements = statements;
			fb.AddMethod(fbInit);
			GenericFbGenerator.AdaptFbToDescription(fb, fbDesc);

			StringWriter writer = new StringWriter();
			using (XmlWriter xmlWriter = XmlWriter.Create(writer, new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment }))
				fb.Generate(new LanguageModelGenerator(xmlWriter));
			return writer.ToString();
		}
	}
}
