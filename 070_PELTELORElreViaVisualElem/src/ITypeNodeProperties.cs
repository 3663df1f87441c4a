/*
 * Gathers small shared declarations: the attribute conversion and implicit attribute interfaces,
 * invalidation flags, one length heuristic, and the VisuElems namespace prefix.
 */
using System.Collections;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	public interface IAttributeConverter
	{
		string GetConvertedAttribute(string stAttr);

		string GetConvertedValue(string stAttr, string stValue);
	}

	public interface IImplicitAttributesAdder
	{
		Hashtable GetImplicitAttributes(string stAttr, string stValue);
	}

	/// <summary>
	/// The values are distinct bits (1, 2, 4), so they can be combined; for example, 3 covers type
	/// node and element member.
	/// </summary>
	public enum InvalidationFlags
	{
		IF_TYPENODE = 1,
		IF_ELEMMEMBER = 2,
		IF_PROPERTYNODE = 4
	}

	public static class Heuristics
	{
		public const int AvgNamespaceEntryLength = 15;
	}

	public static class NamespaceConstants
	{
		public const string VisuElemsPrefix = "VisuElems.";
	}

}
