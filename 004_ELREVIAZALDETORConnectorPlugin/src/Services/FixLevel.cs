/*
 * Bit flags whose power-of-two values combine into one level.
 */
using System;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	[Flags]
	public enum FixLevel
	{
		None = 0,
		ServerUrl = 1,
		ProjectId = 2,
		CommitId = 4,
		LocalPath = 8,
		ArchiveCategories = 16,
	}
}
