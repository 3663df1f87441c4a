using System;
using System.Linq;
using System.Windows.Controls;
using FenveZa.OfflineCyclicData.Tabs;

namespace FenveZa.OfflineCyclicData.Controls
{
    /// <summary>
    /// The network editor's tab control of the sections (the network's top-level tabs): saves and
    /// reloads the tabs of every section.
    /// </summary>
    public class SectionTabControl : TabControl, IDisposable
    {
        public void Save()
        {
            foreach (var tab in Items.OfType<TopLevelTab>())
            {
                tab.SaveTabs();
            }
        }

        public void Reload()
        {
            foreach (var tab in Items.OfType<TopLevelTab>())
            {
                tab.ReloadTabs();
            }
        }

        public void Dispose()
        {
            ItemsSource = null;
        }
    }
}
