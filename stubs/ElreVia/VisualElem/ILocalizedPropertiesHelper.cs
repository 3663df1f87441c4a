// Stand-in for the host platform: the texts of the visual elements' property view in the user's language.
namespace _3S.ElreVia.VisualElem
{
    public interface ILocalizedPropertiesHelper
    {
        /// <summary>The caption of a property's Configure button.</summary>
        string Configure { get; }

        /// <summary>The shown name of a property's type node.</summary>
        string GetNameFromVisibleNode(ITypeNode typeNode);

        /// <summary>The shown name of an element's input configuration.</summary>
        string InputConfiguration { get; }
    }
}
