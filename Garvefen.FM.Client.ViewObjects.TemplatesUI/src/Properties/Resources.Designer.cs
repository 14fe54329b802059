namespace Garvefen.FM.Client.ViewObjects.TemplatesUI.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Garvefen.FM.Client.ViewObjects.TemplatesUI.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static System.Drawing.Bitmap templates_16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("templates_16")));
            }
        }
        
        internal static System.Drawing.Bitmap templates_24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("templates_24")));
            }
        }
        
        internal static System.Drawing.Bitmap flag_editing {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("flag_editing")));
            }
        }
        
        internal static System.Drawing.Bitmap flag_document {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("flag_document")));
            }
        }
        
        internal static System.Drawing.Bitmap flag_changed {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("flag_changed")));
            }
        }
    }
}
