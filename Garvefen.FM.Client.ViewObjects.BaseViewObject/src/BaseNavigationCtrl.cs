using System.Drawing;
using System.Windows.Forms;
using Garvefen.FM.Client.Common;

namespace Garvefen.FM.Client.ViewObjects.BaseViewObject
{
    /// <summary>
    /// Панель навигации модуля в левой части главного окна. Главное окно задает Workplace,
    /// затем вызывает Initialize и Customize.
    /// </summary>
    public class BaseNavigationCtrl : UserControl
    {
        private string caption;
        private IWorkplace workplace;

        /// <summary>
        /// Модуль выбрал объект просмотра; главное окно показывает его вкладкой.
        /// </summary>
        public event ActiveItemChangedEventHandler ActiveItemChanged;

        /// <summary>
        /// Заголовок панели; по нему панель ищется в SwitchTo.
        /// </summary>
        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        public virtual Image TypeImage16
        {
            get { return null; }
        }

        public virtual Image TypeImage24
        {
            get { return null; }
        }

        public IWorkplace Workplace
        {
            get { return workplace; }
            set { workplace = value; }
        }

        public virtual void Initialize()
        {
            Dock = DockStyle.Fill;
        }

        public virtual void Customize()
        {
        }

        protected void OnActiveItemChanged(object sender, BaseViewObj item)
        {
            if (ActiveItemChanged != null)
                ActiveItemChanged(sender, item);
        }
    }
}
