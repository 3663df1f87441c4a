using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ImagePool;
using _3S.ElreVia.TextList;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// What the manager's before-compile model and count of used variables (VisualManagerObject.UsedVariables.cs) call of the
	/// manager, written from that file: the registrations of the application's visualizations and the checks that count
	/// their variables, the image pools and text lists, and the GVLs and programs it writes around them.
	/// </summary>
	public partial class VisualManagerObject
	{
		/// <summary>The target's visualization features (handed in with the device's properties, which the stand-in's devices have none of).</summary>
		private readonly VisuFeatures _features = new VisuFeatures();

		private class VisuFeatures
		{
			/// <summary>Whether the target takes the namespaces as a compact table.</summary>
			internal bool CompactNamespaceTable { get; set; }
		}

		/// <summary>Whether the application's visualizations run in the development system (integrated) only.</summary>
		private bool _bIsVisualizationUsedInInternalMode => VisualModeUtilities.IsVisualizationUsedInInternalMode(_metaObject);

		private Guid _guidAfterInit => CreatePouGuid("Visu__VisualManager__AfterInitProgram");

		private Guid _guidVisuRegisterGVL => CreatePouGuid("__VisuInitInstance__vis");

		/// <summary>The block that registers the visualizations, image pools and text lists with the runtime.</summary>
		private GenericFbDescription _fbDescRegistration => new GenericFbDescription(CreatePouGuid("__VisuRegistration")) { FbName = "__VisuRegistration_" + GetPOUName() };

		/// <summary>The before-compile model's time measurement is a developer's switch, off in a build.</summary>
		private static bool DoTimeMeasurement() => false;

		/// <summary>
		/// The application's visualizations (not excluded from the build) as registrations: each in the used ones, those
		/// a client can show (not dialogs, numpads) also in the ones to register; then the check of each and of the
		/// manager that counts the variables it uses into the cache.
		/// </summary>
		private void VisuInstantiationAndConstraintChecking(bool bForIntegratedVisu, VisuRegistrationCollection registrations,
			out IAvailableTargetConstraintsProvider2 availableTargetConstraintsProvider2, out VisualConstraintCheckerCache constraintCheckerCache, TimeMeasurement measurement)
		{
			int nProjectHandle = _metaObject.ProjectHandle;
			Guid gdApplication = Utilities.GetApplicationGuid(nProjectHandle, _metaObject.ObjectGuid);
			availableTargetConstraintsProvider2 = _targetProperties?.AvailableTargetConstraints as IAvailableTargetConstraintsProvider2;
			constraintCheckerCache = VisualObjectEventWatcher.CreateVisualConstraintCheckerCache(_metaObject);

			var checkedObjects = new List<Guid> { _metaObject.ObjectGuid };
			foreach (Guid gd in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gd);
				if (!typeof(IVisualObject).IsAssignableFrom(mos.ObjectType) || Utilities.IsExcludedFromBuild(mos)
					|| Utilities.GetApplicationGuid(nProjectHandle, gd) != gdApplication)
					continue;
				VisualUsageType usage = (mos.GetProperty(Utilities.VisualPropertyGuid) as IVisualProperty)?.UsageType ?? VisualUsageType.Visualization;
				var registration = new VisuRegistrationObject(mos, usage, gdApplication);
				registrations.UsedVisus.Add(registration);
				if (usage == VisualUsageType.Visualization || usage == VisualUsageType.Login)
					registrations.VisusToRegister.Add(registration);
				checkedObjects.Add(gd);
			}
			measurement?.MeasureStep("Registrations");

			foreach (Guid gd in checkedObjects)
			{
				var checker = new VisualizationUsedVariablesConstraintChecker();
				checker.Init(null, null, constraintCheckerCache, APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gd), null, nProjectHandle, gdApplication, _metaObject.ObjectGuid);
				checker.CheckOfSingleVisualObjectCompleted();
			}
			measurement?.MeasureStep("Checks");
		}

		/// <summary>Removes the first login visualization of the list; false where there is none.</summary>
		private static bool RemoveLoginVisu(List<VisuRegistrationObject> registrations)
		{
			int index = registrations.FindIndex(r => r.UsageType == VisualUsageType.Login);
			if (index < 0)
				return false;
			registrations.RemoveAt(index);
			return true;
		}

		/// <summary>The image pools and text lists of the application and of the project's top (not excluded from the build).</summary>
		internal List<IMetaObjectStub> GetAllImagePoolsAndTextLists()
		{
			int nProjectHandle = _metaObject.ProjectHandle;
			Guid gdApplication = _metaObject.ParentObjectGuid;
			var result = new List<IMetaObjectStub>();
			foreach (Guid gd in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gd);
				if (!typeof(IImagePoolObject).IsAssignableFrom(mos.ObjectType) && !typeof(ITextListObject).IsAssignableFrom(mos.ObjectType))
					continue;
				if ((mos.ParentObjectGuid == gdApplication || mos.ParentObjectGuid == Guid.Empty) && !Utilities.IsExcludedFromBuild(mos))
					result.Add(mos);
			}
			return result;
		}

		/// <summary>The image pools and text lists that give language models of their own go into the build with the manager's.</summary>
		private void DoInstantiateImagePoolsTextListsAndSettings(LanguageModelMixture lmmixture, ILibraryIdentifiers idents)
		{
			foreach (IMetaObjectStub mos in GetAllImagePoolsAndTextLists())
			{
				if (APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object is ILanguageModelProvider provider)
					APEnvironment.LanguageModelMgr.PutLanguageModel(provider, false);
			}
		}

		/// <summary>Compilers before 3.5.7 take the image pools and text lists with the standard model as well: the same.</summary>
		private void FillBothStandardAndBeforeCompile_Obsolete(LanguageModelMixture lmmixture, ILibraryIdentifiers idents) =>
			DoInstantiateImagePoolsTextListsAndSettings(lmmixture, idents);

		/// <summary>
		/// The registrations of the image pools and text lists (their names, after the namespace of the project that
		/// holds them where that is a library); each namespace goes into the lookup table.
		/// </summary>
		private void InstantiateImagePoolsAndTextlists(XmlWriter optXmlWriter, List<string> visusInfo, List<string> imagepoolRegistrations, List<string> textlistRegistrations,
			bool bBeforeCompile, VisualConstraintCheckerCache constraintCheckerCache, IAvailableTargetConstraintsProvider2 availableTargetConstraintsProvider2, INamespacesMappingTable namespacesLookup)
		{
			Guid gdApplication = Utilities.GetApplicationGuid(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
			foreach (IMetaObjectStub mos in GetAllImagePoolsAndTextLists())
			{
				string stName = mos.Name;
				PrependNamespace(ref stName, mos.ProjectHandle, gdApplication);
				namespacesLookup?.Add(ProjectHandleToNamespaceMapping.Singleton.GetProjectNamespace(mos.ProjectHandle, gdApplication));
				if (typeof(IImagePoolObject).IsAssignableFrom(mos.ObjectType))
					imagepoolRegistrations.Add(stName);
				else
					textlistRegistrations.Add(stName);
			}
		}

		/// <summary>
		/// The web visualization's licence in the integrated mode: no licence is to be had here, so the GVL says the web
		/// visualization is not licensed.
		/// </summary>
		private void CreateLicenseGVL(XmlWriter xmlWriter, string stMessageGuidPragma)
		{
			var declarations = new DeclarationHelper(false);
			declarations.AddVariable(Operator.VarGlobal, "BOOL", "g_xWebVisuLicensed", "FALSE");
			TextualLanguageModelUtils.WriteGlobalVarList(xmlWriter, CreatePouGuid("__VisuLicenseGVL"), "__VisuLicense", declarations, stMessageGuidPragma, string.Empty, VisuSignatureFlag.LinkAlways);
		}

		/// <summary>
		/// The global client manager of the library (its namespace): one instance, and (bRegisterVisus) the image pools
		/// it registers for the clients.
		/// </summary>
		private void CreateGlobalClientManagerGVL(XmlWriter xmlWriter, string stMessageGuidPragma, bool bRegisterVisus, List<string> imagepoolRegistrations,
			ILibraryIdentifiers idents, string stNamespace)
		{
			string stLibrary = string.IsNullOrEmpty(stNamespace) ? "VisuGlobalClientManager" : stNamespace;
			var declarations = new DeclarationHelper(false);
			declarations.AddVariable(Operator.VarGlobal, stLibrary + ".VisuGlobalClientManager", "g_GlobalClientManager");
			if (bRegisterVisus && imagepoolRegistrations.Count > 0)
				declarations.AddVariable(Operator.VarGlobal, string.Format("ARRAY[0..{0}] OF STRING", imagepoolRegistrations.Count - 1), "g_asImagePools",
					"[" + string.Join(", ", imagepoolRegistrations.Select(Quote)) + "]");
			TextualLanguageModelUtils.WriteGlobalVarList(xmlWriter, CreatePouGuid("__VisuGlobalClientManagerGVL"), "__VisuGlobalClientManager", declarations, stMessageGuidPragma, string.Empty, VisuSignatureFlag.LinkAlways);
		}

		/// <summary>The program that runs once after the visualizations' init: it holds one call per client of the manager.</summary>
		private void WriteAfterInitPou(LanguageModelMixture lmmixture, string stName, Guid guidPou, ClientsCollection clients, ILibraryIdentifiers idents)
		{
			int nClients = clients.GetTargetVisus().Count + clients.GetWebVisus().Count + clients.GetRemoteTargetVisus().Count;
			string stInterface = stName == null ? string.Empty : MessageGuidPragma + Environment.NewLine + "PROGRAM " + stName + Environment.NewLine + "VAR" + Environment.NewLine
				+ string.Format("\tnClients : INT := {0};", nClients) + Environment.NewLine + "END_VAR" + Environment.NewLine;
			WritePou(lmmixture.XmlWriter, guidPou, stName, stInterface, string.Empty, null);
		}

		/// <summary>
		/// The GVL common to the manager's clients: the count of the variables the visualizations use (counted before)
		/// and the table of the namespaces the registrations name.
		/// </summary>
		private void CreateCommonVisuManagerGVL(XmlWriter xmlWriter, string stMessageGuidPragma, VisualConstraintCheckerCache constraintCheckerCache,
			INamespacesMappingTable namespacesLookup, ILibraryIdentifiers idents)
		{
			var declarations = new DeclarationHelper(false);
			declarations.AddVariable(Operator.VarGlobal, "UDINT", "g_udiUsedVariables", (constraintCheckerCache?.UsedVariablesCount ?? 0).ToString());
			string[] namespaces = namespacesLookup?.Namespaces ?? new string[0];
			if (namespaces.Length > 0)
				declarations.AddVariable(Operator.VarGlobal, string.Format("ARRAY[0..{0}] OF STRING", namespaces.Length - 1), "g_asNamespaces",
					"[" + string.Join(", ", namespaces.Select(Quote)) + "]");
			TextualLanguageModelUtils.WriteGlobalVarList(xmlWriter, CreatePouGuid("__VisuCommonGVL"), "__VisuCommon", declarations, stMessageGuidPragma, string.Empty, VisuSignatureFlag.LinkAlways);
		}

		private static string Quote(string st) => "'" + st.Replace("'", "$'") + "'";
	}
}
