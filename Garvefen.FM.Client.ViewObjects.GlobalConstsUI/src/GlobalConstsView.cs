/*
 * Shows an editable grid that fills the view, built by the designer setup.
 */
namespace Garvefen.FM.Client.ViewObjects.GlobalConstsUI
{
    public partial class GlobalConstsView : Garvefen.FM.Client.ViewObjects.BaseViewObject.BaseView
    {
        public GlobalConstsView()
        {
            // The grid and menu fields stay null until this runs.
            InitializeComponent();
        }
    }
}
