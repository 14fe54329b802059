namespace Garvefen.FM.Client.DiagramEditor {
    /// <summary>
    ///   Класс ресурса со строгим типом для поиска локализованных строк и т.д.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Garvefen.FM.Client.DiagramEditor.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство Culture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгим типом.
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
		///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap Empty_16х16_Вариант2 {
			get {
				object obj = ResourceManager.GetObject("Empty_16х16_Вариант2", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap privateAttribute {
            get {
                object obj = ResourceManager.GetObject("privateAttribute", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap PRIVATEATTRIBUTE2 {
            get {
                object obj = ResourceManager.GetObject("PRIVATEATTRIBUTE2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap PRIVATEATTRIBUTESYS {
            get {
                object obj = ResourceManager.GetObject("PRIVATEATTRIBUTESYS", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Авторазмер_16х16_Вариант1 {
            get {
                object obj = ResourceManager.GetObject("Авторазмер_16х16_Вариант1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Видимость_атрибутов_16х16_Вариант1 {
            get {
                object obj = ResourceManager.GetObject("Видимость_атрибутов_16х16_Вариант1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Видимость_атрибутов_16х16_Вариант2 {
            get {
                object obj = ResourceManager.GetObject("Видимость_атрибутов_16х16_Вариант2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Добавить_ассоциацию_16х16_Вариант1 {
            get {
                object obj = ResourceManager.GetObject("Добавить_ассоциацию_16х16_Вариант1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Добавить_ассоциацию_16х16_Вариант2 {
            get {
                object obj = ResourceManager.GetObject("Добавить_ассоциацию_16х16_Вариант2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Добавить_ассоциациюMD_16х16_Вариант1 {
            get {
                object obj = ResourceManager.GetObject("Добавить_ассоциациюMD_16х16_Вариант1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Добавить_класс_16х16_Вариант1 {
            get {
                object obj = ResourceManager.GetObject("Добавить_класс_16х16_Вариант1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Добавить_комментарий_16х16_Вариант1 {
            get {
                object obj = ResourceManager.GetObject("Добавить_комментарий_16х16_Вариант1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Добавить_пакет_16х16_Вариант2 {
            get {
                object obj = ResourceManager.GetObject("Добавить_пакет_16х16_Вариант2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap КД_16х16_Вариант1 {
            get {
                object obj = ResourceManager.GetObject("КД_16х16_Вариант1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap На_задний_фон_16х16_Вариант1 {
            get {
                object obj = ResourceManager.GetObject("На_задний_фон_16х16_Вариант1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap На_передний_план_16х16_Вариант1 {
            get {
                object obj = ResourceManager.GetObject("На_передний_план_16х16_Вариант1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Найти_в_папке_пакете__16х16_Вариант2 {
            get {
                object obj = ResourceManager.GetObject("Найти_в_папке_пакете__16х16_Вариант2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Найти_в_папке_пакете__16х16_Вариант3 {
            get {
                object obj = ResourceManager.GetObject("Найти_в_папке_пакете__16х16_Вариант3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Обновить_16х16_Вариант1 {
            get {
                object obj = ResourceManager.GetObject("Обновить_16х16_Вариант1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Обновить_16х16_Вариант2 {
            get {
                object obj = ResourceManager.GetObject("Обновить_16х16_Вариант2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Опции_16х16_Вариант1 {
            get {
                object obj = ResourceManager.GetObject("Опции_16х16_Вариант1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Опции_Атрибуты_16х16_Вариант1 {
            get {
                object obj = ResourceManager.GetObject("Опции_Атрибуты_16х16_Вариант1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Параметры_страницы_16х16_Вариант2 {
            get {
                object obj = ResourceManager.GetObject("Параметры_страницы_16х16_Вариант2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Печать_16х16_Вариант1 {
            get {
                object obj = ResourceManager.GetObject("Печать_16х16_Вариант1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Печать_на_одной_странице_16х16_Вариант1 {
            get {
                object obj = ResourceManager.GetObject("Печать_на_одной_странице_16х16_Вариант1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Показать_16х16_Вариант1 {
            get {
                object obj = ResourceManager.GetObject("Показать_16х16_Вариант1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Предварительный_просмотр_16х16_Вариант2 {
            get {
                object obj = ResourceManager.GetObject("Предварительный_просмотр_16х16_Вариант2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Редактировать_выполнить_повторно_16х16_Вариант1 {
            get {
                object obj = ResourceManager.GetObject("Редактировать_выполнить_повторно_16х16_Вариант1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Редактировать_отменить_16х16_Вариант1 {
            get {
                object obj = ResourceManager.GetObject("Редактировать_отменить_16х16_Вариант1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Скрыть_16х16_Вариант1 {
            get {
                object obj = ResourceManager.GetObject("Скрыть_16х16_Вариант1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Сопоставимый_16х16_Вариант1 {
            get {
                object obj = ResourceManager.GetObject("Сопоставимый_16х16_Вариант1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Сохранить_16х16_Вариант1 {
            get {
                object obj = ResourceManager.GetObject("Сохранить_16х16_Вариант1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Сохранить_как_метафайл_16х16_Вариант1T {
            get {
                object obj = ResourceManager.GetObject("Сохранить_как_метафайл_16х16_Вариант1T", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Стандартное_форматирование_16х16_Вариант1t {
            get {
                object obj = ResourceManager.GetObject("Стандартное_форматирование_16х16_Вариант1t", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Стереотип_16х16_Вариант2 {
            get {
                object obj = ResourceManager.GetObject("Стереотип_16х16_Вариант2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Сттереотип_16х16_Вариант2 {
            get {
                object obj = ResourceManager.GetObject("Сттереотип_16х16_Вариант2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Таблица_Вариант1 {
            get {
                object obj = ResourceManager.GetObject("Таблица_Вариант1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Таблица_фактов_16х16_Вариант1 {
            get {
                object obj = ResourceManager.GetObject("Таблица_фактов_16х16_Вариант1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Толщина_линии_16х16_Вариант1 {
            get {
                object obj = ResourceManager.GetObject("Толщина_линии_16х16_Вариант1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Удалить__16х16_Вариант1 {
            get {
                object obj = ResourceManager.GetObject("Удалить__16х16_Вариант1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Удалить_16х16_Вариант3 {
            get {
                object obj = ResourceManager.GetObject("Удалить_16х16_Вариант3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Фиксированный_16х16_Вариант1t {
            get {
                object obj = ResourceManager.GetObject("Фиксированный_16х16_Вариант1t", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Формат_16х16_Вариант2 {
            get {
                object obj = ResourceManager.GetObject("Формат_16х16_Вариант2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Цвет_линии_16х16_Вариант1 {
            get {
                object obj = ResourceManager.GetObject("Цвет_линии_16х16_Вариант1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Цвет_тени_16х16_Вариант2 {
            get {
                object obj = ResourceManager.GetObject("Цвет_тени_16х16_Вариант2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Цвет_фона_16х16_Вариант1 {
            get {
                object obj = ResourceManager.GetObject("Цвет_фона_16х16_Вариант1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Шрифт_16х16_Вариант2 {
            get {
                object obj = ResourceManager.GetObject("Шрифт_16х16_Вариант2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
