using System.ComponentModel;
using System.Windows.Forms;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.EditorPages.Cards
{
  /// <summary>
  /// Panel that always fills its parent, whatever Dock value a caller or the designer tries to set.
  /// </summary>
  public class CardPanel : Panel
  {
    public CardPanel()
      : base()
    {
      base.Dock = DockStyle.Fill;
    }

    // Designed to keep all the Cards from interfering with 
    // the editor card, as this class is used for all attached cards
    [Browsable(false)]
    public override DockStyle Dock
    {
      get
      {
        // Only a getter is overridden, so reads always report Fill even if the base value is
        // changed elsewhere.
        return DockStyle.Fill;
      }
    }
  }
}
