using _3S.ElreVia.VisualElem;
namespace PELTELOR.ElreVia.VisualElem
{
 /// <summary>
 /// This class holds Constants used for properties of IInputActionFactory and for the
 /// events of input actions.
 /// </summary>
 public abstract class InputConstants
 {
  /// <summary>The ClientData-Property of IInputActionFactory</summary>
  public const string ClientDataInInputAction    = "pClientData";

  /// <summary>
  /// The OnValueChanged event name (actually like 'On value changed')
  /// </summary>
  public const string OnValueChanged             = "OnValueChanged";
 }

}
