using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>The editor's icons (16*16), from its resources.</summary>
	internal abstract class Icons
	{
		/// <summary>A variable.</summary>
		public static readonly Icon VarIconSmall = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.VarSmall.ico");

		/// <summary>A placeholder (the declaration keywords of the interface editor's input assistance).</summary>
		public static readonly Icon DateTimePlaceholderSmall = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.DateTimePlaceholderSmall.ico");

		/// <summary>A visualization (the editor factory's icon).</summary>
		public static readonly Icon VisuIconSmall = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.VisuSmall.ico");

		/// <summary>The visualization's background (the compare's node of it).</summary>
		public static readonly Icon BackgroundIconSmall = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.BackgroundSmall.ico");
	}
}
