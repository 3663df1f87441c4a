/*
 * Shows an About dialog for the active startup profile: product and environment labels, a list of
 * the resolved components, and a list of those that carry a license text. OnLoad builds both
 * lists. For each plug-in in the cache it picks a version through the active profile's version
 * constraint. It stores title, version, company and description as sub-items, and attaches an
 * assembly plus resource name to each license entry. The two selection handlers read those
 * sub-items and tags back. Export repeats the same version resolution on its own, writes aligned
 * lines through TabbedOutput, and then opens the written file.
 */
using System;
using System.Diagnostics;
using _3S.ElreVia.Core.Components;
using FenveZa.ElreVia.DralaTia.WinForms;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using FenveZa.ElreVia.Plugins.Common;

namespace FenveZa.Elrevia.Customisation
{
    [TypeGuid("{d164ec3b-e302-4611-9bea-31f00224b81e}")]
    public partial class AboutDialogForm : Form
    {
        #region Constructor

        /// <summary>
        /// The designer gives the three description labels placeholder texts; blanking them here
        /// keeps the panel empty until a component is selected.
        /// </summary>
        public AboutDialogForm()
        {
            InitializeComponent();

            this.pluginNameLabel.Text =
            this.pluginManufacturerLabel.Text =
            this.pluginDescriptionLabel.Text = string.Empty;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Layout is suspended so the top-docked, auto-sized name and manufacturer labels and the
        /// fill-docked description reflow once, not once per text change.
        /// </summary>
        private void componentsListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.descriptionPanel.SuspendLayout();
            if (this.componentsListView.SelectedItems.Count > 0)
            {
                // Sub-item indexes follow the array built in OnLoad: 0 title, 1 version (not shown
                // here), 2 company, 3 description. Reordering that array means changing these
                // indexes too.
                this.pluginNameLabel.Text = this.componentsListView.SelectedItems[0].SubItems[0].Text;
                this.pluginManufacturerLabel.Text = "by " + this.componentsListView.SelectedItems[0].SubItems[2].Text;
                this.pluginDescriptionLabel.Text = this.componentsListView.SelectedItems[0].SubItems[3].Text;
            }
            else
            {
                this.pluginNameLabel.Text =
                this.pluginManufacturerLabel.Text =
                this.pluginDescriptionLabel.Text = string.Empty;
            }
            this.descriptionPanel.ResumeLayout();
        }

        /// <summary>
        /// Nothing happens unless the user confirms the save dialog; the wait cursor covers the
        /// whole write.
        /// </summary>
        private void exportButton_Click(object sender, EventArgs e)
        {
            if (this.exportSaveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                TextWriter writer = null;
                try
                {
                    this.Cursor = Cursors.WaitCursor;

                    writer = new StreamWriter(this.exportSaveFileDialog.OpenFile());

                    writer.WriteLine("==============================");
                    writer.WriteLine(" DETAILED VERSION INFORMATION ");
                    writer.WriteLine(" Created at {0}", DateTime.Now.ToShortDateString());
                    writer.WriteLine("==============================");

                    writer.WriteLine();

                    // Each line is padded with dots by TabbedOutput so the values line up in one
                    // column.
                    writer.WriteLine(this.TabbedOutput("Startup profile:", ComponentManager.Singleton.ActiveProfileName));
                    writer.WriteLine(this.TabbedOutput("OS version:", Environment.OSVersion.ToString()));
                    writer.WriteLine(this.TabbedOutput(".NET version:", Environment.Version.ToString()));

                    writer.WriteLine();
                    writer.WriteLine();
                    writer.WriteLine("Components:");
                    writer.WriteLine("-----------");
                    writer.WriteLine();

                    // Resolution mirrors OnLoad, but the suffix here is "(ext)". The per-plug-in
                    // try means an exception for one plug-in drops only that plug-in's line and
                    // the loop continues.
                    foreach (var plugInId in ComponentManager.Singleton.PlugInCache.GetPlugInsFast())
                    {
                        try
                        {
                            var availableVersions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInId);
                            var versionConstraint = ComponentManager.Singleton.ActiveProfile.GetVersionConstraint(plugInId);
                            // A plug-in with no cached versions, no constraint in the active
                            // profile, or no version satisfying the constraint is left out of the
                            // export, as in the list.
                            if (availableVersions == null || versionConstraint == null)
                                continue;

                            Version version = versionConstraint.FindVersionFast(availableVersions);
                            if (version == null)
                                continue;

                            var plugInName = new PlugInName(plugInId, version);
                            string plugInTitle = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(plugInName).Title;
                            if (ComponentManager.Singleton.ActiveProfile.IsExtension(plugInId))
                                plugInTitle += " (ext)";

                            writer.WriteLine(this.TabbedOutput(plugInTitle, version.ToString()));
                        }
                        catch { }
                    }
                }
                finally
                {
                    // The writer is closed before the file is opened below, so its contents are
                    // written out first. The cursor is restored even if writing throws, though an
                    // exception then skips the opening step.
                    if (writer != null)
                        writer.Close();
                    this.Cursor = Cursors.Default;
                }

                // The file is passed to Process.Start only if it exists after writing.
                if (File.Exists(this.exportSaveFileDialog.FileName))
                    Process.Start(this.exportSaveFileDialog.FileName);
            }
        }

        /// <summary>
        /// Clearing first means a deselection, or a tag that is not the expected tuple, leaves the
        /// box empty rather than showing the previous license.
        /// </summary>
        private void licensesListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.licenseTextBox.Text = string.Empty;
            if (this.licensesListView.SelectedItems.Count > 0)
            {
                // The tuple built in OnLoad holds the title, the assembly that carries the
                // license, and that assembly's manifest resource name.
                Tuple<string, Assembly, string> licenseInfo = this.licensesListView.SelectedItems[0].Tag as Tuple<string, Assembly, string>;
                if (licenseInfo != null)
                {
                    try
                    {
                        // GetManifestResourceStream returns null for an unknown resource name; the
                        // StreamReader constructor then throws. That error, like any read failure,
                        // is caught below and its message shown in place of the license.
                        using (var stream = licenseInfo.Item2.GetManifestResourceStream(licenseInfo.Item3))
                        {
                            using (TextReader reader = new StreamReader(stream))
                            {
                                this.licenseTextBox.Text = reader.ReadToEnd();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        this.licenseTextBox.Text = ex.Message;
                    }
                }
            }
        }

        private void licenseTextBox_LinkClicked(object sender, System.Windows.Forms.LinkClickedEventArgs e)
        {
            // The clicked link text goes straight to Process.Start, which opens it outside the
            // dialog.
            Process.Start(e.LinkText);
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void systemInformationButton_Click(object sender, EventArgs e)
        {
            // Starts the Windows System Information tool as a separate process.
            Process.Start("msinfo32.exe");
        }

        #endregion

        #region Methods

        /// <summary>
        /// Pads label plus one space with dots up to 80 characters, then adds a space and the
        /// value. Example: "OS version:" is 11 characters, so with the space it reaches 12, 68 dots
        /// bring it to 80, and the value follows. A label of 79 characters or more gets no dots.
        /// </summary>
        private string TabbedOutput(string label, string value)
        {
            var builder = new StringBuilder();
            builder.Append(label);
            builder.Append(' ');
            while (builder.Length < 80)
            {
                builder.Append('.');
            }
            builder.Append(' ');
            builder.Append(value);

            return builder.ToString();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            try
            {
                this.Cursor = Cursors.WaitCursor;
                // Only the components list is put in update mode; the finally block ends it even
                // if loading throws.
                this.componentsListView.BeginUpdate();
                this.Text = string.Format("About {0}", CTIdentifiers.ProductName);
                this.titleLabelEx.Text = CTIdentifiers.ProductName;
                this.productLabelEx.Text = ComponentManager.Singleton.ActiveProfileName;
                this.osLabelEx.Text = Environment.OSVersion.ToString();
                this.netfxLabelEx.Text = "Version " + Environment.Version;

                foreach (var plugInId in ComponentManager.Singleton.PlugInCache.GetPlugInsFast())
                {
                    var availableVersions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInId);
                    var versionConstraint = ComponentManager.Singleton.ActiveProfile.GetVersionConstraint(plugInId);
                    // Same skip rule as the export: no versions, no constraint, or no matching
                    // version means no list entry.
                    if (availableVersions == null || versionConstraint == null)
                        continue;
                    
                    Version version = versionConstraint.FindVersionFast(availableVersions);
                    if (version == null)
                        continue;

                    var plugInName = new PlugInName(plugInId, version);
                    var plugInInformation = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(plugInName);
                    string plugInTitle = plugInInformation.Title;
                    if (ComponentManager.Singleton.ActiveProfile.IsExtension(plugInId))
                        plugInTitle += " (Extension)";

                    // The four strings become sub-items 0 to 3, which
                    // componentsListView_SelectedIndexChanged reads by index.
                    this.componentsListView.Items.Add(new ListViewItem(
                        new string[] { plugInTitle, version.ToString(), plugInInformation.Company, plugInInformation.Description }));

                    // A license entry needs both a resource name and at least one type; the
                    // assembly is taken from the first type's resolved plug-in type, and the
                    // resource is read only when the entry is selected.
                    if (plugInInformation.LicenseAgreementResourceName != null && plugInInformation.TypeInfos.Length > 0)
                    {
                        TypeInformation typeInformation = plugInInformation.TypeInfos[0];
                        Assembly targetAssembly = ComponentManager.Singleton.GetPlugInType(typeInformation.TypeGuid, false).Assembly;
                        string targetResourceName = plugInInformation.LicenseAgreementResourceName;

                        this.licensesListView.Items.Add(new ListViewItem(plugInTitle) 
                        { 
                            Tag = new Tuple<string, Assembly, string>(plugInTitle, targetAssembly, targetResourceName) 
                        });
                    }
                }
                this.componentsListView.Sort(0, true);
                this.licensesListView.Sort(0, true);
            }
            finally
            {
                this.componentsListView.EndUpdate();
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Releases the designer's component container, if it was created, before the base form
        /// disposes its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

    }
}
