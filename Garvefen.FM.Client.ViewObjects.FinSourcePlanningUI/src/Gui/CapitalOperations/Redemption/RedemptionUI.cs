/*
 * Computes, saves and reloads per-issue redemption calculations on a form. The user picks an issue
 * and a redemption date, and the form reads coupon-period, rate, nominal and placed-count data
 * from the database into its editors. Calculate then derives the price, yield and total fields,
 * and SaveData writes them as a named row in f_S_BondBuyback, which LoadData can later restore.
 * Control flows through the editor and toolbar handlers wired in Initialize, and each handler
 * rereads the editors through GetCalculationParams, so the editor values are the shared state.
 * Fields such as CapitalId, EndCoupunDate, CouponSum and NKD are filled by the issue and date
 * handlers before Calculate or SaveData read them, and IsLoadData marks bulk resets and loads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;

using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.Reports;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations.DataWarning;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Forms;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations.Redemption
{
    /// <summary>
    /// Интерфейс для выкупа облигаций.
    /// </summary>
    public class RedemptionUI : BaseCapitalOperationsUI
    {
        /// <summary>
        /// The key goes unchanged to the base class; only the caption is set here, and all wiring
        /// waits for Initialize.
        /// </summary>
        public RedemptionUI(string key) : base(key)
        {
            Caption = "Выкуп облигаций";
        }

        /// <summary>
        /// Initialize later casts fViewCtrl back to RedemptionView and keeps it in ViewObject, so
        /// the view created here is the one every handler in this class reads and writes.
        /// </summary>
        protected override void SetViewCtrl()
        {
            fViewCtrl = new RedemptionView();
            fViewCtrl.ViewContent = this;
        }

        /// <summary>
        /// Прокидывание вьюшки для пользователя.
        /// </summary>
        public RedemptionView ViewObject { get; set; }

        /// <summary>
        /// Holds the rows from GetRegNumList with columns Id, OfficialNumber, StartDate and
        /// DateDischarge in that order. The OfficialNumber branch of
        /// ToolbarsManager_ToolValueChanged looks up the selected issue here by index, so this
        /// table and the combo items must come from the same query.
        /// </summary>
        private DataTable Capitals { get; set; }

        /// <summary>
        /// Текущий Id выбранного выпуска.
        /// </summary>
        private long CapitalId { get; set; }

        /// <summary>
        /// Id прогноза выплаты купонного дохода.
        /// </summary>
        private int PaimentId { get; set; }

        /// <summary>
        /// Сообщение о диапазоне дат выкупа.
        /// </summary>
        private string RedemptionDateFilter { get; set; }

        /// <summary>
        /// Признак производится ли загрузка данных.
        /// </summary>
        private bool IsLoadData { get; set; }

        /// <summary>
        /// Id расчета.
        /// </summary>
        private long Id { get; set; }

        /// <summary>
        /// Рег номер выбранного выпуска.
        /// </summary>
        private string CapitalOfficialNumber { get; set; }

        /// <summary>
        /// Дата окончания купондного периода.
        /// </summary>
        private DateTime EndCoupunDate { get; set; }

        /// <summary>
        /// Наименование расчета.
        /// </summary>
        private string Name { get; set; }

        /// <summary>
        /// Дата расчета.
        /// </summary>
        private DateTime CalculationDate { get; set; }

        /// <summary>
        /// Начало периода.
        /// </summary>
        private DateTime StartPeriod { get; set; }

        /// <summary>
        /// Окончание периода.
        /// </summary>
        private DateTime EndPeriod { get; set; }

        /// <summary>
        /// Общая сумма разовых выплат до даты выкупа.
        /// </summary>
        private decimal CouponSum { get; set; }

        /// <summary>
        /// НКД на дату выкупа.
        /// </summary>
        private decimal NKD { get; set; }

        /// <summary>
        /// The order matters. Handlers are attached first, so the radio-button settings and the
        /// combo selections made further down already run them and leave the editors in a
        /// consistent state.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            ViewObject = (RedemptionView)fViewCtrl;
            // Toolbar value changes drive issue and calculation selection, and tool clicks drive
            // new, save, delete, calculate and report actions.
            ViewObject.ToolbarsManager.ToolValueChanged += new ToolEventHandler(ToolbarsManager_ToolValueChanged);
            ViewObject.ToolbarsManager.ToolClick += new ToolClickEventHandler(ToolbarsManager_ToolClick);
            ViewObject.RedemptionDate.ValueChanged += RedemptionDate_ValueChanged;
            // Nom, CP and CPRub each have a handler that recomputes dependent values. CP and CPRub
            // feed each other, so editing one price updates the other.
            ViewObject.Nom.ValueChanged += Nom_ValueChanged;
            ViewObject.CP.ValueChanged += CP_ValueChanged;
            ViewObject.CPRub.ValueChanged += CPRub_ValueChanged;
            ViewObject.TotalCount.ValueChanged += TotalCount_ValueChanged;

            // The tooltip on TotalCount appears only when the entered count exceeds
            // MaxCapitalsCount (see Count_MouseEnterElement).
            ViewObject.TotalCount.MouseEnterElement += Count_MouseEnterElement;
            ViewObject.TotalCount.MouseLeave += Count_MouseLeave;

            ViewObject.rb1.CheckedChanged += rb1_CheckedChanged;
            ViewObject.rb3.CheckedChanged += rb3_CheckedChanged;
            // rbRub shares rb1's handler. That handler looks only at rb1.Checked, so toggling
            // rbRub reapplies the read-only state that rb1 implies.
            ViewObject.rbRub.CheckedChanged += rb1_CheckedChanged;

            ViewObject.Economy.ValueChanged += Economy_ValueChanged;

            // TotalCount now has two ValueChanged handlers: TotalCount_ValueChanged for the
            // highlight and ValueChanged, which turns a cleared value into 0.
            ViewObject.TotalCount.ValueChanged += ValueChanged;
            ViewObject.TotalSum.ValueChanged += ValueChanged;

            ViewObject.IsCalcCP.CheckedChanged += IsCalcCP_CheckedChanged;

            ViewObject.RedemptionDate.MouseEnterElement += RedemptionDate_MouseEnterElement;
            ViewObject.RedemptionDate.MouseLeave += RedemptionDate_MouseLeave;

            // These editors are handed to the base class's SetEditorCheck; InvalidDataEditors,
            // which SaveData checks, is also part of the base class.
            SetEditorCheck(ViewObject.TotalSum);
            SetEditorCheck(ViewObject.TotalNom);
            SetEditorCheck(ViewObject.TotalDiffPCNom);
            SetEditorCheck(ViewObject.TotalAI);
            SetEditorCheck(ViewObject.TotalCostServLn);
            SetEditorCheck(ViewObject.TotalCpn);
            SetEditorCheck(ViewObject.YTM);
            SetEditorCheck(ViewObject.CPRub);
            SetEditorCheck(ViewObject.CP);
            SetEditorCheck(ViewObject.CostServLn);

            // Checking rb3 first and then rb1 runs both handlers. The result is TotalCount
            // read-only with TotalSum editable, and YTM read-only with CP and CPRub editable.
            ViewObject.rb3.Checked = true;
            ViewObject.rb1.Checked = true;

            // FillRegNumData selects the first issue, which runs the OfficialNumber branch and
            // fills the date-derived fields. SetCalculations then selects the newest saved
            // calculation, if there is one, which runs LoadData.
            FillRegNumData();
            SetCalculations();

            var e = CheckCalculatePermission();//Проверка пользователя на права управлением операциями потока
            // The permission result both highlights the Calculate tool and enables or disables it,
            // so a user without rights cannot start a calculation.
            BurnCalculationButton(e);
        }

        /// <summary>
        /// Stores derived limits in the Tag of CPRub and CP whenever the nominal changes. For
        /// example, Nom 750 gives CPRub.Tag = 750 * 200 / 100 = 1500 and CP.Tag = 200.
        /// </summary>
        private void Nom_ValueChanged(object sender, EventArgs e)
        {
            UltraNumericEditor editor = sender as UltraNumericEditor;
            if (editor == null)
            {
                return;
            }
            // A cleared editor yields DBNull or null; Convert.ToDecimal would throw on DBNull, so
            // the tags keep their previous values instead.
            if (Equals(editor.Value, DBNull.Value) || Equals(editor.Value, null))
            {
                return;
            }
            decimal val = Convert.ToDecimal(editor.Value) * 200 / 100;
            ViewObject.CPRub.Tag = val;
            ViewObject.CP.Tag = 200;
        }

        /// <summary>
        /// Replaces a cleared value with 0. GetCalculationParams converts these editors with
        /// Convert.ToDecimal and Convert.ToInt64, which throw on DBNull but not on 0.
        /// </summary>
        private static void ValueChanged(object sender, EventArgs e)
        {
            UltraNumericEditor editor = sender as UltraNumericEditor;
            if (editor == null)
            {
                return;
            }
            if (Equals(editor.Value, DBNull.Value) || Equals(editor.Value, null))
            {
                editor.Value = 0;
            }
        }

        /// <summary>
        /// Refreshes MaxCapitalsCount, StartCpnDate, CouponRate, Nom and AI for the current
        /// CapitalId whenever the redemption date changes, using the same queries as
        /// SetRedemptionDate. Unlike that method, it does not refresh Cpn, NKD or CouponSum.
        /// </summary>
        private void RedemptionDate_ValueChanged(object sender, EventArgs e)
        {
            // With no date there is nothing to query, so only the count is cleared; the other
            // derived fields keep their previous values.
            if (ViewObject.RedemptionDate.Value == null)
            {
                ViewObject.MaxCapitalsCount.Value = null;
                return;
            }
            DateTime redemptionDate = Convert.ToDateTime(ViewObject.RedemptionDate.Value);
            // The year guard keeps the server count call away from default dates.
            // DateTime.MinValue has year 1, and a placeholder date before 1980 is skipped the same
            // way.
            if (!Equals(ViewObject.RedemptionDate.Value, null) &&
                !Equals(ViewObject.RedemptionDate.Value, DBNull.Value) &&
                redemptionDate.Year >= 1980)
            {
                long maxCapitalsCount = CapitalOperationsServer.GetCapitalCount(CapitalId, redemptionDate);
                ViewObject.MaxCapitalsCount.Value = maxCapitalsCount;
            }


            using (IDatabase db = Workplace.ActiveScheme.SchemeDWH.DB)
            {
                #region Дата начала купонного периода и дата выкупа
                // Picks the coupon period whose StartDate is the latest one on or before the
                // redemption date. With periods starting on the first days of two consecutive
                // quarters and a date in between, the earlier period's Id, EndDate and StartDate
                // are returned.
                string sql = @"select Id, EndDate, StartDate from t_S_CPPlanService where RefCap = ? and 
                    StartDate = (select max(StartDate) from t_S_CPPlanService where RefCap = ? and StartDate <= ?)";
                DataTable dt = (DataTable)db.ExecQuery(sql, QueryResultTypes.DataTable, new[] { new DbParameterDescriptor("p0", CapitalId), new DbParameterDescriptor("p1", CapitalId), new DbParameterDescriptor("p2", redemptionDate) });
                object dateStart = null;
                // When no period starts on or before the date, StartCpnDate is cleared, while
                // PaimentId and EndCoupunDate keep whatever the previous selection left in them.
                if (dt.Rows.Count > 0)
                {
                    if (!dt.Rows[0].IsNull(0))
                    {
                        PaimentId = Convert.ToInt32(dt.Rows[0][0]);
                    }
                    if (!dt.Rows[0].IsNull(1))
                    {
                        EndCoupunDate = Convert.ToDateTime(dt.Rows[0][1]);
                    }
                    if (!dt.Rows[0].IsNull(2))
                    {
                        ViewObject.StartCpnDate.Value = Convert.ToDateTime(dt.Rows[0][2]);
                        dateStart = Convert.ToDateTime(dt.Rows[0][2]);
                    }
                }
                else
                {
                    ViewObject.StartCpnDate.Value = null;
                }
                #endregion
                #region Купонная ставка
                // Takes CreditPercent from the journal row with the earliest ChargeDate on or
                // after the redemption date. With no such row, CouponRate is not touched.
                sql = @"select CreditPercent from t_S_CPJournalPercent where RefCap = ? and 
                    ChargeDate = (select min(ChargeDate) from t_S_CPJournalPercent where RefCap = ? and ChargeDate >= ?)";
                object dC = db.ExecQuery(sql, QueryResultTypes.Scalar, new[] { new DbParameterDescriptor("p0", CapitalId), new DbParameterDescriptor("p1", CapitalId), new DbParameterDescriptor("p2", redemptionDate) });
                if (dC != null && dC != DBNull.Value)
                {
                    ViewObject.CouponRate.Value = Math.Round(Convert.ToDecimal(dC), 2, MidpointRounding.AwayFromZero);
                }
                #endregion
                #region Номинан выпуска
                // Sums PercentNom over all debt-plan rows that end on or before the redemption
                // date, which gives the share of nominal already repaid.
                sql = @"select sum(PercentNom) from t_S_CPPlanDebt where RefCap = ? and 
                    EndDate in (select EndDate from t_S_CPPlanDebt where RefCap = ? and EndDate <= ?)";
                object dN = db.ExecQuery(sql, QueryResultTypes.Scalar, new[] { new DbParameterDescriptor("p0", CapitalId), new DbParameterDescriptor("p1", CapitalId), new DbParameterDescriptor("p2", redemptionDate) });
                object nom = null;
                if (dN != null && dN != DBNull.Value)
                {
                    // The remaining nominal per 1000 is 1000 minus the repaid share. For example,
                    // a sum of 25 gives 1000 - 1000 * 25 / 100 = 750; with no repayments the
                    // nominal stays 1000.
                    nom = 1000 - 1000 * Convert.ToDecimal(dN) / 100;
                }
                else
                {
                    nom = 1000;
                }

                ViewObject.Nom.Value = Math.Round(Convert.ToDecimal(nom), 2, MidpointRounding.AwayFromZero);
                #endregion
                #region НКД
                // AI is computed only when both a rate and a period start exist. For example,
                // nominal 1000, rate 10 and 73 days since the period start give 1000 * 10 * 73 /
                // 365 / 100 = 20.00; otherwise AI becomes 0.
                if (!Equals(dC, null) && !Equals(dC, DBNull.Value) && !Equals(dateStart, null) && !Equals(dateStart, DBNull.Value))
                {
                    DateTime start = Convert.ToDateTime(dateStart);
                    TimeSpan dd = redemptionDate - start;
                    decimal nkd = Convert.ToDecimal(nom) * Convert.ToDecimal(dC) * dd.Days / 365 / 100;
                    ViewObject.AI.Value = Math.Round(nkd, 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    ViewObject.AI.Value = 0;
                }
                #endregion
            }
        }

        /// <summary>
        /// Colours Economy by sign: a positive value gets a gradient to chartreuse, a negative one
        /// a gradient to red, and zero or an empty value clears the colouring.
        /// </summary>
        private void Economy_ValueChanged(object sender, EventArgs e)
        {
            if (ViewObject.Economy.Value != null && ViewObject.Economy.Value != (object)DBNull.Value)
            {
                RedeptionParams param = GetCalculationParams();
                if (param.Economy != 0)
                {
                    BurnEconomy(true, param.Economy > 0);
                    return;
                }
                BurnEconomy(false, false);
                return;
            }
            BurnEconomy(false, false);
        }

        /// <summary>
        /// A read-only CP is being written by Calculate or by the CPRub handler, so it must not
        /// push its value back. Only a user-editable CP propagates to CPRub.
        /// </summary>
        private void CP_ValueChanged(object sender, EventArgs e)
        {
            if (ViewObject.CP.ReadOnly) return;
            object val = ViewObject.CP.Value;
            // A cleared editor is set to 0 so that GetCalculationParams can convert it. Assigning
            // 0 raises this handler again with a non-null value.
            if (Equals(val, DBNull.Value) || Equals(val, null))
            {
                ViewObject.CP.Value = 0;
            }
            if (!Equals(ViewObject.CP.Value, DBNull.Value))
            {
                RedeptionParams param = GetCalculationParams();
                // The conversion waits until a coupon value has been loaded into Cpn. With CP 98
                // and Nom 1000, CPRub becomes 98 * 1000 / 100 = 980.00.
                if (param.Cpn != 0)
                {
                    ViewObject.CPRub.Value = Math.Round(param.CP * param.Nom / 100, 2, MidpointRounding.AwayFromZero);
                }
            }
        }

        /// <summary>
        /// This is the mirror of CP_ValueChanged. Only a user-editable CPRub recomputes CP, and a
        /// cleared value becomes 0 first.
        /// </summary>
        private void CPRub_ValueChanged(object sender, EventArgs e)
        {
            if (ViewObject.CPRub.ReadOnly) return;
            object val = ViewObject.CPRub.Value;
            if (Equals(val, DBNull.Value) || Equals(val, null))
            {
                ViewObject.CPRub.Value = 0;
            }
            if (!Equals(ViewObject.CPRub.Value, DBNull.Value))
            {
                RedeptionParams param = GetCalculationParams();
                // The Nom check prevents a division by zero. With CPRub 980 and Nom 1000, CP
                // becomes 980 * 100 / 1000 = 98.000, rounded to three decimals rather than the two
                // used for CPRub.
                if (param.Cpn != 0 && param.Nom != 0)
                {
                    ViewObject.CP.Value = Math.Round(param.CPRub * 100 / param.Nom, 3, MidpointRounding.AwayFromZero);
                }
            }
        }

        /// <summary>
        /// The highlight is cleared on every change and restored only when TotalCount is read-only.
        /// That is the case when rb3 makes it a computed result and the result exceeds the placed
        /// count.
        /// </summary>
        private void TotalCount_ValueChanged(object sender, EventArgs e)
        {
            BurnEditor(false, ViewObject.TotalCount);
            if (ViewObject.TotalCount.ReadOnly)
            {
                RedeptionParams param = GetCalculationParams();
                if (param.TotalCount > param.MaxCapitalsCount)
                {
                    BurnEditor(true, ViewObject.TotalCount);
                }
            }
        }

        /// <summary>
        /// rb3 selects which total is the input. When checked, the user enters TotalSum and
        /// Calculate derives TotalCount; otherwise the user enters TotalCount and TotalSum is
        /// derived. Resetting the back colour removes any highlight left on the field that becomes
        /// editable.
        /// </summary>
        private void rb3_CheckedChanged(object sender, EventArgs e)
        {
            if (ViewObject.rb3.Checked)
            {
                ViewObject.TotalCount.ReadOnly = true;
                ViewObject.TotalSum.ReadOnly = false;
                ViewObject.TotalSum.Appearance.ResetBackColor();
            }
            else
            {
                ViewObject.TotalCount.ReadOnly = false;
                ViewObject.TotalCount.Appearance.ResetBackColor();
                ViewObject.TotalSum.ReadOnly = true;
            }
        }

        /// <summary>
        /// rb1 selects which figure is the input. When checked, the price fields CP and CPRub are
        /// input and YTM is computed; otherwise YTM is input and both prices are computed.
        /// </summary>
        private void rb1_CheckedChanged(object sender, EventArgs e)
        {
            if (ViewObject.rb1.Checked)
            {
                ViewObject.YTM.ReadOnly = true;
                ViewObject.CP.ReadOnly = false;
                ViewObject.CP.Appearance.ResetBackColor();
                ViewObject.CPRub.ReadOnly = false;
                ViewObject.CPRub.Appearance.ResetBackColor();
            }
            else
            {
                ViewObject.YTM.ReadOnly = false;
                ViewObject.YTM.Appearance.ResetBackColor();
                ViewObject.CP.ReadOnly = true;
                ViewObject.CPRub.ReadOnly = true;
            }

        }

        /// <summary>
        /// In IsCalcCP mode CostServLn is the input and CP and CPRub are computed from it in
        /// Calculate. For that reason rb2 and rbRub, the options that take YTM as input, are
        /// disabled.
        /// </summary>
        private void IsCalcCP_CheckedChanged(object sender, EventArgs e)
        {
            var param = GetCalculationParams();
            if (ViewObject.IsCalcCP.Checked)
            {
                ViewObject.CostServLn.ReadOnly = false;
                ViewObject.CP.ReadOnly = true;
                ViewObject.CPRub.ReadOnly = true;
                ViewObject.rb2.Enabled = false;
                ViewObject.rbRub.Enabled = false;
                // During SetDefaultValues and LoadData, IsLoadData is true, so the value already
                // placed in CostServLn is not overwritten by Cpn or by 0.
                if (!IsLoadData) ViewObject.CostServLn.Value = param.Cpn;
            }
            else
            {
                ViewObject.CostServLn.ReadOnly = true;
                ViewObject.CP.ReadOnly = false;
                ViewObject.CPRub.ReadOnly = false;
                ViewObject.rb2.Enabled = true;
                ViewObject.rbRub.Enabled = true;
                if (!IsLoadData) ViewObject.CostServLn.Value = 0;
            }
       }
        #region Events
        /// <summary>
        /// Dispatches toolbar buttons by their key; unknown keys do nothing.
        /// </summary>
        private void ToolbarsManager_ToolClick(object sender, ToolClickEventArgs e)
        {
            switch (e.Tool.Key)
            {
                case "NewCalculation":
                    // Resets the form and clears the warnings. Setting the Calculations selection
                    // to -1 runs the Calculations branch, which resets again, and
                    // SetRedemptionDate then refills the derived fields for the still-selected
                    // issue and today's date.
                    SetDefaultValues();
                    // Предупреждения
                    CleanWarnings();
                    ((ComboBoxTool)e.Tool.ToolbarsManager.Tools["Calculations"]).SelectedIndex = -1;
                    SetRedemptionDate();
                    break;
                case "SaveCalculation":
                    // After a successful save the Save button is no longer highlighted. It is
                    // highlighted again only by the next successful validation in Calculate.
                    bool saved = SaveData();
                    if (saved)
                    {
                        // Если расчет сохранился, кнопку 'Сохранить' блокируем
                        BurnSaveDataButton(false);
                    }
                    break;
                case "DeleteCalculation":
                    {
                        // DeleteData reads the selected item to find the row, so an empty
                        // selection has to return before the confirmation dialog.
                        ComboBoxTool calculationsTool = (ComboBoxTool)e.Tool.ToolbarsManager.Tools["Calculations"];

                        // Если расчет не выбран, значит пользователь создавал новый расчет и его сохранить не удалось, тогда просто выходим
                        if (calculationsTool.SelectedIndex == -1)
                            return;

                        DialogResult dr = MessageBox.Show(string.Format("Удалить расчет '{0}'?", CurrentCalculationCaption), string.Format("Удаление расчета"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (dr == DialogResult.Yes)
                        {
                            // DeleteData must run before DeleteCalculation, because
                            // DeleteCalculation removes the selected item that DeleteData uses to
                            // find the database row.
                            DeleteData();
                            DeleteCalculation();
                        }
                        break;
                    }

                case "Calculate":
                    // The derived fields are refreshed for the current date before validation, so
                    // the checks and Calculate see values that match the chosen redemption date.
                    SetRedemptionDate();
                    if (!CalculationParamsValidation())
                    {
                        MessageBox.Show("Не все параметры заполнены для расчета или заполнены не корректно", "Расчет", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    Calculate();
                    // The Save button is highlighted once validation passes and Calculate has run.
                    BurnSaveDataButton(true);
                    break;
                case "CreateReport":
                    // Id is only assigned in LoadData, so a report needs a calculation that has
                    // been loaded from the database.
                    if (Id > 0)
                    {
                        ReportMOCapitalRedemptionCommand cmd = new ReportMOCapitalRedemptionCommand
                        {
                            window = Workplace.WindowHandle,
                            operationObj = Workplace.OperationObj,
                            scheme = Workplace.ActiveScheme,
                        };
                        // The loaded row's Id is passed as ParamMasterFilter so the report shows
                        // only that calculation.
                        cmd.SetReportParamValue("ParamMasterFilter", Id);
                        cmd.Run();
                    }
                    break;
            }
        }

        /// <summary>
        /// Warnings are cleared for any tool change, so markers from an earlier validation never
        /// outlive a change of issue or calculation.
        /// </summary>
        private void ToolbarsManager_ToolValueChanged(object sender, ToolEventArgs e)
        {
            CleanWarnings();
            switch (e.Tool.Key)
            {
                case "OfficialNumber":
                    // The form is reset before the new issue is read. Choosing an empty entry
                    // therefore leaves default values and the previous CapitalId.
                    SetDefaultValues();
                    ComboBoxTool tool = (ComboBoxTool)e.Tool;
                    if (tool.SelectedIndex == -1)
                    {
                        // Значит выбрали пустое значение
                        return;
                    }

                    // Вычисляем ID выбранного выпуска
                    CapitalId = Convert.ToInt64(tool.ValueList.ValueListItems[tool.SelectedIndex].DataValue);
                    // The combo items and Capitals come from the same query in GetRegNumList, so
                    // the selected Id has a matching row and rows[0] exists.
                    DataRow[] rows = Capitals.Select(string.Format("ID = {0}", CapitalId));
                    DataRow capitalInfo = rows[0];
                    // Without a start date or a discharge date the period bounds cannot be set,
                    // and CapitalOfficialNumber, StartPeriod, EndPeriod and RedemptionDateFilter
                    // keep their previous values.
                    if (capitalInfo.IsNull(2) || capitalInfo.IsNull(3))
                    {
                        return;
                    }
                    CapitalOfficialNumber = capitalInfo[1].ToString();
                    StartPeriod = Convert.ToDateTime(capitalInfo[2]);
                    EndPeriod = Convert.ToDateTime(capitalInfo[3]);
                    // RedemptionDateFilter feeds the redemption-date tooltip.
                    // CalculationParamsValidation checks the same exclusive range against
                    // StartPeriod and EndPeriod.
                    RedemptionDateFilter = String.Format("Дата выкупа должна входить в диапазон от {0} до {1} не включая границы интервала", Convert.ToDateTime(capitalInfo[2]).ToShortDateString(), Convert.ToDateTime(capitalInfo[3]).ToShortDateString());
                    // Loads the date-derived fields, including Cpn, NKD and CouponSum, for the new
                    // issue and the date that SetDefaultValues put in place.
                    SetRedemptionDate();
                    break;
                case "Calculations":
                    {
                        ComboBoxTool tool1 = (ComboBoxTool)e.Tool;

                        // A cleared selection leaves an empty form, with no calculation loaded.
                        if (tool1.SelectedIndex == -1)
                        {
                            SetDefaultValues();
                            return;
                        }

                        // The item's DataValue is the key built by GetCalculationKey, and its
                        // display text becomes the caption shown in the delete confirmation.
                        string calculationKey = tool1.ValueList.ValueListItems[tool1.SelectedIndex].DataValue.ToString();
                        CurrentCalculationCaption = tool1.ValueList.ValueListItems[tool1.SelectedIndex].DisplayText;

                        LoadData(calculationKey);
                        break;
                    }
            }
        }
        #endregion Events

        /// <summary>
        /// Установка первоначальных значений.
        /// </summary>
        private void SetDefaultValues()
        {
            // IsLoadData stays true for the whole reset, so the IsCalcCP handler run by the
            // Checked assignment below leaves CostServLn at 0.
            IsLoadData = true;
            ViewObject.StartCpnDate.Value = null;
            // Setting the date raises RedemptionDate_ValueChanged, which queries the database for
            // the current CapitalId.
            ViewObject.RedemptionDate.Value = DateTime.Today;
            ViewObject.CouponRate.Value = 0;
            ViewObject.Nom.Value = 0;
            ViewObject.Cpn.Value = 0;
            ViewObject.AI.Value = 0;
            ViewObject.YTM.Value = 0;
            ViewObject.CP.Value = 0;
            ViewObject.CPRub.Value = 0;
            ViewObject.DiffPCNom.Value = 0;
            ViewObject.CostServLn.Value = 0;
            ViewObject.TotalNom.Value = 0;
            ViewObject.Cpn.Value = 0;
            ViewObject.TotalCount.Value = 0;
            ViewObject.TotalSum.Value = 0;
            ViewObject.TotalNom.Value = 0;
            ViewObject.TotalDiffPCNom.Value = 0;
            ViewObject.TotalCostServLn.Value = 0;
            ViewObject.TotalAI.Value = 0;
            ViewObject.TotalCpn.Value = 0;
            ViewObject.Economy.Value = 0;
            // Re-checking the radio buttons runs their handlers and restores the default read-only
            // layout: CP and CPRub as inputs and TotalSum as input.
            ViewObject.rb1.Checked = true;
            ViewObject.rb3.Checked = true;
            ViewObject.IsCalcCP.Checked = false;
            IsLoadData = false;
        }

        /// <summary>
        /// Получение параметров расчета из вьюшки.
        /// </summary>
        /// <returns>Параметры расчета.</returns>
        private RedeptionParams GetCalculationParams()
        {
            // Builds a fresh snapshot of the editors and fields on every call. Later writes to the
            // editors do not reach an older snapshot, which is why Calculate calls this again
            // after each write.
            var param = new RedeptionParams();
            param.CalcDate = CalculationDate;
            param.OfficialNumber = CapitalOfficialNumber;
            param.Name = Name;
            // A cleared StartCpnDate leaves param.StartCpnDate at DateTime.MinValue, whose year 1
            // triggers the coupon-period warning in CalculationParamsValidation.
            if (ViewObject.StartCpnDate.Value != null)
            {
                param.StartCpnDate = Convert.ToDateTime(ViewObject.StartCpnDate.Value);
            }
            // Convert.ToDateTime(null) returns DateTime.MinValue, so an empty redemption date
            // reaches validation as year 1, which is below 1980.
            param.RedemptionDate = Convert.ToDateTime(ViewObject.RedemptionDate.Value);
            param.CapitalId = CapitalId;
            param.PaimentId = PaimentId;
            param.EndCpnDate = EndCoupunDate;
            param.CouponRate = Convert.ToDecimal(ViewObject.CouponRate.Value);
            param.Cpn = Convert.ToDecimal(ViewObject.Cpn.Value);
            param.AI = Convert.ToDecimal(ViewObject.AI.Value);
            param.Nom = Convert.ToDecimal(ViewObject.Nom.Value);
            param.YTM = Convert.ToDecimal(ViewObject.YTM.Value);
            param.CPRub = Convert.ToDecimal(ViewObject.CPRub.Value);
            param.CP = Convert.ToDecimal(ViewObject.CP.Value);
            // Only DiffPCNom and MaxCapitalsCount are mapped to 0 explicitly when null. For the
            // other numeric editors, null converts to 0 but DBNull would throw, which ValueChanged
            // and the CP and CPRub handlers prevent for the editors they cover.
            param.DiffPCNom = ViewObject.DiffPCNom.Value != null ? Convert.ToDecimal(ViewObject.DiffPCNom.Value) : 0;
            param.Cpn = Convert.ToDecimal(ViewObject.Cpn.Value);
            param.CostServLn = Convert.ToDecimal(ViewObject.CostServLn.Value);
            param.TotalSum = Convert.ToDecimal(ViewObject.TotalSum.Value);
            param.TotalNom = Convert.ToDecimal(ViewObject.TotalNom.Value);
            param.TotalCount = Convert.ToInt64(ViewObject.TotalCount.Value);
            param.TotalDiffPCNom = Convert.ToDecimal(ViewObject.TotalDiffPCNom.Value);
            param.TotalCostServLn = Convert.ToDecimal(ViewObject.TotalCostServLn.Value);
            param.TotalAI = Convert.ToDecimal(ViewObject.TotalAI.Value);
            param.TotalCpn = Convert.ToDecimal(ViewObject.TotalCpn.Value);
            param.Economy = Convert.ToDecimal(ViewObject.Economy.Value);
            param.MaxCapitalsCount = (ViewObject.MaxCapitalsCount.Value != null) ? Convert.ToInt64(ViewObject.MaxCapitalsCount.Value) : 0;
            param.IsCalcCP = ViewObject.IsCalcCP.Checked;
            return param;
        }

        /// <summary>
        /// Расчет.
        /// </summary>
        /// <returns>True - успех, false - иначе.</returns>
        private bool Calculate()
        {
            // The calculation is stamped with today's date before any early return.
            // GetCalculationParams then carries this date as CalcDate, which SaveData uses to find
            // an existing row.
            CalculationDate = DateTime.Today;
            object redemptionDate = ViewObject.RedemptionDate.Value;
            if (Equals(redemptionDate, DBNull.Value) || Equals(redemptionDate, null))
            {
                return false;
            }
            RedeptionParams param = GetCalculationParams();
            // A zero in any of these inputs means the date-derived data is missing, and the method
            // returns false without a message.
            if (param.CouponRate == 0 || param.Nom == 0 || param.Cpn == 0 || param.AI == 0)
            {
                return false;
            }

            var service = new RedeptionService(Workplace.ActiveScheme);
            string message = string.Empty;
            // CheckDetails reports through the ref message, and a failing check is shown to the
            // user and stops the calculation.
            if (!service.CheckDetails(CapitalId, CapitalOfficialNumber, ref message))
            {
                MessageBox.Show(message, "Расчет", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            // When IsCalcCP is set, the price is derived from the cost per bond. For example,
            // CostServLn 30 and AI 20 give DiffPCNom 10; with Nom 1000 that gives CPRub 1010.00
            // and CP 101.000.
            if (param.IsCalcCP)
            {
                ViewObject.DiffPCNom.Value = Math.Round(param.CostServLn - param.AI, 2, MidpointRounding.AwayFromZero);

                // The snapshot is reread so that DiffPCNom reflects the value just written to the
                // editor.
                param = GetCalculationParams();

                decimal val = Math.Round(param.Nom + param.DiffPCNom,  3, MidpointRounding.AwayFromZero);
                ViewObject.CPRub.Value = Math.Round(val, 2, MidpointRounding.AwayFromZero);
                ViewObject.CP.Value = Math.Abs(Math.Round(val / param.Nom * 100, 3, MidpointRounding.AwayFromZero));
                if (ViewObject.rb1.Checked)
                {
                    param = GetCalculationParams();
                    // The price in money is rebuilt from CP at four decimals, and the server's YTM
                    // is computed for that price plus AI.
                    val = Math.Round(param.Nom * param.CP / 100, 4, MidpointRounding.AwayFromZero);
                    ViewObject.YTM.Value = Math.Round(CapitalOperationsServer.Calculate(param.RedemptionDate, CapitalId, val + param.AI, CalculatedValue.YTM), 4, MidpointRounding.AwayFromZero);
                }
            }
            else
            {
                // Without IsCalcCP, rb1 decides the direction. Either the entered price yields
                // YTM, or the entered YTM yields the price.
                if (ViewObject.rb1.Checked)
                {
                    // This branch adds the four-decimal NKD field that SetRedemptionDate stored,
                    // not the two-decimal AI editor value.
                    decimal val = param.Nom * param.CP / 100 + NKD;
                    ViewObject.YTM.Value = Math.Round(CapitalOperationsServer.Calculate(param.RedemptionDate, CapitalId, val, CalculatedValue.YTM), 4, MidpointRounding.AwayFromZero);
                }
                else
                {
                    // The server returns a price for the entered YTM, requested with
                    // CalculatedValue.CurrPrice. CPRub is that price minus AI, and CP expresses it
                    // as a percent of Nom. For example, a price of 1000 with AI 20 and Nom 1000
                    // gives CPRub 980 and CP 98.0000.
                    decimal val = Math.Round(CapitalOperationsServer.Calculate(param.RedemptionDate, CapitalId, param.YTM, CalculatedValue.CurrPrice), 4, MidpointRounding.AwayFromZero);
                    decimal v = val - param.AI;
                    ViewObject.CPRub.Value = v;
                    ViewObject.CP.Value = Math.Abs(Math.Round(v / param.Nom * 100, 4, MidpointRounding.AwayFromZero));
                }

                param = GetCalculationParams();
                
                // DiffPCNom is the price minus the nominal, and CostServLn adds AI to it. For
                // example, CPRub 980, Nom 1000 and AI 20 give DiffPCNom -20 and CostServLn 0.
                ViewObject.DiffPCNom.Value = Math.Round(param.CPRub - param.Nom, 2, MidpointRounding.AwayFromZero);
                param = GetCalculationParams();

                ViewObject.CostServLn.Value = Math.Round(param.DiffPCNom + param.AI, 2, MidpointRounding.AwayFromZero);
            }

            param = GetCalculationParams();

            // rb3 decides which total is derived. The count is truncated, not rounded, so the
            // money spent never exceeds TotalSum.
            if (ViewObject.rb3.Checked)
            {
                // For example, TotalSum 100500 with CPRub 980 and AI 20 gives 100500 / 1000 =
                // 100.5, truncated to 100 bonds.
                ViewObject.TotalCount.Value = Math.Truncate(param.TotalSum / (param.CPRub + param.AI));
            }
            else
            {
                // For example, TotalCount 50 with CPRub 980 and AI 20 gives TotalSum 50 * 1000 =
                // 50000.
                ViewObject.TotalSum.Value = Math.Round(param.TotalCount * (param.CPRub + param.AI), 0, MidpointRounding.AwayFromZero);
            }

            param = GetCalculationParams();

            // Every total is the per-bond value times TotalCount, rounded to whole units. The
            // snapshot is reread first so that a TotalCount derived above is used.
            ViewObject.TotalNom.Value = Math.Round(param.Nom * param.TotalCount, 0, MidpointRounding.AwayFromZero);
            param = GetCalculationParams();

            ViewObject.TotalDiffPCNom.Value = Math.Round(param.DiffPCNom * param.TotalCount, 0, MidpointRounding.AwayFromZero);
            ViewObject.TotalAI.Value = Math.Round(param.AI * param.TotalCount, 0, MidpointRounding.AwayFromZero);
            ViewObject.TotalCostServLn.Value = Math.Round(param.CostServLn * param.TotalCount, 0, MidpointRounding.AwayFromZero);
            // TotalCpn adds CouponSum, the coupons charged after the current period ends, to the
            // per-bond coupon Cpn.
            ViewObject.TotalCpn.Value = Math.Round((param.Cpn + CouponSum) * param.TotalCount, 0, MidpointRounding.AwayFromZero);
            param = GetCalculationParams();

            // Economy is TotalCpn minus TotalCostServLn. For example, 120000 - 100000 gives 20000,
            // and Economy_ValueChanged then colours it as positive.
            ViewObject.Economy.Value = Math.Round(param.TotalCpn - param.TotalCostServLn, 0, MidpointRounding.AwayFromZero);
            return true;
        }

        /// <summary>
        /// Расчеты в тулбаре.
        /// </summary>
        private void SetCalculations()
        {
            // Rebuilds the Calculations combo from the database in newest-first order.
            List<Calculation> calculations = GetCalculationsList();
            ComboBoxTool tool = (ComboBoxTool)ViewObject.ToolbarsManager.Tools["Calculations"];
            tool.ValueList.ValueListItems.Clear();
            foreach (Calculation calculation in calculations)
            {
                // The item's value is the key used by LoadData and DeleteData, while the display
                // text is 'name (short date)', which GetCalculationSaveName splits apart again.
                tool.ValueList.ValueListItems.Add(GetCalculationKey(calculation.Comment, calculation.CalculationDate), string.Format("{0} ({1})", calculation.Comment, calculation.CalculationDate.ToShortDateString()));
            }
            if (tool.ValueList.ValueListItems.Count > 0)
            {
                // Selecting the first item runs the Calculations branch of the value-changed
                // handler and loads the newest calculation.
                tool.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Установка выпуска.
        /// </summary>
        /// <param name="capitalId">Id выпуска.</param>
        private void SetCapital(long capitalId)
        {
            ComboBoxTool tool = (ComboBoxTool)ViewObject.ToolbarsManager.Tools["OfficialNumber"];
            // FindByDataValue returns null when the issue is missing from the list, for example
            // one whose DateDischarge has passed. The combo selection is then cleared.
            tool.SelectedItem = tool.ValueList.FindByDataValue(capitalId);
        }

        /// <summary>
        /// Зогрузка данных с базы.
        /// </summary>
        /// <param name="calculationKey">Ключ расчета.</param>
        private void LoadData(string calculationKey)
        {
            // Restores a saved calculation into the form. Only the first matching row is used, and
            // nothing changes when no row matches.
            using (IDatabase db = Workplace.ActiveScheme.SchemeDWH.DB)
            {
                string calculationName = string.Empty;
                DateTime calculationDate = DateTime.MinValue;
                // GetCalculationUniqueParams turns the combo key back into the name and date used
                // to find the row.
                GetCalculationUniqueParams(calculationKey, ref calculationDate, ref calculationName);
                DataTable dataTable = (DataTable)db.ExecQuery("select * from f_S_BondBuyback where Name = ? and CalcDate = ?", QueryResultTypes.DataTable, new[] { new DbParameterDescriptor("p0", calculationName), new DbParameterDescriptor("p1", calculationDate) });
                if (dataTable.Rows.Count > 0)
                {
                    IsLoadData = true;
                    DataRow row = dataTable.Rows[0];
                    Id = Convert.ToInt64(row["Id"]);
                    Name = row["Name"].ToString();
                    CalculationDate = Convert.ToDateTime(row["CalcDate"]);
                    CapitalId = Convert.ToInt64(row["CapId"]);
                    // Selecting the issue runs the OfficialNumber branch, which resets the form
                    // and requeries the date data. All field assignments therefore have to follow
                    // this call, or they would be wiped.
                    SetCapital(CapitalId);
                    // Choosing the issue resets the form and clears the flag, so it is set again.
                    IsLoadData = true;
                    PaimentId = Convert.ToInt32(row["NumCpn"]);
                    ViewObject.StartCpnDate.Value = row["StartCpnDate"];
                    // Setting the date raises RedemptionDate_ValueChanged, which recomputes
                    // CouponRate, Nom and AI from the database. The saved values assigned on the
                    // next lines then replace those results.
                    ViewObject.RedemptionDate.Value = row["RedemptionDate"];
                    ViewObject.CouponRate.Value = row["CouponRate"];
                    ViewObject.Cpn.Value = row["Cpn"];
                    ViewObject.AI.Value = row["AI"];
                    ViewObject.Nom.Value = row["Nom"];
                    ViewObject.CP.Value = row["CP"];
                    ViewObject.CPRub.Value = row["CPRub"];
                    ViewObject.DiffPCNom.Value = row["DiffPCNom"];
                    ViewObject.YTM.Value = row["YTM"];
                    ViewObject.CostServLn.Value = row["CostServLn"];
                    ViewObject.TotalCount.Value = row["TotalCount"];
                    ViewObject.TotalSum.Value = row["TotalSum"];
                    ViewObject.TotalNom.Value = row["TotalNom"];
                    ViewObject.TotalDiffPCNom.Value = row["TotalDiffPCNom"];
                    ViewObject.TotalCostServLn.Value = row["TotalCostServLn"];
                    ViewObject.TotalAI.Value = row["TotalAI"];
                    ViewObject.TotalCpn.Value = row["TotalCpn"];
                    ViewObject.Economy.Value = row["Economy"];
                    // IsLoadData is still true here, so the IsCalcCP handler changes only the
                    // read-only layout and keeps the loaded CostServLn.
                    ViewObject.IsCalcCP.Checked = Convert.ToBoolean(row["IsCalcCP"]);
                    IsLoadData = false;
                }
            }
        }

        /// <summary>
        /// Даныне для combobox'а с регистр. номерами.
        /// </summary>
        private void FillRegNumData()
        {
            // Fills the OfficialNumber combo in the order of the query, which sorts by
            // OfficialNumber. Selecting the first entry runs the issue handler for it.
            ComboBoxTool tool = (ComboBoxTool)ViewObject.ToolbarsManager.Tools["OfficialNumber"];
            Dictionary<long, string> capitalsInfo = GetRegNumList();

            foreach (KeyValuePair<long, string> capital in capitalsInfo)
            {
                tool.ValueList.ValueListItems.Add(capital.Key, capital.Value);
            }
            if (capitalsInfo.Count > 0)
            {
                tool.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Получение списка регистрационных номеров.
        /// </summary>
        /// <returns>Словарь с Id выпуска(ключ), регистрационный номер(значение).</returns>
        private Dictionary<long, string> GetRegNumList()
        {
            // Loads the issue list and keeps the full rows in Capitals for later lookups of the
            // period bounds.
            using (var db = Workplace.ActiveScheme.SchemeDWH.DB)
            {
                var capitalsInfo = new Dictionary<long, string>();
                Capitals = new DataTable();

                // Only issues with ExstraIssue and RefVariant equal to 0 and a DateDischarge after
                // today are listed, so issues that have already been discharged never appear.
                Capitals = (DataTable)db.ExecQuery(
                    @"select Id, OfficialNumber, StartDate, DateDischarge from f_S_Capital where ExstraIssue = 0 and RefVariant = 0 and DateDischarge > ? order by OfficialNumber",
                                                    QueryResultTypes.DataTable,
                                                    new DbParameterDescriptor("p0", DateTime.Today));

                foreach (DataRow row in Capitals.Rows)
                {
                    // Dictionary.Add throws ArgumentException if the query returns the same Id
                    // twice.
                    capitalsInfo.Add(Convert.ToInt64(row[0]), row[1].ToString());
                }

                return capitalsInfo;
            }
        }

        /// <summary>
        /// Установка данных в дату выкупа.
        /// </summary>
        private void SetRedemptionDate()
        {
            // An empty date converts to DateTime.MinValue, and the queries below then find no
            // coupon period.
            DateTime redemptionDate = Convert.ToDateTime(ViewObject.RedemptionDate.Value);
            using (IDatabase db = Workplace.ActiveScheme.SchemeDWH.DB)
            {
                #region Дата начала купонного периода и дата выкупа
                // This is the same latest-period-on-or-before query as in
                // RedemptionDate_ValueChanged. Here it also drives the Cpn lookup below.
                string sql = @"select Id, EndDate, StartDate from t_S_CPPlanService where RefCap = ? and 
                    StartDate = (select max(StartDate) from t_S_CPPlanService where RefCap = ? and StartDate <= ?)";
                DataTable dt = (DataTable)db.ExecQuery(sql, QueryResultTypes.DataTable, new[] { new DbParameterDescriptor("p0", CapitalId), new DbParameterDescriptor("p1", CapitalId), new DbParameterDescriptor("p2", redemptionDate) });
                object dateStart = null;
                if (dt.Rows.Count > 0)
                {
                    if(!dt.Rows[0].IsNull(0))
                    {
                        PaimentId = Convert.ToInt32(dt.Rows[0][0]);
                    }
                    if (!dt.Rows[0].IsNull(1))
                    {
                        EndCoupunDate = Convert.ToDateTime(dt.Rows[0][1]);
                        // Takes Coupon from the journal row with the latest ChargeDate on or
                        // before the end of the coupon period; with no such row, Cpn is not
                        // changed.
                        sql = @"select Coupon from t_S_CPJournalPercent where RefCap = ? and ChargeDate = 
                            (select max(ChargeDate) from t_S_CPJournalPercent where RefCap = ? and ChargeDate <= ?)";
                        object d = db.ExecQuery(sql, QueryResultTypes.Scalar, new[] { new DbParameterDescriptor("p0", CapitalId), new DbParameterDescriptor("p1", CapitalId), new DbParameterDescriptor("p2", EndCoupunDate) });
                        if (d != null && d != DBNull.Value)
                        {
                            ViewObject.Cpn.Value = d;
                        }
                    }
                    if (!dt.Rows[0].IsNull(2))
                    {
                        ViewObject.StartCpnDate.Value = Convert.ToDateTime(dt.Rows[0][2]);
                        dateStart = Convert.ToDateTime(dt.Rows[0][2]);
                    }
                }
                else
                {
                    ViewObject.StartCpnDate.Value = null;
                }
                #endregion
                #region Купонная ставка
                sql = @"select CreditPercent from t_S_CPJournalPercent where RefCap = ? and 
                    ChargeDate = (select min(ChargeDate) from t_S_CPJournalPercent where RefCap = ? and ChargeDate >= ?)";
                object dC = db.ExecQuery(sql, QueryResultTypes.Scalar, new[] { new DbParameterDescriptor("p0", CapitalId), new DbParameterDescriptor("p1", CapitalId), new DbParameterDescriptor("p2", redemptionDate) });
                if(dC != null && dC != DBNull.Value)
                {
                    // ToEven rounding sends a midpoint to the even digit, so 12.345 becomes 12.34
                    // and 12.355 becomes 12.36.
                    ViewObject.CouponRate.Value = Math.Round(Convert.ToDecimal(dC), 2, MidpointRounding.ToEven);
                }
                #endregion
                #region Номинан выпуска
                sql = @"select sum(PercentNom) from t_S_CPPlanDebt where RefCap = ? and 
                    EndDate in (select EndDate from t_S_CPPlanDebt where RefCap = ? and EndDate <= ?)";
                object dN = db.ExecQuery(sql, QueryResultTypes.Scalar, new[] { new DbParameterDescriptor("p0", CapitalId), new DbParameterDescriptor("p1", CapitalId), new DbParameterDescriptor("p2", redemptionDate) });
                object nom = null;
                if (dN != null && dN != DBNull.Value)
                {
                    nom = 1000 - 1000 * Convert.ToDecimal(dN) / 100;
                }
                else
                {
                    nom = 1000;
                }

                ViewObject.Nom.Value = Math.Round(Convert.ToDecimal(nom), 2, MidpointRounding.ToEven);
                #endregion
                #region НКД
                // A null dateStart unboxes to a null DateTime?, so AI falls back to 0 when no
                // period start was found.
                if (!Equals(dC, null) && !Equals(dC, DBNull.Value) && (DateTime?)dateStart != null)
                {
                    DateTime start = Convert.ToDateTime(dateStart);
                    TimeSpan ts = redemptionDate - start;
                    // The day fraction is computed first. For example, 73 days gives 73 / 365 =
                    // 0.2, and with nominal 1000 and rate 10, AI = 1000 * 10 * 0.2 / 100 = 20.00.
                    decimal dec = Decimal.Divide(ts.Days, 365);
                    decimal nkd = Convert.ToDecimal(nom) * Convert.ToDecimal(dC) * dec / 100;
                    ViewObject.AI.Value = Math.Round(nkd, 2, MidpointRounding.AwayFromZero);
                    // NKD keeps four decimals for the YTM call in Calculate, while the AI editor
                    // shows two. It is only updated when a rate and a start date exist.
                    NKD = Math.Round(nkd, 4, MidpointRounding.AwayFromZero);
                }
                else
                {
                    ViewObject.AI.Value = 0;
                }
                #endregion
                #region Количество свободных ценных бумаг

                // The same 1980 guard as in RedemptionDate_ValueChanged keeps the server count
                // call away from default dates.
                if (redemptionDate.Year >= 1980)
                {
                    long count = CapitalOperationsServer.GetCapitalCount(CapitalId, redemptionDate);
                    ViewObject.MaxCapitalsCount.Value = count;
                }
                #endregion
                #region Сумма разовых выплат
                // CouponSum sums every coupon charged after the end of the current coupon period;
                // Calculate adds it per bond into TotalCpn. It is reset to 0 when there are none.
                sql = @"select Sum(Coupon) from t_S_CPJournalPercent where RefCap = ? and ChargeDate > ?";
                object dco = db.ExecQuery(sql, QueryResultTypes.Scalar, new[] { new DbParameterDescriptor("p0", CapitalId), new DbParameterDescriptor("p1", EndCoupunDate) });
                if (dco != DBNull.Value && dco != null)
                {
                    CouponSum = Convert.ToDecimal(dco);
                }
                else
                {
                    CouponSum = 0;
                }

                #endregion
            }
        }

        /// <summary>
        /// Получение списка расчетов.
        /// </summary>
        /// <returns>Список расчетов.</returns>
        private List<Calculation> GetCalculationsList()
        {
            // Returns one Calculation per stored row, newest CalcDate first and then by name.
            using (var db = Workplace.ActiveScheme.SchemeDWH.DB)
            {
                var calculationList = new List<Calculation>();
                // Because the row id is in the select list, Distinct never merges two stored rows.
                string sql = @"select Distinct CalcDate, Name, id from f_S_BondBuyback order by CalcDate desc, name";
                var table = (DataTable)db.ExecQuery(sql, QueryResultTypes.DataTable);
                foreach (DataRow row in table.Rows)
                {
                    // The constructor takes id, date and name in that order, while the columns
                    // arrive as CalcDate, Name and id, hence the index mapping 2, 0 and 1.
                    var calculation = new Calculation(Convert.ToInt32(row[2]), Convert.ToDateTime(row[0]), row[1].ToString());

                    calculationList.Add(calculation);
                }
                return calculationList;
            }
        }

        /// <summary>
        /// Получение названия расчетов.
        /// </summary>
        /// <param name="calculationName">Наименование расчета.</param>
        /// <returns>True - в случае удачного ввода, false - иначе.</returns>
        private bool GetCalculationSaveName(ref string calculationName)
        {
            // Collects the names already in use so the save dialog can offer them.
            // SelectCommentForm returns false when the dialog yields no name.
            List<string> calculations = new List<string>();
            ComboBoxTool tool = (ComboBoxTool)ViewObject.ToolbarsManager.Tools["Calculations"];

            foreach (ValueListItem item in tool.ValueList.ValueListItems)
            {
                // Cutting the display text 'Plan (date)' at the first '(' gives 'Plan ' with a
                // trailing space. A name that itself contains '(' is cut short.
                calculations.Add(item.DisplayText.Split('(')[0]);
            }

            return SelectCommentForm.ShowSaveCalcResultsForm(calculations, ref calculationName);
        }

        /// <summary>
        /// Сохрание данных.
        /// </summary>
        /// <returns>True - в случае удачного сохранения, false - иначе.</returns>
        private bool SaveData()
        {
            // The editors registered by SetEditorCheck report invalid input through
            // InvalidDataEditors, and any entry blocks saving.
            if (InvalidDataEditors.Count > 0)
            {
                MessageBox.Show("Сохранение расчета невозможно. Параметры расчета введены неверно", "Сохранение данных", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            // Спрашиваем имя расчета, которое надо сохранить
            string calcName = string.Empty;
            if (!GetCalculationSaveName(ref calcName))
                return false;

            // The operation indicator is stopped on both the success path and the exception path,
            // and the exception is rethrown.
            Workplace.OperationObj.Text = "Сохранение данных";
            Workplace.OperationObj.StartOperation();
            try
            {
                RedeptionParams param = GetCalculationParams();

                // The target table is found by this fixed entity name, and its updater supplies
                // the DataTable to edit.
                IEntity entity = Workplace.ActiveScheme.RootPackage.FindEntityByName("bcef4fef-27da-4e46-92cb-e6b173f93173");

                using (IDataUpdater updater = entity.GetDataUpdater())
                {
                    DataTable dt = new DataTable();
                    // The whole table is filled, so GetRow can find an existing row with the same
                    // name and date, which turns a save into an update instead of an insert.
                    updater.Fill(ref dt);

                    DataRow row = GetRow(dt, calcName, param.CalcDate);
                    row.BeginEdit();

                    row["SourceID"] = FinSourcePlanningNavigation.Instance.CurrentSourceID;
                    row["TaskID"] = -1;
                    row["CapID"] = CapitalId;
                    // The stored CalcDate is always today's date, while GetRow matched on
                    // param.CalcDate.
                    row["CalcDate"] = DateTime.Today;
                    row["Name"] = calcName;
                    row["OfficialNumber"] = param.OfficialNumber;
                    row["NumCpn"] = param.PaimentId;
                    row["StartCpnDate"] = param.StartCpnDate;
                    row["EndCpnDate"] = param.EndCpnDate;
                    row["RedemptionDate"] = param.RedemptionDate;
                    row["CouponRate"] = param.CouponRate;
                    row["Nom"] = param.Nom;
                    row["YTM"] = param.YTM;
                    row["CPRub"] = param.CPRub;
                    row["CP"] = param.CP;
                    row["DiffPCNom"] = param.DiffPCNom;
                    row["AI"] = param.AI;
                    row["CostServLn"] = param.CostServLn;
                    row["Cpn"] = param.Cpn;
                    row["TotalCount"] = param.TotalCount;
                    row["TotalSum"] = param.TotalSum;
                    row["TotalNom"] = param.TotalNom;
                    row["TotalDiffPCNom"] = param.TotalDiffPCNom;
                    row["TotalAI"] = param.TotalAI;
                    row["TotalCostServLn"] = param.TotalCostServLn;
                    row["TotalCpn"] = param.TotalCpn;
                    row["Economy"] = param.Economy;
                    row["IsCalcCP"] = param.IsCalcCP;
                    

                    row.EndEdit();

                    // Only a row created by NewRow is added; an existing row was changed in place
                    // and is already in the table.
                    if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Detached)
                        dt.Rows.Add(row);

                    // The updater writes the changes, and AcceptChanges marks the local table as
                    // clean afterwards.
                    updater.Update(ref dt);
                    dt.AcceptChanges();

                    // Обновляем наименование расчета в локальной переменной, если она была переименована
                    Name = calcName;
                }

                // Добавляем в комбобокс список расчетов
                AddCalculation(calcName, param.CalcDate);

                Workplace.OperationObj.StopOperation();
                return true;
            }
            catch (Exception)
            {
                Workplace.OperationObj.StopOperation();
                throw;
            }
        }

        /// <summary>
        /// Получение необходимой строки для заполнения.
        /// </summary>
        /// <param name="dtData">Таблица.</param>
        /// <param name="calculationName">Название расчета.</param>
        /// <param name="calculationDate">Дата расчета.</param>
        private DataRow GetRow(DataTable dtData, string calculationName, DateTime calculationDate)
        {
            // Single quotes are doubled for the DataTable.Select filter language, so the name it's
            // becomes it''s. A null name is matched as an empty string.
            string escapedName = (calculationName ?? string.Empty).Replace("'", "''");
            // The date is formatted with the current culture's default string, so the match relies
            // on Select parsing that string back.
            DataRow[] rows = dtData.Select(string.Format("CalcDate = '{0}' and Name = '{1}'", calculationDate, escapedName));
            if (rows.Length > 0)
            {
                return rows[0];
            }
            // The new row is detached and not yet in the table; SaveData adds it after filling it.
            return dtData.NewRow();
        }

        /// <summary>
        /// Удаление данных.
        /// </summary>
        private void DeleteData()
        {
            // Deletes every stored row with the selected calculation's date and name in one
            // statement.
            Workplace.OperationObj.Text = "Удаление данных";
            Workplace.OperationObj.StartOperation();
            try
            {
                ComboBoxTool calculationsTool = (ComboBoxTool)ViewObject.ToolbarsManager.Tools["Calculations"];
                string calculationName = string.Empty;
                DateTime calculationDate = DateTime.MinValue;
                // The caller ensures SelectedIndex is not -1, and this indexer would fail for it.
                GetCalculationUniqueParams(calculationsTool.ValueList.ValueListItems[calculationsTool.SelectedIndex].DataValue.ToString(), ref calculationDate, ref calculationName);
                using (IDatabase db = Workplace.ActiveScheme.SchemeDWH.DB)
                {
                    db.ExecQuery("delete from f_S_BondBuyback where CalcDate = ? and Name = ?", QueryResultTypes.NonQuery, new[] { new DbParameterDescriptor("p0", calculationDate), new DbParameterDescriptor("p1", calculationName) });
                }
                Workplace.OperationObj.StopOperation();
            }
            catch
            {
                Workplace.OperationObj.StopOperation();
                throw;
            }
        }

        /// <summary>
        /// Удаление расчета в комбобоксе.
        /// </summary>
        private void DeleteCalculation()
        {
            // Removes the deleted entry from the combo and selects another, so the form never
            // keeps showing a deleted calculation.
            ComboBoxTool calculationsTool = (ComboBoxTool)ViewObject.ToolbarsManager.Tools["Calculations"];
            if (calculationsTool.SelectedItem != null)
            {
                calculationsTool.ValueList.ValueListItems.Remove(calculationsTool.SelectedItem);
            }

            if (calculationsTool.ValueList.ValueListItems.Count > 0)
            {
                // Selecting index 0 runs the Calculations branch and loads that calculation.
                calculationsTool.SelectedIndex = 0;
            }
            else
            {
                // With no calculations left, the form is reset and the date-derived fields are
                // refilled for the current issue.
                calculationsTool.SelectedIndex = -1;
                SetDefaultValues();
                SetRedemptionDate();
            }
        }

        /// <summary>
        /// Добавление расчета в комбобокс.
        /// </summary>
        /// <param name="calculationName">Наименование расчета.</param>
        /// <param name="calculationDate">Дата расчета.</param>
        private void AddCalculation(string calculationName, DateTime calculationDate)
        {
            // Selects the saved calculation in the combo, adding it first if its key is new.
            // Saving under an existing name and date reuses that entry.
            ComboBoxTool tool = (ComboBoxTool)ViewObject.ToolbarsManager.Tools["Calculations"];
            string calculationKey = GetCalculationKey(calculationName, calculationDate);
            ValueListItem item = tool.ValueList.FindByDataValue(calculationKey);

            if (item == null)
            {
                item = tool.ValueList.ValueListItems.Add(calculationKey, string.Format("{0} ({1})", calculationName, calculationDate.ToShortDateString()));
            }
            tool.SelectedItem = item;
        }

        /// <summary>
        /// Получение ключа расчета.
        /// </summary>
        /// <param name="calculationName">Наименование расчета.</param>
        /// <param name="calculationDate">Дата расчета.</param>
        /// <returns>Ключ расчета.</returns>
        private string GetCalculationKey(string calculationName, DateTime calculationDate)
        {
            // The key is the name, an underscore and the short date in the current culture;
            // GetCalculationUniqueParams turns it back into the name and date.
            return string.Format("{0}_{1}", calculationName, calculationDate.ToShortDateString());
        }

        private void BurnSaveDataButton(bool burn)
        {
            InfragisticsHelper.BurnTool(ViewObject.ToolbarsManager.Tools["SaveCalculation"], burn);
        }

        /// <summary>
        /// Unlike BurnSaveDataButton, this also enables or disables the Calculate tool, so without
        /// permission the button cannot be clicked.
        /// </summary>
        private void BurnCalculationButton(bool burn)
        {
            InfragisticsHelper.BurnTool(ViewObject.ToolbarsManager.Tools["Calculate"], burn);
            ViewObject.ToolbarsManager.Tools["Calculate"].SharedProps.Enabled = burn;
        }

        /// <summary>
        /// When burn is false the back colour and gradient are reset to defaults. Otherwise the
        /// editor shows a rectangular gradient from the Control colour to chartreuse for a good
        /// result or red for a bad one.
        /// </summary>
        private void BurnEconomy(bool burn, bool goodEconomy)
        {
            var color = goodEconomy ? Color.FromKnownColor(KnownColor.Chartreuse) : Color.FromKnownColor(KnownColor.Red);
            if (!burn)
            {
                ViewObject.Economy.Appearance.BackColor = Color.Empty;
                ViewObject.Economy.Appearance.BackColor2 = Color.Empty;
                ViewObject.Economy.Appearance.BackGradientStyle = GradientStyle.None;
                return;
            }
            ViewObject.Economy.Appearance.BackColor = Color.FromKnownColor(KnownColor.Control);
            ViewObject.Economy.Appearance.BackColor2 = color;
            ViewObject.Economy.Appearance.BackGradientStyle = GradientStyle.Rectangular;
        }

        /// <summary>
        /// Проверка параметров расчета.
        /// </summary>
        /// <returns>True  - хороший успешный расчет, false - иначе.</returns>
        private bool CalculationParamsValidation()
        {
            // Collects every failing check into WarningList, not only the first one, and returns
            // true only when the list stays empty.
            CleanWarnings();
            RedeptionParams param = GetCalculationParams();
            // An empty date reaches here as DateTime.MinValue (year 1), so 'before 1980' also
            // covers a missing date.
            if (param.RedemptionDate.Year < 1980)
            {
                WarningList.Add(ViewObject.RedemptionDate.Name, new DataWarningNotifier(ViewObject.RedemptionDate, "Не заполнена дата выкупа"));
            }
            // StartCpnDate stays at MinValue when no coupon period starts on or before the
            // redemption date.
            if (param.StartCpnDate.Year < 1980)
            {
                string message = string.Format("Дата выкупа не попадает ни в один купонный период облигационного займа '{0}'.{1}Проверьте правильность заполнения даты выкупа или детали «План выплаты дохода» в интерфейсе 'Ценные бумаги'", 
                                                CapitalOfficialNumber,
                                                Environment.NewLine);
                WarningList.Add(ViewObject.StartCpnDate.Name,
                                new DataWarningNotifier(ViewObject.StartCpnDate, message));
            }
            // The rate check applies only when a period was found, so a missing period produces
            // one warning instead of two.
            if (param.StartCpnDate.Year >= 1980 && param.CouponRate == 0)
            {
                string message = string.Format("В «Журнале ставок процентов облигационного займа '{0}' не найдено ставки купонного дохода для данного купонного периода. {1}Проверьте правильность заполнения детали в интерфейсе 'Ценные бумаги'", 
                                                CapitalOfficialNumber,
                                                Environment.NewLine);
                WarningList.Add(ViewObject.CouponRate.Name,
                                new DataWarningNotifier(ViewObject.CouponRate, message));
            }
            if (param.Nom == 0)
            {
                string message = string.Format("Проверьте правильность заполнения детали «План погашения номинальной стоимости» облигационного займа {0} в интерфейсе 'Ценные бумаги'. {1}Возможно деталь не заполнена или не заполнено значения поле 'Процент погашения номинальной стоимости' в записях детали", 
                                                CapitalOfficialNumber,
                                                Environment.NewLine);
                WarningList.Add(ViewObject.Nom.Name,
                                new DataWarningNotifier(ViewObject.Nom, message));
            }
            // rb2 and rbRub are the YTM-as-input options, so YTM must be non-zero for them.
            if (ViewObject.rb2.Checked || ViewObject.rbRub.Checked)
            {
                if (param.YTM == 0)
                {
                    WarningList.Add(ViewObject.YTM.Name, new DataWarningNotifier(ViewObject.YTM, "Не заполнена эффективная доходность к погашению"));
                }
            }
            // CP must be non-zero only when it is an input: rb1 checked and IsCalcCP off.
            if (!ViewObject.IsCalcCP.Checked && ViewObject.rb1.Checked && param.CP == 0)
            {
                WarningList.Add(ViewObject.CP.Name, new DataWarningNotifier(ViewObject.CP, "Не заполнена цена выкупа (без НКД), % от номинала"));
                WarningList.Add(ViewObject.CPRub.Name, new DataWarningNotifier(ViewObject.CPRub, "Не заполнена цена выкупа на 1 облигацию (без НКД)"));

            }
            // The input side chosen by rb3 must be non-zero: TotalSum when rb3 is checked,
            // TotalCount otherwise.
            if (ViewObject.rb3.Checked)
            {
                if (param.TotalSum == 0)
                {
                    WarningList.Add(ViewObject.TotalSum.Name, new DataWarningNotifier(ViewObject.TotalSum, "Не заполнен объем временно свободных средств"));
                }
            }
            else
            {
                if (param.TotalCount == 0)
                {
                    WarningList.Add(ViewObject.TotalCount.Name, new DataWarningNotifier(ViewObject.TotalCount, "Не заполнено количество выкупаемых облигаций"));
                }
            }
            // The placed count is requested from the server for the current date, independent of
            // MaxCapitalsCount shown on the form.
            long capCount = CapitalOperationsServer.GetCapitalCount(CapitalId, param.RedemptionDate);
            if (ViewObject.rb4.Checked && capCount < param.TotalCount)
            {
                WarningList.Add(ViewObject.TotalCount.Name, new DataWarningNotifier(ViewObject.TotalCount, string.Format("Количество выкупаемых ценных бумаг не должно быть больше количества размещенных ценных бумаг ({0})", capCount)));
            }
            // A count of 0 points to missing placement or repayment data on the issue.
            if(capCount == 0)
            {
                WarningList.Add(ViewObject.MaxCapitalsCount.Name, new DataWarningNotifier(ViewObject.MaxCapitalsCount, "Проверьте правильность заполнения поля 'Количество ценных бумаг' в деталях 'Итоги размещения' и 'Факт погашения номинальной стоимости'"));
            }
            // Both bounds are excluded. With StartPeriod and EndPeriod a year apart, a date equal
            // to either bound is rejected, while the next day after StartPeriod passes.
            if (param.RedemptionDate >= EndPeriod || param.RedemptionDate <= StartPeriod)
            {
                WarningList.Add(ViewObject.RedemptionDate.Name, new DataWarningNotifier(ViewObject.RedemptionDate, string.Format("Дата выкупа должна входить в диапазон от {0} до {1} не включая границы интервала", StartPeriod.ToShortDateString(), EndPeriod.ToShortDateString())));
            }
            if (param.IsCalcCP)
            {
                if (param.CostServLn == 0)
                {
                    WarningList.Add(ViewObject.CostServLn.Name, new DataWarningNotifier(ViewObject.CostServLn, "Не заполнены итого расходы на обслуживание при выкупе 1 облигации"));
                }
            }
            // CheckMaxEditorValue is given the limits for the current mode: 2000 for CPRub and 200
            // for CP without IsCalcCP, and 99.99 for CostServLn with it. TotalSum is always
            // checked with no explicit limit.
            CheckMaxEditorValue(ViewObject.TotalSum);
            if (!param.IsCalcCP)
            {
                CheckMaxEditorValue(ViewObject.CPRub, Convert.ToDecimal(2000));
                CheckMaxEditorValue(ViewObject.CP, Convert.ToDecimal(200));
            }
            else
            {
                CheckMaxEditorValue(ViewObject.CostServLn, Convert.ToDecimal(99.99));
            }
            return WarningList.Count == 0;
        }

        #region TooTipStrip
        /// <summary>
        /// RedemptionDateFilter stays empty until an issue with both period bounds is selected, so
        /// no tooltip is shown before then.
        /// </summary>
        private void RedemptionDate_MouseEnterElement(object sender, UIElementEventArgs e)
        {
            if (string.IsNullOrEmpty(RedemptionDateFilter))
            {
                return;
            }
            ToolTip.ToolTipText = RedemptionDateFilter;
            Point p;
            // The tooltip is placed at the editor's bottom-left corner, converted to screen
            // coordinates.
            Rectangle rect = ViewObject.RedemptionDate.UIElement.Rect;
            p = new Point(rect.Left, ViewObject.RedemptionDate.UIElement.Rect.Bottom);

            ToolTip.Show(ViewObject.RedemptionDate.PointToScreen(p));
        }

        private void RedemptionDate_MouseLeave(object sender, EventArgs e)
        {
            ToolTip.Hide();
        }

        /// <summary>
        /// The tooltip appears only while TotalCount exceeds MaxCapitalsCount. MaxCapitalsCount
        /// counts as 0 when empty, so any positive count then shows it.
        /// </summary>
        private void Count_MouseEnterElement(object sender, UIElementEventArgs e)
        {
            var param = GetCalculationParams();
            if (param.TotalCount <= param.MaxCapitalsCount)
            {
                return;
            }
            ToolTip.ToolTipText = string.Format("Количество выкупаемых ценных бумаг не должно быть больше количества размещенных ценных бумаг ({0})", param.MaxCapitalsCount);
            Point p;
            Rectangle rect = ViewObject.TotalCount.UIElement.Rect;
            p = new Point(rect.Left, ViewObject.TotalCount.UIElement.Rect.Bottom);

            ToolTip.Show(ViewObject.TotalCount.PointToScreen(p));
        }

        private void Count_MouseLeave(object sender, EventArgs e)
        {
            ToolTip.Hide();
        }
        #endregion TooTipStrip

        #region Calculation class
        /// <summary>
        /// Расчет выкупа облигации.
        /// </summary>
        private class Calculation
        {
            /// <summary>
            /// Holds one stored calculation for the Calculations combo; SetCalculations uses its
            /// Comment and CalculationDate to build each item's key and display text.
            /// </summary>
            internal Calculation(int id, DateTime calculationDate, string comment)
            {
                CalculationDate = calculationDate;
                Comment = comment;
                Id = id;
            }

            internal int Id { get; set; }

            internal DateTime CalculationDate { get; set; }

            internal string Comment { get; set; }
        }
        #endregion Calculation class
    }
}
