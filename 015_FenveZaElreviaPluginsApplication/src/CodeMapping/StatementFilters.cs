/*
 * Lists five modes for choosing which statements take part in code mapping, from leaving out
 * comments to taking every statement.
 */
namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.CodeMapping
{
    public enum StatementFilters
    {
        ExcludeCommentStatements,
        ExcludeSequenceStatements,
        ExpandConditionStatements,
        BlockStatementsOnly,
        AllStatements
    }
}
