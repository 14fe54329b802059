/*
 * Grid view of currency exchange rates. It can narrow its query to one currency, adds a toolbar
 * command that requests rates, and hides the ID column in every grid band after each load. The
 * currency condition is added in AddFilter. The command is attached in Initialize, after the base
 * setup has built the toolbar manager whose utbColumns toolbar it uses.
 */
using System;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.DataCls;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands;
using Garvefen.FM.Client.Workplace.Services;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    /// <summary>
    /// Курсы валют: дата, курс, валюта, признак прогнозного курса; кнопка запроса курсов ЦБ РФ.
    /// refOKV - валюта, курсы которой показаны (-1 - все).
    /// </summary>
    public class RateValueDataClsUI : DataClsUI
    {
        private readonly int refOKV;

        public RateValueDataClsUI(IEntity entity, int refOKV)
            : base(entity, entity.ObjectKey + "_if")
        {
            this.refOKV = refOKV;
        }

        protected override void AddFilter()
        {
            // With -1 no condition is added, so every currency is listed; otherwise, for example,
            // refOKV 5 appends " and RefOKV = 5" to the base query.
            if (refOKV != -1)
                dataQuery += " and RefOKV = " + refOKV;
        }

        public override void Initialize()
        {
            base.Initialize();
            // The toolbar is looked up by the key utbColumns, so that toolbar must exist once base
            // initialization is done.
            UltraToolbar tb = vo.ugeCls.utmMain.Toolbars["utbColumns"];
            CommandService.AttachToolbarTool(new RequestRateExchangeCBRCommand(), tb);
        }

        protected override void LoadData(object sender, EventArgs e)
        {
            base.LoadData(sender, e);
            foreach (UltraGridBand band in vo.ugeCls.ugData.DisplayLayout.Bands)
                band.Columns["ID"].Hidden = true;
        }
    }
}
