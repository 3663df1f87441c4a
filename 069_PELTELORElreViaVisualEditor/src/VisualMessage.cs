using System;
using System.Drawing;
using _3S.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>A message of the visualization editor, about an object of a project or about none.</summary>
	internal sealed class VisualMessage : IMessage
	{
		public VisualMessage(Severity severity, string stText)
			: this(severity, stText, Guid.Empty, -1)
		{
		}

		public VisualMessage(Severity severity, string stText, Guid gdObject, int nProjectHandle)
		{
			Severity = severity;
			Text = stText;
			ObjectGuid = gdObject;
			ProjectHandle = nProjectHandle;
		}

		public int ProjectHandle { get; }

		public Guid ObjectGuid { get; }

		public long Position => 0;

		public short PositionOffset => 0;

		public short Length => 0;

		public string Text { get; }

		public Severity Severity { get; }
	}

	/// <summary>The message category of the visualization editor.</summary>
	internal sealed class VisualMessageCategory : IMessageCategory
	{
		internal static VisualMessageCategory Singleton { get; } = new VisualMessageCategory();

		public Icon Icon => null;

		public string Text => Strings.Visualization_Name;
	}
}
