/*
 * Writes continuation info for a project and returns command-line arguments.
 */
namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	public interface IZaldetorCommandLineHandler
	{
		string[] WriteInfoAndCreateCommandLineArguments(string projectPath, ZaldetorCommandLineContinuationInfo info);
	}
}
