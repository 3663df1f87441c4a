using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualObject.FontSettings
{
	/// <summary>The font download's choices: which of the fonts the visualizations use go to the target.</summary>
	internal static partial class FontDownloadUtilities
	{
		/// <summary>
		/// The names of the used fonts to download: a font the user has decided on as decided (the activation set
		/// holds it), any other asked once (Yes: downloaded) and the answer kept in the set.
		/// </summary>
		internal static List<string> ShowFontDownloadDialog(IDictionary<string, bool> activationSet, VisualizationTargetsettings visuTS, List<UsedFontAndRangeInfo> usedFontAndRangesInfos)
		{
			var fontsToDownload = new List<string>();
			foreach (string stFontname in usedFontAndRangesInfos.Select(info => info.Fontname).Distinct())
			{
				bool bActivated;
				if (!activationSet.TryGetValue(stFontname, out bActivated))
				{
					bActivated = APEnvironment.MessageService.Prompt(string.Format(Strings.FontDownload_Prompt, stFontname), PromptChoice.YesNo, PromptResult.Yes, "VisualObject_FontDownload_Prompt") == PromptResult.Yes;
					activationSet[stFontname] = bActivated;
				}

				if (bActivated)
					fontsToDownload.Add(stFontname);
			}

			return fontsToDownload;
		}
	}
}
