/*
 * Workplace view object for the report constructor: SetViewCtrl creates a ReportsConstructorView
 * when none exists, Control exposes it, and Initialize, after the base setup, stores it in
 * ViewObject and subscribes a mouse-click handler.
 */
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using System.Windows.Forms;

namespace Garvefen.FM.Client.ViewObjects.ReportsUI.Gui
{
    public class ReportsConstructorUI : BaseViewObj
    {
        #region Fields
        private ReportsConstructorView vo;

        public ReportsConstructorView ViewObject
        {
            get { return vo; }
            set { vo = value; }
        }
        #endregion

        #region Constructor
        public ReportsConstructorUI(string key)
            : base(key)
        {
            this.Caption = "Конструктор отчетов";
        }
        #endregion

        protected override void SetViewCtrl()
        {
            // The null check keeps one view control per object even if this method is called more
            // than once.
            if (null == fViewCtrl)
                fViewCtrl = new ReportsConstructorView();
        }

        public override System.Windows.Forms.Control Control
        {
            get
            {
                return fViewCtrl;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            // The cast requires fViewCtrl to hold the ReportsConstructorView from SetViewCtrl; any
            // other control type would throw InvalidCastException.
            this.ViewObject = (ReportsConstructorView)fViewCtrl;
            this.ViewObject.MouseClick += new MouseEventHandler(ViewObject_MouseClick);
        }

        void ViewObject_MouseClick(object sender, MouseEventArgs e)
        {
        }
    }
}
