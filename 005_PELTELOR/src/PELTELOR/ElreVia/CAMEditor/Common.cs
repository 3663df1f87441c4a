using System;

namespace PELTELOR.ElreVia.CAMEditor
{
	/// <summary>
	/// Constants shared by the editor windows: the sizes of the tappet display (in pixels) and the
	/// guids of the host's standard edit commands and tool views.
	/// </summary>
	internal abstract class Common
	{
		/// <summary>Width of the track number column left of each tappet track.</summary>
		public const int TAPPETTEXTWIDTH = 50;
		/// <summary>Height of one tappet track, and of the scale row above the tracks.</summary>
		public const int TAPPETTRACKHEIGHT = 40;
		/// <summary>Distance of a tappet's arrows from its centre, and the inset of a track's pane.</summary>
		public const int TAPPETSIZE = 12;
		/// <summary>Size of a tappet's mark and of each of its arrows.</summary>
		public const int TAPPETARROWSIZE = 8;

		public static readonly Guid GUID_EDITUNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
		public static readonly Guid GUID_EDITREDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
		public static readonly Guid GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
		public static readonly Guid GUID_TOOLBOXVIEWFACTORY = new Guid("{1C243B97-28C7-494b-BF6C-4B158342FA86}");
		public static readonly Guid GUID_PROPERTYVIEWFACTORY = new Guid("{458169A4-3ABD-4340-AB70-8B75496D76AA}");
	}
}
