/*
 * Two classifier views built on DataClsUI narrow the data query and arrange the grid once data is
 * loaded. Both classes' constructors set the same caption, index and class type, and their
 * one-argument forms pass the entity's ObjectKey as the key. Their AddFilter overrides append
 * conditions starting with " and" to dataQuery, so they rely on a condition already present there.
 * Their LoadData overrides let the base load first and then change sorting on the filled grid.
 */
using System;
using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.DataCls;
using Infragistics.Win.UltraWinGrid;
using System.Windows.Forms;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.GUI.References
{
    /// <summary>
    /// Класс для работы с классификаторами данных
    /// </summary>
    public class IncomesSourceCls : DataClsUI
    {
        public IncomesSourceCls(IEntity variantObject)
            : this(variantObject, variantObject.ObjectKey)
        {
        }

        public IncomesSourceCls(IEntity variantObject, string key)
            : base(variantObject, key)
        {
            Index = 0;
            Caption = "Классификаторы данных";
            clsClassType = ClassTypes.clsComplect;
        }

        /// <summary>
        /// Id источника
        /// </summary>
        public object SourceId { get; set; }

        protected override void LoadData(object sender, EventArgs e)
        {
            // The grid bands are filled by the base load, so sorting is set afterwards, and every
            // band must have a CodeStr column.
            base.LoadData(sender, e);
            // сортировка по коду
            foreach (UltraGridBand band in vo.ugeCls.ugData.DisplayLayout.Bands)
            {
                band.Columns["CodeStr"].SortIndicator = SortIndicator.Ascending;
            }
        }

        protected override void AddFilter()
        {
            // SourceId is inserted into the query as text through String.Format, so it has to be
            // set before the filter is built.
            dataQuery += String.Format(@" and sourceId = {0}", this.SourceId);
        }

        public override bool HasDataSources()
        {
            return false;
        }
    }

    /// <summary>
    /// Класс для работы с классификаторами данных
    /// </summary>
    public class IncomesVariantCls : DataClsUI
    {
        public IncomesVariantCls(IEntity variantObject)
            : this(variantObject, variantObject.ObjectKey)
        {
        }

        public IncomesVariantCls(IEntity variantObject, string key)
            : base(variantObject, key)
        {
            Index = 0;
            Caption = "Классификаторы данных";
            clsClassType = ClassTypes.clsComplect;
        }

        protected override void LoadData(object sender, EventArgs e)
        {
            base.LoadData(sender, e);
            // Adds RefYear as an ascending group-by column on the first band, so rows are grouped
            // by year, and the group-by box is then hidden.
            vo.ugeCls.ugData.DisplayLayout.Bands[0].SortedColumns.Add("RefYear", false, true);
            vo.ugeCls.ugData.DisplayLayout.GroupByBox.Hidden = true;
        }

        protected override void AddFilter()
        {
            dataQuery += @" and id >=0";
            if (!String.IsNullOrEmpty(AdditionalFilter))
            {
                // AdditionalFilter is appended as it is, so it has to supply its own leading "
                // and".
                dataQuery += AdditionalFilter;
            }
        }
    }


}
