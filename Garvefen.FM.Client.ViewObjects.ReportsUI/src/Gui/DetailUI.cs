/*
 * View object whose control is a DetailView, created only if none exists yet; after base
 * initialization, vo holds that control typed as DetailView.
 */
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.Client.Common;

namespace Garvefen.FM.Client.ViewObjects.ReportsUI.Gui
{
	class DetailUI : BaseViewObj
	{
		protected DetailView vo;
		internal DetailUI(string key) 
			: base(key)
		{ }

		public override System.Windows.Forms.Control Control
		{
			get { return fViewCtrl; }
		}

		protected override void SetViewCtrl()
		{
			if (fViewCtrl == null)
				fViewCtrl = new DetailView();
		}

		public override void Initialize()
		{
			base.Initialize();
			vo = (DetailView)fViewCtrl;
		}		
	}
}
