namespace Garvefen.FM.Client.Common.Gui
{
    /// <summary>
    /// Команда интерфейса: ключ (ключ кнопки тулбара), заголовок и действие.
    /// </summary>
    public abstract class AbstractCommand
    {
        protected string key;
        protected string caption;

        public string Key
        {
            get { return key; }
        }

        public string Caption
        {
            get { return caption; }
        }

        public virtual void Run()
        {
        }
    }
}
