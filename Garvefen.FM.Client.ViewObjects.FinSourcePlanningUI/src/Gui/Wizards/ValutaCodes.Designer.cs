namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Wizards
{
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс был автоматически создан при помощи StronglyTypedResourceBuilder
    // класс с помощью таких средств, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл ValutaCodes.resx и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ValutaCodes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ValutaCodes() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Wizards.ValutaCodes", typeof(ValutaCodes).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на R01010.
        /// </summary>
        internal static string R01010 {
            get {
                return ResourceManager.GetString("R01010", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на R01035.
        /// </summary>
        internal static string R01035 {
            get {
                return ResourceManager.GetString("R01035", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на R01090.
        /// </summary>
        internal static string R01090 {
            get {
                return ResourceManager.GetString("R01090", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на R01215.
        /// </summary>
        internal static string R01215 {
            get {
                return ResourceManager.GetString("R01215", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на R01235.
        /// </summary>
        internal static string R01235 {
            get {
                return ResourceManager.GetString("R01235", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на R01239.
        /// </summary>
        internal static string R01239 {
            get {
                return ResourceManager.GetString("R01239", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на R01310.
        /// </summary>
        internal static string R01310 {
            get {
                return ResourceManager.GetString("R01310", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на R01335.
        /// </summary>
        internal static string R01335 {
            get {
                return ResourceManager.GetString("R01335", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на R01350.
        /// </summary>
        internal static string R01350 {
            get {
                return ResourceManager.GetString("R01350", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на R01375.
        /// </summary>
        internal static string R01375 {
            get {
                return ResourceManager.GetString("R01375", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на R01523.
        /// </summary>
        internal static string R01523 {
            get {
                return ResourceManager.GetString("R01523", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на R01535.
        /// </summary>
        internal static string R01535 {
            get {
                return ResourceManager.GetString("R01535", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на R01625.
        /// </summary>
        internal static string R01625 {
            get {
                return ResourceManager.GetString("R01625", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на R01700J.
        /// </summary>
        internal static string R01700J {
            get {
                return ResourceManager.GetString("R01700J", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на R01720.
        /// </summary>
        internal static string R01720 {
            get {
                return ResourceManager.GetString("R01720", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на R01770.
        /// </summary>
        internal static string R01770 {
            get {
                return ResourceManager.GetString("R01770", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на R01820.
        /// </summary>
        internal static string R01820 {
            get {
                return ResourceManager.GetString("R01820", resourceCulture);
            }
        }
    }
}
