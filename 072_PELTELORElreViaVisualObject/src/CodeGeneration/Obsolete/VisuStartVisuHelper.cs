#pragma warning disable 108 // new keyword hiding

#region using
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
// using _3S.ElreVia.LanguageModel; // no such host namespace: the language-model generator is the part's own (CodeGeneration.Obsolete)
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete;
// using PELTELOR.ElreVia.VisualObject.Properties; // the part's Strings are in PELTELOR.ElreVia.VisualObject
using PELTELOR.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;
#endregion

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	internal class VisuStartVisuHelper
	{
		/// <summary>
		/// For each name, declares a STRING variable sized to the name's length that holds the name
		/// as a literal, and appends a statement storing its address in the type's array. i is
		/// passed by ref so numbering continues across calls, while count restarts for each type:
		/// two target visus and one web visu yield _sStartVisu_0 and _sStartVisu_1 in
		/// _apsTargetVisuStartVisus[0..1], then _sStartVisu_2 in _apsWebVisuStartVisus[0].
		/// </summary>
		private static void GenerateStartVisuInitializationLoop(IEnumerable<string> startVisus, string type, ref int i, StringBuilder sb, FbHelper fb)
		{
			int count = 0;
			string arrayVariable = string.Format("_aps{0}StartVisus", type);
			foreach (string startVisu in startVisus)
			{
				string variable = string.Format("_sStartVisu_{0}", i++);
				fb.Declaration.AddVariable(Operator.None, string.Format("STRING({0})", startVisu.Length), variable, string.Format("'{0}'", startVisu));
				sb.AppendFormat("{0}[{1}] := ADR({2});", arrayVariable, count, variable);
				++count;
			}
			// The array and the manager's pointer and count are emitted only when at least one
			// name was found, so a client type without start visus gets no ARRAY[0..-1]
			// declaration.
			if (count > 0)
			{
				fb.Declaration.AddVariable(Operator.None, string.Format("ARRAY[0..{0}] OF POINTER TO STRING", count - 1), arrayVariable);
				sb.AppendFormat("VisuElems.g_ClientStartVisuMgr_Inst._p{0}StartVisus := ADR({1});", type, arrayVariable);
				sb.AppendFormat(" VisuElems.g_ClientStartVisuMgr_Inst._i{0}StartVisusCount := {1};", type, count);
			}
		}

		/// <summary>
		/// Handles target, web and remote target clients in that order and skips clients whose
		/// start visu is null or empty; the shared i keeps the _sStartVisu_ names unique across all
		/// three.
		/// </summary>
		private static void GenerateStartVisuInitialization(ClientsCollection clients, StringBuilder sb, FbHelper fb)
		{
			int i = 0;
			var targetVisus = clients.GetTargetVisus();
			var webVisus = clients.GetWebVisus();
			var remoteTargetVisus = clients.GetRemoteTargetVisus();
			GenerateStartVisuInitializationLoop(
                targetVisus.Where(entry => !string.IsNullOrEmpty(entry.ViewSettings.StartVisu)).Select(targetVisuClient => targetVisuClient.ViewSettings.StartVisu),
				"TargetVisu",
				ref i,
				sb,
				fb);

			GenerateStartVisuInitializationLoop(
                webVisus.Where(entry => !string.IsNullOrEmpty(entry.ViewSettings.StartVisu)).Select(webVisuClient => webVisuClient.ViewSettings.StartVisu),
				"WebVisu",
				ref i,
				sb,
				fb);

			GenerateStartVisuInitializationLoop(
                remoteTargetVisus.Where(entry => !string.IsNullOrEmpty(entry.ViewSettings.StartVisu)).Select(remoteTargetVisuClient => remoteTargetVisuClient.ViewSettings.StartVisu),
				"RemoteTargetVisu",
				ref i,
				sb,
				fb);
		}

		/// <summary>
		/// Passes onlyCompileMessages as true, so the snippet contains the existence and instance
		/// checks but no SetStartVisu call.
		/// </summary>
		public static string GenerateLanguageModelForErrorMessages(string startVisu, string msgGuid, ILibraryIdentifiers idents, int projectHandle, Guid gdApplication)
		{
			return GenerateLanguageModelSnippet(startVisu, msgGuid, idents, projectHandle, gdApplication, true);
		}

		public static string GenerateLanguageModelSnippet(GenericFbDescription fbDesc, string stPouName, string stStartVisu, string stMessageGuid, ILibraryIdentifiers idents, int nProjectHandle, Guid gdApplication, ClientsCollection clients, bool bGenerateStandardStartVisuCheck)
		{
			fbDesc.FbName = stPouName;

			FbHelper fb = new FbHelper(stPouName, " ", true);
			MethodHelper FB_Init = new MethodHelper("FB_Init", "BOOL");
			FB_Init.Declaration.AddVariable(Operator.Input, "BOOL", "bInitRetains");
			FB_Init.Declaration.AddVariable(Operator.Input, "BOOL", "bInCopyCode");
			if (CompilerVersions.GE_V35_6)
			{
				FB_Init.Attributes.Add(CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 256L.ToString());
			}

			StatementList stmts = new StatementList();

			StringBuilder sb = new StringBuilder(300);

			// Variable declarations go onto fb right away, but the statement text collects in sb
			// and is added only after the start-visu statement below.
			if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 16, 0))
			{
				GenerateStartVisuInitialization(clients, sb, fb);
			}

			// onlyCompileMessages is false here, so the snippet includes the SetStartVisu call; it
			// is null when the short name is empty and the compiler is older than V3.5.
			string statementToSetTheStartVisu = GenerateLanguageModelSnippet(stStartVisu, stMessageGuid, idents, nProjectHandle, gdApplication, false);
			if (statementToSetTheStartVisu != null && bGenerateStandardStartVisuCheck)
			{
				stmts.AddStatement(statementToSetTheStartVisu);
			}
			if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 16, 0))
			{
				stmts.AddStatement(sb.ToString());
			}

			FB_Init.Statements = stmts;

			fb.AddMethod(FB_Init);
			GenericFbGenerator.AdaptFbToDescription(fb, fbDesc);

			// The XmlTextWriter writes into the StringWriter, and closing it in finally flushes
			// pending output before writer.ToString() reads the text.
			StringWriter writer = new StringWriter();
			XmlWriter xmlWriter = null;
			try
			{
				xmlWriter = new XmlTextWriter(writer);
				LanguageModelGenerator generator = new LanguageModelGenerator(xmlWriter);
				fb.Generate(generator);
			}
			finally
			{
				if (xmlWriter != null)
				{
					xmlWriter.Close();
				}
			}
			return writer.ToString();
		}

		private static string GenerateLanguageModelSnippet(string stStartVisu, string stMessageGuid, ILibraryIdentifiers idents, int projectHandle, Guid gdApplication, bool onlyCompileMessages)
		{
			string[] strItems = stStartVisu.Split('.');
			string stShortName = strItems[strItems.Length - 1];

			VisualSourcePosition position = new VisualSourcePosition();
			position.IsVisuClientPosition = true;
			position.VisuClientPosition = (uint)VisualSourcePosition.VisuClientPositionType.SetStartVisuMethodCall;

			if (stShortName.Length > 0)
			{
				StringBuilder sb = new StringBuilder(300);
				string stExpression;
				if (CompilerVersions.GE_V34)
				{
					sb.AppendLine("{implicit on}");
					stExpression = VisuInstanceNameBuilder.BuildInstanceNameWithPrefix(projectHandle, gdApplication, stStartVisu);
				}
				else
				{
					// Before V3.4 the instance path is assembled from the short name, e.g.
					// MainVisu gives __VisuInitInstanceMainVisu__vis.instMainVisu__vis.
					stExpression = "__VisuInitInstance" + stShortName + "__vis" + ".inst" + strItems[strItems.Length - 1] + "__vis";
				}
				string stMessage;
				if (CompilerVersions.GE_V34)
				{
					//check whether the start visu is existing
					if (CompilerVersions.GE_V35_17)
					{
						var instProperty = Utilities.GetVisualizationProperties(projectHandle, stStartVisu);
						// The null-conditional means that when no properties are found, the login
						// check is skipped rather than throwing.
						if (instProperty?.UsageType == VisualUsageType.Login)
						{
							string errorMsg = string.Format(Strings.StartVisuIsLogin, stStartVisu);
							sb.AppendFormat(@"
{0}
{{p {1}}}{{error '{2}' show_compile}}
",
							stMessageGuid, position.Position, errorMsg);
						}
					}
					stMessage = string.Format(Strings.StartVisuNotExistingPattern, stStartVisu);
					// Opens an outer IF on the visu type's POU that ends in {ELSE}; it is closed
					// by the second {END_IF} below, which is emitted under the same V3.4 condition
					// so the nesting stays balanced.
					sb.AppendFormat(@"{{IF NOT defined(pou:{0})}}
{1}{{p {2}}}{{error '{3}' show_compile}}
{{ELSE}}",
							Common.GetVisuTypename(stStartVisu), stMessageGuid, position.Position, stMessage);
				}
				stMessage = string.Format(Strings.StartVisuNotInstantiated, stStartVisu);
				// The inner IF reports a missing instance variable; without onlyCompileMessages
				// its ELSE branch calls SetStartVisu on the manager interface named by idents.
				sb.AppendFormat(@"{{IF NOT defined(variable:{0})}}
{1}{{p {2}}}{{error '{3}' show_compile}}
",
					stExpression, stMessageGuid, position.Position, stMessage);
				if (!onlyCompileMessages)
				{
					sb.AppendFormat(@"{{ELSE}}
{{implicit on}}{1}.SetStartVisu({0});
{{implicit off}}",
						stExpression, idents.VisuManagerItf);
				}
				// Closes the inner instance-variable IF in both modes.
				sb.Append(@"{END_IF}
");
				if (CompilerVersions.GE_V34)
				{
					sb.Append(@"{END_IF}");
				}
				// Pairs with the {implicit on} added at the start for V3.4 and later.
				if (CompilerVersions.GE_V34)
				{
					sb.AppendLine("{implicit off}");
				}
				return sb.ToString();
			}
			else
			{
				if (CompilerVersions.GE_V35)
				{
					var warningText = string.Format(@"
{0}
{{p {1}}}{{warning '{2}' show_compile}}
",
						stMessageGuid, position.Position, Utilities.NoStartVisuDisplayArbitrary);
					return warningText;
				}
			}
			return null;
		}
	}
}
