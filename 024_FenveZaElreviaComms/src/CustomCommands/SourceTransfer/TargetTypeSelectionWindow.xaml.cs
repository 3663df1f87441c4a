/*
 * Dialog that asks which kind of controller a source transfer targets. It preselects the type
 * chosen last time from OptionsHelper, and writes the new choice back there only when the user
 * confirms with a non-cancel button. Callers read the outcome from DialogResult and
 * OptionsHelper.LastSelectedControllerType.
 */
namespace FenveZa.ElreVia.Comms.CustomCommands.SourceTransfer
{
  using System.Windows;
  using System.Windows.Controls;
  using FenveZa.MachineControlStudio.Common;

  /// <summary>
  /// Interaction logic for TargetTypeSelectionWindow.xaml
  /// </summary>
  public partial class TargetTypeSelectionWindow : Window
  {
    /// <summary>
    /// True only while a primary project is open.
    /// </summary>
    public bool ProjectDeviceSelectionEnabled
    {
      get { return APEnvironment.PrimaryProject != null; }
    }

    public TargetTypeSelectionWindow()
    {
      this.InitializeComponent();
      // Any saved type other than Standard3S preselects the MCi option, including ProjectDevice.
      var lastSelected = OptionsHelper.LastSelectedControllerType;
      if (lastSelected == SourceControllerType.Standard3S)
      {
        this.StandardControllerRb.IsChecked = true;
      }
      else
      {
        this.MCiRb.IsChecked = true;
      }
    }

    /// <summary>
    /// Shared handler for both buttons; clicks from non-Button senders are ignored.
    /// </summary>
    private void OnButtonClicked(object sender, RoutedEventArgs e)
    {
      var sourceButton = sender as Button;
      if (sourceButton != null)
      {
        if (sourceButton.IsCancel)
        {
          // Cancelling leaves the saved controller type as it was.
          this.DialogResult = false;
        }
        else
        {
          this.DialogResult = true;
          // The radio buttons are checked in order (standard, then MCi, then project device), and
          // if none is checked the stored choice is left unchanged.
          if (this.StandardControllerRb.IsChecked.HasValue && this.StandardControllerRb.IsChecked.Value)
          {
            OptionsHelper.LastSelectedControllerType = SourceControllerType.Standard3S;
          }
          else if (this.MCiRb.IsChecked.HasValue && this.MCiRb.IsChecked.Value)
          {
            OptionsHelper.LastSelectedControllerType = SourceControllerType.MCi;
          }
          else if (this.ProjectDeviceRb.IsChecked.HasValue && this.ProjectDeviceRb.IsChecked.Value)
          {
            OptionsHelper.LastSelectedControllerType = SourceControllerType.ProjectDevice;
          }
        }

        // Closes the window whichever button was pressed.
        this.Close();
      }
    }        
  }
}
