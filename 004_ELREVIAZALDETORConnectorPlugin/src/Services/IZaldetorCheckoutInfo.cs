/*
 * Checkout selection: server, local path, commit, archive extraction details and existing-file
 * flag, turned into parameters by AsParams.
 */
using System;
using ELREVIA.ZALDETOR.Connector.Plugin.Data;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	public interface IZaldetorCheckoutInfo
	{
		Uri ServerUrl { get; set; }
		string ProjectPath { get; set; }
		ZaldetorCommit SelectedCommit { get; set; }
		ZaldetorProjectArchiveExtractInfo ArchiveExtractInfo { get; set; }
		bool ProjectFileAlreadyExists { get; set; }

		string[] AsParams();
	}
}
