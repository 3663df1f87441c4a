/*
 * An exception carrying a CreateError code that callers read back from CreateError; the
 * single-argument constructor keeps the default base message, while the other builds "<error>
 * error occured" from the enum name.
 */
using System;

namespace FenveZa.OfflineCyclicData.Files.Exceptions
{
    public enum CreateError
    {
        UnknownError,
        UnableToCreatePath,
        FileInUse
    }

    public class FileSmlCreateException : Exception
    {
        public CreateError CreateError { get; private set; }

        public FileSmlCreateException(CreateError error)
        {
            CreateError = error;
        }

        public FileSmlCreateException(CreateError error, Exception inner) 
            : base(String.Format("{0} error occured", error), inner)
        {
            CreateError = error;
        }
    }
}
