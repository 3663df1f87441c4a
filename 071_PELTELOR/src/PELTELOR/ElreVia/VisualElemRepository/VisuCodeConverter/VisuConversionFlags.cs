/*
 * The flags are stored in a long because the generate bits sit at positions 36 to 38, beyond an
 * int.
 */
using System;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter
{
	[Flags]
	public enum VisuConversionFlags : long
	{
		GenerateVisualElementFactory = 1L << 36,
		GenerateVisualizationInstance = 1L << 37,
		GeneratePaintResult = 1L << 38,
		/// <summary>
		/// Combines the three generate bits with the low values 16, 256 and 2048.
		/// </summary>
		GenerateAllPublicAccess = GenerateVisualElementFactory | GenerateVisualizationInstance | GeneratePaintResult | 16L | 256L | 2048L,
	}
}
