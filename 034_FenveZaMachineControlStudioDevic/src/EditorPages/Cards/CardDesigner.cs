using System.ComponentModel;
using System.Windows.Forms.Design;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.EditorPages.Cards
{
  /// <summary>
  /// Design-time support for Card that lets the designer drop child controls into the card's
  /// DropZone rather than onto the card itself.
  /// </summary>
  public class CardDesigner : ParentControlDesigner
  {
    public override void Initialize(IComponent component)
    {
      base.Initialize(component); // Must pass the component to the base class.
      Card card = Control as Card;
      if (card != null)
        // Use the EnableDesignMode method to associate a control with the design mode environment.
        EnableDesignMode(card.DropZone, "DropZone");
    }
  }
}
