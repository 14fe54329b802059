namespace Garvefen.FM.Client.Common.Gui
{
    /// <summary>
    /// Основа содержимого вкладки: хранит ключ.
    /// </summary>
    public abstract class AbstractViewContent : IViewContent
    {
        private readonly string key;

        protected AbstractViewContent(string key)
        {
            this.key = key;
        }

        public string Key
        {
            get { return key; }
        }

        /// <summary>
        /// Задается главным окном, когда открывает вкладку.
        /// </summary>
        public IWorkplaceWindow WorkplaceWindow { get; set; }
    }
}
