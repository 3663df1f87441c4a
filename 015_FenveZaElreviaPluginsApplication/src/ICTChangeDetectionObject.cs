using _3S.ElreVia.Core.Objects;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// An object below an application whose changes the application notices through a generated
    /// change-detection POU (IElreviaHelper.GenerateChangeDetectionPouContents); the drive and
    /// module applications accept it as a child.
    /// </summary>
    public interface ICTChangeDetectionObject : IObject
    {
    }
}
