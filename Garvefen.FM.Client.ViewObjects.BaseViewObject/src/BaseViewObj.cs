using System;
using System.Drawing;
using System.Windows.Forms;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Common.Gui;

namespace Garvefen.FM.Client.ViewObjects.BaseViewObject
{
    /// <summary>
    /// Объект просмотра: содержимое одной вкладки главного окна.
    /// </summary>
    public abstract class BaseViewObj : AbstractViewContent, IDisposable
    {
        protected BaseView fViewCtrl;
        private string caption;
        private IWorkplace workplace;

        protected BaseViewObj(string key)
            : base(key)
        {
        }

        /// <summary>Можно ли уйти с вкладки (операция объекта закончена).</summary>
        public bool CanDeactivate { get; set; } = true;

        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        public virtual string FullCaption
        {
            get { return caption; }
        }

        public virtual Icon Icon
        {
            get { return null; }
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

        /// <summary>
        /// Представление объекта; создается в SetViewCtrl.
        /// </summary>
        public Control ViewCtrl
        {
            get { return fViewCtrl; }
        }

        /// <summary>
        /// Элемент, который главное окно кладет на вкладку.
        /// </summary>
        public virtual Control Control
        {
            get { return fViewCtrl; }
        }

        /// <summary>
        /// Создает представление (fViewCtrl).
        /// </summary>
        protected abstract void SetViewCtrl();

        /// <summary>
        /// Вызывается после того, как задан Workplace.
        /// </summary>
        public virtual void Initialize()
        {
            SetViewCtrl();
            fViewCtrl.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Вкладка стала активной (true) или перестала быть активной (false).
        /// </summary>
        public virtual void Activate(bool activated)
        {
        }

        /// <summary>
        /// Загружает данные; вызывается после того, как объект показан вкладкой.
        /// </summary>
        public virtual void InitializeData()
        {
        }

        public virtual void ReloadData()
        {
        }

        /// <summary>
        /// Вызывается главным окном при закрытии вкладки.
        /// </summary>
        public virtual void InternalFinalize()
        {
        }

        public void Dispose()
        {
            if (fViewCtrl != null)
                fViewCtrl.Dispose();
        }
    }
}
