using System.Drawing;
using _3S.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// The category of the visualization object's messages (the download's among them), under which the host's message
	/// storage keeps them; written from its caller (APEnvironment.VisualMessageCategory).
	/// </summary>
	internal sealed class VisualMessageCategory : IMessageCategory
	{
		public Icon Icon => null;

		public string Text => Strings.Visualization_Name;
	}
}
