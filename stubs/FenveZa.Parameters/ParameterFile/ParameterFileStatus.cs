// Stand-in for the maker's parameter library: the outcome of reading or writing a parameter file.
namespace FenveZa.Parameters.ParameterFile
{
    public enum ParameterFileStatus
    {
        Sucess,
        InvalidValue,
        WriteFailed
    }
}
