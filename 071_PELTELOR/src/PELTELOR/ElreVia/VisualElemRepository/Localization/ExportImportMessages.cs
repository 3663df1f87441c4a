using System;
using System.Drawing;
using _3S.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualElemRepository.Localization
{
	/// <summary>The message window's page of the export of element texts.</summary>
	internal class ExportMessageCategory : IMessageCategory
	{
		public static ExportMessageCategory Singleton { get; } = new ExportMessageCategory();

		public Icon Icon => null;

		public string Text => Strings.ExportMessageCategory_Text;
	}

	/// <summary>The message window's page of the import of element texts.</summary>
	internal class ImportMessageCategory : IMessageCategory
	{
		public static ImportMessageCategory Singleton { get; } = new ImportMessageCategory();

		public Icon Icon => null;

		public string Text => Strings.ImportMessageCategory_Text;
	}

	/// <summary>A message of an export or import: about no place in a project.</summary>
	internal class ExportImportMessage : IMessage
	{
		public ExportImportMessage(string stText, Severity severity)
		{
			Text = stText;
			Severity = severity;
		}

		public int ProjectHandle => -1;

		public Guid ObjectGuid => Guid.Empty;

		public long Position => -1;

		public short PositionOffset => 0;

		public short Length => 0;

		public string Text { get; }

		public Severity Severity { get; }
	}
}
