using System;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualObject
{
	internal static class Utilities
	{
		/// <summary>Whether the element is an HTML5 control: its type is installed in the repository as one.</summary>
		internal static bool IsHtml5Control(IVisualElem elem) =>
			elem != null && !string.IsNullOrEmpty(elem.TypeName)
			&& APEnvironment.VisualElementRepository?.FindInstalledElement(elem.TypeName) is IHtml5VisualElementIdentification;

		/// <summary>
		/// Whether the visualization is used as a dialog. Which of the usages a visualization's property keeps make it a
		/// dialog is decided by code not in the repository, so none counts as one.
		/// </summary>
		internal static bool IsDialogVisualization(IMetaObject mo) => false;

		/// <summary>The visual manager below the application (its stub), or null where it has none.</summary>
		internal static IMetaObjectStub FindAccordingVisualManagerStub(int nProjectHandle, Guid gdApplication)
		{
			if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, gdApplication))
				return null;
			foreach (Guid gdSub in APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdApplication).SubObjectGuids)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdSub);
				if (typeof(IVisualManagerObject).IsAssignableFrom(mos.ObjectType))
					return mos;
			}
			return null;
		}

		/// <summary>The visual manager below the application, or null where it has none.</summary>
		internal static IVisualManagerObject FindAccordingVisualManager(int nProjectHandle, Guid gdApplication)
		{
			IMetaObjectStub mos = FindAccordingVisualManagerStub(nProjectHandle, gdApplication);
			return mos == null ? null : APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, mos.ObjectGuid).Object as IVisualManagerObject;
		}

		/// <summary>Whether the object is excluded from the build.</summary>
		internal static bool IsExcludedFromBuild(IMetaObjectStub mos) =>
			APEnvironment.LanguageModelMgr.IsExcludedFromBuild(mos.ProjectHandle, mos.ObjectGuid);

		/// <summary>The plug-in's guid (the generated POUs' name-based ids are made from it).</summary>
		internal static Guid PluginGuid => Guids.PluginGuid;

		/// <summary>The application the object is below (itself, if it is one); Guid.Empty where there is none.</summary>
		internal static Guid GetApplicationGuid(int nProjectHandle, Guid objectGuid)
		{
			while (objectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				if (typeof(_3S.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(mos.ObjectType))
					return objectGuid;
				objectGuid = mos.ParentObjectGuid;
			}
			return Guid.Empty;
		}
	}
}
