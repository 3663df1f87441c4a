/*
 * Sub-tab that edits the section's description as rich text. On activation the stored XAML string
 * is parsed into a flow document for the editor. On deactivation the editor's document is
 * serialised back into the description, so activation must come first for the editor to hold the
 * section's own document.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO;
using System.Xml;
using System.Windows.Markup;
using System.ComponentModel;

namespace FenveZa.OfflineCyclicData.Tabs.Sections {
    public partial class SectionSubTab : SubTab {
        /// <summary>
        /// Gets the notes source.
        /// </summary>
        /// <value>
        /// The notes source.
        /// </value>
        public FlowDocument NotesSource {
            get {
                if (string.IsNullOrEmpty(Section.Description)) {
                    // A null or empty description yields a new placeholder document on every read,
                    // and if the tab is left unedited that prompt is what OnDeactivated writes
                    // back.
                    return new FlowDocument(new Paragraph(new Run("Enter documentation about the network section.")));
                }

                // load the saved description string back into a flow document
                using (StringReader stringReader = new StringReader(Section.Description))
                using (XmlReader xmlReader = new XmlTextReader(stringReader) { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }) {
                    // DTD processing is ignored and no resolver is set, so parsing reads only the
                    // string itself; the cast requires the stored XAML's root to be a
                    // FlowDocument.
                    return (FlowDocument)XamlReader.Load(xmlReader);
                }
            }
        }

        public SectionSubTab(TabContext context) : base(context) {
            InitializeComponent();
            Info = new TabInfo("TAB_Section", "Section", "Document the section behaviour and other key information.");
            DataContext = this;
        }

        /// <summary>
        /// Called when the tab is activated.
        /// </summary>
        internal override void OnActivated() {
            // load the original flow document back into the editor
            Notes.Document = NotesSource;
            // The name box is filled from the section on each activation, not kept from an earlier
            // visit.
            SectionName.Text = Section.SectionName;
            base.OnActivated();
        }

        /// <summary>
        /// Called when the tab is de-activated.
        /// </summary>
        internal override void OnDeactivated() {
            // save the description changes (if any) back to the original section
            Section.Description = XamlWriter.Save(Notes.Document);
            // The whole document is stored as XAML, which is the format NotesSource parses back.
            base.OnDeactivated();
        }

    }
}
