namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// A task of a next generation applications module (NGA) task configuration.
    /// </summary>
    public interface INgaTaskObject : ICTTaskObject
    {
    }
}
