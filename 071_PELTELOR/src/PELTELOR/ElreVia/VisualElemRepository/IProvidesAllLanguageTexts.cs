using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// Implemented by classes, that are a canditate for exporting/importing languagetexts with combinedLanguageTextIds.
	/// </summary>
	internal interface IProvidesAllLanguageTexts
	{
		/// <summary>
		/// Returns all languagetexts with the given combinedTextId.
		/// </summary>
		/// <param name="combinedTextId">The combinedTextId of the desired text.</param>
		/// <param name="stDefaultLanguageText">Out param: the text with the current language.</param>
		/// <returns>One text for every language.</returns>
		Dictionary<string, string> GetAllLanguageTexts(string combinedTextId, out string stDefaultLanguageText);
	}
}
