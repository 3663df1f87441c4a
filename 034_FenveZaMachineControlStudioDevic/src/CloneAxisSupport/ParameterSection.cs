/*
 * Describes one clonable host parameter section: its category, a display name that CloneAxisDialog
 * also uses as the tree node name, and how much of the section to copy.
 */
using System.Collections.Generic;
using FenveZa.MachineControlStudio.AutoCode;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.CloneAxisSupport
{
  public class ParameterSection : IHostParameterSection
  {
    public ParameterCategory Category { get; }
    public string Name { get; }
    public HostParameterSelection Selection { get; set; }
    public Dictionary<long, bool> SubsetSelection { get; set; }

    public ParameterSection(ParameterCategory category)
    {
      this.Category = category;

      // A category outside the four handled cases leaves Name null.
      switch (this.Category)
      {
        case ParameterCategory.General:
          this.Name = "General";
          break;
        case ParameterCategory.FeedbackScaling:
          this.Name = "Feedback and Scaling";
          break;
        case ParameterCategory.ProfilesStopping:
          this.Name = "Profiles and Stopping";
          break;
        case ParameterCategory.PositionControlLoop:
          this.Name = "Position Control Loop";
          break;
      }
      this.SubsetSelection = new Dictionary<long, bool>();
      // New sections start unselected with an empty subset, and the dialog raises the ticked ones
      // to Full.
      this.Selection = HostParameterSelection.None;
    }
  }
}
