namespace PELTELOR.ElreVia.DeviceEditorSoftMotion.parameters
{
    /// <summary>
    /// The part's parameters namespace, which the encoder page imports; no type of it is left,
    /// this empty class only makes the namespace known.
    /// </summary>
    internal static class ParametersNamespace
    {
    }
}
