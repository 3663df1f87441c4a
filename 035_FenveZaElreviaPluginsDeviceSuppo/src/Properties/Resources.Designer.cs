namespace FenveZa.Elrevia.Plugins.DeviceSupport.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FenveZa.Elrevia.Plugins.DeviceSupport.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string CoreMenuDefinitionDescription {
            get {
                return ResourceManager.GetString("CoreMenuDefinitionDescription", resourceCulture);
            }
        }
        
        internal static string CoreMenuDefinitionName {
            get {
                return ResourceManager.GetString("CoreMenuDefinitionName", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon Drive {
            get {
                object obj = ResourceManager.GetObject("Drive", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon EncoderAxis {
            get {
                object obj = ResourceManager.GetObject("EncoderAxis", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon LocalAxis {
            get {
                object obj = ResourceManager.GetObject("LocalAxis", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon Module {
            get {
                object obj = ResourceManager.GetObject("Module", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string NonProgrammableDriveDeviceCategory_Descrption {
            get {
                return ResourceManager.GetString("NonProgrammableDriveDeviceCategory_Descrption", resourceCulture);
            }
        }
        
        internal static string NonProgrammableDriveDeviceCategory_Name {
            get {
                return ResourceManager.GetString("NonProgrammableDriveDeviceCategory_Name", resourceCulture);
            }
        }
        
        internal static string OptionModuleDeviceCategory_Description {
            get {
                return ResourceManager.GetString("OptionModuleDeviceCategory_Description", resourceCulture);
            }
        }
        
        internal static string OptionModuleDeviceCategory_Name {
            get {
                return ResourceManager.GetString("OptionModuleDeviceCategory_Name", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon PLCopen {
            get {
                object obj = ResourceManager.GetObject("PLCopen", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon RemoteAxis {
            get {
                object obj = ResourceManager.GetObject("RemoteAxis", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon RemoteAxisController {
            get {
                object obj = ResourceManager.GetObject("RemoteAxisController", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon RTMoE {
            get {
                object obj = ResourceManager.GetObject("RTMoE", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon VirtualAxis {
            get {
                object obj = ResourceManager.GetObject("VirtualAxis", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
    }
}
