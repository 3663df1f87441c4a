namespace FenveZa.ElreVia.Comms
{
    /// <summary>
    /// The file on the drive that holds its user program: the drive description's ProgramPath (a file id such as
    /// 0x80f2 for a derivative's program) below the drive's program folder, the user program where the description
    /// names none.
    /// </summary>
    public class ProgramPath
    {
        private const string ProgramFolder = "/sys/prog/";

        public string GetProgramPath(string key)
        {
            return ProgramFolder + (string.IsNullOrEmpty(key) ? "user" : key);
        }
    }
}
