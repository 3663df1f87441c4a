// Stand-in for the host platform: the embedded web browser (Chromium) integration: a page started or finished loading.
using System;

namespace _3S.ElreVia.WebBrowserIntegration
{
    public class WBILoadingStateChangedEventArgs : EventArgs
    {
        public WBILoadingStateChangedEventArgs(bool bIsLoading)
        {
            IsLoading = bIsLoading;
        }

        public bool IsLoading { get; }
    }
}
