using System.Collections.Generic;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>An element that holds ST expressions (variables the alarm code reads).</summary>
    public interface IHasExpression
    {
        ICollection<string> DetermineExpressions();
    }
}
