/*
 * Three-valued enum; its members take the default values 0, 1 and 2.
 */
namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
	internal enum DescriptionLocalizationOrigin
	{
		GeneralTabPage,
		DescNodeDefaultValue,
		DescNodeDescriptionId,
	};
}
