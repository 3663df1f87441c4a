using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository.Localization
{
	/// <summary>
	/// Imports a text list in the form the exporter writes: each element of the profile installed
	/// in the source whose type is an id of the list is shown by the list's text from then on.
	/// </summary>
	internal class LocalizationImporter
	{
		internal static string LastImportPath { get; set; } = string.Empty;

		internal void Import(IMessageConsumer consumer, IRepositorySource source, VisualizationProfile profile, string stFile)
		{
			string stElements = Path.Combine(source.RootFolder, profile.Name + ".elements");
			string[] lines = File.Exists(stElements) ? File.ReadAllLines(stElements) : new string[0];
			int nImported = 0;
			foreach (string[] row in File.ReadAllLines(stFile).Skip(1).Select(l => l.Split('\t')).Where(r => r.Length > 1))
			{
				int nIndex = Array.FindIndex(lines, l => string.Equals(l.Split('\t')[0], row[0], StringComparison.OrdinalIgnoreCase));
				if (nIndex < 0)
				{
					consumer.ProcessMessage(string.Format(Strings.TextNotImported_Pattern, row[0]), Severity.Warning);
					continue;
				}
				string[] fields = lines[nIndex].Split('\t');
				fields[1] = row[1];
				lines[nIndex] = string.Join("\t", fields);
				nImported++;
			}
			File.WriteAllLines(stElements, lines);
			consumer.ProcessMessage(string.Format(Strings.TextsImported_Pattern, nImported, stFile), Severity.Information);
		}
	}
}
