/*
 * Outcomes of source code transfer; None is the zero value, so a default SourceCodeError means no
 * error.
 */
namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.SourceCodeTransfer
{
    public enum SourceCodeError
    {
        None,
        NoActiveApplication,
        InvalidApplication,
        InvalidDevice,
        UnableToExportApplication,
        UnableToImportApplication,
        NoSourceCodeFoundInImage
    }
}
