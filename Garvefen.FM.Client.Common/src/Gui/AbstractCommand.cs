namespace Garvefen.FM.Client.Common.Gui
{
    /// <summary>
    /// Команда интерфейса: ключ (ключ кнопки тулбара), заголовок и действие.
    /// </summary>
    public abstract class AbstractCommand
    {
        protected string key;
        protected string caption;
        /// <summary>Имя картинки кнопки в ресурсах модуля.</summary>
        protected string iconKey;

        public string Key
        {
            get { return key; }
        }

        public string Caption
        {
            get { return caption; }
        }

        /// <summary>
        /// Инструмент тулбара, нажатием которого запущена команда.
        /// </summary>
        public Infragistics.Win.UltraWinToolbars.ToolBase Owner { get; set; }

        public string IconKey
        {
            get { return iconKey; }
        }

        public virtual void Run()
        {
        }
    }
}
