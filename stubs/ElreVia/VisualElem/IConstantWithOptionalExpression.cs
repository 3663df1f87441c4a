// Stand-in for the host platform: an element's constant that an expression may replace.
namespace _3S.ElreVia.VisualElem
{
    public interface IConstantWithOptionalExpression
    {
        object Constant { get; set; }

        /// <summary>The expression that replaces the constant; empty where there is none.</summary>
        string Expression { get; set; }
    }
}
