// Stand-in for the host platform: what a code generator keeps at a node of the parse tree; the code adapter reads the access mode it asks for.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICodeGeneratorAttributes
    {
        /// <summary>The access the node is generated with instead of its own; 0 for its own.</summary>
        AccessModeFlags OverwriteAM { get; }
    }
}
