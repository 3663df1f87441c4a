using System;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualEditor
{
	internal static partial class Utilities
	{
		/// <summary>A frame element: one that shows other visualizations.</summary>
		internal static bool IsFrameElement(IVisualElem elem)
		{
			return elem != null && elem.IsFrame;
		}

		/// <summary>A group: an element that holds nested elements.</summary>
		internal static bool IsGroupElement(IVisualElem elem)
		{
			return (elem as IVisualElem5)?.NestedElements != null;
		}

		/// <summary>The type of the element that the editor's group command makes.</summary>
		internal const string GroupTypeName = "VisuFbGroup";

		/// <summary>A group; bGroupCommandOnly: only one that the group command made, not an element (a group box…) that holds
		/// nested elements of its own.</summary>
		internal static bool IsGroupElement(IVisualElem elem, bool bGroupCommandOnly)
		{
			return IsGroupElement(elem) && (!bGroupCommandOnly || elem.TypeName == GroupTypeName);
		}

		/// <summary>Whether the element type is installed in the visual element repository.</summary>
		internal static bool IsElementInstalled(string stTypeName)
		{
			return !string.IsNullOrEmpty(stTypeName) && APEnvironment.VisualElementRepository.FindInstalledElement(stTypeName) != null;
		}

		/// <summary>The references of a frame to the visualizations it shows.</summary>
		internal static IVisualFrameReference[] GetFrameReferenceObjects(IVisualFrameInfo frameInfo)
		{
			if (frameInfo?.ContainedVisualizations == null)
				return new IVisualFrameReference[0];
			return Array.ConvertAll(frameInfo.ContainedVisualizations, name => (IVisualFrameReference)new Frameselection.FrameReference(name));
		}

		/// <summary>The guid under which a project keeps its system text list.</summary>
		internal static readonly Guid SystemTextListObject = new Guid("{8E3C52D1-0A6B-4F2C-9E1D-47B3A5C6D801}");

		/// <summary>The command that adds the system text list to the primary project.</summary>
		internal static readonly Guid CreateSystemTextListCommand = new Guid("{8E3C52D1-0A6B-4F2C-9E1D-47B3A5C6D802}");

		/// <summary>
		/// The overlay visualization (elements animated by the client in front of the running screen): the project's
		/// visualization option UseOverlay; online, such a visualization runs in the embedded browser.
		/// </summary>
		internal static bool GenerateOverlayVisu => VisualOptionsWatcher.Singleton.UseOverlay;

		/// <summary>Milliseconds since the start, for intervals.</summary>
		internal static uint TickCount => (uint)(System.Diagnostics.Stopwatch.GetTimestamp() * 1000 / System.Diagnostics.Stopwatch.Frequency);

		/// <summary>The application the object lies in (the object itself where it is one); Guid.Empty outside any.</summary>
		internal static Guid GetApplicationGuid(int nProjectHandle, Guid gdObject)
		{
			Guid gd = gdObject;
			while (gd != Guid.Empty)
			{
				_3S.ElreVia.Core.Objects.IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gd);
				if (mos == null)
					break;
				if (typeof(_3S.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(mos.ObjectType))
					return gd;
				gd = mos.ParentObjectGuid;
			}
			return Guid.Empty;
		}

		/// <summary>The project's application where it has exactly one; Guid.Empty otherwise.</summary>
		internal static Guid GetSingleApplicationGuid(int nProjectHandle)
		{
			Guid found = Guid.Empty;
			foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
			{
				if (typeof(_3S.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid).ObjectType))
				{
					if (found != Guid.Empty)
						return Guid.Empty;
					found = guid;
				}
			}
			return found;
		}

		/// <summary>The visualization manager directly below the application; Guid.Empty where it has none.</summary>
		internal static Guid FindVisualManager(int nProjectHandle, Guid gdApplication)
		{
			_3S.ElreVia.Core.Objects.IMetaObjectStub mos = gdApplication == Guid.Empty ? null : APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdApplication);
			if (mos == null)
				return Guid.Empty;
			foreach (Guid child in mos.SubObjectGuids)
			{
				if (typeof(IVisualManagerObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, child).ObjectType))
					return child;
			}
			return Guid.Empty;
		}

		/// <summary>The first visualization manager at any depth below the object (a device); Guid.Empty where there is none.</summary>
		internal static Guid FindVisualManagerUnderDevice(int nProjectHandle, Guid gdDevice)
		{
			_3S.ElreVia.Core.Objects.IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdDevice);
			if (mos == null)
				return Guid.Empty;
			foreach (Guid child in mos.SubObjectGuids)
			{
				if (typeof(IVisualManagerObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, child).ObjectType))
					return child;
				Guid below = FindVisualManagerUnderDevice(nProjectHandle, child);
				if (below != Guid.Empty)
					return below;
			}
			return Guid.Empty;
		}

		/// <summary>The element's type as the repository names it; its type name where it is not installed.</summary>
		internal static string FindTranslatedElementType(IVisualElem elem)
		{
			return APEnvironment.VisualElementRepository.FindInstalledElement(elem.TypeName)?.Name ?? elem.TypeName;
		}

		/// <summary>Whether the element is an HTML5 control: its type is installed in the repository as one.</summary>
		internal static bool IsHtml5Control(IVisualElem elem)
		{
			return elem != null && !string.IsNullOrEmpty(elem.TypeName)
				&& APEnvironment.VisualElementRepository.FindInstalledElement(elem.TypeName) is PELTELOR.ElreVia.VisualElemRepository.IHtml5VisualElementIdentification;
		}

		/// <summary>Whether the tool box item makes an HTML5 control: its installed element is one.</summary>
		internal static bool IsHtml5ToolboxItem(VisualElemToolBoxItem item) =>
			item?.ElementIdentification is PELTELOR.ElreVia.VisualElemRepository.IHtml5VisualElementIdentification;

		/// <summary>Whether the application's visualizations run inside its program only (its visual manager says so).</summary>
		internal static bool UsesIntegratedVisualization(int nProjectHandle, Guid gdApplication)
		{
			Guid gdManager = FindVisualManager(nProjectHandle, gdApplication);
			if (gdManager == Guid.Empty)
				return false;
			var manager = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gdManager).Object as IVisualManagerObject;
			return (manager?.ViewSettings as IVisualManagerViewSettings2)?.InternalVisualization ?? false;
		}

		/// <summary>The version of the library VisuElemBase that the active visualization profile names; 0.0 where it names none.</summary>
		internal static Version GetCurrentVisuElemBaseVersion() => GetActiveProfileLibraryVersion("VisuElemBase");

		/// <summary>The version of the library VisuElems that the active visualization profile names; 0.0 where it names none.</summary>
		internal static Version GetCurrentVisuElemsVersion() => GetActiveProfileLibraryVersion("VisuElems");

		private static Version GetActiveProfileLibraryVersion(string stTitle)
		{
			var profile = APEnvironment.VisualProfileMgr.ActiveProfile as PELTELOR.ElreVia.VisualElemRepository.Profiles.VisualizationProfile;
			if (profile != null)
			{
				foreach (PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationLibrary lib in profile.ProfileInfo.Libraries.Libraries)
				{
					if (string.Equals(lib.Title, stTitle, StringComparison.OrdinalIgnoreCase))
						return lib.Version;
				}
			}
			return new Version(0, 0);
		}

		/// <summary>The device the object lies below (the object itself where it is one); null outside any device.</summary>
		internal static _3S.ElreVia.DeviceObject.IDeviceObject GetParentDevice(_3S.ElreVia.Core.Objects.IMetaObjectStub mos)
		{
			for (var current = mos; current != null;)
			{
				if (typeof(_3S.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(current.ObjectType))
					return (_3S.ElreVia.DeviceObject.IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(current.ProjectHandle, current.ObjectGuid).Object;
				if (current.ParentObjectGuid == Guid.Empty)
					break;
				current = APEnvironment.ObjectMgr.GetMetaObjectStub(current.ProjectHandle, current.ParentObjectGuid);
			}
			return null;
		}

		/// <summary>Whether the application's compiler defines (of its build property, comma-separated) hold the define.</summary>
		internal static bool IsCompilerDefineSet(string stDefine, int nProjectHandle, Guid gdApplication)
		{
			if (gdApplication == Guid.Empty || !APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, gdApplication))
				return false;
			var prop = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdApplication).GetProperty(APEnvironment.BuildPropertyTypeGuid) as _3S.ElreVia.Core.Objects.IBuildProperty;
			if (string.IsNullOrEmpty(prop?.CompilerDefines))
				return false;
			foreach (string define in prop.CompilerDefines.Split(','))
			{
				if (string.Equals(define.Trim(), stDefine, StringComparison.OrdinalIgnoreCase))
					return true;
			}
			return false;
		}

		/// <summary>Runs the action on the program's primary (user interface) thread, without waiting for it.</summary>
		internal static void InvokeInPrimaryAsync(Action action)
		{
			APEnvironment.Engine.InvokeInPrimaryThread(action, null, true);
		}

		/// <summary>The style of the visualization (the project's, or the one its visualization manager names).</summary>
		internal static IVisualizationStyle DeriveStyleCached(int nProjectHandle, Guid objectGuid)
		{
			return APEnvironment.CreateStyleUtilities().DeriveStyle(nProjectHandle, objectGuid, out string _);
		}
	}
}
