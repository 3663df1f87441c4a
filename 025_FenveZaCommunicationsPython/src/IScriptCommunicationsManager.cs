using System;

namespace FenveZa.Communications.Python
{
    /// <summary>
    /// The script object "comms": resets and defaults the drive above a project object, and reads
    /// and writes its parameters.
    /// </summary>
    public interface IScriptCommunicationsManager
    {
        bool reset_device(Guid applicationGuid);

        bool default_device(Guid applicationGuid);

        object read_par(Guid applicationGuid, int slot, int menu, int parameter);

        bool write_par(Guid applicationGuid, int slot, int menu, int parameter, object value);

        bool par_exists(Guid applicationGuid, int slot, int menu, int parameter);
    }
}
