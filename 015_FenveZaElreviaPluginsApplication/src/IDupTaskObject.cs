namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// A task of a drive user program (DUP) task configuration.
    /// </summary>
    public interface IDupTaskObject : ICTTaskObject
    {
    }
}
