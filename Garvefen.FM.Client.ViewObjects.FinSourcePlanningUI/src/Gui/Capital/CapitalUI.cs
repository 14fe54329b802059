/*
 * Drives the capital grid view and its detail grids, on top of the shared FinSourcePlanningUI
 * controller. Initialize creates the CapitalServer, hooks the master grid events, and builds the
 * toolbar: the operation commands, the transfer button and the Calculate popup. When a master or
 * detail cell changes, the row's other values are recomputed: the exchange rate comes from
 * d_S_ExchangeRate or a picker, and sums, counts, days, period class and coupon amounts are
 * derived from it. Row colour, the status button and which cells can be edited all follow
 * RefStatusPlan and RefOKV. Permission checks and the current variant decide whether the view is
 * read-only and how the transfer button looks.
 */
using System;
using System.Data;
using Garvefen.FM.Common;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.BaseCls;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands.CapitalCommands;
using Garvefen.FM.Client.Workplace.Services;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.ServerLibrary.FinSourcePlanning;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Capital
{
    /// <summary>
    /// Реализация контроллера для представления "Капитал"
    /// </summary>
    public class CapitalUI : FinSourcePlanningUI
    {
        /// <summary>
        /// Capital server
        /// </summary>
        public CapitalServer CapitalServer { get; set; }

        /// <summary>
        /// Keeps no state of its own. CapitalServer stays null until Initialize runs.
        /// </summary>
        public CapitalUI(IFinSourceBaseService service, string key) :
            base(service, key)
        {
        }

        /// <summary>
        /// Инициализация контрола
        /// </summary>
        public override void Initialize()
        {
            // The base setup runs first. Every line below then casts ViewCtrl to BaseClsView and
            // hooks its master grid, so any other view type fails with an InvalidCastException.
            // The CapitalServer made next is the one handed to the calculate command further down.
            base.Initialize();

            //Создание объекта сервера
            CapitalServer = new CapitalServer();

            ((BaseClsView)ViewCtrl).ugeCls.OnInitializeRow += ugeCls_OnInitializeRow;
            ((BaseClsView)ViewCtrl).ugeCls.OnGridInitializeLayout += ugeCls_OnGridInitializeLayout;

            ((BaseClsView) ViewCtrl).ugeCls.OnCellChange += ugeCls_OnCellChange;
            ((BaseClsView) ViewCtrl).ugeCls.ugData.AfterCellUpdate += uge_AfterCellUpdate;

            // Fetches the toolbar by its key. All tools added below go onto this one toolbar.
            UltraToolbar finSrceToolbar = ((BaseClsView) ViewCtrl).ugeCls.utmMain.Toolbars["FinSourcePlanning"];
            // Each of the five operation commands is attached under the same "OperationsList"
            // entry, so they appear together in one group.
            CommandService.AttachToolbarTool(new AllocationPlanCommand(), finSrceToolbar, "OperationsList");
            CommandService.AttachToolbarTool(new PayingOffNominalPlanCommand(), finSrceToolbar, "OperationsList");
            CommandService.AttachToolbarTool(new FillServicePlanCommand(), finSrceToolbar, "OperationsList");
            CommandService.AttachToolbarTool(new FillPercentsCommand(), finSrceToolbar, "OperationsList");
            CommandService.AttachToolbarTool(new FillTranshCommand(), finSrceToolbar, "OperationsList");

            // The two tab handlers and the detail layout handler are subscribed on this
            // controller. The layout handler is where the detail grid gets its summaries and its
            // own AfterCellUpdate handler.
            DetailsSelectedTabChanging += CreditIncomeUI_DetailsSelectedTabChanging;
            DetailsSelectedTabChanged += CreditIncomeUI_DetailsSelectedTabChanged;
            DetailGridInitializeLayout += OnDetailGridInitializeLayout;

            // UpdateToolbar and SetTransfertContractButton later look up a tool keyed
            // "VariantTransfer" and change its image, tooltip, visibility and enabled state from
            // the current variant and the row status.
            ButtonTool tl = CommandService.AttachToolbarTool(new CapitalVariantTransfer(), finSrceToolbar);
            tl.SharedProps.AppearancesSmall.Appearance.Image = Resources.ru.transfert;

            // The popup must be added to the toolbar manager's Tools collection before the toolbar
            // can add it by the key "Calculate".
            PopupMenuTool popup = new PopupMenuTool("Calculate");
            popup.SharedProps.Caption = "Расчет";
            popup.SharedProps.DisplayStyle = ToolDisplayStyle.ImageAndText;
            // Uses the same image index as the Calculate button added below, so the popup and its
            // button look alike.
            popup.SharedProps.AppearancesSmall.Appearance.Image = il.Images[0];
            ((BaseClsView) ViewCtrl).ugeCls.utmMain.Tools.Add(popup);
            // Placed after the popup is registered with the manager, because AddTool refers to the
            // tool only by its key.
            finSrceToolbar.Tools.AddTool("Calculate");

            //Добавление кнопки Расчет
            ButtonTool ct =
                CommandService.AttachToolbarTool(new CalculateCapitalBalanceCommand(CapitalServer), finSrceToolbar,"Calculate");
            // The calculate command is attached under the "Calculate" entry with CapitalServer. It
            // shows both its text and the shared image.
            ct.SharedProps.DisplayStyle = ToolDisplayStyle.ImageAndText;
            ct.SharedProps.AppearancesSmall.Appearance.Image = il.Images[0];
        }

        #region Обработчики событий

        /// <summary>
        /// Runs after each committed master cell edit. It recomputes dependent values in the
        /// underlying DataRow and refreshes the status button when the status changes.
        /// </summary>
        private void uge_AfterCellUpdate(object sender, CellEventArgs e)
        {
            // Only rows whose activation is AllowEdit are processed, so read-only or disabled rows
            // never have values recomputed.
            if (e.Cell.Row.Activation != Activation.AllowEdit) return;
            UltraGridRow row = e.Cell.Row;
            // The template add-row is skipped. It has no stored data row yet to write derived
            // values into.
            if (row.IsAddRow) return;

            // Takes the data row of the grid's active row, which is the edited row whenever the
            // edit came through the active row. UpdateCell does nothing if this is null.
            DataRow activeRow = GetActiveDataRow();
            UpdateCell(e.Cell.Column.Key, activeRow);

            // The column key is compared case-insensitively. Only a status change redraws the
            // PlanStatus button image and tooltip.
            if (String.Compare(e.Cell.Column.Key, "RefStatusPlan", true) == 0)
            {
                SetContractStatus(row);
            }
        }

        /// <summary>
        /// Автоподстановка курса валюты
        /// </summary>
        /// <param name="cellKey">имя ячейки</param>
        /// <param name="activeDataRow">выделенная строка в гриде</param>
        private void UpdateCell(string cellKey, DataRow activeDataRow)
        {
            // With no data row there is nothing to read or update.
            if (activeDataRow == null) return;
            
            // A null currency is stored as -1 here. The checks below therefore treat "no currency"
            // and -1 alike.
            int refOKV = activeDataRow.IsNull("RefOKV")
                             ? -1
                             : Convert.ToInt32(activeDataRow["RefOKV"]);

            // The rate lookup runs only when RefOKV itself was edited and holds a value other than
            // -1 and 643. For other columns and values, only the calculations further down can
            // apply.
            if (String.Compare(cellKey, "RefOKV", true) == 0 &&
                refOKV != -1 &&
                refOKV != 643)
            {
                //курс валюты
                using (IDatabase db = Workplace.ActiveScheme.SchemeDWH.DB)
                {
                    // The '?' placeholders are bound in order: first the currency, then today's
                    // date. The rate must therefore be fixed for exactly today.
                    string sqlText = "select ExchangeRate from d_S_ExchangeRate where RefOKV = ? and DateFixing = ?";
                    object res = db.ExecQuery(sqlText, QueryResultTypes.Scalar,
                        new DbParameterDescriptor("RefOKV", activeDataRow[cellKey]),
                        new DbParameterDescriptor("DateFixing", DateTime.Today));
                    // When today's rate exists it is written and the method returns. No
                    // recalculation of sums runs on this path.
                    if (res != null && !(res is DBNull))
                    {
                        activeDataRow["ExchangeRate"] = Convert.ToDecimal(res);
                        return;
                    }
                    else
                    {
                        // If there is no rate for today, the code counts how many rates exist for
                        // this currency at all. The picker is offered only when at least one
                        // exists; otherwise nothing is filled in, and the later branches don't
                        // match the RefOKV key.
                        int res2 = Convert.ToInt32(db.ExecQuery("select Count(ID) from d_S_ExchangeRate where RefOKV = ?", QueryResultTypes.Scalar, new DbParameterDescriptor("RefOKV", activeDataRow[cellKey])));
                        if (res2 > 0)
                        {
                            object[] newValues = new object[2];
                            // GetExchangeRate fills newValues in the order of the requested
                            // columns: index 0 is the rate, index 1 is the forecast flag. It
                            // returns true only when a value was chosen.
                            if (GetExchangeRate(refOKV, new[] { "EXCHANGERATE", "IsPrognozExchRate" }, ref newValues))
                            {
                                activeDataRow["ExchangeRate"] = newValues[0];

                                // The forecast flag is written only if the table has that column,
                                // so tables without it still accept the rate.
                                if (activeDataRow.Table.Columns.Contains("IsPrognozExchRate"))
                                {
                                    activeDataRow["IsPrognozExchRate"] = newValues[1];
                                }

                                // An empty CurrencySum is seeded from Sum, but only when Sum is
                                // filled. An existing CurrencySum is never overwritten.
                                if (activeDataRow.IsNull("CurrencySum") && !activeDataRow.IsNull("Sum"))
                                {
                                    activeDataRow["CurrencySum"] = activeDataRow["Sum"];
                                }
                            }
                        }
                    }
                }
            }
            // подсчет суммы и номинала
            decimal exchangeRate = activeDataRow.IsNull("ExchangeRate")
                                       ? 0
                                       : Convert.ToDecimal(activeDataRow["ExchangeRate"]);
            // Runs when the exchange rate is edited and a currency is set. Each base amount
            // becomes its currency amount times the rate. Example: CurrencySum 1000,
            // DiscountCurrency 40 and NominalCurrency 10 at rate 2.5 give Sum 2500, Discount 100
            // and Nominal 25. Empty currency amounts, or an empty rate, count as 0, which sets the
            // results to 0.
            if (String.Compare(cellKey, "EXCHANGERATE", true) == 0 && refOKV != -1)
            {
                decimal currencySum = activeDataRow.IsNull("CurrencySum")
                                          ? 0
                                          : Convert.ToDecimal(activeDataRow["CurrencySum"]);
                decimal discountCurrency = activeDataRow.IsNull("DiscountCurrency")
                                               ? 0
                                               : Convert.ToDecimal(activeDataRow["DiscountCurrency"]);
                decimal nominalCurrency = activeDataRow.IsNull("NominalCurrency")
                                              ? 0
                                              : Convert.ToDecimal(activeDataRow["NominalCurrency"]);
                activeDataRow["Sum"] = currencySum * exchangeRate;
                activeDataRow["Discount"] = discountCurrency * exchangeRate;
                activeDataRow["Nominal"] = nominalCurrency * exchangeRate;
            }
            // Count is the number of units: the amount divided by Nominal and rounded. Nominal
            // must be filled. It is first converted to a whole number, so 999.5 becomes 1000 under
            // Convert.ToInt64's round-half-to-even rule.
            if (String.Compare(cellKey, "Nominal", true) == 0 ||
                String.Compare(cellKey, "Sum", true) == 0 ||
                String.Compare(cellKey, "CurrencySum", true) == 0)
            {
                // With no currency, or with 643, Sum is divided by Nominal. Example: Sum 10500 and
                // Nominal 1000 give 10.5, and Math.Round's default banker's rounding makes Count
                // 10, while 11.5 would give 12.
                if (refOKV == -1 || refOKV == 643)
                {
                    decimal sum = activeDataRow.IsNull("Sum") ? 0 : Convert.ToDecimal(activeDataRow["Sum"]);
                    long count = Convert.ToInt64(Math.Round((sum / Convert.ToInt64(activeDataRow["Nominal"]))));
                    activeDataRow["Count"] = count;
                }
                else
                {
                    // For any other currency, CurrencySum is divided by Nominal instead.
                    // CurrencySum is read without a null check, so it must be filled, or
                    // Convert.ToDecimal throws on DBNull.
                    decimal currencySum = Convert.ToDecimal(activeDataRow["CurrencySum"]);
                    long count = Convert.ToInt64(Math.Round((currencySum / Convert.ToInt64(activeDataRow["Nominal"]))));
                    activeDataRow["Count"] = count;
                }
            }
            // Editing either date recomputes CurrencyBorrow, but only when both dates are filled.
            if (String.Compare(cellKey, "DateDischarge", true) == 0 ||
                String.Compare(cellKey, "StartDate", true) == 0)
            {
                if (!activeDataRow.IsNull("DateDischarge") && !activeDataRow.IsNull("StartDate"))
                {
                    DateTime startD = Convert.ToDateTime(activeDataRow["StartDate"]);
                    DateTime endD = Convert.ToDateTime(activeDataRow["DateDischarge"]);
                    // This is the whole number of days between the dates. Example: StartDate 1 Jan
                    // and DateDischarge 1 Mar of a non-leap year give 59. A discharge date before
                    // the start gives a negative count.
                    activeDataRow["CurrencyBorrow"] = (endD - startD).Days;
                }
            }
        }

        
        /// <summary>
        /// Автоподстановка курса валюты
        /// </summary>
        /// <param name="cellKey">имя ячейки</param>
        /// <param name="activeDataRow">выделенная строка в гриде</param>
        private void UpdateDetailCell(string cellKey, DataRow activeDataRow)
        {
            // Same currency handling as UpdateCell, but applied to a row of the active detail
            // table. A null row is ignored.
            if (activeDataRow == null) return;

            // Detail tables without a RefOKV column take no currency-based recalculation at all.
            // This includes the coupon block further down.
            if (!activeDataRow.Table.Columns.Contains("RefOKV"))
                return;

            // A null currency becomes -1, as in the master handler.
            int refOKV = activeDataRow.IsNull("RefOKV")
                             ? -1
                             : Convert.ToInt32(activeDataRow["RefOKV"]);

            // The rate is looked up only when the detail's RefOKV was edited and is neither -1 nor
            // 643.
            if (String.Compare(cellKey, "RefOKV", true) == 0 &&
                refOKV != -1 &&
                refOKV != 643)
            {
                //курс валюты
                using (IDatabase db = Workplace.ActiveScheme.SchemeDWH.DB)
                {
                    // Positional parameters: first the currency, then today's date.
                    string sqlText = "select ExchangeRate from d_S_ExchangeRate where RefOKV = ? and DateFixing = ?";
                    object res = db.ExecQuery(sqlText, QueryResultTypes.Scalar,
                        new DbParameterDescriptor("RefOKV", activeDataRow[cellKey]),
                        new DbParameterDescriptor("DateFixing", DateTime.Today));
                    // Today's rate is applied and the method returns, skipping every calculation
                    // below.
                    if (res != null && !(res is DBNull))
                    {
                        activeDataRow["ExchangeRate"] = Convert.ToDecimal(res);
                        return;
                    }
                    else
                    {
                        // Without today's rate, the picker is offered only if the currency has any
                        // stored rate.
                        int res2 = Convert.ToInt32(db.ExecQuery("select Count(ID) from d_S_ExchangeRate where RefOKV = ?", QueryResultTypes.Scalar, new DbParameterDescriptor("RefOKV", activeDataRow[cellKey])));
                        if (res2 > 0)
                        {
                            object[] newValues = new object[2];
                            // newValues[0] receives the rate and newValues[1] the forecast flag,
                            // in the order the column names are passed.
                            if (GetExchangeRate(refOKV, new[] { "EXCHANGERATE", "IsPrognozExchRate" }, ref newValues))
                            {
                                activeDataRow["ExchangeRate"] = newValues[0];

                                // The forecast flag is optional per table.
                                if (activeDataRow.Table.Columns.Contains("IsPrognozExchRate"))
                                {
                                    activeDataRow["IsPrognozExchRate"] = newValues[1];
                                }

                                // CurrencySum is copied from Sum only when it is empty and Sum is
                                // filled.
                                if (activeDataRow.IsNull("CurrencySum") && !activeDataRow.IsNull("Sum"))
                                {
                                    activeDataRow["CurrencySum"] = activeDataRow["Sum"];
                                }
                            }
                        }
                    }
                }
            }
            // подсчет суммы и номинала
            decimal exchangeRate = activeDataRow.IsNull("ExchangeRate")
                                       ? 0
                                       : Convert.ToDecimal(activeDataRow["ExchangeRate"]);
            // After a rate edit, Sum, Discount and Nominal are recomputed as currency amount times
            // rate. Empty values count as 0.
            if (String.Compare(cellKey, "EXCHANGERATE", true) == 0 && refOKV != -1)
            {
                decimal currencySum = activeDataRow.IsNull("CurrencySum")
                                          ? 0
                                          : Convert.ToDecimal(activeDataRow["CurrencySum"]);
                decimal discountCurrency = activeDataRow.IsNull("DiscountCurrency")
                                               ? 0
                                               : Convert.ToDecimal(activeDataRow["DiscountCurrency"]);
                decimal nominalCurrency = activeDataRow.IsNull("NominalCurrency")
                                              ? 0
                                              : Convert.ToDecimal(activeDataRow["NominalCurrency"]);
                activeDataRow["Sum"] = currencySum * exchangeRate;
                activeDataRow["Discount"] = discountCurrency * exchangeRate;
                activeDataRow["Nominal"] = nominalCurrency * exchangeRate;
            }
            // Only for this one detail object, the row amount is computed from the master row's
            // nominal, the quantity and a percentage of nominal.
            if (activeDetailObject.ObjectKey == "b4576b34-a1b5-4368-b731-a386118a9672")
            {
                // The nominal and the fallback count come from the master grid's active row, not
                // from the detail row.
                DataRow masterRow = GetActiveDataRow();
                // The key must equal either "Quantity" or "PercentNom".
                if (String.Compare(cellKey, "Quantity", true) == 0 ||
                    String.Compare(cellKey, "PercentNom", true) == 0)
                {
                    // An empty Quantity falls back to the master's Count. That Count must then be
                    // filled, or the conversion throws.
                    int quantity = activeDataRow.IsNull("Quantity") ? Convert.ToInt32(masterRow["Count"]) : Convert.ToInt32(activeDataRow["Quantity"]);
                    decimal percentNom = activeDataRow.IsNull("PercentNom") ? 0 : Convert.ToDecimal(activeDataRow["PercentNom"]);
                    decimal nominal = 0;
                    // With no currency or 643, Sum is computed from the master's Nominal. Example:
                    // Nominal 1000, Quantity 50 and PercentNom 98.5 give 1000 × 50 × 98.5 / 100 =
                    // 49250. The method then returns, so CurrencySum is left alone.
                    if (refOKV == -1 || refOKV == 643)
                    {
                        nominal = masterRow.IsNull("Nominal") ? 0 : Convert.ToDecimal(masterRow["Nominal"]);
                        activeDataRow["Sum"] = nominal * quantity * percentNom / 100;
                        return;
                    }
                    // For other currencies, the same formula uses NominalCurrency and writes
                    // CurrencySum instead of Sum.
                    nominal = masterRow.IsNull("NominalCurrency") ? 0 : Convert.ToDecimal(masterRow["NominalCurrency"]);
                    activeDataRow["CurrencySum"] = nominal * quantity * percentNom / 100;
                }
            }
        }

        /// <summary>
        /// The base handler runs first. Then this handles two cell buttons: the status picker and
        /// the exchange-rate picker.
        /// </summary>
        protected override void ugeCls_OnClickCellButton(object sender, CellEventArgs e)
        {
            base.ugeCls_OnClickCellButton(sender, e);

            // A chosen status is written into RefStatusPlan, and Update commits the row so the
            // change reaches the data source.
            if (String.Compare(e.Cell.Column.Key, "PlanStatus", true) == 0)
            {
                object[] newValues = new object[1];
                if (GetCapitalStatusPlan(ref newValues))
                {
                    e.Cell.Row.Cells["RefStatusPlan"].Value = newValues[0];
                    e.Cell.Row.Update();
                }
            }

            // Past this point only the exchange-rate button is handled. The column is matched by
            // its source name, not its grid key.
            if (String.Compare(Components.UltraGridEx.GetSourceColumnName(e.Cell.Column.Key), "EXCHANGERATE", true) != 0)
                return;

            // An empty currency cell leaves the picker closed.
            if (e.Cell.Row.Cells["REFOKV"].Value is DBNull)
                return;
            // The currency is read from the grid cell, so the picker is limited to that currency's
            // rates.
            int refOKV = Convert.ToInt32(e.Cell.Row.Cells["REFOKV"].Value);
            object[] oldValues = new object[2];
            
            // The picker fills oldValues with the rate and the forecast flag. Only the rate is
            // written back into the cell here.
            if (GetExchangeRate(refOKV, new[]{"EXCHANGERATE", "IsPrognozExchRate"}, ref oldValues))
            {
                e.Cell.Row.Cells["EXCHANGERATE"].Value = oldValues[0];

                // An empty CurrencySum is filled from Sum so the currency amount isn't left blank
                // once a rate is set.
                if (e.Cell.Row.Cells["CurrencySum"].Value is DBNull && !(e.Cell.Row.Cells["Sum"].Value is DBNull))
                {
                    e.Cell.Row.Cells["CurrencySum"].Value = e.Cell.Row.Cells["Sum"].Value;
                }
            }
        }

        /// <summary>
        /// Detail-grid copy of the exchange-rate button handling. The base handler runs first, and
        /// only the EXCHANGERATE column continues.
        /// </summary>
        protected override void ugeDetail_OnClickCellButton(object sender, CellEventArgs e)
        {
            base.ugeDetail_OnClickCellButton(sender, e);

            if (String.Compare(Components.UltraGridEx.GetSourceColumnName(e.Cell.Column.Key), "EXCHANGERATE", true) != 0)
                return;

            // Without a currency the picker is not opened.
            if (e.Cell.Row.Cells["REFOKV"].Value is DBNull)
                return;
            int refOKV = Convert.ToInt32(e.Cell.Row.Cells["REFOKV"].Value);
            object[] oldValues = new object[2];

            // A chosen rate goes into the detail cell. CurrencySum is seeded from Sum when it is
            // empty.
            if (GetExchangeRate(refOKV, new[] { "EXCHANGERATE", "IsPrognozExchRate" }, ref oldValues))
            {
                e.Cell.Row.Cells["EXCHANGERATE"].Value = oldValues[0];

                if (e.Cell.Row.Cells["CurrencySum"].Value is DBNull && !(e.Cell.Row.Cells["Sum"].Value is DBNull))
                {
                    e.Cell.Row.Cells["CurrencySum"].Value = e.Cell.Row.Cells["Sum"].Value;
                }
            }
        }

        /// <summary>
        /// Обработка события инициализации строки
        /// </summary>
        internal override void ugeCls_OnInitializeRow(Object sender, InitializeRowEventArgs e)
        {
            // Runs for each master row as the grid sets it up. It sets the row colour, which cells
            // can be edited, and the status button.
            UltraGridRow grdRow = e.Row;

            // Only data rows are coloured. Group-by and other non-data rows keep their own look.
            if (grdRow.IsDataRow)
            {
                // The colour starts as white each time, so a row whose status changes back is
                // repainted. Status 1 gives light green, 2 and 3 give light gray, and every other
                // value, or no status, stays white.
                Color backColor = Color.White;
                if (!(grdRow.Cells["RefStatusPlan"].Value is DBNull))
                {
                    switch (Convert.ToInt32(grdRow.Cells["RefStatusPlan"].Value))
                    {
                            // Принят
                        case 1:
                            backColor = Color.LightGreen;
                            break;

                            // Не принят, закрыт
                        case 2:
                        case 3:
                            backColor = Color.LightGray;
                            break;
                    }
                }
                grdRow.Appearance.BackColor = backColor;
            }    
            // Editing is split by currency. With RefOKV -1, the plain Nominal, Sum and Discount
            // columns follow the row's activation, while the currency columns become ActivateOnly
            // and ExchangeRate becomes NoEdit. For every other value, 643 included, the reverse
            // holds. Rows with no currency keep their previous cell settings.
            if (!(grdRow.Cells["RefOKV"].Value is DBNull))
            {
                int refOKV = Convert.ToInt32(grdRow.Cells["RefOKV"].Value);

                e.Row.Cells["Nominal"].Activation = refOKV != -1 ? Activation.ActivateOnly : e.Row.Activation;
                e.Row.Cells["NominalCurrency"].Activation = refOKV == -1 ? Activation.ActivateOnly : e.Row.Activation;
                e.Row.Cells["ExchangeRate"].Activation = refOKV == -1 ? Activation.NoEdit : e.Row.Activation;
                e.Row.Cells["Sum"].Activation = refOKV != -1 ? Activation.ActivateOnly : e.Row.Activation;
                e.Row.Cells["CurrencySum"].Activation = refOKV == -1 ? Activation.ActivateOnly : e.Row.Activation;
                e.Row.Cells["Discount"].Activation = refOKV != -1 ? Activation.ActivateOnly : e.Row.Activation;
                e.Row.Cells["DiscountCurrency"].Activation = refOKV == -1 ? Activation.ActivateOnly : e.Row.Activation;
            }

            // Refreshes the PlanStatus button for the row after colouring and activation are set.
            SetContractStatus(grdRow);
        }

        /// <summary>
        /// Styles the EXCHANGERATE column of the first band through UltraGridHelper. Button clicks
        /// in that column reach the rate picker in ugeCls_OnClickCellButton.
        /// </summary>
        private static void ugeCls_OnGridInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            UltraGridHelper.SetLikelyEditButtonColumnsStyle(e.Layout.Bands[0].Columns["EXCHANGERATE"], 0);
        }

        /// <summary>
        /// Runs while a date is being typed. It reads the cell's Text because Value is not
        /// committed yet, and recomputes the capital period class once both dates are known.
        /// </summary>
        void ugeCls_OnCellChange(object sender, CellEventArgs e)
        {
            UltraGridCell cell = e.Cell;
            DateTime dateStart;
            // When StartDate changes, its text is paired with the stored ENDDATE.
            if(String.Compare(((IKeyedSubObject) cell.Column).Key, "STARTDATE", true) == 0)
            {
                try
                {
                    // Text that can't be read as a date becomes MinValue, and the period is then
                    // left unchanged.
                    dateStart = Convert.ToDateTime(e.Cell.Text);
                }
                catch (FormatException)
                {
                    dateStart = DateTime.MinValue;
                }
                // ENDDATE must be filled; its value is cast straight to DateTime.
                if (!(cell.Row.Cells["ENDDATE"].Value is DBNull) && dateStart != DateTime.MinValue)
                {
                    ChangePeriod(dateStart, (DateTime)cell.Row.Cells["ENDDATE"].Value, cell.Row);
                }
            }
            // When ENDDATE changes, the same variable holds the typed end date and is paired with
            // the stored STARTDATE.
            if(String.Compare(((IKeyedSubObject)cell.Column).Key, "ENDDATE", true) == 0)
            {
                try
                {
                    dateStart = Convert.ToDateTime(e.Cell.Text);
                }
                catch (FormatException)
                {
                    dateStart = DateTime.MinValue;
                }
                if (!(cell.Row.Cells["STARTDATE"].Value is DBNull) && dateStart != DateTime.MinValue)
                {
                    ChangePeriod((DateTime)cell.Row.Cells["STARTDATE"].Value, dateStart, cell.Row);
                }
            }
        }
        
        /// <summary>
        /// Turns the span between two dates into a period class written into RefCapPer: 1 up to one
        /// year, 2 above one and up to five, 3 above five and up to thirty. Longer spans give 0.
        /// </summary>
        private static void ChangePeriod(DateTime startDate, DateTime endDate, UltraGridRow row)
        {
            int refCapPer = 0;
            // A whole number of days. It is negative when the end date comes before the start,
            // which still falls into class 1.
            int days = (endDate - startDate).Days;
            // Years are rounded to two places before the comparison. So 365 and 366 days (1.00)
            // give class 1, 367 days (1.0055 becomes 1.01) give class 2, and 1826 days (5.0027
            // becomes 5.00) still give class 2.
            double years = Math.Round(days / 365.00, 2, MidpointRounding.AwayFromZero);
            if (years <= 1.00)
            {
                refCapPer = 1;
            }
            else if (years > 1.00 && years <= 5.00)
            {
                refCapPer = 2;
            }
            else if (years > 5.00 && years <= 30.00)
            {
                refCapPer = 3;
            }
            row.Cells["RefCapPer"].Value = refCapPer;
        }

        // обработка события перед изменением текущей вкладки
        private void CreditIncomeUI_DetailsSelectedTabChanging(object sender, SelectedTabChangingEventArgs e)
        {
            if (e.Tab == null) return;
            if (e.Tab.TabPage.Controls.Count == 0) return;
            Control ctrl = e.Tab.TabPage.Controls[0];
        }

        // обработка события изменения текущей вкладки
        private void CreditIncomeUI_DetailsSelectedTabChanged(object sender, SelectedTabChangedEventArgs e)
        {
            if (e.Tab.TabPage.Controls.Count == 0) return;
            Control ctrl = e.Tab.TabPage.Controls[0];
        }

        /// <summary>
        /// Sets which cells of a detail row can be edited. It uses the currency of the master
        /// grid's active row, not the detail row's own value.
        /// </summary>
        protected override void InitializeDetailRow(Object sender, InitializeRowEventArgs e)
        {
            UltraGridRow grdRow = e.Row;

            if (grdRow.Cells.Exists("RefOKV"))
            {
                UltraGridRow activeRow = UltraGridHelper.GetActiveRowCells(((BaseClsView)ViewCtrl).ugeCls.ugData);
                // The master row's RefOKV must be filled, since a DBNull value can't be converted.
                int refOKV = Convert.ToInt32(activeRow.Cells["RefOKV"].Value);

                // Same split as for master rows: with -1, the plain Sum, Price and Discount
                // columns follow the row's activation, and their currency columns are
                // ActivateOnly. Any other value reverses this.
                if (grdRow.Cells.Exists("Sum"))
                    grdRow.Cells["Sum"].Activation = refOKV != -1 ? Activation.ActivateOnly : grdRow.Activation;
                if (grdRow.Cells.Exists("CurrencySum"))
                {
                    grdRow.Cells["CurrencySum"].Activation = refOKV == -1 ? Activation.ActivateOnly : grdRow.Activation;
                    // ExchangeRate is assumed to be present whenever CurrencySum is; only
                    // CurrencySum's existence is checked.
                    grdRow.Cells["ExchangeRate"].Activation = refOKV == -1 ? Activation.NoEdit : grdRow.Activation;
                }
                if (grdRow.Cells.Exists("Price"))
                    grdRow.Cells["Price"].Activation = refOKV != -1 ? Activation.ActivateOnly : grdRow.Activation;
                if (grdRow.Cells.Exists("CurrencyPrice"))
                    grdRow.Cells["CurrencyPrice"].Activation = refOKV == -1 ? Activation.ActivateOnly : grdRow.Activation;
                if (grdRow.Cells.Exists("Discount"))
                    grdRow.Cells["Discount"].Activation = refOKV != -1 ? Activation.ActivateOnly : grdRow.Activation;
                if (grdRow.Cells.Exists("DiscountCurrency"))
                    grdRow.Cells["DiscountCurrency"].Activation = refOKV == -1 ? Activation.ActivateOnly : grdRow.Activation;
            }
        }

        /// <summary>
        /// Fills a newly inserted detail row from the master's active row: first its currency, then
        /// up to three classifier references.
        /// </summary>
        protected override void AfterDetailRowInsert(object sender, UltraGridRow row)
        {
            if (row.Cells.Exists("RefOKV"))
            {
                UltraGridRow activeRow = UltraGridHelper.GetActiveRowCells(((BaseClsView) ViewCtrl).ugeCls.ugData);
                int refOKV = Convert.ToInt32(activeRow.Cells["RefOKV"].Value);
                // The detail row inherits the master currency. The activation rules above and the
                // calculations in UpdateDetailCell depend on this value.
                row.Cells["RefOKV"].Value = refOKV;
            }

            if (row.Cells.Exists("RefKIF"))
            {
                // Each reference is resolved on the server from the detail object key, a fixed
                // classifier key, the current data source and the master currency. The master's
                // RefOKV must be filled.
                row.Cells["RefKIF"].Value = Workplace.ActiveScheme.FinSourcePlanningFace.GetCapitalClassifierRef(activeDetailObject.ObjectKey, "a531f087-b785-4ab6-8934-6f7f29ea4660", base.CurrentDataSourceID,
                                                                                           Convert.ToInt32(
                                                                                               base.GetActiveDataRow()[
                                                                                                   "RefOKV"]));
            }
            if (row.Cells.Exists("RefEKR"))
            {
                row.Cells["RefEKR"].Value = Workplace.ActiveScheme.FinSourcePlanningFace.GetCapitalClassifierRef(activeDetailObject.ObjectKey, "0c63afa9-b543-4c0c-98a9-9c290cd7ccb0", base.CurrentDataSourceID,
                                                                                           Convert.ToInt32(
                                                                                               base.GetActiveDataRow()[
                                                                                                   "RefOKV"]));
            }
            if (row.Cells.Exists("RefR"))
            {
                row.Cells["RefR"].Value = Workplace.ActiveScheme.FinSourcePlanningFace.GetCapitalClassifierRef(activeDetailObject.ObjectKey, "af4d2936-ebba-4355-8b4f-f1e05e236c88", base.CurrentDataSourceID,
                                                                                           Convert.ToInt32(
                                                                                               base.GetActiveDataRow()[
                                                                                                   "RefOKV"]));
            }
        }

        /// <summary>
        /// Sets up each detail grid as its layout is built. It hooks ug_AfterCellUpdate and adds
        /// bottom summaries for the amount and count columns present in the detail table.
        /// </summary>
        private void OnDetailGridInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            UltraGrid grid = (UltraGrid)sender;
            grid.AfterCellUpdate += ug_AfterCellUpdate;
            grid.DisplayLayout.Override.SummaryDisplayArea = SummaryDisplayAreas.Bottom;

            // A column gets a summary only if it exists in the first detail table. Its summary is
            // built on the matching column of the grid's first band.
            if (dsDetail.Tables[0].Columns.Contains("Sum"))
            {
                SummarySettings summarySettings =
                    grid.DisplayLayout.Bands[0].Summaries.Add(SummaryType.Sum, grid.DisplayLayout.Bands[0].Columns["Sum"]);
                // The amount format shows group separators and two to three decimals: 1234567.8
                // displays as 1,234,567.80 with the current culture's separators.
                summarySettings.DisplayFormat = "{0:##,##0.00#}";
                summarySettings.Appearance.TextHAlign = HAlign.Right;
            }

            if (dsDetail.Tables[0].Columns.Contains("CurrencySum"))
            {
                SummarySettings summarySettings =
                    grid.DisplayLayout.Bands[0].Summaries.Add(SummaryType.Sum, grid.DisplayLayout.Bands[0].Columns["CurrencySum"]);
                summarySettings.DisplayFormat = "{0:##,##0.00#}";
                summarySettings.Appearance.TextHAlign = HAlign.Right;
            }

            if (dsDetail.Tables[0].Columns.Contains("Quantity"))
            {
                SummarySettings summarySettings =
                    grid.DisplayLayout.Bands[0].Summaries.Add(SummaryType.Sum, grid.DisplayLayout.Bands[0].Columns["Quantity"]);
                // Quantity is a whole-number total with group separators.
                summarySettings.DisplayFormat = "{0:##,##0}";
                summarySettings.Appearance.TextHAlign = HAlign.Right;
            }

            if (dsDetail.Tables[0].Columns.Contains("SumFine"))
            {
                SummarySettings summarySettings =
                    grid.DisplayLayout.Bands[0].Summaries.Add(SummaryType.Sum, grid.DisplayLayout.Bands[0].Columns["SumFine"]);
                summarySettings.DisplayFormat = "{0:##,##0.00#}";
                summarySettings.Appearance.TextHAlign = HAlign.Right;
            }

            if (dsDetail.Tables[0].Columns.Contains("SumFine"))
            {
                SummarySettings summarySettings =
                    grid.DisplayLayout.Bands[0].Summaries.Add(SummaryType.Sum, grid.DisplayLayout.Bands[0].Columns["SumFine"]);
                summarySettings.DisplayFormat = "{0:##,##0.00#}";
                summarySettings.Appearance.TextHAlign = HAlign.Right;
            }

            if (dsDetail.Tables[0].Columns.Contains("Cost"))
            {
                SummarySettings summarySettings =
                    grid.DisplayLayout.Bands[0].Summaries.Add(SummaryType.Sum, grid.DisplayLayout.Bands[0].Columns["Cost"]);
                summarySettings.DisplayFormat = "{0:##,##0.00#}";
                summarySettings.Appearance.TextHAlign = HAlign.Right;
            }
            if (dsDetail.Tables[0].Columns.Contains("ChargeSum"))
            {
                SummarySettings summarySettings =
                    grid.DisplayLayout.Bands[0].Summaries.Add(SummaryType.Sum, grid.DisplayLayout.Bands[0].Columns["ChargeSum"]);
                summarySettings.DisplayFormat = "{0:##,##0.00#}";
                summarySettings.Appearance.TextHAlign = HAlign.Right;
            }
            if (dsDetail.Tables[0].Columns.Contains("Period"))
            {
                SummarySettings summarySettings =
                    grid.DisplayLayout.Bands[0].Summaries.Add(SummaryType.Sum, grid.DisplayLayout.Bands[0].Columns["Period"]);
                // Period is also summed as a whole number.
                summarySettings.DisplayFormat = "{0:##,##0}";
                summarySettings.Appearance.TextHAlign = HAlign.Right;
            }
            // For this detail object, FactDate is shown as sorted ascending.
            if (activeDetailObject.ObjectKey == "77274309-1858-4719-800b-a20b021b1170")
            {
                e.Layout.Bands[0].Columns["FactDate"].SortIndicator = SortIndicator.Ascending;
            }
        }

        /// <summary>
        /// Replaces the base detail handler. It skips rows that are not AllowEdit and the add-row,
        /// then recomputes the active detail row.
        /// </summary>
        protected override void ugDetailData_AfterCellUpdate(object sender, CellEventArgs e)
        {
            if (e.Cell.Row.Activation != Activation.AllowEdit) return;
            UltraGridRow row = e.Cell.Row;
            if (row.IsAddRow) return;

            // UpdateDetailCell ignores a null row, so an edit with no active detail row does
            // nothing.
            DataRow activeRow = GetActiveDetailRow();

            UpdateDetailCell(e.Cell.Column.Key, activeRow);
        }

        /// <summary>
        /// Second detail edit handler, hooked in OnDetailGridInitializeLayout. It computes Sum for
        /// specific detail objects from the values in the edited row and the master's active row.
        /// </summary>
        private void ug_AfterCellUpdate(object sender, CellEventArgs e)
        {
            UltraGridRow row = e.Cell.Row;
            // Rows that can't be edited are left unchanged.
            if (row.Activation != Activation.AllowEdit) return;
            UltraGridRow grdCapitalRow = UltraGridHelper.GetActiveRowCells(((BaseClsView)ViewCtrl).ugeCls.ugData);
            switch (activeDetailObject.ObjectKey)
            {
                    // Классификация поступлений по КВ
                case "468f2b7d-a43c-49c2-807f-86738fecd8ab":
                    if (String.Compare(e.Cell.Column.Key, "Quantity", true) == 0)
                    {
                        // Sum is the master's Nominal times the new quantity. Example: 1000 × 25 =
                        // 25000. The master Nominal must be filled or the conversion throws.
                        row.Cells["Sum"].Value = Convert.ToDecimal(grdCapitalRow.Cells["Nominal"].Value)*Convert.ToDecimal(e.Cell.Value);
                    }
                    break;

                    // Комиссионные вознаграждения
                case "2ae8e70a-2065-4a8f-bd96-63c6a5f1a018":
                    // Купоны - компоненты займа
                case "bcf56dca-fe9d-492c-b313-57ebcd7e9e96":
                    // The key must equal either "Quantity" or "Price".
                    if ((String.Compare(e.Cell.Column.Key, "Quantity", true) == 0 ||
                         String.Compare(e.Cell.Column.Key, "Price", true) == 0) &&
                        !(row.Cells["Price"].Value is DBNull) && !(row.Cells["Quantity"].Value is DBNull))
                    {
                        // Sum is Price times Quantity once both are filled. Example: 12.5 × 8 =
                        // 100. Until both are set, Sum is not touched.
                        row.Cells["Sum"].Value = Convert.ToDecimal(row.Cells["Price"].Value) *
                                                 Convert.ToDecimal(row.Cells["Quantity"].Value);
                    }
                    break;
            }
        }

        #endregion

        /// <summary>
        /// The base permissions are computed first, then every flag below is overwritten.
        /// </summary>
        public override void CheckClassifierPermissions()
        {
            base.CheckClassifierPermissions();
            // Each right is checked first on the FinSourcePlaning object. If it is denied there,
            // it is checked again on the Capitals object, so either one can grant it.
            allowAddRecord = um.CheckPermissionForSystemObject("FinSourcePlaning", 27002, false);
            allowClearClassifier = um.CheckPermissionForSystemObject("FinSourcePlaning", 27005, false);
            allowDelRecords = um.CheckPermissionForSystemObject("FinSourcePlaning", 27003, false);
            allowEditRecords = um.CheckPermissionForSystemObject("FinSourcePlaning", 27004, false);
            allowImportClassifier = um.CheckPermissionForSystemObject("FinSourcePlaning", 27006, false);
            if (!allowAddRecord)
                allowAddRecord = um.CheckPermissionForSystemObject("Capitals", 28002, false);
            if (!allowClearClassifier)
                allowClearClassifier = um.CheckPermissionForSystemObject("Capitals", 28005, false);
            if (!allowDelRecords)
                allowDelRecords = um.CheckPermissionForSystemObject("Capitals", 28003, false);
            if (!allowEditRecords)
                allowEditRecords = um.CheckPermissionForSystemObject("Capitals", 28004, false);
            if (!allowImportClassifier)
                allowImportClassifier = um.CheckPermissionForSystemObject("Capitals", 28006, false);

            // The view is read-only only when add, delete, edit and import are all denied. The
            // clear right alone does not make the view editable.
            if (!allowAddRecord && !allowDelRecords && !allowEditRecords && !allowImportClassifier)
                viewOnly = true;
            else
                viewOnly = false;
        }


        /// <summary>
        /// Adds nothing beyond the base behaviour.
        /// </summary>
        protected override void AttachDetaiDataComponent(UltraTab tab, IEntityAssociation association)
        {
            base.AttachDetaiDataComponent(tab, association);
        }

        // обновление состояния кнопок на панели инструментов
        public override void UpdateToolbar()
        {
            // After the base update, the transfer tool's image and tooltip are set from the
            // current variant: 0 uses image 9, and every other variant uses image 8. The tool must
            // exist under "VariantTransfer".
            base.UpdateToolbar();
            // кнопка "Перенос договора"
            ToolBase vt = ((BaseClsView)ViewCtrl).ugeCls.utmMain.Tools["VariantTransfer"];
            int currentVariant = FinSourcePlanningNavigation.Instance.CurrentVariantID;
            if (currentVariant == 0)
            {
                vt.SharedProps.AppearancesSmall.Appearance.Image = il.Images[9];
                vt.SharedProps.ToolTipText = "Перенос договора в архив";
            }
            else
            {
                vt.SharedProps.AppearancesSmall.Appearance.Image = il.Images[8];
                vt.SharedProps.ToolTipText = "Перенос договора в действующие договора";
            }
        }

        /// <summary>
        /// After the base handling of row activation, the transfer button is refreshed so it
        /// matches the newly active row.
        /// </summary>
        protected override void ugeCls_OnAfterRowActivate(object sender, EventArgs e)
        {
            base.ugeCls_OnAfterRowActivate(sender, e);
            SetTransfertContractButton();
        }

        /// <summary>
        /// Устанавливает для кнопки Перенов договора состояние в зависимости от значений
        /// одноименных столбцов активной строки грида.
        /// </summary>
        protected override void SetTransfertContractButton()
        {
            // Does nothing if the transfer tool was never added.
            if (!((BaseClsView)ViewCtrl).ugeCls.utmMain.Tools.Exists("VariantTransfer")) 
                return;

            ToolBase btn = ((BaseClsView)ViewCtrl).ugeCls.utmMain.Tools["VariantTransfer"];

            UltraGridRow row = ((BaseClsView)ViewCtrl).ugeCls.ugData.ActiveRow;
            // With no active row, or on the add-row, the button is disabled and its tooltip
            // cleared.
            if (row == null || row.IsAddRow)
            {
                btn.SharedProps.Enabled = false;
                btn.SharedProps.ToolTipText = String.Empty;
                return;
            }

            DataRow activeRow = GetActiveDataRow();
            // Deleted rows can't be transferred. The button is disabled and the tooltip gives the
            // reason.
            if (activeRow == null || activeRow.RowState == DataRowState.Deleted)
            {
                btn.SharedProps.Enabled = false;
                btn.SharedProps.ToolTipText = "Перенос удаленных договоров запрещен";
                return;
            }

            // RefStatusPlan must be filled here; it decides the button state in variant 0.
            int refStatusPlan = Convert.ToInt32(activeRow["RefStatusPlan"]);
            btn.SharedProps.ToolTipText = "Перенос договора в действующие договора";
            // In variant 0 the button is visible but enabled only for status 3. In variant -2 it
            // is always visible and enabled. In -1 and any other variant it is hidden and
            // disabled. The tooltip set just above is replaced only in variant 0.
            switch (FinSourcePlanningNavigation.Instance.CurrentVariantID)
            {
                    // архив
                case 0:
                    btn.SharedProps.Enabled = (refStatusPlan == 3);
                    btn.SharedProps.Visible = true;
                    btn.SharedProps.ToolTipText = "Перенос договора в архив";
                    break;
                    // корзина
                case -2:
                    btn.SharedProps.Visible = true;
                    btn.SharedProps.Enabled = true;
                    break;

                case -1:
                default:
                    btn.SharedProps.Enabled = false;
                    btn.SharedProps.Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Returns false for the four listed detail keys and true for every other key.
        /// </summary>
        internal override bool HideDetail(string detailKey)
        {
            if (detailKey == "2ae8e70a-2065-4a8f-bd96-63c6a5f1a018"           //  Комиссионные вознаграждения
                || detailKey == "b4576b34-a1b5-4368-b731-a386118a9672"        //  Классификация поступлений нш Кв
                || detailKey == "bcf56dca-fe9d-492c-b313-57ebcd7e9e96"        //  Купоны - компоненты займа
                || detailKey == "fe8ead9d-9671-4a5b-8ad2-960b864972d7")       // Кредиторы и расчеты
                return false;
            else
                return true;
        }

        /// <summary>
        /// Returns the presentation key and also stores it in PresentationKey. A fixed template is
        /// chosen only when a variant above 0 is selected and the entity is the one matched here.
        /// </summary>
        public override string GetCurrentPresentation(IEntity clsObject)
        {
            if (RefVariant > 0 && clsObject.ObjectKey == "799c95c4-1816-45dc-8faf-1326767c0a98")
            {
                //если выбран вариант, то отображать шаблон  с отчепом по назначению дат
                PresentationKey = "0d547095-ea2b-4f52-90d3-eea796ba3188";
            }
            else
            {
                // In every other case the key from GetPresentationKey is used.
                PresentationKey = GetPresentationKey();
            }
            return PresentationKey;
        }

        /// <summary>
        /// Shows the contract status on the PlanStatus cell button as an image and a tooltip. It is
        /// called when a row is set up and after RefStatusPlan is edited.
        /// </summary>
        internal void SetContractStatus(UltraGridRow contractRow)
        {
            // An empty status leaves the button unchanged.
            if (contractRow.Cells["RefStatusPlan"].Value == null ||
                contractRow.Cells["RefStatusPlan"].Value == DBNull.Value)
                return;

            int refStatus = Convert.ToInt32(contractRow.Cells["RefStatusPlan"].Value);
            // Only -1, 1, 2 and 3 are mapped. Any other value keeps whatever image and tooltip the
            // cell had before.
            switch (refStatus)
            {
                case -1:
                    contractRow.Cells["PlanStatus"].ButtonAppearance.Image = Resources.ru.UnknownContract;
                    contractRow.Cells["PlanStatus"].ToolTipText = "Статус выпуска не указан";
                    break;
                case 1:
                    contractRow.Cells["PlanStatus"].ButtonAppearance.Image = Resources.ru.ApplyContract;
                    contractRow.Cells["PlanStatus"].ToolTipText = "Принят";
                    break;
                case 2:
                    contractRow.Cells["PlanStatus"].ButtonAppearance.Image = Resources.ru.Not_ApplyContract;
                    contractRow.Cells["PlanStatus"].ToolTipText = "Не принят";
                    break;
                case 3:
                    contractRow.Cells["PlanStatus"].ButtonAppearance.Image = Resources.ru.ClosedContract;
                    contractRow.Cells["PlanStatus"].ToolTipText = "Закрыт";
                    break;
            }
        }
    }
}
