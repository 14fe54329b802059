/*
 * Adapts the shared credit screen to issued credits. Initialize runs the base setup, then adds
 * validation, plan, penalty, rate and variant-transfer commands to the "FinSourcePlanning"
 * toolbar. It also subscribes the handlers that recalculate dependent cells as the user edits. Row
 * initialization colors each master row by RefSStatusPlan and locks CreditPercent when PercentRate
 * is filled, while the cell handlers derive the term, day counts, late days and credit percent
 * from dates and rates. The remaining overrides supply the key properties and choose the server,
 * permissions, toolbar look, visible details and presentation from the active row, the user
 * manager and the current variant.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.ServerLibrary.FinSourcePlanning;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.Workplace;
using Garvefen.FM.Client.Workplace.Services;
using Garvefen.FM.Client.Reports;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Credits;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Credits.CreditIncomes;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinToolbars;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CreditIssued
{
    /// <summary>
    /// Выданные кредиты
    /// </summary>
    public class CreditIssuedUI : BaseCreditUI
    {
        #region Конструктор
        public CreditIssuedUI(IFinSourceBaseService service, string key)
            : base(service, key)
        { }
        #endregion

        #region Константы
        /// <summary>
        /// Настройки планов привлечения
        /// </summary>
        protected override string t_S_FactAttract
        {
            // The same key is one of the detail tabs that get subtotals in
            // CreditIssuedUI_DetailGridInitializeLayout.
            get { return "cd88ce9b-d6d5-4051-8759-d12f36e5ca9d"; }
        }

        /// <summary>
        /// Настройки факта возврата
        /// </summary>
        protected override string t_S_FactDebt
        {
            // This key is also in the subtotal tab list of
            // CreditIssuedUI_DetailGridInitializeLayout.
            get { return "725ab522-f0b8-428d-ac45-22c2118b0e8d"; }
        }

        /// <summary>
        /// Настройки проекта
        /// </summary>
        protected override string a_S_FactAttract
        {
            // HasFactAttractionData passes this same value as a literal, so changing one without
            // the other makes them disagree.
            get { return "eb1a12c1-a90f-4de4-b2e1-865780a9ba2e"; }
        }

        /// <summary>
        /// Настройки актуальной версии
        /// </summary>
        protected override string a_S_FactDebt
        {
            get { return "c8540e76-ed80-4a4b-bb26-cbc6c82190d4"; }
        }

        /// <summary>
        /// Операции общего объекта источников финансирования
        /// </summary>
        private enum FinSourcePlaningOperations
        {
            /// <summary>
            /// Codes passed to CheckPermissionForSystemObject for the "FinSourcePlaning" object;
            /// these are checked first for each right.
            /// </summary>
            AddRecord = 27002,
            DelRecord = 27003,
            EditRecord = 27004,
            ClearData = 27005,
            ImportData = 27006
        }

        /// <summary>
        /// Операции объекта выданных кредитов
        /// </summary>
        private enum CreditIssuedOperations
        {
            /// <summary>
            /// Codes for the "CreditIssued" object, consulted only for rights the general object
            /// did not grant.
            /// </summary>
            AddRecord = 28002,
            DelRecord = 28003,
            EditRecord = 28004,
            ClearData = 28005,
            ImportData = 28006
        }
        #endregion

        #region Инициализация
        public override void Initialize()
        {
            // The toolbar and the tool manager are looked up right after this call, so the base
            // setup must already have created the "FinSourcePlanning" toolbar and its
            // "OperationsList" popup.
            base.Initialize();

            #region Панель проверок
            UltraToolbar utmControl = this.ViewCtrl.ugeCls.utmMain.Toolbars["FinSourcePlanning"];
            // The validation command reads its rules from the configuration named by this resource
            // path; the returned button then gets image 1 of il.
            ButtonTool btnTool = 
                CommandService.AttachToolbarTool(new ValidateCommand(this.GetConfiguration("Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Credits.CreditIssued.CreditIssuedValidations.xml")),
                    utmControl);

            btnTool.SharedProps.AppearancesSmall.Appearance.Image = this.il.Images[1];

            // добавляем расчет плана предоставления
            PopupMenuTool operationsList = (PopupMenuTool)utmControl.Tools["OperationsList"];

            // Passing "OperationsList" as the parent key puts the command inside that popup menu
            // instead of on the toolbar itself.
            CommandService.AttachToolbarTool(new CalcAttractionPlanCommandCO("План предоставления"), utmControl, "OperationsList");
            
            // Добавляем расчет плана возврата
            CommandService.AttachToolbarTool(new CalcDebtPlanCommandCO(), utmControl, "OperationsList");

            // Добавление расчета плана выплаты комиссии и процентов
            CommandService.AttachToolbarTool(new CalcServicePlanCommandCO(), utmControl, "OperationsList");

            // Расчет комиссий и %
            CommandService.AttachToolbarTool(new MassCalculateServicePlanCommand(), utmControl, "OperationsList");

            #region Панель мастеров пеней
            
            // The popup is first added to the manager-wide Tools collection, because AddTool and
            // the later AttachToolbarTool calls refer to it only by its key "PenaltyWizards".
            PopupMenuTool pntPenaltyWizards = new PopupMenuTool("PenaltyWizards");
            pntPenaltyWizards.SharedProps.Caption = "Мастер начисление пени";            
            this.ViewCtrl.ugeCls.utmMain.Tools.Add(pntPenaltyWizards);
            operationsList.Tools.AddTool("PenaltyWizards");            
           
            #endregion Панель мастеров пеней

            #region Панель Автоматизированного начисление пени

            // Registered the same way as the wizard popup; the four autocalculation commands below
            // are attached under this key.
            PopupMenuTool pntPenaltyAutocalculate = new PopupMenuTool("PenaltyAutocalculate");
            pntPenaltyAutocalculate.SharedProps.Caption = "Автоматизированное начисление пени";
            this.ViewCtrl.ugeCls.utmMain.Tools.Add(pntPenaltyAutocalculate);
            operationsList.Tools.AddTool("PenaltyAutocalculate");
            
            // добавляем команду Автоматизированное начисление пени за просрочку возврата - Рассчитать
            CommandService.AttachToolbarTool(new CalculatePenaltiesDebtCommandCO(), utmControl, "PenaltyAutocalculate");

            // добавляем команду Автоматизированное начисление пени за просрочку возврата - Пересчитать для всех
            CommandService.AttachToolbarTool(new CalculatePenaltiesDebtForAllCommandCO(), utmControl, "PenaltyAutocalculate");

            // добавляем команду Автоматизированное начисление пени за просрочку уплаты % - Рассчитать
            CommandService.AttachToolbarTool(new CalculatePenaltiesPercentCreditIssuedCommand(), utmControl, "PenaltyAutocalculate");

            // добавляем команду Автоматизированное начисление пени за просрочку уплаты % - Пересчитать для всех
            CommandService.AttachToolbarTool(new CalculatePenaltiesPercentForAllCommandCO(), utmControl, "PenaltyAutocalculate");

            // Добавление команды Мастер начисления пени за просрочку возврата кредита
            CommandService.AttachToolbarTool(new DebtPenaltyWizardCommandCO(), utmControl, "PenaltyWizards");

            // Добавление команды Мастер начисления пени за просрочку оплаты процентов  и комиссий
            CommandService.AttachToolbarTool(new COPercentPenaltyWizardCommand(), utmControl, "PenaltyWizards");

            #endregion

            //добавляем расчет ставки %
            PopupMenuTool calculate = new PopupMenuTool("Calculate");
            // The "Calculate" popup sits directly on the toolbar with image 0, and the rate
            // command placed inside it reuses that image.
            calculate.SharedProps.Caption = "Расчет";
            calculate.SharedProps.DisplayStyle = ToolDisplayStyle.ImageAndText;
            calculate.SharedProps.AppearancesSmall.Appearance.Image = il.Images[0];
            this.ViewCtrl.ugeCls.utmMain.Tools.Add(calculate);
            utmControl.Tools.AddTool("Calculate");
            btnTool = CommandService.AttachToolbarTool(new CalcPercentCommandCO(), utmControl, "Calculate");
            btnTool.SharedProps.DisplayStyle = ToolDisplayStyle.ImageAndText;
            btnTool.SharedProps.AppearancesSmall.Appearance.Image = il.Images[0];

            // Attached at the toolbar's top level with an image from the project resources;
            // UpdateToolbar later replaces the image and tooltip of the "VariantTransfer" tool
            // depending on the variant.
            btnTool = CommandService.AttachToolbarTool(new Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands.CreditCOVariantTransfer(), utmControl);
            btnTool.SharedProps.AppearancesSmall.Appearance.Image = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Resources.ru.transfert;
            #endregion

            #region Привязка событий грида
            // These subscriptions plus the detail layout handler carry all per-edit recalculation
            // on this screen.
            this.ViewCtrl.ugeCls.ugData.AfterCellUpdate += new CellEventHandler(ugData_AfterCellUpdate);
            this.ViewCtrl.ugeCls.ugData.InitializeLayout += new InitializeLayoutEventHandler(ugData_InitializeLayout);
            this.ViewCtrl.ugeCls.OnInitializeRow += new InitializeRow(ugeCls_OnInitializeRow);
            this.ViewCtrl.ugeCls.OnBeforeCellDeactivate += new BeforeCellDeactivate(ugeCls_OnBeforeCellDeactivate);

            // Detail grids raise this event when their layout is built, which is where the
            // subtotals are added.
            this.DetailGridInitializeLayout += new GridInitializeLayout(CreditIssuedUI_DetailGridInitializeLayout);
            #endregion
        }

        internal override void ugeCls_OnInitializeRow(object sender, InitializeRowEventArgs e)
        {
            UltraGridRow row = e.Row;

            if (row.IsDataRow)
            {
                Color bgColor = Color.White;
                // A DBNull status keeps the row white; values 0 to 5 map to colors, with 2, 3 and
                // 4 sharing light gray, and any other number also stays white.
                if (!(row.Cells["RefSStatusPlan"].Value is System.DBNull))
                {
                    switch (Convert.ToInt32(row.Cells["RefSStatusPlan"].Value))
                    {
                        case 0: bgColor = Color.LightGreen; break;
                        case 1: bgColor = Color.Orange; break;
                        case 2: bgColor = Color.LightGray; break;
                        case 3: bgColor = Color.LightGray; break;
                        case 4: bgColor = Color.LightGray; break;
                        case 5: bgColor = Color.Pink; break;
                    }
                }
                row.Appearance.BackColor = bgColor;

                // When PercentRate holds a value, CreditPercent becomes activate-only because
                // ugeCls_OnBeforeCellDeactivate computes it from PercentRate; otherwise the cell
                // takes the row's own activation.
                row.Cells["CreditPercent"].Activation = (row.Cells["PercentRate"].Value is System.DBNull ? e.Row.Activation : Activation.ActivateOnly);

            }
            // Runs for every row, data or not, after the color has been set.
            SetContractStatus(row);
        }

        protected override void ugDetailData_AfterCellUpdate(object sender, CellEventArgs e)
        {
            // Only rows in AllowEdit mode are recalculated, so read-only and activate-only rows
            // keep their stored values.
            if (e.Cell.Row.Activation != Activation.AllowEdit) return;            

            UltraGridCell activeCell = e.Cell;
            // DayCount is filled only in the detail with this key.
            if (activeDetailObject.ObjectKey == "ed7684bc-9390-4d54-8d73-bd35dd29d46d")
            {
                if (string.Compare(activeCell.Column.Key, "STARTDATE", true) == 0 || string.Compare(activeCell.Column.Key, "ENDDATE", true) == 0)
                {
                    DateTime startDate, endDate;
                    startDate = DateTime.MinValue;
                    endDate = DateTime.MinValue;
                    // TryParse leaves DateTime.MinValue when it fails, so an empty or unparsable
                    // cell fails the check below and nothing is written.
                    DateTime.TryParse(activeCell.Row.Cells["STARTDATE"].Value.ToString(), out startDate);
                    DateTime.TryParse(activeCell.Row.Cells["ENDDATE"].Value.ToString(), out endDate);
                    if (startDate != DateTime.MinValue && endDate != DateTime.MinValue)
                    {
                        // Both ends are counted: a start and end on the same day give 1, and dates
                        // ten days apart give 11.
                        activeCell.Row.Cells["DayCount"].Value = (endDate - startDate).Days + 1;                        
                    }
                }
            }
            
            // This applies to any detail grid with these columns. LateDate is the plain difference
            // without the +1, so the same day gives 0, unlike DayCount above.
            if (string.Compare(e.Cell.Column.Key, "StartPenaltyDate", true) == 0 || string.Compare(e.Cell.Column.Key, "EndPenaltyDate", true) == 0)
            {                
                DateTime startDate, endDate;
                startDate = DateTime.MinValue;
                endDate = DateTime.MinValue;
                DateTime.TryParse(e.Cell.Row.Cells["StartPenaltyDate"].Value.ToString(), out startDate);
                DateTime.TryParse(e.Cell.Row.Cells["EndPenaltyDate"].Value.ToString(), out endDate);
                if (startDate != DateTime.MinValue && endDate != DateTime.MinValue)
                {                    
                    e.Cell.Row.Cells["LateDate"].Value = (endDate - startDate).Days;
                }
            }
        }

        void ugData_AfterCellUpdate(object sender, CellEventArgs e)
        {
            UltraGridCell activeCell = e.Cell;

            // Editing any of the three dates recomputes the term from STARTDATE to the effective
            // end date.
            if (string.Compare(activeCell.Column.Key, "STARTDATE", true) == 0 ||
                string.Compare(activeCell.Column.Key, "ENDDATE", true) == 0 ||
                string.Compare(activeCell.Column.Key, "RenewalDate", true) == 0)
            {
                DateTime startDate, endDate;
                startDate = DateTime.MinValue;
                endDate = DateTime.MinValue;
                DateTime.TryParse(activeCell.Row.Cells["STARTDATE"].Value.ToString(), out startDate);
                // A parsable RenewalDate overrides ENDDATE as the end of the period; ENDDATE is
                // read only when RenewalDate is empty or unparsable.
                if (!DateTime.TryParse(activeCell.Row.Cells["RenewalDate"].Value.ToString(), out endDate))
                    DateTime.TryParse(activeCell.Row.Cells["ENDDATE"].Value.ToString(), out endDate);

                if (startDate != DateTime.MinValue && endDate != DateTime.MinValue)
                {
                    // Skipped when either date is missing, leaving CurrencyBorrow and
                    // RefSCreditPeriod unchanged.
                    ChangePeriod(startDate, endDate, activeCell.Row);
                }
            }

            // Editing RefSStatusPlan reapplies SetContractStatus to the edited row.
            if (string.Compare(e.Cell.Column.Key, "RefSStatusPlan", true) == 0)
            {
                SetContractStatus(e.Cell.Row);

            }
        }

        private void CreditIssuedUI_DetailGridInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            UltraGrid grid = (UltraGrid)sender;

            // The tab key is taken four parent levels up from the grid, so the grid must sit at
            // exactly that depth inside an UltraTabPageControl, or the casts throw.
            string key = ((UltraTab)((UltraTabPageControl)grid.Parent.Parent.Parent.Parent).Tab).Key;

            // Подитоги только для определенных вкладок
            if (key == "8ab4b2f9-0744-4661-bacf-7d491cb2706e" ||
                key == "ed7684bc-9390-4d54-8d73-bd35dd29d46d" ||
                key == "725ab522-f0b8-428d-ac45-22c2118b0e8d" ||
                key == "c7cb6d4b-b1c5-4bc9-bab6-9a5e41bec95f" ||
                key == "2c6eed78-f5c7-4e6c-9eed-1243803f6c94" ||
                key == "108dc860-fec9-4df5-85f0-cd02dfc88bf7" ||
                key == "fe685500-9699-4d17-882d-544b050dd6e1" ||
                key == "3623c2b9-c1c8-4f77-879c-23b6e0978171" ||
                key == "91843930-59a1-439a-ae0c-d637f5ddbb81" ||
                key == "cd88ce9b-d6d5-4051-8759-d12f36e5ca9d" ||
                key == "16c1a06a-1ca9-4462-a7fa-e30e95f2bbd7"
                )
            {
                // For the listed tabs, totals appear at the bottom. The Sum total is added without
                // an existence check, so every listed tab needs a Sum column, while COST and
                // DayCount are totalled only where present.
                grid.DisplayLayout.Override.SummaryDisplayArea = SummaryDisplayAreas.Bottom;

                SummarySettings summary;

                // Сумма
                summary = grid.DisplayLayout.Bands[0].Summaries.Add(SummaryType.Sum,
                    grid.DisplayLayout.Bands[0].Columns["Sum"]);
                // This format groups thousands and shows two or three decimals: 1234567.5 displays
                // as 1,234,567.50 and 2.3456 as 2.346.
                summary.DisplayFormat = "{0:##,##0.00#}";
                summary.Appearance.TextHAlign = Infragistics.Win.HAlign.Right;

                // Стоимость
                if (grid.DisplayLayout.Bands[0].Columns.Exists("COST"))
                {
                    summary = grid.DisplayLayout.Bands[0].Summaries.Add(SummaryType.Sum,
                    grid.DisplayLayout.Bands[0].Columns["COST"]);
                    summary.DisplayFormat = "{0:##,##0.00#}";
                    summary.Appearance.TextHAlign = Infragistics.Win.HAlign.Right;
                }

                // Количество дней
                if (grid.DisplayLayout.Bands[0].Columns.Exists("DayCount"))
                {
                    summary = grid.DisplayLayout.Bands[0].Summaries.Add(SummaryType.Sum,
                           grid.DisplayLayout.Bands[0].Columns["DayCount"]);
                    // Day totals show as grouped whole numbers, for example 1,096.
                    summary.DisplayFormat = "{0:##,##0}";
                    summary.Appearance.TextHAlign = Infragistics.Win.HAlign.Right;
                }
            }
        }

        void ugeCls_OnBeforeCellDeactivate(object sender, CancelEventArgs e)
        {
            // The cell is read from the master grid, so the handler acts on the cell that is
            // losing focus there.
            UltraGridCell ac = this.ViewCtrl.ugeCls.ugData.ActiveCell;
            if (string.Compare(ac.Column.Key, "PercentRate", true) == 0)
            {
                DateTime stDate = (string.IsNullOrEmpty(ac.Row.Cells["StartDate"].Text)) ? DateTime.MinValue : Convert.ToDateTime(ac.Row.Cells["StartDate"].Value);
                // -1 marks an empty rate; the check below requires prTemp >= 0, so any negative
                // rate is skipped as well.
                decimal prTemp = (ac.Row.Cells["PercentRate"].Value is System.DBNull) ? -1 : Convert.ToDecimal(ac.Row.Cells["PercentRate"].Value);
                if (prTemp >= 0 && stDate != DateTime.MinValue)
                {
                    decimal cbPer;
                    cbPer = GetCBPercent(stDate);
                    // CreditPercent is the rate returned by GetCBPercent for the start date
                    // multiplied by PercentRate: a rate of 8 with a PercentRate of 1.5 gives 12.
                    ac.Row.Cells["CreditPercent"].Value = cbPer * prTemp;
                }
            }
        }

        /// <summary>
        /// Writes the inclusive day count into CurrencyBorrow and a period class into
        /// RefSCreditPeriod, where the class comes from the length in years rounded to two
        /// decimals.
        /// </summary>
        private static void ChangePeriod(DateTime startDate, DateTime endDate, UltraGridRow row)
        {
            int refSCreditPeriod = 0;
            int dayCount = (endDate - startDate).Days + 1;
            // 366 days gives 1.0027, which rounds to 1.00 and falls in class 1; 367 days gives
            // 1.01 and class 2; 1826 days gives 5.00 and still class 2.
            double fulYear = Math.Round((dayCount / 365.0), 2, MidpointRounding.AwayFromZero);
            if (fulYear <= 1)
            {
                refSCreditPeriod = 1;
            }
            else if (fulYear > 1 && fulYear <= 5)
            {
                refSCreditPeriod = 2;
            }
            else if (fulYear > 5 && fulYear <= 30)
            {
                refSCreditPeriod = 3;
            }

            // Both cells are written even when the class stays 0, which happens only above 30
            // years; an end date before the start gives a negative year count and therefore class
            // 1.
            row.Cells["CurrencyBorrow"].Value = dayCount;
            row.Cells["RefSCreditPeriod"].Value = refSCreditPeriod;
        }

        void ugData_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {            
        }

        public override FinSourcePlanningServer GetFinSourcePlanningServer()
        {
            // The server depends on the active master row: any RefOKV other than -1 selects the
            // currency server, and -1 selects the plain issued-credit server.
            UltraGridRow gridRow = UltraGridHelper.GetActiveRowCells(ViewCtrl.ugeCls.ugData);
            int refOkv = Convert.ToInt32(gridRow.Cells["RefOKV"].Value);
            if (refOkv != -1)
                return FinSourcePlanningServer.GetCurrensyCreditIssuedServer();
            else
                return FinSourcePlanningServer.GetCreditIssuedServer();
        }

        public override void CheckClassifierPermissions()
        {
            base.CheckClassifierPermissions();

            // General rights are read first. Each right still false is then checked against the
            // CreditIssued object, so a grant from either object is enough.
            allowAddRecord = um.CheckPermissionForSystemObject("FinSourcePlaning", (int)FinSourcePlaningOperations.AddRecord, false);
            allowClearClassifier = um.CheckPermissionForSystemObject("FinSourcePlaning", (int)FinSourcePlaningOperations.ClearData, false);
            allowDelRecords = um.CheckPermissionForSystemObject("FinSourcePlaning", (int)FinSourcePlaningOperations.DelRecord, false);
            allowEditRecords = um.CheckPermissionForSystemObject("FinSourcePlaning", (int)FinSourcePlaningOperations.EditRecord, false);
            allowImportClassifier = um.CheckPermissionForSystemObject("FinSourcePlaning", (int)FinSourcePlaningOperations.ImportData, false);

            //проверка для конкретного вида кредита

            if (!allowAddRecord)
                allowAddRecord = um.CheckPermissionForSystemObject("CreditIssued", (int)CreditIssuedOperations.AddRecord, false);
            if (!allowClearClassifier)
                allowClearClassifier = um.CheckPermissionForSystemObject("CreditIssued", (int)CreditIssuedOperations.ClearData, false);
            if (!allowDelRecords)
                allowDelRecords = um.CheckPermissionForSystemObject("CreditIssued", (int)CreditIssuedOperations.DelRecord, false);
            if (!allowEditRecords)
                allowEditRecords = um.CheckPermissionForSystemObject("CreditIssued", (int)CreditIssuedOperations.EditRecord, false);
            if (!allowImportClassifier)
                allowImportClassifier = um.CheckPermissionForSystemObject("CreditIssued", (int)CreditIssuedOperations.ImportData, false);

            // The clear-data right does not count here: a user who may only clear data is still
            // view-only.
            if (!allowAddRecord && !allowDelRecords && !allowEditRecords && !allowImportClassifier)
                viewOnly = true;
            else
                viewOnly = false;
        }

        public override void UpdateToolbar()
        {
            base.UpdateToolbar();

            // The "VariantTransfer" tool is fetched by key, so it must already exist in the
            // manager when the toolbar is refreshed.
            ToolBase toolBaseVPortf = ViewCtrl.ugeCls.utmMain.Tools["VariantTransfer"];
            int variantId = FinSourcePlanningNavigation.Instance.CurrentVariantID;
            // Variant 0 shows image 9 with the archive tooltip; any other variant shows image 8
            // with a tooltip for moving the contract back to active contracts.
            if (variantId == 0)
            {
                toolBaseVPortf.SharedProps.AppearancesSmall.Appearance.Image = this.il.Images[9];
                toolBaseVPortf.SharedProps.ToolTipText = "Перенос договора в архив";
            }
            else
            {
                toolBaseVPortf.SharedProps.AppearancesSmall.Appearance.Image = this.il.Images[8];
                toolBaseVPortf.SharedProps.ToolTipText = "Перенос договора в действующие договора";
            }
        }

        internal override bool HasFactAttractionData()
        {
            DataRow activeRow = GetActiveDataRow();
            // A database handle is taken for each call and disposed by the using block; the active
            // row's ID selects the detail rows.
            using (IDatabase db = this.Workplace.ActiveScheme.SchemeDWH.DB)
            {
                DataTable dt = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetDetailTable(
                    db, Convert.ToInt32(activeRow["ID"]), "eb1a12c1-a90f-4de4-b2e1-865780a9ba2e");
                // True when at least one detail row exists for the active contract.
                return (dt.Rows.Count != 0);
            }
        }

        internal override bool HideDetail(string detailKey)
        {
            // Only these four detail keys are shown (false); every other key is hidden.
            if (detailKey == "91843930-59a1-439a-ae0c-d637f5ddbb81" ||
                detailKey == "8ab4b2f9-0744-4661-bacf-7d491cb2706e" ||
                detailKey == "ed7684bc-9390-4d54-8d73-bd35dd29d46d" ||
                detailKey == "927b4cbe-70a2-4fd4-b6bd-00b3daa8e6bc")
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Список представлений текущего вида кредита

        public override string GetCurrentPresentation(IEntity clsObject)
        {
            // With a positive RefVariant and this object key, a fixed presentation is used;
            // otherwise GetPresentationKey decides. In both cases the result is also stored in
            // PresentationKey.
            if (RefVariant > 0 && clsObject.ObjectKey == "d3a9668b-0a65-4a6a-bca6-090768c822d0")
                PresentationKey = "ed2c1431-77c9-4c9e-8971-74cc12860c29";
            else
                PresentationKey = GetPresentationKey();

            return PresentationKey;
        }
        #endregion        
    }
}
