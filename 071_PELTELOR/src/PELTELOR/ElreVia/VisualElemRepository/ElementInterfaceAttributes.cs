using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// Constants for attributes, that are used in the element interface.
	/// </summary>
	internal static class ElementInterfaceAttributes
	{
		/// <summary>
		/// If this attribute is set in an element interface then the interface 
		/// will only contain the members that have an explicit selection with the value "Visible", "Marked" or "Optional".
		/// </summary>
		public const string EXPLICIT_SELECTION = "visualelementinterface_explicitely";
		/// <summary>
		/// If this attribute is set in a member marked with "Visible", "Marked" or "Optional" then this member will be included in the element interface.
		/// </summary>
		public const string USE_EXPLICITELY = "visualelementinterface_use";
		/// <summary>
		/// If this attribute is set in a member marked with "Visible" and without "Optional" then this member will not be included in the element interface.
		/// </summary>
		public const string OMIT = "visualelementinterface_omit";
	}
}
