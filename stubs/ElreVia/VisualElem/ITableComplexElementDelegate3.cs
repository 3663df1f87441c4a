// Stand-in for the host platform: the table delegate's version check.
namespace _3S.ElreVia.VisualElem
{
    public interface ITableComplexElementDelegate3
    {
        /// <summary>Whether the delegate is of version 3.4.4.0 or later (row header cells are buttons).</summary>
        bool IsGEV3_4_4_0();
    }
}
