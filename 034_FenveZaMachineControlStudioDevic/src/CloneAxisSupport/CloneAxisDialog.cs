/*
 * Modal dialog that lets the user pick a source axis by name and tick which of its parameter
 * sections to copy. Loading fills the combo box, and each selection rebuilds CloneParameters from
 * the source axis type and redraws a checkbox tree under a single "All" node. OK marks ticked
 * sections Full, records the source axis ID and decides CloneAll. Callers read CloneParameters,
 * CloneAll and SelectedCloneAxis once the dialog closes with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Collections;
using FenveZa.MachineControlStudio.AutoCode;


namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.CloneAxisSupport
{
  public partial class CloneAxisDialog : Form
  {
    /// <summary>
    /// Candidate source axes. Names shown in the combo box are matched back to these entries by
    /// Name, so on duplicate names the first entry wins.
    /// </summary>
    private IEnumerable<ICloneableAxis> _cloneableAxes;
    /// <summary>
    /// Axis type code of the clone target, in the same 0–3 scheme PopulateParameterSections
    /// switches on; it is read only when OK decides CloneAll.
    /// </summary>
    private int _destinationAxisType;
    /// <summary>
    /// Setting Checked inside commonParamsTreeview_AfterCheck raises AfterCheck again, so this flag
    /// makes those nested calls return at once.
    /// </summary>
    private bool _enableCheckEvents = true;

    public List<IHostParameterSection> CloneParameters { get; private set; }
    public bool CloneAll { get; private set; }
    public Guid SelectedCloneAxis { get; private set; }

    public CloneAxisDialog(IEnumerable<ICloneableAxis> cloneableAxes, int destAxisType)
    {
      _destinationAxisType = destAxisType;
      _cloneableAxes = cloneableAxes;
      this.CloneParameters = new List<IHostParameterSection>();
      this.CloneAll = false;
      this.SelectedCloneAxis = Guid.Empty;
      this.InitializeComponent();
    }

    private void AxisSettingsSelection_Load(object sender, EventArgs e)
    {
      // With no candidates the combo box is hidden and the tree stays empty, so OK only closes the
      // dialog.
      if(_cloneableAxes != null && _cloneableAxes.Count() > 0)
      {
        foreach (ICloneableAxis axis in _cloneableAxes)
          this.selectAxisCB.Items.Add(axis.Name);
        // Setting the index raises SelectedIndexChanged, which builds the parameter tree for the
        // first axis.
        this.selectAxisCB.SelectedIndex = 0;
      }
      else
        this.ShowNoClonableAxisLabel();
    }

    private void selectAxisCB_SelectedIndexChanged(object sender, EventArgs e)
    {
      CloneParameters.Clear();
      this.UpdateCloneParameters();
      this.UpdateTreeView();
    }

    private void commonParamsTreeview_AfterCheck(object sender, TreeViewEventArgs e)
    {
      if (!_enableCheckEvents)
        return;

      try
      {
        _enableCheckEvents = false; // Disable event, towards prevent carry multiple-calls. 
        //if 'Select-All' node is selected, check or uncheck all child nodes.
        if (e.Node.Name == "All")
        {
          // Copies the All node's state to every section node, and the guard keeps each of those
          // changes from re-entering this handler.
          foreach (TreeNode childNode in e.Node.Nodes)
            childNode.Checked = e.Node.Checked;
        }
        // otherwise, check it's immediate parent node.
        else
        {
          TreeNode parentNode = e.Node.Parent;
          if (parentNode != null)
          {
            if (e.Node.Checked)
            {
              // A parent is ticked only when its last unticked child is ticked, and unticking any
              // child unticks it, so All reads checked only when every section is.
              if (!parentNode.Checked)
              {
                // If all child nodes are checked, check it's immediate parent node, else do nothing.
                if (parentNode.Nodes.Cast<TreeNode>().All(n => n.Checked))
                  parentNode.Checked = true;
              }
            }
            else if (parentNode.Checked)
              parentNode.Checked = false;
          }
        }
      }
      finally
      {
        _enableCheckEvents = true; // Re-enable event.
      }
    }

    private void okButton_Click(object sender, EventArgs e)
    {
      if (this.selectAxisCB.SelectedItem != null && this.commonParamsTreeview.GetNodeCount(false) > 0)
      {
        TreeNode selectAllNode = this.commonParamsTreeview.Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Name == "All");
        var checkedNodes = selectAllNode.Nodes.Cast<TreeNode>()?.Where(n => n.Checked);
        if (checkedNodes != null)
        {
          foreach (TreeNode selectedNode in checkedNodes)
          {
            IHostParameterSection section = this.CloneParameters.FirstOrDefault(s => s.Name == selectedNode.Name); if (section != null)
              section.Selection = HostParameterSelection.Full;
          }
        }

        ICloneableAxis selectedAxis = this._cloneableAxes.FirstOrDefault(a => a.Name == this.selectAxisCB.SelectedItem.ToString());
        // Guid.Empty if no axis matches the shown name. The test below sets CloneAll only when
        // every section the destination type needs exists among the source sections and All is
        // ticked. For example, a type 1 source (General, Profiles and Stopping) cloned to type 2
        // lacks Feedback and Scaling, so CloneAll stays false.
        this.SelectedCloneAxis = selectedAxis?.ID ?? Guid.Empty;

        // If parameter sections are not applicable to the destination axis type(these are cleared) and hence unchecked, 
        // force parameter sections to be empty in CloneParamSectionDataHandler::InitializeClone()
        if (!this.PopulateParameterSections(this._destinationAxisType).All(s => this.CloneParameters.Any(cs => cs.Category == s.Category)))
          this.CloneAll = false;
        else
          this.CloneAll = selectAllNode?.Checked ?? false;
      }
      // OK is reported even when nothing was selected, leaving the values set in the constructor.
      this.DialogResult = DialogResult.OK;
      this.Close();
    }

    private void cancelButton_Click(object sender, EventArgs e)
    {
      this.DialogResult = DialogResult.Cancel;
      this.Close();
    }

    private void ShowNoClonableAxisLabel()
    {
      this.selectAxisCB.Visible = false;
      this.selectAxisLabel.Text = "No axis of same type is present to clone";
    }

    private void UpdateCloneParameters()
    {
      // An axis name with no match gives type -1, which yields an empty section list and a tree
      // holding only the All node.
      this.CloneParameters = this.PopulateParameterSections(this._cloneableAxes.FirstOrDefault(a => a.Name == (this.selectAxisCB.SelectedItem as string))?.Type ?? -1);
    }

    private List<IHostParameterSection> PopulateParameterSections(int axisType)
    {
      // General comes first for each handled type. Type 0 adds one section, type 1 a different
      // one, and types 2 or 3 add three, while any other value returns an empty list.
      List<IHostParameterSection> parameterSections = new List<IHostParameterSection> { new ParameterSection(ParameterCategory.General) };
      switch (axisType)
      {
        case 0:// Continuous
          parameterSections.Add(new ParameterSection(ParameterCategory.FeedbackScaling));
          break;
        case 1:// Stepper
          parameterSections.Add(new ParameterSection(ParameterCategory.ProfilesStopping));
          break;
        case 2:
        case 3:
          parameterSections.AddRange(new List<ParameterSection>
          {
            new ParameterSection(ParameterCategory.FeedbackScaling),
            new ParameterSection(ParameterCategory.ProfilesStopping),
            new ParameterSection(ParameterCategory.PositionControlLoop)
          });
          break;
        default:
          parameterSections.Clear();
          break;
      }
      return parameterSections;
    }

    private void UpdateTreeView()
    {
      // The tree is rebuilt from scratch with every node ticked, so changing the source axis
      // discards earlier choices.
      this.commonParamsTreeview.Nodes?.Clear();
      TreeNode selectAllNode = new TreeNode("All") { Checked = true, Name = "All" };

      foreach (IHostParameterSection section in this.CloneParameters)
      {
        TreeNode node = new TreeNode(section.Name) { Checked = true, Name = section.Name };
        selectAllNode.Nodes.Add(node);
      }
      this.commonParamsTreeview.Nodes.Add(selectAllNode);
      this.commonParamsTreeview.ExpandAll();
    }
  }
}
