/*
 * Grid view of the central bank rate journal: after the base class loads data, it hides the ID
 * column in every band of the data grid.
 */
using System;
using Infragistics.Win.UltraWinGrid;
using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.DataCls;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    /// <summary>
    /// Журнал ставок рефинансирования ЦБ: дата ввода ставки и ставка.
    /// </summary>
    public class JournalCBDataClsUI : DataClsUI
    {
        public JournalCBDataClsUI(IEntity entity)
            : base(entity, entity.ObjectKey + "_if")
        {
        }

        protected override void LoadData(object sender, EventArgs e)
        {
            // Hiding follows the base load so that it applies to the grid layout that load
            // produced.
            base.LoadData(sender, e);
            foreach (UltraGridBand band in vo.ugeCls.ugData.DisplayLayout.Bands)
                band.Columns["ID"].Hidden = true;
        }
    }
}
