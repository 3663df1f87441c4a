using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem.Input
{
	/// <summary>
	/// Creates the language model provider of a file transfer action. One provider serves every transfer type: the
	/// type is told apart by the controller's file transfer manager, not by the call.
	/// </summary>
	internal class FileTransferInputActionLanguageModelProviderFactory
	{
		public IFileTransferInputActionLanguageModelProvider Create(TransferType type, TransferDirection direction, IInputCodeGenerationData data,
			string plcObjName, string controlFlags, string transferActiveVar, string transferSuccessfulVar, string errorCodeVar)
		{
			return new FileTransferInputActionLanguageModelProvider(direction, data, plcObjName, controlFlags, transferActiveVar, transferSuccessfulVar, errorCodeVar);
		}
	}
}
