using System;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem.Input
{
    /// <summary>
    /// Creates the language model provider of a file transfer input action for its transfer type.
    /// Only the file transfer has a provider; a streaming transfer has none in this part.
    /// </summary>
    internal class FileTransferInputActionLanguageModelProviderFactory
    {
        public IFileTransferInputActionLanguageModelProvider Create(TransferType transferType, TransferDirection direction,
            IInputCodeGenerationData data, string plcObjName, string controlFlags, string transferActiveVar,
            string transferSuccessfulVar, string errorCodeVar)
        {
            switch (transferType)
            {
                case TransferType.File:
                    return new FileTransferInputActionLanguageModelProvider(direction, data, plcObjName, controlFlags,
                        transferActiveVar, transferSuccessfulVar, errorCodeVar);
                default:
                    throw new NotSupportedException("No language model provider for the transfer type " + transferType + ".");
            }
        }
    }
}
