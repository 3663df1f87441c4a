using System.IO;
using _3S.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository.Localization
{
	/// <summary>
	/// Exports the texts of a profile's installed elements as a text list: the file
	/// "&lt;profile&gt;.txt" in the folder, a header ("Id" and the default language), then a line an
	/// element, its type as the id and the name it is shown by.
	/// </summary>
	internal class TextlistExporter
	{
		internal static string LastExportPath { get; set; } = string.Empty;

		internal static string DefaultLanguage { get; set; } = "en";

		internal static bool ExportLocalization { get; set; }

		internal void Export(IMessageConsumer consumer, VisualizationProfile profile, string stPath, bool bExportLocalization, string stDefaultLanguage)
		{
			IVisualElementIdentification[] elements = profile.RepositoryProfileInternal.Content.Elements;
			string stFile = Path.Combine(stPath, profile.Name + ".txt");
			using (var writer = new StreamWriter(stFile))
			{
				writer.WriteLine("Id\t" + stDefaultLanguage);
				foreach (IVisualElementIdentification element in elements)
					writer.WriteLine(element.TypeName + "\t" + element.Name);
			}
			consumer.ProcessMessage(string.Format(Strings.TextsExported_Pattern, elements.Length, stFile), Severity.Information);
		}
	}
}
