namespace PELTELOR.ElreVia.VisualObject.FontSettings
{
	/// <summary>A font the visualizations use, with the range of characters they show in it.</summary>
	internal class UsedFontAndRangeInfo
	{
		internal UsedFontAndRangeInfo(string stFontname, int nRangeMinimum, int nRangeMaximum)
		{
			Fontname = stFontname;
			RangeMinimum = nRangeMinimum;
			RangeMaximum = nRangeMaximum;
		}

		internal string Fontname { get; }

		internal int RangeMinimum { get; }

		internal int RangeMaximum { get; }
	}
}
