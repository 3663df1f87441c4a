/*
 * Exports the source code of the active application, or of one given by Guid, as a byte array.
 */
using System;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.SourceCodeTransfer
{
    public interface ISourceCodeExporter
    {
        byte[] ExportActiveApplicationSourceCode();

        byte[] ExportApplicationSourceCode(Guid applicationGuid);
    }
}
