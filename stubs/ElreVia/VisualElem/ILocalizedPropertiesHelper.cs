// Stand-in for the host platform: the texts of the visual elements' property view in the user's language.
namespace _3S.ElreVia.VisualElem
{
    public interface ILocalizedPropertiesHelper
    {
        /// <summary>The caption of a property's Configure button.</summary>
        string Configure { get; }
    }
}
