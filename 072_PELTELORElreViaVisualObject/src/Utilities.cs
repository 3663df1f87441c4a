using System;
using System.Linq;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualObject
{
	internal static partial class Utilities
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

		/// <summary>The objects of the type at any depth below the object.</summary>
		internal static System.Collections.Generic.IEnumerable<T> GetAllObjectsOfTypeBelow<T>(int nProjectHandle, Guid gdParent) where T : class =>
			APEnvironment.ObjectManagerUtilities.GetAllObjects(nProjectHandle, typeof(T), gdParent).OfType<T>();

		/// <summary>The identification (without simulation) of the device the object is below; null where none is.</summary>
		internal static _3S.ElreVia.Core.Device.IDeviceIdentification GetParentDeviceIdentification(int nProjectHandle, Guid gdObject)
		{
			IMetaObjectStub mosDevice = APEnvironment.ObjectManagerUtilities.FindOwningObject(nProjectHandle, gdObject, typeof(_3S.ElreVia.DeviceObject.IDeviceObject));
			if (mosDevice == null)
				return null;
			var device = (_3S.ElreVia.DeviceObject.IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, mosDevice.ObjectGuid).Object;
			return device is _3S.ElreVia.DeviceObject.IDeviceObject5 device5 ? device5.DeviceIdentificationNoSimulation : device.DeviceIdentification;
		}

		/// <summary>A font's style as the visualization's font flags: bold 1, italic 2, underline 4, strikeout 8.</summary>
		internal static ushort ConvertFontStyle(IFontDescription font)
		{
			ushort usFlags = 0;
			if ((font.Style & System.Drawing.FontStyle.Bold) != 0)
				usFlags |= 1;
			if ((font.Style & System.Drawing.FontStyle.Italic) != 0)
				usFlags |= 2;
			if ((font.Style & System.Drawing.FontStyle.Underline) != 0)
				usFlags |= 4;
			if ((font.Style & System.Drawing.FontStyle.Strikeout) != 0)
				usFlags |= 8;
			return usFlags;
		}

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
	

		/// <summary>The version of the library VisuElemBase that the active visualization profile names; 0.0 where it names none.</summary>
		internal static Version GetCurrentVisuElemBaseVersion()
		{
			var profile = PELTELOR.ElreVia.VisualElemRepository.Profiles.VisualProfileManager.Singleton.ActiveProfile as PELTELOR.ElreVia.VisualElemRepository.Profiles.VisualizationProfile;
			var lib = profile?.ProfileInfo.Libraries.Libraries.Cast<PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationLibrary>()
				.FirstOrDefault(l => string.Equals(l.Title, "VisuElemBase", StringComparison.OrdinalIgnoreCase));
			return lib != null ? lib.Version : new Version(0, 0);
		}

		/// <summary>The pragma that makes the compiler report the messages of the code after it at the object.</summary>
		internal static string GetMessageGuidPragma(Guid gdObject) => string.Format("{{messageguid '{0}'}}", gdObject);

		/// <summary>
		/// Whether dialogs are generated as overlays of the visualization: a setting of newer visualization profiles,
		/// which no profile here names.
		/// </summary>
		internal static bool GenerateOverlayVisu => false;

		/// <summary>The properties (usage type) of the visualization of that name in the project; null where there is none.</summary>
		internal static IVisualProperty GetVisualizationProperties(int nProjectHandle, string stVisuName)
		{
			string stShortName = stVisuName.Split('.').Last();
			foreach (Guid gd in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gd);
				if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType) && string.Equals(mos.Name, stShortName, StringComparison.OrdinalIgnoreCase))
					return mos.GetProperty(VisualPropertyGuid) as IVisualProperty;
			}
			return null;
		}

		/// <summary>The property guid under which a visualization keeps its usage type.</summary>
		internal static readonly Guid VisualPropertyGuid = new Guid("{477D844B-9B2A-407E-90A4-D36FD6DDE2FC}");

		/// <summary>The warning where a client names no start visualization.</summary>
		internal static string NoStartVisuDisplayArbitrary => "No start visualization is set: the client shows any visualization.";

		/// <summary>The compiler define with which the visualizations use WSTRING for their texts.</summary>
		internal const string VISU_USEWSTRING = "VISU_USEWSTRING";

		/// <summary>The compiler define with which dialogs are generated as overlays of the visualization.</summary>
		internal const string GENERATE_OVERLAY_VISU = "GENERATE_OVERLAY_VISU";

		/// <summary>Whether the element's type is installed as a native element (one with the attribute NativeElement).</summary>
		internal static bool IsNativeElement(IVisualElem elem) =>
			elem != null && (APEnvironment.VisualElementRepository?.FindInstalledElement(elem.TypeName) as IVisualElementIdentification5)?.HasAttribute("NativeElement") == true;

		/// <summary>Whether the element holds nested elements (a group): then its children.</summary>
		internal static bool IsNestedElement(IVisualElem elem, out IVisualElem5 parent, out IVisualElem[] children)
		{
			parent = elem as IVisualElem5;
			children = parent?.NestedElements;
			if (children == null || children.Length == 0)
			{
				parent = null;
				children = null;
				return false;
			}
			return true;
		}

		/// <summary>Whether the element takes one entry of the element array: it is no frame and holds no nested elements.</summary>
		internal static bool IsSingleEntryElement(IVisualElem elem)
		{
			IVisualElem5 parent;
			IVisualElem[] children;
			return !elem.IsFrame && !IsNestedElement(elem, out parent, out children);
		}

		/// <summary>The elements of the list, in order.</summary>
		internal static IVisualElem[] VisualElemList2Array(IVisualElemList list)
		{
			var elements = new IVisualElem[list.Count];
			for (int i = 0; i < list.Count; i++)
				elements[i] = list[i];
			return elements;
		}

		/// <summary>
		/// What the visualization is used as (its property; a plain visualization, Behind, where it has none), and whether
		/// it is drawn opaque as a dialog (the property keeps no such flag: never).
		/// </summary>
		internal static VisualUsageType DeriveUsageType(IMetaObject mo, out bool bDialogIsOpaque)
		{
			bDialogIsOpaque = false;
			var property = mo?.Properties?.OfType<IVisualProperty>().FirstOrDefault();
			return property != null ? property.UsageType : VisualUsageType.Behind;
		}

		/// <summary>The project id as part of an IEC identifier: every character that may not stand in one becomes '_'.</summary>
		internal static string EscapeProjectId(string stProjectId) =>
			System.Text.RegularExpressions.Regex.Replace(stProjectId ?? string.Empty, "[^A-Za-z0-9_]", "_");

		/// <summary>The size of the image of the image pools that the object sees; null where no pool holds the id.</summary>
		internal static System.Drawing.Size? GetImageSizeIfPossible(string stImageId, int nProjectHandle, Guid gdObject)
		{
			if (string.IsNullOrEmpty(stImageId))
				return null;
			_3S.ElreVia.ImagePool.IImagePoolSearcher2 searcher = APEnvironment.CreateImagePoolSearcher();
			searcher.Initialize(nProjectHandle, gdObject, false);
			System.Drawing.Image image = searcher.SearchForImagePool(stImageId)?.GetImageFromID(stImageId);
			return image?.Size;
		}

		/// <summary>The image's own size (that of its pixels; the pools here hold no scalable images): as GetImageSizeIfPossible.</summary>
		internal static System.Drawing.Size? GetIntrinsicImageSizeIfPossible(string stImageId, int nProjectHandle, Guid gdObject) =>
			GetImageSizeIfPossible(stImageId, nProjectHandle, gdObject);

		/// <summary>The identification of the device the object is below, the simulation's where the device is simulated; null where none is.</summary>
		internal static _3S.ElreVia.Core.Device.IDeviceIdentification GetParentDeviceIdentificationIncludingSimulation(int nProjectHandle, Guid gdObject)
		{
			IMetaObjectStub mosDevice = APEnvironment.ObjectManagerUtilities.FindOwningObject(nProjectHandle, gdObject, typeof(_3S.ElreVia.DeviceObject.IDeviceObject));
			if (mosDevice == null)
				return null;
			return ((_3S.ElreVia.DeviceObject.IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, mosDevice.ObjectGuid).Object).DeviceIdentification;
		}

		/// <summary>The project's application where it has exactly one; Guid.Empty otherwise.</summary>
		internal static Guid GetSingleApplicationGuid(int nProjectHandle)
		{
			Guid[] applications = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle)
				.Where(gd => typeof(_3S.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gd).ObjectType))
				.ToArray();
			return applications.Length == 1 ? applications[0] : Guid.Empty;
		}

		/// <summary>
		/// The name as an identifier: each character an identifier may not hold becomes '_'; the dots of a qualified
		/// name too where bEscapeDots is set, else they stay.
		/// </summary>
		internal static string EscapeIdent(string stName, bool bEscapeDots)
		{
			var sb = new System.Text.StringBuilder();
			foreach (char c in stName ?? string.Empty)
				sb.Append(char.IsLetterOrDigit(c) || c == '_' || (c == '.' && !bEscapeDots) ? c : '_');
			return sb.ToString();
		}

		/// <summary>Whether the usage makes the visualization a dialog: a numpad or keypad, a dialog generated for an input, the login dialog.</summary>
		internal static bool IsDialogVisualization(VisualUsageType usage) =>
			usage == VisualUsageType.Numpad || usage == VisualUsageType.InputGenerated || usage == VisualUsageType.Login;

		/// <summary>The nodes of the whole tree that carry the attribute, in tree order, top node by top node.</summary>
		internal static ITypeNode[] FindTypeNodesByAttribute(ITypeNodeTree tree, string stAttribute)
		{
			var found = new System.Collections.Generic.List<ITypeNode>();
			var stack = new System.Collections.Generic.Stack<ITypeNode>();
			foreach (ITypeNode top in tree?.TypeNodes ?? new ITypeNode[0])
			{
				stack.Push(top);
				while (stack.Count > 0)
				{
					ITypeNode current = stack.Pop();
					if (current.Attributes != null && current.Attributes.HasAttribute(stAttribute))
						found.Add(current);
					for (int i = current.ChildCount - 1; i >= 0; i--)
						stack.Push(current.GetChild(i));
				}
			}
			return found.ToArray();
		}
	}
}
