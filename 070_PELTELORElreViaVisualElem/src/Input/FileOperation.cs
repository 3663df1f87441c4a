using System.IO;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem.Input
{
	/// <summary>
	/// What type of file transfer is used.
	/// </summary>
	internal enum TransferType
	{
		FileTransfer = 0,
		Streaming = 1
	}

	/// <summary>
	/// What type of direction is used for file transfer.
	/// </summary>
	internal enum TransferDirection
	{
		/// <summary>
		/// Direction is given from the controller's side, so zero means a read into the
		/// visualization.
		/// </summary>
		PlcToVisu = 0,
		VisuToPlc = 1
	}

	/// <summary>
	/// Has the same name as another enum in a different namespace; the using directives decide
	/// which one is meant.
	/// </summary>
	internal enum PositionId
	{
		PlcObjectName = 0,
		TransferActiveVar = 1,
		TransferSuccesfulVar = 2,
		ErrorCodeVar = 3,
		ControlFlags = 4
	}

	/// <summary>
	/// Delivers the language model of the input action to the plc.
	/// </summary>
	internal interface IFileTransferInputActionLanguageModelProvider
	{
		/// <summary>
		/// Returns the language model of the input action.
		/// </summary>
		string Provide();
	}
}
