/*
 * Registry view for one entity, placed with the same Index and caption as EgrulClsUI; after the
 * base initialization it adds the EGRIP report menu list.
 */
using System;
using System.Windows.Forms;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.ReportsUI.Gui
{
    /// <summary>
    /// Класс для отображения объекта "np_Org_EGRIP"
    /// </summary>
    public class EgripClsUI : ReportsClsUI
    {
        #region Constructors

        /// <summary>
        /// The one-argument form uses the entity's own ObjectKey as the view key, while
        /// ReportsNavigation passes its navigation item key instead.
        /// </summary>
        public EgripClsUI(IEntity dataObject)
            : this(dataObject, dataObject.ObjectKey)
        {
        }

        public EgripClsUI(IEntity dataObject, string key)
            : base(dataObject, key)
        {
            Index = 2;
            Caption = "Kлассификаторы";
            clsClassType = ClassTypes.cltReference;
        }
        #endregion Constructors

        public override void Initialize()
        {
            base.Initialize();
            reportMenu.UFKEGRIPReportMenuList();
        }

    }
}
