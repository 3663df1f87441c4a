using _3S.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualElemRepository.Localization
{
	/// <summary>Takes the messages of an export or import of element texts.</summary>
	public interface IMessageConsumer
	{
		void ProcessMessage(string stMessage, Severity eSeverity);
	}
}
