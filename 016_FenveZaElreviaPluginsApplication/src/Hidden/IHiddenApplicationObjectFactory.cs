using _3S.ElreVia.Core.Objects;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// The factory of the hidden application; the "Add Object" list leaves it out.
    /// </summary>
    public interface IHiddenApplicationObjectFactory : IObjectFactory
    {
    }
}
