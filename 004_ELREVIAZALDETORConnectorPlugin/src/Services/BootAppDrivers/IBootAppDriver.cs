/*
 * Contract for a driver whose single operation adds all its files.
 */
namespace ELREVIA.ZALDETOR.Connector.Plugin.Services.BootAppDrivers
{
	public interface IBootAppDriver
	{
		void AddAllFiles();
	}
}
