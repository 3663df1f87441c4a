/*
 * Sub-tab whose Run Wizard command removes the section's links, opens the section editor modally
 * on the section object, and undoes when the dialog is not confirmed with OK. Afterwards it always
 * switches to the mappings sub-tab, then re-initialises and reloads the network view model.
 */
using FenveZa.MachineControlStudio.Common.WPF;
using FenveZa.OfflineCyclicData.Factories;
using _3S.ElreVia.Core.Components;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Input;
using FenveZa.OfflineCyclicData.ViewModel;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Core.Objects;
using FenveZa.OfflineCyclicData.Addresses;

namespace FenveZa.OfflineCyclicData.Tabs.Sections {
    public partial class WizardSubTab : SubTab {
        private DelegateCommand _runWizardCommand;

        /// <summary>
        /// Gets the command to be triggered when the 'Run Wizard' button is pushed
        /// </summary>
        public ICommand RunWizardCommand => _runWizardCommand ?? (_runWizardCommand = new DelegateCommand(OnRunWizardExecute, OnCanExecuteRunWizard));

        public WizardSubTab(TabContext context) : base(context) {
            InitializeComponent();
            Info = new TabInfo("TAB_Wizard", "Wizard", "Run the setup wizard to quickly create links between devices and data mappings. ");
            DataContext = this;

        }

        /// <summary>
        /// Called when the 'Run Wizard' button is pressed.
        /// </summary>
        private void OnRunWizardExecute(object obj) {
            var section = this.Section.MetaObject; // get reference to metaobject in case wizard destroys section
            if (section != null) {
                var editor = _3S.ElreVia.Core.SystemInstances.ObjectMgr.GetUndoManager(section.ProjectHandle);
                try {
                    // Grouping the removal into one compound action records it as a single undo
                    // step. The finally block closes the group even if the removal throws.
                    editor.BeginCompoundAction("RemoveLinks");
                    Network.RemoveSectionLinks(section.ObjectGuid); // Remove all links originating in the section before proceeding
                }
                finally {
                    editor.EndCompoundAction();
                }

                var factory = ComponentManager.Singleton.CreateInstance<IModalEditorViewFactory>(SectionEditorFactory.TypeGuid);
                if (factory != null) {
                    // Open the document
                    IModalEditorView editorView = factory.Create();
                    if (editorView != null) {
                        // The network is saved before the editor loads the section, so the editor
                        // reads the current state.
                        Network.Save(true);
                        editorView.Editor.SetObject(section.ProjectHandle, section.ObjectGuid);
                        editorView.Editor.Reload();
                        DialogResult result = editorView.Form.ShowDialog();
                        // The dialog result is passed to Save, and any result other than OK then
                        // calls Undo on the section's undo manager.
                        editorView.Editor.Save(result == DialogResult.OK);
                        // If it was cancel, rollback all changes done while the editor was open.
                        if (result != DialogResult.OK) {
                            editor.Undo();
                        }
                    }
                }
                // Runs even when no factory or editor view could be created.
                RequestTabSelection(MappingsSubTab.ViewInfoId);
                // Refresh the section.
                Network.Init();
                Network.Reload();
            }
        }


        /// <summary>
        /// Called when the [WizardCommand] is triggered.
        /// </summary>
        /// <param name="obj">The command parameter.</param>
        /// <returns>A value indicating whether the command can execute</returns>
        private bool OnCanExecuteRunWizard(object obj) {
            // Disabled when no network is loaded or it is read-only.
            return (Network != null && !Network.IsReadOnly);
        }
    }
}
