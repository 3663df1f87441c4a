using System;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>The ids of this plug-in.</summary>
	internal static class Guids
	{
		/// <summary>The plug-in (the name-based ids of the POUs it generates are made from it).</summary>
		internal static readonly Guid PluginGuid = new Guid("{08F693F8-FBC0-4DF2-A6E8-BA3A8EC67436}");
	}
}
