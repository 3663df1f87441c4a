namespace FenveZa.ElreVia.Comms
{
  /// <summary>
  /// Interface for classes that provide the ability to get an instance of an IParameterValueManager
  /// </summary>
  public interface IParameterValueManagerProvider
  {
    /// <summary>
    /// Instantiates a new parameter value manager, or gets an existing one, and
    ///   connects it to the device - throwing, possibly localised, comms exceptions on any failure.
    /// </summary>
    /// <returns>A connected parameter value manager</returns>
    IParameterValueManager GetParameterValueManager();
  }
}
