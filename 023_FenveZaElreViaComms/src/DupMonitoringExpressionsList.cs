namespace FenveZa.ElreVia.Comms
{
    using System.Collections.Generic;

    /// <summary>
    /// The expressions of one monitoring request, read back with their values.
    /// </summary>
    public class DupMonitoringExpressionsList : List<IDupMonitoringExpression>
    {
    }
}
