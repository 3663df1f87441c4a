/*
 * Registers a modeless editor for link network objects. The host calls AcceptsObjectType, which
 * accepts any type assignable to ILinkNetwork, and then Create, which returns a new
 * LinkNetworkEditor on each call. The static constructor runs once, before the type is first used,
 * and merges a shared WPF resource dictionary into the application resources. The name,
 * description and both icons are fixed values.
 */
using System;
using System.Drawing;
using System.Windows;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Views;
using FenveZa.OfflineCyclicData.Editors.WinformsHost;
using FenveZa.OfflineCyclicData.Networks;
using FenveZa.OfflineCyclicData.Properties;

namespace FenveZa.OfflineCyclicData.Factories
{
    [TypeGuid("{5028DB87-DEA7-4B41-9E31-F06E57095824}")]
    [StorageVersion("1.0.12.90")]
    internal class LinkNetworkEditorFactory : IModelessEditorViewFactory
    {
        static LinkNetworkEditorFactory()
        {
            ResourceDictionary dictionary = new ResourceDictionary();
            dictionary.Source = new Uri("/FenveZa.OfflineCyclicData.Editors.plugin;component/Themes/DefaultDictionary.xaml", UriKind.Relative);
            // Application.Current must already exist here; if this throws, the type initializer
            // fails and the factory cannot be used at all.
            Application.Current.Resources.MergedDictionaries.Add(dictionary);
        }

        internal static Guid Guid
        {
            // A new Guid is parsed on each call, from the same text as the TypeGuid attribute on
            // the class.
            get { return new Guid("{5028DB87-DEA7-4B41-9E31-F06E57095824}"); }
        }

        public IEditorView Create()
        {
            return new LinkNetworkEditor();
        }

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return typeof(ILinkNetwork).IsAssignableFrom(objectType);
        }

        public string Description
        {
            get { return "Advanced Link Editor - supporting MCi210 modules with firmware version 1.6 or above."; }
        }

        public Icon LargeIcon
        {
            get { return CommonResources.Synchronise; }
        }

        public string Name
        {
            get { return "Advanced Link Editor"; }
        }

        public Icon SmallIcon
        {
            get { return CommonResources.Synchronise; }
        }
    }
}
