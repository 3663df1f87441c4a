using System;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
	/// <summary>The HTML5 controls a project references, kept in its options (OptionsHelper).</summary>
	internal interface IHtml5ControlReferences
	{
	}

	/// <summary>The project's HTML5 control references as the options keep them (none until the project references one).</summary>
	[Serializable]
	internal class Html5ControlReferences : IHtml5ControlReferences
	{
	}
}
