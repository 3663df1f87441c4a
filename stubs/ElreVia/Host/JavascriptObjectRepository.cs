// Stand-in for the host platform: the objects a page's scripts ask for by name: the browser's owner registers them when
// the page asks (ResolveObject).
using System;
using System.Collections.Generic;
using _3S.ElreVia.WebBrowserIntegration;

namespace _3S.ElreVia.Host
{
    public class JavascriptObjectRepository : IWBIJavascriptObjectRepository
    {
        private readonly Dictionary<string, object> _objects = new Dictionary<string, object>();

        public event EventHandler<WBIJavascriptBindingEventArgs> ResolveObject;

        public void Register(string stName, object obj, bool bIsAsync) => _objects[stName] = obj;

        /// <summary>The page's script asks for the object of the name: the owner may register it; null where none is.</summary>
        public object Resolve(string stName)
        {
            ResolveObject?.Invoke(this, new WBIJavascriptBindingEventArgs(this, stName));
            return _objects.TryGetValue(stName, out object obj) ? obj : null;
        }
    }
}
