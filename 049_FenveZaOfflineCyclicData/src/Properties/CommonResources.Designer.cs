namespace FenveZa.OfflineCyclicData.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class CommonResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CommonResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FenveZa.OfflineCyclicData.Properties.CommonResources", typeof(CommonResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (Icon).
        /// </summary>
        public static System.Drawing.Icon EthernetInterface {
            get {
                object obj = ResourceManager.GetObject("EthernetInterface", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (Icon).
        /// </summary>
        public static System.Drawing.Icon Module_Diagnosis {
            get {
                object obj = ResourceManager.GetObject("Module_Diagnosis", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (Icon).
        /// </summary>
        public static System.Drawing.Icon Module_Error {
            get {
                object obj = ResourceManager.GetObject("Module_Error", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (Icon).
        /// </summary>
        public static System.Drawing.Icon Module_NoLicense {
            get {
                object obj = ResourceManager.GetObject("Module_NoLicense", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (Icon).
        /// </summary>
        public static System.Drawing.Icon Module_Ok {
            get {
                object obj = ResourceManager.GetObject("Module_Ok", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (Icon).
        /// </summary>
        public static System.Drawing.Icon Module_Unknown {
            get {
                object obj = ResourceManager.GetObject("Module_Unknown", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (Icon).
        /// </summary>
        public static System.Drawing.Icon Module_Warning {
            get {
                object obj = ResourceManager.GetObject("Module_Warning", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to /Pu=;ElreviaRtETHPublish;V=2.0.0.0;Intf=;Pm=&lt;CyclicMapping xmlns=&quot;http://www.3s-software.com/cyclicMapping.xsd&quot; version=&quot;1.0.0&quot;&gt;
        ///  &lt;Publish&gt;
        ///    &lt;ClientName&gt;ElreviaRtETH&lt;/ClientName&gt;
        ///    &lt;ClientVersion&gt;1.0.0&lt;/ClientVersion&gt;
        ///    &lt;Events&gt;
        ///      &lt;EventFF Run=&quot;true&quot; Timeout=&quot;true&quot; SyncLost=&quot;true&quot; ReceiverLost=&quot;true&quot; ReceiverAddressChanged=&quot;true&quot; NewData=&quot;true&quot; DataEarly=&quot;true&quot; ReSync=&quot;true&quot;
        ///               ProcessAt=&quot;true&quot; NetworkDown=&quot;true&quot; SystemSyncLost=&quot;true&quot; /&gt;
        ///      &lt;EventNF Run=&quot;true&quot; Timeout=&quot;true&quot; D [rest of string was truncated]&quot;;.
        /// </summary>
        public static string Publish_Prefix {
            get {
                return ResourceManager.GetString("Publish_Prefix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Offline configuration of fieldbus communication settings and protocols.
        /// </summary>
        public static string RealtimeNetworkDescription {
            get {
                return ResourceManager.GetString("RealtimeNetworkDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Realtime Link.
        /// </summary>
        public static string RealtimeNetworkName {
            get {
                return ResourceManager.GetString("RealtimeNetworkName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (Icon).
        /// </summary>
        public static System.Drawing.Icon RTEthernet {
            get {
                object obj = ResourceManager.GetObject("RTEthernet", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to /Pu=;ElreviaRtETHSubscribe;V=2.0.0.0;Intf=;Pm=&lt;CyclicMapping xmlns=&quot;http://www.3s-software.com/cyclicMapping.xsd&quot; version=&quot;1.0.0&quot;&gt;
        ///  &lt;Subscribe&gt;
        ///    &lt;ClientName&gt;ElreviaRtETH&lt;/ClientName&gt;
        ///    &lt;ClientVersion&gt;1.0.0&lt;/ClientVersion&gt;
        ///    &lt;Events&gt;
        ///      &lt;EventFF Run=&quot;true&quot; Timeout=&quot;true&quot; Late=&quot;true&quot; SyncLost=&quot;true&quot; NewData=&quot;true&quot; DataEarly=&quot;true&quot; ReSync=&quot;true&quot; ProcessAt=&quot;true&quot; NetworkDown=&quot;true&quot; SystemSyncLost=&quot;true&quot; /&gt;
        ///      &lt;EventNF Run=&quot;true&quot; Timeout=&quot;true&quot; Late=&quot;true&quot; N [rest of string was truncated]&quot;;.
        /// </summary>
        public static string Subscribe_Prefix {
            get {
                return ResourceManager.GetString("Subscribe_Prefix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (Icon).
        /// </summary>
        public static System.Drawing.Icon Synchronise {
            get {
                object obj = ResourceManager.GetObject("Synchronise", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
    }
}
