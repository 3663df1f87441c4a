/*
 * Supplies the modal editor for section objects. AcceptsObjectType matches any type assignable to
 * ISection. Create wraps a new SectionWizardEditorView in a HostedModelEditorView with the
 * RTEthernet resource and hides the host's control box. TypeGuid returns the same GUID text as the
 * class attribute, the name and description are both "Section", and both icons are the same
 * resource.
 */
using System;
using System.Drawing;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Views;
using FenveZa.OfflineCyclicData.Editors;
using FenveZa.OfflineCyclicData.Editors.WinformsHost;
using FenveZa.OfflineCyclicData.Properties;
using FenveZa.OfflineCyclicData.Sections;

namespace FenveZa.OfflineCyclicData.Factories
{
    [TypeGuid("{EBA62AA3-9BF8-4DD3-9FE3-7B42B0CAE529}")]
    [StorageVersion("1.3.90.5")]
    internal class SectionEditorFactory : IModalEditorViewFactory
    {
        internal static Guid TypeGuid
        {
            get { return new Guid("{EBA62AA3-9BF8-4DD3-9FE3-7B42B0CAE529}"); }
        }

        public IModalEditorView Create()
        {
            // Each call builds a fresh view and host pair, so no state is shared between opened
            // editors.
            HostedModelEditorView view = new HostedModelEditorView(new SectionWizardEditorView(), Resources.RTEthernet);
            view.SetControlBoxVisibility(false);
            return view;
        }

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return typeof(ISection).IsAssignableFrom(objectType);
        }

        public string Description
        {
            get { return "Section"; }
        }

        public Icon LargeIcon
        {
            get { return CommonResources.RTEthernet; }
        }

        public string Name
        {
            get { return "Section"; }
        }

        public Icon SmallIcon
        {
            get { return CommonResources.RTEthernet; }
        }
    }
}
