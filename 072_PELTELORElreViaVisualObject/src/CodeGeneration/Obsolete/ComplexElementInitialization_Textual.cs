using System;
using System.Collections.Generic;
using System.Xml;

using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	class ComplexElementInitialization_Textual : ComplexElementInitialization_Base
	{
		public string[] ErrorMessages
		{
			get
			{
				// Each key is an error message and each value is a position; for example, ("Bad",
				// 17) gives "{p 17}{error 'Bad' show_compile}".
				return Fun.ToArr(Fun.Map<KeyValuePair<string, long>, string>(error => string.Format("{{p {0}}}{{error '{1}' show_compile}}",
																	error.Value, error.Key), _errors));
			}
		}

		/// <summary>
		/// Generates Languagemodel fragment for code objects of this instance.
		/// </summary>
		/// <param name="writer">Xml Writer</param>
		/// <param name="vo">FB which contains code objects.</param>
		public void GetLanguageModel(XmlWriter writer, IVisualObject vo)
		{
			if (writer == null)
				throw new ArgumentNullException("writer");
			CheckFilled();

			foreach (var kvp in _elemGuid2Providers)
			{
				var vep = kvp.Value;
				// The counter restarts at 0 for each visual element and, together with the entry,
				// selects the GUIDs returned by GetLMGuids.
				int iWhichComplexElementProviderWithinVisuElement = 0;

				foreach (var entry in vep.GetAllProviderEntries())
				{
					// vo is cast to VisualObject, so any other IVisualObject implementation causes
					// an InvalidCastException.
					FillLanguageModelXml(writer, (VisualObject)vo, entry, iWhichComplexElementProviderWithinVisuElement);

					++iWhichComplexElementProviderWithinVisuElement;
				}
			}
		}

		void FillLanguageModelXml(XmlWriter writer, VisualObject vo, ProviderEntry entry, int iWhichComplexElementProviderWithinVisuElement)
		{
			System.Diagnostics.Debug.Assert(writer != null);
			System.Diagnostics.Debug.Assert(entry != null);
			System.Diagnostics.Debug.Assert(vo != null);
			
			var provider = entry.Provider;
			var stFb = entry.FbName;

			System.Diagnostics.Debug.Assert(provider != null, "provider != null");
			System.Diagnostics.Debug.Assert(stFb != null, "stFb != null");

			// Initialization is requested before any Generate call. Providers such as
			// ArrayDefinitionElementInitialization read their identifiers from it.
			entry.AssureInitialized(vo.MetaObject, true);

			var pos = VisualSourcePosition.GetCompilePositionForElement(entry.ElementIndexOrID);
			pos.AnyGeneratedMethod = true;

			string stTypeDecl = string.Empty; 
			string stFbDecl = pos.PositionPragma + stTypeDecl + provider.GenerateInitFbDeclaration();

			VisualizationInterfaceInfo visuInterfaceInfo;
			// From GE_V33_2_0 on, the dialog flag comes from the visualization; before that
			// version it is always false. The redirection interface is appended only when an info
			// object is returned.
			if (CompilerVersions.GE_V33_2_0)
			{
				visuInterfaceInfo = VisualizationInterfaceInfo.CreateIfNeeded(vo, Utilities.IsDialogVisualization(vo.MetaObject), false);
			}
			else
			{
				visuInterfaceInfo = VisualizationInterfaceInfo.CreateIfNeeded(vo, false, false);
			}
			if (visuInterfaceInfo != null)
			{
				stFbDecl += "\r\n" + visuInterfaceInfo.InterfaceForInterfaceRedirection;
			}

			// Both parts use the name ElementCall, which is also the method name passed to
			// GenerateMethodLanguageModel.
			string stInitInherit = pos.PositionPragma + provider.GenerateInitFbInitializeDeclaration("ElementCall", false);
			string stInitImplement = pos.PositionPragma + provider.GenerateInitFbInitializeImplementation("ElementCall", false);

			Guid guidFb, guidMethod;
			entry.GetLMGuids(iWhichComplexElementProviderWithinVisuElement, out guidFb, out guidMethod);

			// Labels are flagged only for elements named Trace.
			bool bContainsLabels = (entry.VisuElem.ElementName == "Trace");
			// The function block POU is written before its method, and both use guidFb.
			TextualLanguageModelUtils.GeneratePouLanguagemodel(writer, stFb, guidFb, stFbDecl,
				null, vo.MessageGuidPragma);
			TextualLanguageModelUtils.GenerateMethodLanguageModel(writer, "ElementCall", guidFb, guidMethod,
				stInitInherit, stInitImplement, vo.MessageGuidPragma, bContainsLabels);
		}
	}
}
