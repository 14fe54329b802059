/*
 * Loads a two-level code classifier for one year into the inherited grid, so that rows can be
 * ticked. LoadData queries codes whose fourth character is 1 or 2, then regroups the root's direct
 * children under two synthetic total rows. It then adds three in-memory flag columns and
 * subscribes to cell edits. Ticking a row walks up its ParentID chain and sets IsParent on every
 * ancestor, so the ancestors of each ticked row are marked.
 */
using System;
using System.Data;
using Infragistics.Win.UltraWinGrid;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Reports;
using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.DataCls;
using Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.GUI;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.GUI
{
    /// <summary>
    /// The year passed at construction selects which data source's rows LoadData reads.
    /// </summary>
    class PlaningKDUI : DataClsUI
    {
        const string code1 = "___1%";
        const string code2 = "___2%";
        private int year;

        internal PlaningKDUI(IEntity entity, int year)
            : base(entity)
        {
            this.year = year;
        }

        public override void UpdateToolbar()
        {
            // Both the toolbar and the grid's own menu are hidden, leaving only the checkbox grid.
            vo.utbToolbarManager.Visible = false;
            vo.ugeCls.utmMain.Visible = false;
        }

        protected override void LoadData(object sender, EventArgs e)
        {
            using (IDatabase db = Workplace.ActiveScheme.SchemeDWH.DB)
            {
                // The two ? placeholders are bound in order to p0 and p1, so CodeStr matches code1
                // or code2, while the year is formatted into the text; SourceID must match exactly
                // one row of the subquery for the filter to apply.
                dsObjData = (DataSet)db.ExecQuery(string.Format(@"select id, CodeStr, Name, ParentId from {0} where
                    (CodeStr like ? or CodeStr like ?) and
                    id > 0 and SourceID = (select id from DataSources where SupplierCode = 'ФО' and DataCode = 29 and DataName = 'Проект бюджета' and Year = {1})", ActiveDataObj.FullDBName, year),
                    QueryResultTypes.DataSet,
                    new DbParameterDescriptor("p0", code1),
                    new DbParameterDescriptor("p1", code2));
            }
            // Regrouping runs before binding and before the flag columns exist, so the synthetic
            // rows start with those flags null and are filled by the loop below.
            AddIntermediateResults(dsObjData.Tables[0]);            
            vo.ugeCls.DataSource = dsObjData;
            vo.ugeCls.ServerFilterEnabled = false;

            base.SetDetailVisible(ActiveDataObj);
            UpdateToolbar();

            DataColumn dcSelectCode = dsObjData.Tables[0].Columns.Add("SelectCode", typeof(bool));
            dcSelectCode.Caption = string.Empty;
            dcSelectCode.DefaultValue = false;

            DataColumn dcIsParent = dsObjData.Tables[0].Columns.Add("IsParent", typeof(bool));
            dcIsParent.Caption = string.Empty;
            dcIsParent.DefaultValue = false;

            DataColumn dcAddRow = dsObjData.Tables[0].Columns.Add("AddRow", typeof(bool));
            dcAddRow.Caption = string.Empty;
            dcAddRow.DefaultValue = false;

            // DefaultValue only applies to rows created afterwards, so rows already loaded
            // (including the two synthetic ones) would otherwise hold DBNull.
            foreach (DataRow dr in dsObjData.Tables[0].Rows)
            {
                dr["SelectCode"] = false;
                dr["IsParent"] = false;
                dr["AddRow"] = false;
            }

            vo.ugeCls.IsReadOnly = false;
            vo.ugeCls.AllowEditRows = true;
            vo.ugeCls.ugData.DisplayLayout.AddNewBox.Hidden = true;

            foreach(UltraGridBand band in vo.ugeCls.ugData.DisplayLayout.Bands)
            {
                band.Columns["SelectCode"].Header.VisiblePosition = 0;
                band.Columns["SelectCode"].CellActivation = Activation.AllowEdit;
                band.Columns["SelectCode"].Header.Caption = string.Empty;
                band.Columns["ID"].CellActivation = Activation.NoEdit;
                band.Columns["CodeStr"].CellActivation = Activation.NoEdit;
                band.Columns["Name"].CellActivation = Activation.NoEdit;
                band.Columns["ParentId"].CellActivation = Activation.NoEdit;
                band.Columns["IsParent"].Hidden = true;
                band.Columns["AddRow"].Hidden = true;       
            }

            // Each LoadData call subscribes the handler again, so repeated loads would run it more
            // than once per edit.
            vo.ugeCls.ugData.CellChange += new CellEventHandler(ugData_CellChange);
        }

        private void ugData_CellChange(object sender, CellEventArgs e)
        {
            // Only reacts to a checkbox cell, whose text is "True" or "False"; Row.Update commits
            // the edit so the bound DataRow sees it before ancestors are marked.
            if (e.Cell.Text == "True" || e.Cell.Text == "False")
            {
                e.Cell.Value = Convert.ToBoolean(e.Cell.Text);
                e.Cell.Row.Update();
                // Unticking does nothing, so IsParent flags set earlier stay set.
                if (Convert.ToBoolean(e.Cell.Value))
                {
                    object parentId = e.Cell.Row.Cells["ParentID"].Value;
                    SetParentRows(parentId);
                }
            }
        }

        /// <summary>
        /// Recurses upward: for a row whose parent chain is 7 → 3 → null, it marks the row with ID
        /// 7 as parent, then ID 3, and stops when ParentID is DBNull.
        /// </summary>
        private void SetParentRows(object parentId)
        {
            if (parentId == DBNull.Value)
                return;

            foreach (DataRow dr in dsObjData.Tables[0].Select(string.Format("ID = {0}", parentId)))
            {
                dr["IsParent"] = true;
                SetParentRows(dr["ParentID"]);
            }
        }
        
        private void AddIntermediateResults(DataTable dtKd)
        {
            if (dtKd.Rows.Count == 0)
                return;

            dtKd.BeginLoadData();

            // The root is taken as the row with the smallest CodeStr; its direct children are
            // regrouped below.
            DataRow drRoot = dtKd.Select(string.Empty, "CodeStr ASC")[0];
            string parentID;

            foreach (DataRow dr in dtKd.Select(string.Format("ParentID = {0}", drRoot["ID"])))
            {
                // Characters 4–6 of the code pick the group, e.g. a code whose characters 4–6 are
                // "105" moves under the -1 total, and one with "201" moves under -2.
                parentID = dr["CodeStr"].ToString().Substring(3,3);
                switch(parentID)
                {
                    case "101":
                    case "102":
                    case "103":
                    case "104":
                    case "105":
                    case "106":
                    case "107":
                    case "108":
                    case "109":
                        dr["ParentID"] = -1;
                        break;
                    default:
                        dr["ParentID"] = -2;
                        break;                    
                }
            }

            // The synthetic totals use IDs -1 and -2, matching the ParentID values assigned above,
            // and hang under the root. The query's id > 0 filter keeps them from colliding with
            // loaded rows.
            DataRow taxIncomesRow = dtKd.NewRow();
            taxIncomesRow["CodeStr"] = string.Empty;
            taxIncomesRow["Name"] = "Всего налоговых доходов";
            taxIncomesRow["ParentID"] = drRoot["ID"];
            taxIncomesRow["ID"] = -1;
            dtKd.Rows.Add(taxIncomesRow);

            DataRow nonTaxIncomesRow = dtKd.NewRow();
            nonTaxIncomesRow["CodeStr"] = string.Empty;
            nonTaxIncomesRow["Name"] = "Всего неналоговых доходов";
            nonTaxIncomesRow["ParentID"] = drRoot["ID"];
            nonTaxIncomesRow["ID"] = -2;
            dtKd.Rows.Add(nonTaxIncomesRow);
            dtKd.EndLoadData();
        }
    }
}
