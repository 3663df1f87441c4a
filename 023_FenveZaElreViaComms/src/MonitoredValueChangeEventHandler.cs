namespace FenveZa.ElreVia.Comms
{
    using CommsServer;

    /// <summary>
    /// Delegate for a change of a monitored parameter value.
    /// </summary>
    /// <param name="parameterOk">Flag describing whether the parameter was read successfully</param>
    /// <param name="parameterInfo">The parameter id, value and decimal places</param>
    public delegate void MonitoredValueChangeEventHandler(bool parameterOk, ParameterIDAndValueAndDPs parameterInfo);
}
