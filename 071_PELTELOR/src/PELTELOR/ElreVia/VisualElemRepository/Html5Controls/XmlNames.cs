/*
 * String constants for the element and attribute names used in the control description XML. They
 * are grouped into the root element, its sections, the entries under General, and attribute names
 * prefixed with Attr.
 */
using System;
using System.IO;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
	/// <summary>
	/// Constants for the xml ids in the control description file.
	/// </summary>
	internal static class XmlNames
	{

		public const string RootElem = "Html5Control";

		public const string General = "General";
		public const string ControlProperties = "ControlProperties";
		public const string Language = "Language";	

		public const string Name = "Name";
		public const string Company = "Company";
		public const string Description = "Description";
		public const string Version = "Version";
		public const string Image = "Image";
		public const string ControlText = "ControlText";
		/// <summary>
		/// The constant names differ from their values here: AdditionalFiles maps to the element
		/// "Files" and AdditionalFile to each "File" inside it.
		/// </summary>
		public const string AdditionalFiles = "Files";
		public const string AdditionalFile = "File";
		public const string Category = "Category";

		public const string AttrLang = "lang";
		public const string AttrIdent = "identifier";
		public const string AttrName = "name";
		/// <summary>
		/// AttrImageType's value is "format", which does not follow the constant's name.
		/// </summary>
		public const string AttrImageType = "format";
		public const string AttrType = "type";
		public const string AttrAttributes = "attributes";

	}

}
