/*
 * Estimates debt service expenses. A card grid holds one parameter row per year, for this year and
 * the next three. A results grid lists each register credit with its debt and interest per year,
 * plus rows for planned bank, budget and refinancing loans. Initialize finds the two storage
 * entities, wires the grid and toolbar events and calls LoadData. Toolbar commands calculate
 * results from the parameters, save a run under a comment and today's date, reload or delete saved
 * runs listed in a combo as "comment,date", copy new loans into the credit register and build an
 * Excel report. estimateParamsTable, estimateDebtTable, currentComment and currentDate are shared
 * by all these paths.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using OleDbParameter = Garvefen.FM.Common.DbParameterDescriptor;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Forms;
using Garvefen.FM.Client.Workplace.Gui;
using Garvefen.FM.Common.ReportHelpers;
using Garvefen.FM.Common.Templates;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.ServerLibrary.TemplatesService;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    /// <summary>
    /// Owns both grids and the action toolbar of the view. Parameter edits, the calculation,
    /// saving, loading and deleting runs, the transfer into the credit register and the report all
    /// go through the handlers below. They share the two DataTables and the identity of the current
    /// run held in the fields.
    /// </summary>
    internal class ExpenseValuationUI : BaseViewObj
    {
        /// <summary>
        /// Name passed to FindEntityByName in Initialize to get the entity whose table stores the
        /// results rows shown in ugeContracts.
        /// </summary>
        private const string f_S_EstimtDbtServ_Key = "2ce90dce-434e-4205-bc7c-e0cf7ad1eabb";
        /// <summary>
        /// Name passed to FindEntityByName in Initialize to get the entity whose table stores the
        /// four yearly parameter rows of each run.
        /// </summary>
        private const string f_S_ParametrsEstimt_Key = "94733def-6bf6-4731-b0c2-d46ed734a16e";
        /// <summary>
        /// Results entity. Its FullDBName is the target of the deletes and inserts, and its data
        /// updater supplies the results schema and reloads saved runs.
        /// </summary>
        private Garvefen.FM.ServerLibrary.IEntity estimateDebtEntity;
        /// <summary>
        /// Results rows bound to ugeContracts. LoadData replaces the instance, and FillResultsTable
        /// clears and refills the same instance. SaveData, CreditTransfer and GetReportData read
        /// it.
        /// </summary>
        private System.Data.DataTable estimateDebtTable;
        /// <summary>
        /// Parameters entity. It holds the saved parameter rows and is also queried for the list of
        /// saved runs of the variant.
        /// </summary>
        private Garvefen.FM.ServerLibrary.IEntity estimateParamsEntity;
        /// <summary>
        /// Parameter rows bound to ugeCalculationParams. GetCalculateParams turns each row into a
        /// CalculateParams, and FillResultsTable replaces the table with a copy before each
        /// calculation.
        /// </summary>
        private System.Data.DataTable estimateParamsTable;
        /// <summary>
        /// Foreign currencies of open credits, keyed by Code with CodeLetter as the value. Only
        /// LoadData() refreshes it. SetParamsGrid and GetReportData read it.
        /// </summary>
        private System.Collections.Generic.Dictionary<int,string> currencyList;
        private System.Collections.Generic.Dictionary<int,int> creditsStatusPlan;
        /// <summary>
        /// Comment of the saved run on screen, empty while the data is unsaved. Together with
        /// currentDate and the current variant, it selects the rows that ClearData deletes.
        /// </summary>
        private string currentComment;
        /// <summary>
        /// Estimate date of the saved run on screen. It is set from the combo value on selection
        /// and to today on save.
        /// </summary>
        private System.DateTime currentDate;
        /// <summary>
        /// Typed alias of fViewCtrl, so the handlers reach the grids and toolbar without casting
        /// each time.
        /// </summary>
        private readonly ExpenceValuationView vo;
        /// <summary>
        /// Fixed when the object is created, while the calculations read DateTime.Today on each
        /// call.
        /// </summary>
        private System.DateTime currentYearBegining = new System.DateTime(System.DateTime.Today.Year, 1, 1);

        /// <summary>
        /// Passes the view key to the base view object, then creates the view control. Initialize
        /// must run before any toolbar or grid handler, because the entities are looked up there.
        /// </summary>
        internal ExpenseValuationUI() : 
                base("4c605776-b478-4a18-bc9a-28c82ff34186_if")
        {
            this.Caption = "Оценка расходов на обслуживание долга";
            this.fViewCtrl = new Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenceValuationView();
            this.vo = ((Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenceValuationView)(this.fViewCtrl));
        }

        /// <summary>
        /// Returns the view control created in the constructor, not a new one.
        /// </summary>
        public override System.Windows.Forms.Control Control
        {
            get
            {
                return this.fViewCtrl;
            }
        }

        /// <summary>
        /// The constructor already creates and assigns the view control, so nothing is left to do
        /// here.
        /// </summary>
        protected override void SetViewCtrl()
        {
        }

        /// <summary>
        /// Resolves the two entities, configures both grids and the toolbar, and attaches the
        /// report command and the clear button. It then loads the initial state through LoadData().
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // The entities must be resolved before LoadData below, which reads their schemas,
            // their FullDBName and their saved runs.
            this.estimateDebtEntity = this.Workplace.ActiveScheme.RootPackage.FindEntityByName(Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.f_S_EstimtDbtServ_Key);
            this.estimateParamsEntity = this.Workplace.ActiveScheme.RootPackage.FindEntityByName(Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.f_S_ParametrsEstimt_Key);
            // The parameter grid gets no toolbar of its own, no server filter, no group-by box and
            // no adding or deleting of rows, so its rows come only from the DataTable this class
            // binds.
            this.vo.ugeCalculationParams._utmMain.Visible = false;
            this.vo.ugeCalculationParams.ServerFilterEnabled = false;
            this.vo.ugeCalculationParams.OnGetGridColumnsState += new Garvefen.FM.Client.Components.GetGridColumnsState(this.ugeCalculationParams_OnGetGridColumnsState);
            this.vo.ugeCalculationParams.ugData.DisplayLayout.GroupByBox.Hidden = true;
            this.vo.ugeCalculationParams.AllowAddNewRecords = false;
            this.vo.ugeCalculationParams.AllowDeleteRows = false;
            this.vo.ugeCalculationParams.OnInitializeRow += new Garvefen.FM.Client.Components.InitializeRow(this.ugeCalculationParams_OnInitializeRow);
            this.vo.ugeCalculationParams.OnCellChange += new Garvefen.FM.Client.Components.CellChange(this.ugeCalculationParams_OnCellChange);
            this.vo.ugeCalculationParams.OnGridInitializeLayout += new Garvefen.FM.Client.Components.GridInitializeLayout(this.ugeCalculationParams_OnGridInitializeLayout);
            // The results grid is set up the same way. Its rows come only from the calculation or
            // from a loaded run.
            this.vo.ugeContracts.ServerFilterEnabled = false;
            this.vo.ugeContracts.OnGetGridColumnsState += new Garvefen.FM.Client.Components.GetGridColumnsState(this.ugeContracts_OnGetGridColumnsState);
            this.vo.ugeContracts._utmMain.Visible = false;
            this.vo.ugeContracts.ugData.DisplayLayout.GroupByBox.Hidden = true;
            this.vo.ugeContracts.AllowAddNewRecords = false;
            this.vo.ugeContracts.AllowDeleteRows = false;
            this.vo.ugeContracts.OnInitializeRow += new Garvefen.FM.Client.Components.InitializeRow(this.ugeContracts_OnInitializeRow);
            this.vo.ugeContracts.OnGridInitializeLayout += new Garvefen.FM.Client.Components.GridInitializeLayout(this.ugeContracts_OnGridInitializeLayout);
            // The first toolbar of utmActions receives the report command button and the clear
            // button added below.
            Infragistics.Win.UltraWinToolbars.UltraToolbar mainToolBar = this.vo.utmActions.Toolbars[0];
            this.vo.utmActions.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.utmActions_ToolClick);
            this.vo.utmActions.ToolValueChanged += new Infragistics.Win.UltraWinToolbars.ToolEventHandler(this.utmActions_ToolValueChanged);
            // Images are assigned by tool position 0, 1, 2 and 4, so reordering the tools in the
            // designer changes which button gets which image.
            this.vo.utmActions.Tools[0].SharedProps.AppearancesSmall.Appearance.Image = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Resources.ru.FillDown;
            this.vo.utmActions.Tools[1].SharedProps.AppearancesSmall.Appearance.Image = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Resources.ru.FillRight;
            this.vo.utmActions.Tools[2].SharedProps.AppearancesSmall.Appearance.Image = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Resources.ru.Save;
            this.vo.utmActions.Tools[4].SharedProps.AppearancesSmall.Appearance.Image = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Resources.ru.excelDocument;
            // The command receives this view object in its constructor, and gets the scheme, the
            // operation object and the window handle before it is attached.
            Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands.ReportExpenceValuationCommand cmd = new Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands.ReportExpenceValuationCommand(this);
            cmd.scheme = this.Workplace.ActiveScheme;
            cmd.operationObj = this.Workplace.OperationObj;
            cmd.window = this.Workplace.WindowHandle;
            Infragistics.Win.UltraWinToolbars.ButtonTool excelReport = Garvefen.FM.Client.Workplace.Services.CommandService.AttachToolbarTool(cmd, mainToolBar);
            excelReport.SharedProps.AppearancesSmall.Appearance.Image = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Resources.ru.excelDocument;
            // The clear button is first added to the tool collection of the manager, and AddTool
            // then places it on the toolbar by its key.
            Infragistics.Win.UltraWinToolbars.ButtonTool btnClearData = new Infragistics.Win.UltraWinToolbars.ButtonTool("btnClearData");
            btnClearData.SharedProps.ToolTipText = "Очистить результаты расчета";
            btnClearData.SharedProps.AppearancesSmall.Appearance.Image = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Resources.ru.closed;
            this.vo.utmActions.Tools.Add(btnClearData);
            mainToolBar.Tools.AddTool("btnClearData");
            // Loads empty results and four default parameter rows, and fills the saved-runs combo.
            this.LoadData();
        }

        /// <summary>
        /// Dispatches on the tool key. Calculation, transfer and report show the operation
        /// indicator and stop it on both success and failure. SaveData handles its own indicator,
        /// and clear runs without one.
        /// </summary>
        private void utmActions_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
        {
            System.Collections.Generic.List<Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams> paramsList;
            switch (e.Tool.Key)
            {
                case "FillCreditsData":
                    // Passing true validates the parameters first. A null list means a warning was
                    // already shown, and nothing is calculated.
                    paramsList = this.GetCalculateParams(true);
                    if ((paramsList == null))
                    {
                        return;
                    }
                    this.Workplace.OperationObj.Text = "Получение и обработка данных по кредитам";
                    this.Workplace.OperationObj.StartOperation();
                    try
                    {
                        // FillResultsTable also swaps estimateParamsTable for a copy whose rows
                        // are all Added. That is what lets a later save insert them as a new run.
                        this.vo.ugeContracts.DataSource = this.FillResultsTable(paramsList);
                        this.Workplace.OperationObj.StopOperation();
                        MessageBox.Show("Данные по кредитам обработаны успешно", "Оценка расходов на обслуживание", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        // Transfer and save are enabled only after a calculation has filled the
                        // results table.
                        e.Tool.ToolbarsManager.Tools["TransfertCredits"].SharedProps.Enabled = true;
                        e.Tool.ToolbarsManager.Tools["SaveData"].SharedProps.Enabled = true;
                    }
                    catch (Exception)
                    {
                        // The indicator is stopped before rethrowing, so it does not stay visible
                        // after a failed calculation.
                        this.Workplace.OperationObj.StopOperation();
                        throw;
                    }
                    break;
                case "TransfertCredits":
                    // The list is not passed on. Its null check only stops the transfer when a
                    // checked operation lacks its values.
                    paramsList = this.GetCalculateParams(true);
                    if ((paramsList == null))
                    {
                        return;
                    }
                    this.Workplace.OperationObj.Text = "Обработка данных";
                    this.Workplace.OperationObj.StartOperation();
                    try
                    {
                        // The connection is disposed as soon as the transfer finishes, including
                        // when it throws.
                        using (Garvefen.FM.ServerLibrary.IDatabase db = this.Workplace.ActiveScheme.SchemeDWH.DB)
                        {
                            // CreditTransfer copies the results rows with plan status -1 into the
                            // credit register and computes their plans.
                            this.CreditTransfer(db);
                        }
                        this.Workplace.OperationObj.StopOperation();
                        MessageBox.Show("Данные по кредитам обработаны успешно", "Оценка расходов на обслуживание", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    catch (Exception)
                    {
                        this.Workplace.OperationObj.StopOperation();
                        throw;
                    }
                    break;
                case "SaveData":
                    // SaveData asks for a comment and returns without saving when the dialog is
                    // cancelled. The button below is disabled in either case.
                    this.SaveData();
                    // Saving is disabled again until the next calculation, so the same results are
                    // not inserted twice.
                    e.Tool.ToolbarsManager.Tools["SaveData"].SharedProps.Enabled = false;
                    break;
                // Builds the report from the registered office template with the code below,
                // filled with the tables of GetReportData.
                case "CreateReport":
                    
                    this.Workplace.OperationObj.Text = "Получение и обработка данных";
                    this.Workplace.OperationObj.StartOperation();
                    try
                    {
                        // The code selects the template. The tree name is the name the saved
                        // document gets.
                        string aRepKey = "ReportChargesDebtInformation";
                        string aNameDocInTree = "Расходы на обслуживание долга";
                        DataTable dt = WorkplaceSingleton.Workplace.ActiveScheme.TemplatesService.Repository.GetTemplatesInfo(TemplateTypes.OfficeReport);
                        // Without a template registered under this code, no report is produced.
                        System.Data.DataRow[] reportRow = dt.Select(string.Format("Code = '{0}'", aRepKey));
                        // Select returns an empty array when no template matches, so the report is
                        // skipped with no message.
                        if (reportRow != null && reportRow.Length > 0)
                        {
                            string filename = reportRow[0]["DocumentFileName"].ToString();
                            // The template ID and file name come from the first matching row.
                            int aTemplateKey = Convert.ToInt32(reportRow[0]["ID"]);

                            // GetReportData returns null when the results table is empty. The null
                            // array is passed to CreateReport as it is.
                            System.Data.DataTable[] tables = this.GetReportData();

                            using (OfficeReportsHelper helper = new ExcelReportHelper(WorkplaceSingleton.Workplace.ActiveScheme))
                            {
                                // Create the template helper class to operate on the templates & documents
                                TemplatesDocumentsHelper templateHelper = new TemplatesDocumentsHelper(this.Workplace.ActiveScheme.TemplatesService.Repository);
                                // The template is saved as a document under the given tree name.
                                // The returned file name is the one the helper fills and opens.
                                string aFileName = templateHelper.SaveDocument(aTemplateKey, aNameDocInTree, filename);
                                helper.CreateReport(aFileName, tables);
                                helper.ShowReport();
                            }
                        }
                    }
                    finally
                    {
                        // The indicator stops whether the report succeeds or throws. There is no
                        // catch, so errors still reach the caller.
                        this.Workplace.OperationObj.StopOperation();
                    }
                    break;
                // Clears the run on screen: removes its combo entry and its saved rows, then
                // selects the first combo entry, the new-data item.
                case "btnClearData":
                    using (Garvefen.FM.ServerLibrary.IDatabase db = this.Workplace.ActiveScheme.SchemeDWH.DB)
                    {
                        // Each delete runs on its own here, without a transaction. When no saved
                        // run is on screen, only the combo lookup runs and nothing is deleted.
                        this.DeleteActiveCalculation(db);
                    }
                    ((Infragistics.Win.UltraWinToolbars.ComboBoxTool)(this.vo.utmActions.Tools["CalculationResults"])).SelectedIndex = 0;
                    break;
            }
        }

        /// <summary>
        /// Reacts only to the saved-runs combo. Index 0 is the new-data entry that LoadData() adds
        /// first. Any other index loads the saved run its value names.
        /// </summary>
        private void utmActions_ToolValueChanged(object sender, Infragistics.Win.UltraWinToolbars.ToolEventArgs e)
        {
            if ((e.Tool.Key == "CalculationResults"))
            {
                if (((Infragistics.Win.UltraWinToolbars.ComboBoxTool)(e.Tool)).SelectedIndex == 0)
                {
                    // LoadData() empties currentComment and leaves the combo items in place, since
                    // the combo is no longer empty.
                    this.LoadData();
                }
                else
                {
                    // The item value is built as "comment,date" in LoadData and SaveData. The comment
                    // may hold commas itself, so the value is split at the last one: index 0 is the
                    // comment and index 1 the date.
                    string itemValue = ((object)(((Infragistics.Win.UltraWinToolbars.ComboBoxTool)(e.Tool)).Value)).ToString();
                    string[] commentDate = new string[] { itemValue.Substring(0, itemValue.LastIndexOf(',')), itemValue.Substring(itemValue.LastIndexOf(',') + 1) };
                    // The two parameters match the two ? marks of the filter in
                    // LoadData(IDbDataParameter[]), in order: the comment first, then the date
                    // converted back from text.
                    System.Data.IDbDataParameter[] parameters = new System.Data.IDbDataParameter[2];
                    parameters[0] = new OleDbParameter("p0", commentDate[0]);
                    parameters[1] = new OleDbParameter("p1", Convert.ToDateTime(commentDate[1]));
                    this.LoadData(parameters);
                    // The run identity is set only after the load succeeds, so a failed load
                    // leaves the previous identity in place.
                    this.currentComment = commentDate[0];
                    this.currentDate = Convert.ToDateTime(commentDate[1]);
                }
                // Any combo change disables saving. Only a new calculation enables it again.
                e.Tool.ToolbarsManager.Tools["SaveData"].SharedProps.Enabled = false;
            }
        }

        /// <summary>
        /// Removes the combo entry of the run on screen, if one matches, and then deletes the run's
        /// rows through the given connection. SaveData calls it inside its transaction.
        /// </summary>
        private void DeleteActiveCalculation(Garvefen.FM.ServerLibrary.IDatabase db)
        {
            // The lookup rebuilds the same "comment,date" string used when the item was added, so
            // the date must be formatted exactly as it was then.
            Infragistics.Win.ValueListItem activeItem = ((Infragistics.Win.UltraWinToolbars.ComboBoxTool)(this.vo.utmActions.Tools["CalculationResults"])).ValueList.FindByDataValue(string.Format("{0},{1}", this.currentComment, this.currentDate));
            if ((activeItem != null))
            {
                ((Infragistics.Win.UltraWinToolbars.ComboBoxTool)(this.vo.utmActions.Tools["CalculationResults"])).ValueList.ValueListItems.Remove(activeItem);
            }
            // The rows are deleted from the database even when no combo entry matched, as long as
            // a comment is set.
            this.ClearData(db);
        }

        /// <summary>
        /// Deletes the parameter rows and then the results rows of the run identified by
        /// currentComment, currentDate and the current variant.
        /// </summary>
        private void ClearData(Garvefen.FM.ServerLibrary.IDatabase db)
        {
            // An empty comment means the data on screen was never saved, so there is nothing to
            // delete.
            if (string.IsNullOrEmpty(this.currentComment))
            {
                return;
            }
            // Parameters and results are deleted by the same comment, date and variant that
            // identify one saved run, through the given connection, so that a save deletes in its
            // own transaction.
            db.ExecQuery(string.Format("delete from {0} where CalcComment = ? and EstimtDate = ? and RefVariant = {1}", this.estimateParamsEntity.FullDBName, Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.FinSourcePlanningNavigation.Instance.CurrentVariantID), Garvefen.FM.ServerLibrary.QueryResultTypes.NonQuery, new System.Data.IDbDataParameter[] {
                        new OleDbParameter("CalcComment", this.currentComment),
                        new OleDbParameter("EstimtDate", this.currentDate)});
            // The variant ID is written into the SQL text, while the comment and date are bound as
            // parameters in the order of the ? marks.
            db.ExecQuery(string.Format("delete from {0} where CalcComment = ? and EstimtDate = ? and RefVariant = {1}", this.estimateDebtEntity.FullDBName, Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.FinSourcePlanningNavigation.Instance.CurrentVariantID), Garvefen.FM.ServerLibrary.QueryResultTypes.NonQuery, new System.Data.IDbDataParameter[] {
                        new OleDbParameter("CalcComment", this.currentComment),
                        new OleDbParameter("EstimtDate", this.currentDate)});
        }

        /// <summary>
        /// Resets the view to a fresh, unsaved calculation. It reloads the currency list, creates
        /// four default parameter rows and an empty results table, and fills the saved-runs combo
        /// the first time it is called.
        /// </summary>
        private void LoadData()
        {
            // The comment is cleared so that a later ClearData on unsaved data deletes nothing.
            this.currentComment = string.Empty;
            // Загружаем кеш параметров расчета
            this.currencyList = this.GetCurrencyList(Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.FinSourcePlanningNavigation.Instance.CurrentVariantID);
            // GetParamsData() creates rows for this year and the next three, with default values.
            this.estimateParamsTable = this.GetParamsData();
            // The empty results table carries the entity schema, so the grid shows its columns
            // before any calculation.
            this.estimateDebtTable = this.GetEmptyResultsTable();
            this.vo.ugeContracts.DataSource = this.estimateDebtTable;
            this.vo.ugeCalculationParams.DataSource = this.estimateParamsTable;
            // SetParamsGrid reads currencyList, which was loaded just above.
            this.SetParamsGrid();
            // Проверяем, есть ли расчеты для текущего варианта Закон о бюджете
            if ((((Infragistics.Win.UltraWinToolbars.ComboBoxTool)(this.vo.utmActions.Tools["CalculationResults"])).ValueList.ValueListItems.Count > 0))
            {
                // The combo is filled only once per view. Later calls keep its items, including
                // runs added by SaveData.
                return;
            }
            using (Garvefen.FM.ServerLibrary.IDatabase dwh = this.Workplace.ActiveScheme.SchemeDWH.DB)
            {
                // Each distinct pair of comment and date of the current variant is one saved run,
                // listed newest first.
                System.Data.DataTable dt = ((System.Data.DataTable)(dwh.ExecQuery(string.Format("select Distinct CalcComment, EstimtDate from {0} where RefVariant = {1} order by EstimtDate DESC", this.estimateParamsEntity.FullDBName, Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.FinSourcePlanningNavigation.Instance.CurrentVariantID), Garvefen.FM.ServerLibrary.QueryResultTypes.DataTable)));
                ((Infragistics.Win.UltraWinToolbars.ComboBoxTool)(this.vo.utmActions.Tools["CalculationResults"])).ValueList.ValueListItems.Add("Новые данные для расчета", "Новые данные для расчета");
                // Each run becomes an item whose value is "comment,date" and whose text is the
                // comment followed by the short date in brackets.
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    ((Infragistics.Win.UltraWinToolbars.ComboBoxTool)(this.vo.utmActions.Tools["CalculationResults"])).ValueList.ValueListItems.Add(string.Format("{0},{1}", row[0], row[1]), string.Format("{0} ({1})", row[0], Convert.ToDateTime(row[1]).ToShortDateString()));
                }
                ((Infragistics.Win.UltraWinToolbars.ComboBoxTool)(this.vo.utmActions.Tools["CalculationResults"])).SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Loads one saved run. Both tables are read through the entity updaters with the same
        /// filter, so the parameters and results of the run come back together.
        /// </summary>
        private void LoadData(System.Data.IDbDataParameter[] queryParams)
        {
            // Only the comment and date are bound. The variant is written into the filter, so a
            // run is read within the current variant.
            string filter = string.Format("CalcComment = ? and EstimtDate = ? and RefVariant = {0}", Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.FinSourcePlanningNavigation.Instance.CurrentVariantID);
            // Rows read from the database are Unchanged, so GetChanges would find nothing in them
            // to insert. The save button is disabled on selection in any case.
            this.estimateDebtTable = this.GetCalcutatingResultsTable(filter, queryParams);
            this.estimateParamsTable = this.GetParamsData(filter, queryParams);
            this.vo.ugeContracts.DataSource = this.estimateDebtTable;
            this.vo.ugeCalculationParams.DataSource = this.estimateParamsTable;
            this.SetParamsGrid();
            // A loaded run already has results, so its planned loans can be transferred without
            // recalculating.
            this.vo.utmActions.Tools["TransfertCredits"].SharedProps.Enabled = true;
        }

        /// <summary>
        /// Saves the calculated run. The dialog sets currentComment and the date becomes today. The
        /// old rows with that comment and date are deleted, and the pending rows of both tables are
        /// inserted, all within one transaction.
        /// </summary>
        private void SaveData()
        {
            // One connection serves the comment lookup, the delete and the inserts, so the
            // transaction covers all of them.
            using (Garvefen.FM.ServerLibrary.IDatabase dBase = this.Workplace.ActiveScheme.SchemeDWH.DB)
            {
                // The user picks or enters a comment from the existing ones. Cancelling leaves
                // everything unchanged.
                if (!SelectCommentForm.ShowSaveCalcResultsForm(this.GetCommentsList(dBase), ref this.currentComment))
                {
                    return;
                }
                // The date is set before the delete below. So the delete targets an earlier run
                // saved today under the same comment, and the new run replaces it.
                this.currentDate = DateTime.Today;
                this.Workplace.OperationObj.Text = "Сохранение данных";
                this.Workplace.OperationObj.StartOperation();
                // The transaction starts only after the dialog is confirmed.
                dBase.BeginTransaction();
                try
                {
                    // Удаляем текущие расчеты
                    this.DeleteActiveCalculation(dBase);
                    // Записываем параметры расчетов
                    foreach (System.Data.DataRow row in this.estimateParamsTable.Rows)
                    {
                        // The comment is written into every row before GetChanges is called, so it
                        // is part of the inserted data.
                        row["CalcComment"] = this.currentComment;
                    }
                    // Записываем результаты расчетов
                    foreach (System.Data.DataRow row in this.estimateDebtTable.Rows)
                    {
                        // Results rows get the same comment, so both tables of the run share the
                        // identity that ClearData deletes by.
                        row["CalcComment"] = this.currentComment;
                    }
                    // The new rows are inserted through the connection of the transaction (an
                    // updater writes through a connection of its own), so a failure rolls back the
                    // deletion above too.
                    DataTable estimateParamsTableChanges = this.estimateParamsTable.GetChanges();
                    // GetChanges returns null when the table has no pending changes, so the
                    // insert is skipped.
                    if (estimateParamsTableChanges != null)
                    {
                        // Parameter rows are inserted first, then results rows.
                        this.InsertRows(dBase, this.estimateParamsEntity, estimateParamsTableChanges);
                    }
                    // Results rows from FillResultsTable are added after the table is cleared, so
                    // each is pending and returned by GetChanges.
                    DataTable estimateDebtTableChanges = this.estimateDebtTable.GetChanges();
                    if (estimateDebtTableChanges != null)
                    {
                        this.InsertRows(dBase, this.estimateDebtEntity, estimateDebtTableChanges);
                    }
                    // Завершаем транзакцию
                    dBase.Commit();
                    this.Workplace.OperationObj.StopOperation();
                    // After the commit, a combo item is added for the new run and selected.
                    // DeleteActiveCalculation already removed any earlier item with the same
                    // comment and date, so one entry per run remains.
                    MessageBox.Show(this.Workplace.WindowHandle, "Сохранение данных успешно завершено", "Оценка расходов на обслуживание", MessageBoxButtons.OK);
                    // Добавляем новую запись в Value list
                    object newKey = ((Infragistics.Win.UltraWinToolbars.ComboBoxTool)(this.vo.utmActions.Tools["CalculationResults"])).ValueList.ValueListItems.Add(string.Format("{0},{1}", this.currentComment, this.currentDate), string.Format("{0} ({1})", this.currentComment, this.currentDate.ToShortDateString()));
                    ((Infragistics.Win.UltraWinToolbars.ComboBoxTool)(this.vo.utmActions.Tools["CalculationResults"])).SelectedItem = newKey;
                }
                catch (Exception e)
                {
                    this.Workplace.OperationObj.StopOperation();
                    // The rollback undoes the delete and any inserts made so far.
                    dBase.Rollback();
                    // The rethrown exception keeps the message and the inner exception of the
                    // original, but not its stack trace.
                    throw new Exception(e.Message, e.InnerException);
                }
            }
        }

        /// <summary>
        /// Inserts each row of the table into the entity's table through the given connection,
        /// building one parameterised INSERT per row from its non-null columns.
        /// </summary>
        private void InsertRows(Garvefen.FM.ServerLibrary.IDatabase db, Garvefen.FM.ServerLibrary.IEntity entity, System.Data.DataTable table)
        {
            // The rows of a calculation are all new: each is inserted with its non-empty values.
            foreach (System.Data.DataRow row in table.Rows)
            {
                // Column names, ? marks and values are collected in step, so the nth ? binds the
                // nth value.
                System.Collections.Generic.List<string> columns = new System.Collections.Generic.List<string>();
                System.Collections.Generic.List<string> places = new System.Collections.Generic.List<string>();
                System.Collections.Generic.List<System.Data.IDbDataParameter> values = new System.Collections.Generic.List<System.Data.IDbDataParameter>();
                foreach (System.Data.DataColumn column in table.Columns)
                {
                    // Null cells are left out of the statement. On SQL Server, GetNewId leaves ID
                    // null, so the ID column is omitted and the database assigns it. Example: a
                    // row whose only non-null cells are Period and CalcComment gives "insert into
                    // T (Period, CalcComment) values (?, ?)".
                    if (!row.IsNull(column))
                    {
                        columns.Add(column.ColumnName);
                        places.Add("?");
                        values.Add(new OleDbParameter(column.ColumnName, row[column]));
                    }
                }
                // DataTable column names are used as they are, so they must match the database
                // columns of the entity.
                db.ExecQuery(string.Format("insert into {0} ({1}) values ({2})", entity.FullDBName, string.Join(", ", columns), string.Join(", ", places)), Garvefen.FM.ServerLibrary.QueryResultTypes.NonQuery, values.ToArray());
            }
        }

        /// <summary>
        /// Reads the saved parameter rows that match the filter and its bound parameters.
        /// </summary>
        private System.Data.DataTable GetParamsData(string filter, System.Data.IDbDataParameter[] queryParams)
        {
            using (Garvefen.FM.ServerLibrary.IDataUpdater du = this.estimateParamsEntity.GetDataUpdater(filter, null, queryParams))
            {
                DataTable dt = new DataTable();
                du.Fill(ref dt);
                return dt;
            }
        }

        /// <summary>
        /// Builds the parameter table for a new calculation.
        /// </summary>
        private System.Data.DataTable GetParamsData()
        {
            // The "1 = 2" filter returns no rows and gives an empty table with the entity's
            // schema.
            using (Garvefen.FM.ServerLibrary.IDataUpdater du = this.estimateParamsEntity.GetDataUpdater("1 = 2", null, new System.Data.IDbDataParameter[0]))
            {
                DataTable dt = new DataTable();
                du.Fill(ref dt);
                // Four parameter rows are made: this year and the next three. FillResultsTable
                // relies on this order when it reads paramsList[0] to paramsList[3].
                for (int i = 0; (i <= 3); i++)
                {
                    System.Data.DataRow newRow = dt.NewRow();
                    // GetNewId returns DBNull on SQL Server, so new rows there have no ID until
                    // the database assigns one on insert.
                    newRow["ID"] = this.GetNewId(this.estimateParamsEntity);
                    newRow["SourceID"] = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.FinSourcePlanningNavigation.Instance.CurrentSourceID;
                    newRow["TaskID"] = -1;
                    newRow["USDExchR"] = 0;
                    newRow["EURExchR"] = 0;
                    // Period is the calendar year of the row: this year plus i.
                    newRow["Period"] = (System.DateTime.Today.Year + i);
                    // Variant, source and date tie the row to the current navigation state and to
                    // today.
                    newRow["RefVariant"] = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.FinSourcePlanningNavigation.Instance.CurrentVariantID;
                    newRow["EstimtDate"] = DateTime.Today;
                    newRow["RefinancingCase"] = false;
                    newRow["CreditCase"] = false;
                    // Term 1 means one year, and the Case flags start off so all operation cells
                    // start disabled.
                    newRow["CreditCurrency"] = 1;
                    newRow["RefinancingCurrency"] = 1;
                    newRow["CreditCurrency"] = 1;
                    newRow["RefinancingCase"] = false;
                    newRow["CreditCase"] = false;
                    newRow["CreditPercent"] = 0;
                    newRow["CreditVolume"] = 0;
                    newRow["RefinancingVolume"] = 0;
                    newRow["BudgetCase"] = false;
                    newRow["BudgetVolume"] = 0;
                    newRow["BudgetCurrency"] = 1;
                    newRow["BudgetPercent"] = 0;
                    // Rows are added in year order, and GetCalculateParams keeps that order.
                    dt.Rows.Add(newRow);
                }
                // The table returned holds four Added rows, so a later GetChanges returns all of
                // them.
                return dt;
            }
        }

        /// <summary>
        /// Reads the saved results rows with the same filter and parameters as the parameter rows.
        /// </summary>
        private System.Data.DataTable GetCalcutatingResultsTable(string filter, System.Data.IDbDataParameter[] queryParams)
        {
            using (Garvefen.FM.ServerLibrary.IDataUpdater du = this.estimateDebtEntity.GetDataUpdater(filter, null, queryParams))
            {
                DataTable dt = new DataTable();
                du.Fill(ref dt);
                return dt;
            }
        }

        /// <summary>
        /// Lists the comments of all runs saved for the current variant, whatever their date, for
        /// the save dialog.
        /// </summary>
        private System.Collections.Generic.List<string> GetCommentsList(Garvefen.FM.ServerLibrary.IDatabase db)
        {
            // The variant ID is written into the SQL text, and no parameters are bound.
            DataTable dt = ((System.Data.DataTable)(db.ExecQuery(string.Format("select Distinct CalcComment from {0} where RefVariant = {1}", this.estimateParamsEntity.FullDBName, Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.FinSourcePlanningNavigation.Instance.CurrentVariantID), Garvefen.FM.ServerLibrary.QueryResultTypes.DataTable)));
            System.Collections.Generic.List<string> comments = new System.Collections.Generic.List<string>();
            foreach (System.Data.DataRow row in dt.Rows)
            {
                comments.Add(row[0].ToString());
            }
            return comments;
        }

        /// <summary>
        /// Keeps the three operation flags consistent. Checking one fetches its planned volume for
        /// that row's year and clears the same flag in the other years. Unchecking it zeroes the
        /// volume. The operation's cells are editable only while its flag is on.
        /// </summary>
        private void ugeCalculationParams_OnCellChange(object sender, CellEventArgs e)
        {
            // Only the case of the changed column sets its flag. The other two are not read in
            // that event.
            bool refinansingCase = false;
            bool creditCase = false;
            bool budgetCase = false;
            // Column keys are compared in upper case: a provider may return the column names in
            // either case.
            switch (e.Cell.Column.Key.ToUpperInvariant())
            {
                // Cell text is tried as an integer first and then as a Boolean. Example: text "1"
                // gives true through ToInt32. Text "True" makes ToInt32 throw, and the catch
                // parses it as true.
                case "REFINANCINGCASE":
                    try
                    {
                        // Если генерируется after cell change (не через код, то берем значение из ячейки, иначе - из строки)
                        refinansingCase = Convert.ToBoolean(Convert.ToInt32(e.Cell.Text));
                    }
                    catch
                    {
                        refinansingCase = Convert.ToBoolean(e.Cell.Text);
                    }
                    if (refinansingCase)
                    {
                        // Only the period year and the exchange rates matter for the volume
                        // lookup. Percent and volume are passed as 0.
                        Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams calcParams = new Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams(Convert.ToInt32(e.Cell.Row.Cells["Period"].Value), 0, 0, System.DateTime.Today, Convert.ToDecimal(e.Cell.Row.Cells["USDExchR"].Value), Convert.ToDecimal(e.Cell.Row.Cells["EURExchR"].Value));
                        // The volume is the remaining debt of status-5 credits ending in this
                        // year, converted at the row's exchange rates.
                        e.Cell.Row.Cells["RefinancingVolume"].Value = this.GetRefinansingCreditsValue(calcParams);
                        // Only one period may carry refinancing. Checking it for one year clears
                        // the flag and volume of the other three.
                        foreach (System.Data.DataRow row in this.estimateParamsTable.Rows)
                        {
                            // Rows are matched by Period, so only the row of the changed year is
                            // left untouched.
                            if ((Convert.ToInt32(row["Period"]) != Convert.ToInt32(e.Cell.Row.Cells["Period"].Value)))
                            {
                                row["REFINANCINGCASE"] = false;
                                row["RefinancingVolume"] = 0;
                            }
                        }
                    }
                    else
                    {
                        // An unchecked flag leaves no refinancing volume behind.
                        e.Cell.Row.Cells["RefinancingVolume"].Value = 0;
                    }
                    e.Cell.Row.Cells["RefinancingVolume"].Activation = (refinansingCase ? Activation.AllowEdit : Activation.Disabled);
                    e.Cell.Row.Cells["RefinancingCurrency"].Activation = (refinansingCase ? Activation.AllowEdit : Activation.Disabled);
                    break;
                case "CREDITCASE":
                    try
                    {
                        // Если генерируется after cell change (не через код, то берем значение из ячейки, иначе - из строки)
                        creditCase = Convert.ToBoolean(Convert.ToInt32(e.Cell.Text));
                    }
                    catch
                    {
                        creditCase = Convert.ToBoolean(e.Cell.Text);
                    }
                    if (creditCase)
                    {
                        Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams calcParams = new Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams(Convert.ToInt32(e.Cell.Row.Cells["Period"].Value), 0, 0, System.DateTime.Today, Convert.ToDecimal(e.Cell.Row.Cells["USDExchR"].Value), Convert.ToDecimal(e.Cell.Row.Cells["EURExchR"].Value));
                        // The volume is the planned bank receipt for this variant and year from
                        // GetCreditVolume, or 0 when none is planned.
                        e.Cell.Row.Cells["CreditVolume"].Value = this.GetCreditVolume(calcParams);
                        // As with refinancing, bank borrowing may be planned in only one period at
                        // a time.
                        foreach (System.Data.DataRow row in this.estimateParamsTable.Rows)
                        {
                            if ((Convert.ToInt32(row["Period"]) != Convert.ToInt32(e.Cell.Row.Cells["Period"].Value)))
                            {
                                row["CREDITCASE"] = false;
                                row["CreditVolume"] = 0;
                            }
                        }
                    }
                    else
                    {
                        // Unchecking bank borrowing resets its volume to 0. The date and term keep
                        // their values.
                        e.Cell.Row.Cells["CreditVolume"].Value = 0;
                    }
                    // Volume, date and term of bank borrowing are editable only while the flag is
                    // on.
                    e.Cell.Row.Cells["CreditVolume"].Activation = (creditCase ? Activation.AllowEdit : Activation.Disabled);
                    e.Cell.Row.Cells["CreditDate"].Activation = (creditCase ? Activation.AllowEdit : Activation.Disabled);
                    e.Cell.Row.Cells["CreditCurrency"].Activation = (creditCase ? Activation.AllowEdit : Activation.Disabled);
                    break;
                case "BUDGETCASE":
                    try
                    {
                        // Если генерируется after cell change (не через код, то берем значение из ячейки, иначе - из строки)
                        budgetCase = Convert.ToBoolean(Convert.ToInt32(e.Cell.Text));
                    }
                    catch
                    {
                        budgetCase = Convert.ToBoolean(e.Cell.Text);
                    }
                    if (budgetCase)
                    {
                        Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams calcParams = new Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams(Convert.ToInt32(e.Cell.Row.Cells["Period"].Value), 0, 0, System.DateTime.Today, Convert.ToDecimal(e.Cell.Row.Cells["USDExchR"].Value), Convert.ToDecimal(e.Cell.Row.Cells["EURExchR"].Value));
                        // The volume is the planned budget receipt for this variant and year from
                        // GetBudgetVolume, or 0 when none is planned.
                        e.Cell.Row.Cells["BudgetVolume"].Value = this.GetBudgetVolume(calcParams);
                        // Budget borrowing likewise may be set for only one period.
                        foreach (System.Data.DataRow row in this.estimateParamsTable.Rows)
                        {
                            if ((Convert.ToInt32(row["Period"]) != Convert.ToInt32(e.Cell.Row.Cells["Period"].Value)))
                            {
                                row["BUDGETCASE"] = false;
                                row["BudgetVolume"] = 0;
                            }
                        }
                    }
                    else
                    {
                        // Unchecking budget borrowing resets its volume to 0.
                        e.Cell.Row.Cells["BudgetVolume"].Value = 0;
                    }
                    e.Cell.Row.Cells["BudgetVolume"].Activation = (budgetCase ? Activation.AllowEdit : Activation.Disabled);
                    e.Cell.Row.Cells["BudgetDate"].Activation = (budgetCase ? Activation.AllowEdit : Activation.Disabled);
                    e.Cell.Row.Cells["BudgetCurrency"].Activation = (budgetCase ? Activation.AllowEdit : Activation.Disabled);
                    break;
            }
        }

        /// <summary>
        /// Colours each results row by its plan status.
        /// </summary>
        private void ugeContracts_OnInitializeRow(object sender, InitializeRowEventArgs e)
        {
            UltraGridRow row = e.Row;
            // Rows without a status keep the default colour.
            if (!(row.Cells["RefSStatusPlan"].Value is System.DBNull))
            {
                Color color = Color.White;
                // Status 0 is light green, 1 orange, 2 to 4 light gray and 5 pink. Any other value
                // keeps white.
                int rrefSStatusPlanKey = Convert.ToInt32(row.Cells["RefSStatusPlan"].Value);
                switch (rrefSStatusPlanKey)
                {
                    case 0:
                        color = Color.LightGreen;
                        break;
                    case 1:
                        color = Color.Orange;
                        break;
                    case 2:
                    case 3:
                    case 4:
                        color = Color.LightGray;
                        break;
                    case 5:
                        color = Color.Pink;
                        break;
                    // Other statuses, -1 included, keep the white set above. For -1, the colour is
                    // then reset below instead of applied.
                    default:
                        break;
                }
                // Status -1 marks rows created by this form, which get the default background.
                if ((rrefSStatusPlanKey != -1))
                {
                    row.Appearance.BackColor = color;
                }
                else
                {
                    row.Appearance.ResetBackColor();
                }
            }
        }

        /// <summary>
        /// Adds sum summaries below the results grid, right-aligned, for each of the eleven amount
        /// columns.
        /// </summary>
        private void ugeContracts_OnGridInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            e.Layout.Override.SummaryDisplayArea = SummaryDisplayAreas.Bottom;
            SummarySettings summary = e.Layout.Bands[0].Summaries.Add(SummaryType.Sum, e.Layout.Bands[0].Columns["DbtCrrntYrStrt"]);
            // The format groups digits and shows two or three decimals. Example: 1234567.5 is
            // shown as 1,234,567.50 where commas group digits.
            summary.DisplayFormat = "{0:##,##0.00#}";
            summary.Appearance.TextHAlign = HAlign.Right;
            summary = e.Layout.Bands[0].Summaries.Add(SummaryType.Sum, e.Layout.Bands[0].Columns["IntrstCrrntYrStrt"]);
            summary.DisplayFormat = "{0:##,##0.00#}";
            summary.Appearance.TextHAlign = HAlign.Right;
            summary = e.Layout.Bands[0].Summaries.Add(SummaryType.Sum, e.Layout.Bands[0].Columns["DbtCrrntYrDate"]);
            summary.DisplayFormat = "{0:##,##0.00#}";
            summary.Appearance.TextHAlign = HAlign.Right;
            summary = e.Layout.Bands[0].Summaries.Add(SummaryType.Sum, e.Layout.Bands[0].Columns["IntrstCrrntYrEnd"]);
            summary.DisplayFormat = "{0:##,##0.00#}";
            summary.Appearance.TextHAlign = HAlign.Right;
            summary = e.Layout.Bands[0].Summaries.Add(SummaryType.Sum, e.Layout.Bands[0].Columns["DbtNxtYrStrt"]);
            summary.DisplayFormat = "{0:##,##0.00#}";
            summary.Appearance.TextHAlign = HAlign.Right;
            summary = e.Layout.Bands[0].Summaries.Add(SummaryType.Sum, e.Layout.Bands[0].Columns["IntrstNxtYr"]);
            summary.DisplayFormat = "{0:##,##0.00#}";
            summary.Appearance.TextHAlign = HAlign.Right;
            summary = e.Layout.Bands[0].Summaries.Add(SummaryType.Sum, e.Layout.Bands[0].Columns["DbtNxtYrStrt2"]);
            summary.DisplayFormat = "{0:##,##0.00#}";
            summary.Appearance.TextHAlign = HAlign.Right;
            summary = e.Layout.Bands[0].Summaries.Add(SummaryType.Sum, e.Layout.Bands[0].Columns["IntrstNxtYr2"]);
            summary.DisplayFormat = "{0:##,##0.00#}";
            summary.Appearance.TextHAlign = HAlign.Right;
            summary = e.Layout.Bands[0].Summaries.Add(SummaryType.Sum, e.Layout.Bands[0].Columns["DbtNxtYrStrt3"]);
            summary.DisplayFormat = "{0:##,##0.00#}";
            summary.Appearance.TextHAlign = HAlign.Right;
            summary = e.Layout.Bands[0].Summaries.Add(SummaryType.Sum, e.Layout.Bands[0].Columns["IntrstNxtYr3"]);
            summary.DisplayFormat = "{0:##,##0.00#}";
            summary.Appearance.TextHAlign = HAlign.Right;
            summary = e.Layout.Bands[0].Summaries.Add(SummaryType.Sum, e.Layout.Bands[0].Columns["DbtNxtYrEnd3"]);
            summary.DisplayFormat = "{0:##,##0.00#}";
            summary.Appearance.TextHAlign = HAlign.Right;
        }

        /// <summary>
        /// Runs for each parameter row as it is bound or refreshed. It applies the same activation
        /// rules as OnCellChange, and marks credit or budget dates in red when they fall outside
        /// the row's year or before today.
        /// </summary>
        private void ugeCalculationParams_OnInitializeRow(object sender, InitializeRowEventArgs e)
        {
            // Convert.ToBoolean needs the flag cells to hold values. New rows start with all three
            // set to false.
            bool refinansingCase = Convert.ToBoolean(e.Row.Cells["RefinancingCase"].Value);
            e.Row.Cells["RefinancingVolume"].Activation = (refinansingCase ? Activation.AllowEdit : Activation.Disabled);
            e.Row.Cells["RefinancingCurrency"].Activation = (refinansingCase ? Activation.AllowEdit : Activation.Disabled);
            bool creditCase = Convert.ToBoolean(e.Row.Cells["CreditCase"].Value);
            e.Row.Cells["CreditVolume"].Activation = (creditCase ? Activation.AllowEdit : Activation.Disabled);
            e.Row.Cells["CreditDate"].Activation = (creditCase ? Activation.AllowEdit : Activation.Disabled);
            e.Row.Cells["CreditCurrency"].Activation = (creditCase ? Activation.AllowEdit : Activation.Disabled);
            bool budgetCase = Convert.ToBoolean(e.Row.Cells["BudgetCase"].Value);
            e.Row.Cells["BudgetVolume"].Activation = (budgetCase ? Activation.AllowEdit : Activation.Disabled);
            e.Row.Cells["BudgetDate"].Activation = (budgetCase ? Activation.AllowEdit : Activation.Disabled);
            e.Row.Cells["BudgetCurrency"].Activation = (budgetCase ? Activation.AllowEdit : Activation.Disabled);
            // Period is the year the dates are checked against.
            int year = Convert.ToInt32(e.Row.Cells["Period"].Value);
            if ((creditCase == true))
            {
                // A date that does not parse, such as an empty cell, leaves the appearance
                // unchanged.
                System.DateTime attractionDate = System.DateTime.Today;
                // The attraction date must fall in the row's own year and not before today.
                // Otherwise the cell is highlighted in red with a hint.
                if ((System.DateTime.TryParse(e.Row.Cells["CreditDate"].Value.ToString(), out attractionDate) == true))
                {
                    // Если дата привлечения в текущий год и не раньше текущей даты, то все ОК
                    if (((attractionDate.Year != year) || (attractionDate < System.DateTime.Today)))
                    {
                        // The red-to-white rectangular gradient and the tooltip stay until a later
                        // valid date resets them.
                        e.Row.Cells["CreditDate"].Appearance.BackColor = System.Drawing.Color.Red;
                        e.Row.Cells["CreditDate"].Appearance.BackColor2 = System.Drawing.Color.White;
                        e.Row.Cells["CreditDate"].Appearance.BackGradientStyle = GradientStyle.Rectangular;
                        e.Row.Cells["CreditDate"].ToolTipText = "Плановая дата привлечения кредита должна быть в пределах года и не ранее текущей даты";
                    }
                    else
                    {
                        e.Row.Cells["CreditDate"].Appearance.ResetBackColor();
                        e.Row.Cells["CreditDate"].Appearance.ResetBackColor2();
                        e.Row.Cells["CreditDate"].Appearance.ResetBackGradientStyle();
                        e.Row.Cells["CreditDate"].ToolTipText = string.Empty;
                    }
                }
            }
            if ((budgetCase == true))
            {
                System.DateTime creditDate = System.DateTime.Today;
                // The budget date gets the same check as the credit date: within the year and not
                // before today.
                if ((System.DateTime.TryParse(e.Row.Cells["BudgetDate"].Value.ToString(), out creditDate) == true))
                {
                    // Если дата привлечения в текущий год, то все ОК
                    if (((creditDate.Year != year) || (creditDate < System.DateTime.Today)))
                    {
                        e.Row.Cells["BudgetDate"].Appearance.BackColor = System.Drawing.Color.Red;
                        e.Row.Cells["BudgetDate"].Appearance.BackColor2 = System.Drawing.Color.White;
                        e.Row.Cells["BudgetDate"].Appearance.BackGradientStyle = GradientStyle.Rectangular;
                        e.Row.Cells["BudgetDate"].ToolTipText = "Дата должна быть в пределах года и не меньше текущей даты";
                        // The budget date check is the last step, so returning here skips only the
                        // colour reset below.
                        return;
                    }
                    e.Row.Cells["BudgetDate"].Appearance.ResetBackColor();
                    e.Row.Cells["BudgetDate"].Appearance.ResetBackColor2();
                    e.Row.Cells["BudgetDate"].Appearance.ResetBackGradientStyle();
                    e.Row.Cells["BudgetDate"].ToolTipText = string.Empty;
                }
            }
        }

        /// <summary>
        /// Binds the three term columns to value lists with the terms 0 to 3, and turns off
        /// filtering and sort indicators on all parameter columns.
        /// </summary>
        private void ugeCalculationParams_OnGridInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            Infragistics.Win.ValueList vl = null;
            Infragistics.Win.ValueListItem item;
            // Add a ValueList to the Layout.ValueLists collection and add items to it.
            if ((!(this.vo.ugeCalculationParams.ugData.DisplayLayout.ValueLists.Exists("RefinancingCurrency"))))
            {
                // The value list is created once per layout and reused when the layout is
                // initialised again, so its items are not added twice.
                vl = this.vo.ugeCalculationParams.ugData.DisplayLayout.ValueLists.Add("RefinancingCurrency");
                item = vl.ValueListItems.Add("item0");
                item.DisplayText = "До конца года";
                // Data value 0 is the term shown as until the end of the year. FillResultsTable
                // turns it into 31 December of the period, and values 1 to 3 into whole years.
                item.DataValue = 0;
                item = vl.ValueListItems.Add("item1");
                item.DisplayText = "1 год";
                item.DataValue = 1;
                item = vl.ValueListItems.Add("item2");
                item.DisplayText = "2 года";
                item.DataValue = 2;
                item = vl.ValueListItems.Add("item2");
                item.DisplayText = "3 года";
                item.DataValue = 3;
            }
            else
            {
                vl = this.vo.ugeCalculationParams.ugData.DisplayLayout.ValueLists["RefinancingCurrency"];
            }
            // The column shows the display texts while the cell keeps the numeric term.
            this.vo.ugeCalculationParams.ugData.DisplayLayout.Bands[0].Columns["RefinancingCurrency"].ValueList = vl;
            this.vo.ugeCalculationParams.ugData.DisplayLayout.Bands[0].Columns["RefinancingCurrency"].ButtonDisplayStyle = ButtonDisplayStyle.Always;
            vl = null;
            // The bank-borrowing term column gets the same list of terms.
            if ((!(this.vo.ugeCalculationParams.ugData.DisplayLayout.ValueLists.Exists("CreditCurrency"))))
            {
                vl = this.vo.ugeCalculationParams.ugData.DisplayLayout.ValueLists.Add("CreditCurrency");
                item = vl.ValueListItems.Add("item0");
                item.DisplayText = "До конца года";
                item.DataValue = 0;
                item = vl.ValueListItems.Add("item1");
                item.DisplayText = "1 год";
                item.DataValue = 1;
                item = vl.ValueListItems.Add("item2");
                item.DisplayText = "2 года";
                item.DataValue = 2;
                item = vl.ValueListItems.Add("item2");
                item.DisplayText = "3 года";
                item.DataValue = 3;
            }
            else
            {
                vl = this.vo.ugeCalculationParams.ugData.DisplayLayout.ValueLists["CreditCurrency"];
            }
            this.vo.ugeCalculationParams.ugData.DisplayLayout.Bands[0].Columns["CreditCurrency"].ValueList = vl;
            this.vo.ugeCalculationParams.ugData.DisplayLayout.Bands[0].Columns["CreditCurrency"].ButtonDisplayStyle = ButtonDisplayStyle.Always;
            vl = null;
            // The budget-borrowing term column gets the same list of terms.
            if ((!(this.vo.ugeCalculationParams.ugData.DisplayLayout.ValueLists.Exists("BudgetCurrency"))))
            {
                vl = this.vo.ugeCalculationParams.ugData.DisplayLayout.ValueLists.Add("BudgetCurrency");
                item = vl.ValueListItems.Add("item0");
                item.DisplayText = "До конца года";
                item.DataValue = 0;
                item = vl.ValueListItems.Add("item1");
                item.DisplayText = "1 год";
                item.DataValue = 1;
                item = vl.ValueListItems.Add("item2");
                item.DisplayText = "2 года";
                item.DataValue = 2;
                item = vl.ValueListItems.Add("item2");
                item.DisplayText = "3 года";
                item.DataValue = 3;
            }
            else
            {
                vl = this.vo.ugeCalculationParams.ugData.DisplayLayout.ValueLists["BudgetCurrency"];
            }
            this.vo.ugeCalculationParams.ugData.DisplayLayout.Bands[0].Columns["BudgetCurrency"].ValueList = vl;
            this.vo.ugeCalculationParams.ugData.DisplayLayout.Bands[0].Columns["BudgetCurrency"].ButtonDisplayStyle = ButtonDisplayStyle.Always;
            
            // Columns can be moved only within the band, and each column has filtering and sort
            // indicators turned off.
            e.Layout.Override.AllowColMoving = AllowColMoving.WithinBand;
            foreach (UltraGridColumn col in e.Layout.Bands[0].Columns)
            {
                col.AllowRowFiltering = DefaultableBoolean.False;
                col.SortIndicator = SortIndicator.Disabled;
            }
        }

        /// <summary>
        /// Supplies the results grid with column states built from the results entity.
        /// </summary>
        private Garvefen.FM.Client.Components.GridColumnsStates ugeContracts_OnGetGridColumnsState(object sender)
        {
            return ExpenseValuationUI.GetEntityColumnsParams(this.estimateDebtEntity);
        }

        /// <summary>
        /// Supplies the parameter grid with column states built from the parameters entity.
        /// </summary>
        private Garvefen.FM.Client.Components.GridColumnsStates ugeCalculationParams_OnGetGridColumnsState(object sender)
        {
            return ExpenseValuationUI.GetEntityColumnsParams(this.estimateParamsEntity);
        }

        /// <summary>
        /// Builds an input mask with n digit places and a comma between groups of three.
        /// </summary>
        private static string GetMask(int masklength)
        {
            // The mask groups digits in threes, left-most group first. Example: 7 gives
            // "n,nnn,nnn" and 6 gives "nnn,nnn". With 0 the builder is empty when its first
            // character is removed, so callers must pass a positive length.
            int i = (masklength / 3);
            // i is the number of full groups, and tail is the digits left for the leading group.
            // Example: 4 gives one full group and a tail of 1, so "n,nnn".
            int tail = (masklength % 3);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int j = 0; (j <= (i - 1)); j++)
            {
                sb.Append(",nnn");
            }
            // With no tail, the comma before the first group would lead the mask, so it is
            // removed.
            if ((tail == 0))
            {
                sb.Remove(0, 1);
            }
            // Example: 5 gives a tail of 2 and one group, so "nn,nnn".
            return (string.Empty.PadRight(tail, 'n') + sb.ToString());
        }

        /// <summary>
        /// Turns entity attributes into grid column states. Fixed technical columns are hidden,
        /// term columns become drop-down lists, and masks or styles are chosen by attribute type.
        /// </summary>
        private static Garvefen.FM.Client.Components.GridColumnsStates GetEntityColumnsParams(Garvefen.FM.ServerLibrary.IEntity entity)
        {
            // The technical columns are hidden first. Because of the ContainsKey check below,
            // entity attributes with the same names cannot make them visible again.
            Garvefen.FM.Client.Components.GridColumnsStates columnsParams = new Garvefen.FM.Client.Components.GridColumnsStates();
            Garvefen.FM.Client.Components.GridColumnState columnState = new Garvefen.FM.Client.Components.GridColumnState("ID");
            columnState.IsHiden = true;
            columnState.ColumnCaption = string.Empty;
            columnsParams.Add(columnState);
            columnState = new Garvefen.FM.Client.Components.GridColumnState("SourceID");
            columnState.IsHiden = true;
            columnState.ColumnCaption = string.Empty;
            columnsParams.Add(columnState);
            columnState = new Garvefen.FM.Client.Components.GridColumnState("TaskID");
            columnState.IsHiden = true;
            columnState.ColumnCaption = string.Empty;
            columnsParams.Add(columnState);
            columnState = new Garvefen.FM.Client.Components.GridColumnState("EstimtDate");
            columnState.IsHiden = true;
            columnState.ColumnCaption = string.Empty;
            columnsParams.Add(columnState);
            columnState = new Garvefen.FM.Client.Components.GridColumnState("RefVariant");
            columnState.IsHiden = true;
            columnState.ColumnCaption = string.Empty;
            columnsParams.Add(columnState);
            columnState = new Garvefen.FM.Client.Components.GridColumnState("CalcComment");
            columnState.IsHiden = true;
            columnState.ColumnCaption = string.Empty;
            columnsParams.Add(columnState);
            // Attributes are taken in the order of the entity's collection. The position from each
            // attribute decides the column order.
            foreach (IDataAttribute attr in entity.Attributes.Values)
            {
                string aAttrKey = attr.Name;
                if ((!(columnsParams.ContainsKey(aAttrKey))))
                {
                    columnState = new Garvefen.FM.Client.Components.GridColumnState(aAttrKey);
                    // Visibility, read-only flag, caption and position come from the attribute.
                    columnState.IsHiden = (!attr.Visible);
                    columnState.IsReadOnly = attr.IsReadOnly;
                    columnState.ColumnCaption = attr.Caption;
                    columnState.ColumnPosition = attr.Position;
                    Garvefen.FM.ServerLibrary.DataAttributeTypes attrType = attr.Type;
                    int aAttrLength = attr.Size;
                    int aAttrScale = attr.Scale;
                    // The three term columns are shown as drop-down lists bound to the value lists
                    // built in ugeCalculationParams_OnGridInitializeLayout, so they take no
                    // numeric mask.
                    if (((string.Compare(aAttrKey, "CreditCurrency", true) == 0) || ((string.Compare(aAttrKey, "RefinancingCurrency", true) == 0) || (string.Compare(aAttrKey, "BudgetCurrency", true) == 0))))
                    {
                        columnState.ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
                        columnsParams.Add(columnState);
                        continue;
                    }
                    // Types not listed here keep the default style and no mask.
                    switch (attrType)
                    {
                        case Garvefen.FM.ServerLibrary.DataAttributeTypes.dtBoolean:
                            columnState.ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle.CheckBox;
                            break;
                        case Garvefen.FM.ServerLibrary.DataAttributeTypes.dtDate:
                            columnState.ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle.Date;
                            break;
                        case Garvefen.FM.ServerLibrary.DataAttributeTypes.dtDateTime:
                            columnState.ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle.DateTime;
                            break;
                        case Garvefen.FM.ServerLibrary.DataAttributeTypes.dtDouble:
                            // The fractional mask is held to at most 19 positions.
                            if ((aAttrScale >= 20))
                            {
                                aAttrScale = 19;
                            }
                            // The integer part of the mask covers size minus scale digits.
                            string mask = ExpenseValuationUI.GetMask((aAttrLength - aAttrScale));
                            // The mask allows a sign, grouped integer digits and the scale as
                            // fractional digits. Example: size 10 and scale 2 give
                            // "-nn,nnn,nnn.nn".
                            columnState.Mask = ('-' + (mask + ('.' + string.Empty.PadRight(aAttrScale, 'n'))));
                            break;
                        case Garvefen.FM.ServerLibrary.DataAttributeTypes.dtInteger:
                            // IsReference is read from the column state just created. Only
                            // reference columns reach the lookup branch.
                            if ((columnState.IsReference == true))
                            {
                                string LookupFullName = attr.LookupObjectName;
                                if (LookupFullName.Contains("fx.Date.YearDay"))
                                {
                                    // A reference to the year-day classifier is shown as a date
                                    // mask with a calendar.
                                    columnState.Mask = "nnnn.nn.nn";
                                    columnState.CalendarColumn = true;
                                    columnState.IsSystem = false;
                                    columnState.ColumnType = Garvefen.FM.Client.Components.ColumnType.Standard;
                                }
                                else
                                {
                                    // Other references take a plain digit mask as long as the
                                    // attribute. Example: size 10 gives "-nnnnnnnnnn".
                                    columnState.Mask = ('-' + string.Empty.PadLeft(aAttrLength, 'n'));
                                }
                            }
                            else
                            {
                                // Plain integers use grouped digits. Example: size 7 gives
                                // "-n,nnn,nnn".
                                columnState.Mask = ('-' + ExpenseValuationUI.GetMask(aAttrLength));
                            }
                            break;
                        case Garvefen.FM.ServerLibrary.DataAttributeTypes.dtString:
                            // Strings take one "a" place per character. Example: size 5 gives
                            // "aaaaa".
                            columnState.Mask = string.Empty.PadRight(aAttrLength, 'a');
                            break;
                    }
                    // The ContainsKey check above keeps each column name only once in the
                    // collection.
                    columnsParams.Add(columnState);
                }
            }
            return columnsParams;
        }

        /// <summary>
        /// Shows the parameters as cards and sets the USD and EUR rate toggles from currencyList.
        /// </summary>
        private void SetParamsGrid()
        {
            // Card view lays each year out as one card, all in a single row, with wide labels.
            this.vo.ugeCalculationParams.ugData.DisplayLayout.Bands[0].CardView = true;
            this.vo.ugeCalculationParams.ugData.DisplayLayout.Bands[0].CardSettings.Width = 150;
            this.vo.ugeCalculationParams.ugData.DisplayLayout.Bands[0].CardSettings.MaxCardAreaRows = 1;
            this.vo.ugeCalculationParams.ugData.DisplayLayout.Bands[0].CardSettings.LabelWidth = 350;
            // Both toggles are cleared first, so a variant with no foreign credits leaves them
            // off.
            System.Collections.Generic.Dictionary<int,string>.Enumerator cEnumerator = this.currencyList.GetEnumerator();
            ((Infragistics.Win.UltraWinToolbars.StateButtonTool)(this.vo.ugeCalculationParams.utmMain.Tools["USDExchR"])).Checked = false;
            ((Infragistics.Win.UltraWinToolbars.StateButtonTool)(this.vo.ugeCalculationParams.utmMain.Tools["EURExchR"])).Checked = false;
            while (cEnumerator.MoveNext())
            {
                // The USD and EUR rate toggles are switched on only when an active credit in that
                // currency exists.
                if (cEnumerator.Current.Value == "USD")
                {
                    ((Infragistics.Win.UltraWinToolbars.StateButtonTool)(this.vo.ugeCalculationParams.utmMain.Tools["USDExchR"])).Checked = true;
                }
                if (cEnumerator.Current.Value == "EUR")
                {
                    ((Infragistics.Win.UltraWinToolbars.StateButtonTool)(this.vo.ugeCalculationParams.utmMain.Tools["EURExchR"])).Checked = true;
                }
            }
            // Row filtering is turned off for the whole parameter layout.
            this.vo.ugeCalculationParams.ugData.DisplayLayout.Override.AllowRowFiltering = DefaultableBoolean.False;
        }

        /// <summary>
        /// Runs the calculation. It resets the parameter rows to new ones and loads the register
        /// credits. It adds one results row per credit, then rows for planned bank, budget and
        /// refinancing loans, and returns the filled results table.
        /// </summary>
        private System.Data.DataTable FillResultsTable(System.Collections.Generic.List<Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams> paramsList)
        {
            // One DWH connection serves every creditor, currency and rate lookup in the loop.
            using (Garvefen.FM.ServerLibrary.IDatabase dbDWH = this.Workplace.ActiveScheme.SchemeDWH.DB)
            using (Garvefen.FM.ServerLibrary.IDataUpdater du = this.estimateDebtEntity.GetDataUpdater("1 = 2", null, new System.Data.IDbDataParameter[0]))
            {
                // The parameter table is copied and every row is reset to Added, with a new ID,
                // today's date and the current variant. Without this, the next save would update
                // or overwrite the run that was loaded instead of inserting a new one.
                this.estimateParamsTable = this.estimateParamsTable.Copy();
                foreach (System.Data.DataRow row in this.estimateParamsTable.Rows)
                {
                    // AcceptChanges must come first because SetAdded is only allowed on rows in
                    // the Unchanged state.
                    row.AcceptChanges();
                    row.SetAdded();
                    // Each row gets a new ID, or DBNull on SQL Server, so the insert does not
                    // reuse the IDs of a loaded run.
                    row["ID"] = this.GetNewId(this.estimateParamsEntity);
                    row["EstimtDate"] = DateTime.Today;
                    row["RefVariant"] = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.FinSourcePlanningNavigation.Instance.CurrentVariantID;
                }
                // The grid is rebound to the copy, because the field no longer holds the old table
                // instance.
                this.vo.ugeCalculationParams.DataSource = this.estimateParamsTable;
                this.SetParamsGrid();
                // Чистим таблицу кредитов
                this.estimateDebtTable.Clear();
                // Заполняем таблицу кредитов
                du.Fill(ref this.estimateDebtTable);
                // Получаем выбранные кредиты
                System.Data.DataTable creditsTable = this.GetCredits();

                // BeginLoadData suspends notifications, index upkeep and constraints while rows
                // are added. EndLoadData in the finally block turns them back on.
                this.estimateDebtTable.BeginLoadData();
                try
                {
                    // Both servers are created once and passed to each interest call, chosen by
                    // the credit's currency.
                    Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.FinSourcePlanningServer currencyServer = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.FinSourcePlanningServer.GetCurrencyPlaningIncomesServer();
                    Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.FinSourcePlanningServer server = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.FinSourcePlanningServer.GetPlaningIncomesServer();
                    this.estimateDebtTable.BeginLoadData();
                    // Цикл по выбранным кредитам
                    foreach (System.Data.DataRow row in creditsTable.Rows)
                    {
                        // RefOKV -1 marks a base-currency credit.
                        int OKVKey = Convert.ToInt32(row["RefOKV"]);
                        // Заполняем строку новыми кредитами
                        System.Data.DataRow newCreditsRow = this.estimateDebtTable.NewRow();
                        // BeginEdit and EndEdit frame the assignments, so the row is complete
                        // before it is added.
                        newCreditsRow.BeginEdit();
                        // ID follows GetNewId: DBNull on SQL Server, a generator value otherwise.
                        newCreditsRow["ID"] = this.GetNewId(this.estimateDebtEntity);
                        newCreditsRow["SourceID"] = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.FinSourcePlanningNavigation.Instance.CurrentSourceID;
                        newCreditsRow["TaskID"] = -1;
                        // Creditor is the fixed budget name for status 1 and the organisation name
                        // otherwise.
                        newCreditsRow["Creditor"] = this.GetCreditor(row, dbDWH);
                        // A renewal date, when present, takes the place of the original end date.
                        newCreditsRow["EndDate"] = (row.IsNull("RenewalDate") ? row["EndDate"] : row["RenewalDate"]);
                        // Number and sum are copied from the register credit.
                        newCreditsRow["Num"] = row["Num"];
                        newCreditsRow["Sum"] = row["Sum"];
                        // Credits without a contract date fall back to their start date.
                        newCreditsRow["ContractDate"] = (row.IsNull("ContractDate") ? row["StartDate"] : row["ContractDate"]);
                        // The letter code selects the exchange rate of each period, and later
                        // groups the rows in the report.
                        string currencyCode = this.GetOKVName(row, dbDWH);
                        newCreditsRow["OKV"] = currencyCode;
                        // Rate is the latest journal rate up to today, or the contract rate.
                        newCreditsRow["CreditPercent"] = this.GetCreditPercent(row, dbDWH);
                        // Debt at 1 January, from facts before that date plus plan rows due by
                        // then, summed from the Sum column.
                        newCreditsRow["DbtCrrntYrStrt"] = this.CalculateCurrentYearBeginningRest(row);
                        // Interest facts from 1 January to today, both included.
                        newCreditsRow["IntrstCrrntYrStrt"] = this.GetCurrentYearBeginingPercents(row);
                        // paramsList[0] to paramsList[3] are the current year and the next three,
                        // so the list must hold exactly four periods in year order.
                        newCreditsRow["DbtCrrntYrDate"] = this.CalculateCurrentYearToDateRest(row, paramsList[0].GetCreditExchangeRate(currencyCode));
                        newCreditsRow["DbtNxtYrStrt"] = this.CalculateNextYearBeginningRest(row, paramsList[1].GetCreditExchangeRate(currencyCode), paramsList[1], paramsList);
                        newCreditsRow["DbtNxtYrStrt2"] = this.CalculateNextYearBeginningRest(row, paramsList[2].GetCreditExchangeRate(currencyCode), paramsList[2], paramsList);
                        newCreditsRow["DbtNxtYrStrt3"] = this.CalculateNextYearBeginningRest(row, paramsList[3].GetCreditExchangeRate(currencyCode), paramsList[3], paramsList);
                        newCreditsRow["DbtNxtYrEnd3"] = this.CalculateLastYearEnd(row, paramsList[3].GetCreditExchangeRate(currencyCode), paramsList[3], paramsList);
                        // Base-currency credits (RefOKV -1) use the base planning server. All
                        // others use the currency server.
                        newCreditsRow["IntrstCrrntYrEnd"] = (OKVKey == -1 ? this.CalculatePercent1(row, paramsList[0], System.DateTime.Today, currencyCode, server, dbDWH) : this.CalculatePercent1(row, paramsList[0], System.DateTime.Today, currencyCode, currencyServer, dbDWH));
                        // Interest for each later year counts the payments due within that whole
                        // year, at that year's exchange rate.
                        newCreditsRow["IntrstNxtYr"] = (OKVKey == -1 ? this.CalculatePercent(row, System.DateTime.Today, paramsList, paramsList[1], currencyCode, server, dbDWH) : this.CalculatePercent(row, System.DateTime.Today, paramsList, paramsList[1], currencyCode, currencyServer, dbDWH));
                        newCreditsRow["IntrstNxtYr2"] = (OKVKey == -1 ? this.CalculatePercent(row, System.DateTime.Today, paramsList, paramsList[2], currencyCode, server, dbDWH) : this.CalculatePercent(row, System.DateTime.Today, paramsList, paramsList[2], currencyCode, currencyServer, dbDWH));
                        newCreditsRow["IntrstNxtYr3"] = (OKVKey == -1 ? this.CalculatePercent(row, System.DateTime.Today, paramsList, paramsList[3], currencyCode, server, dbDWH) : this.CalculatePercent(row, System.DateTime.Today, paramsList, paramsList[3], currencyCode, currencyServer, dbDWH));
                        // Variant and date tie the row to the run, as with the parameter rows.
                        newCreditsRow["RefVariant"] = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.FinSourcePlanningNavigation.Instance.CurrentVariantID;
                        newCreditsRow["EstimtDate"] = System.DateTime.Today;
                        // The register type becomes RefTypeCredit. GetReportData uses it to split
                        // bank type 0 from budget type 1.
                        newCreditsRow["RefTypeCredit"] = row["RefSTypeCredit"];
                        // The register status is kept, so status-5 rows can be picked for
                        // refinancing below and the grid colours them.
                        newCreditsRow["RefSStatusPlan"] = row["RefSStatusPlan"];
                        newCreditsRow.EndEdit();
                        this.estimateDebtTable.Rows.Add(newCreditsRow);
                    }
                    // Добавляем строку бюджетного кредита
                    foreach (Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams param in paramsList)
                    {
                        // One budget row is added for each period whose budget flag is set.
                        // OnCellChange clears the flag in the other periods when one is checked.
                        if (param.BudgetCase)
                        {
                            System.Data.DataRow newCreditsRow = this.estimateDebtTable.NewRow();
                            newCreditsRow.BeginEdit();
                            // The whole budget volume is the loan sum, and no refinancing is
                            // deducted.
                            newCreditsRow["Sum"] = param.BudgetVolume;
                            newCreditsRow["ID"] = this.GetNewId(this.estimateDebtEntity);
                            newCreditsRow["SourceID"] = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.FinSourcePlanningNavigation.Instance.CurrentSourceID;
                            newCreditsRow["TaskID"] = -1;
                            newCreditsRow["Creditor"] = "Бюджетный кредит на покрытие дефицита";
                            // The attraction date becomes the contract date.
                            newCreditsRow["ContractDate"] = param.BudgetDate;
                            // Same term rule as for bank credits, applied to the budget-loan date
                            // and term.
                            newCreditsRow["EndDate"] = new System.DateTime(param.Year, 12, 31);
                            // Example: term 2 with attraction on 1 March of year Y gives an end on
                            // 1 March of Y+2. Term 0 gives 31 December of Y.
                            if (param.BudgetCurrency != 0)
                            {
                                newCreditsRow["EndDate"] = param.BudgetDate.AddYears(param.BudgetCurrency);
                            }
                            // The number text names the period year.
                            newCreditsRow["Num"] = string.Format("Кредит на финансирование дефицита бюджета {0} года за счет бюджетных кредитов", param.Year);
                            newCreditsRow["OKV"] = "RUB";
                            newCreditsRow["CreditPercent"] = param.BudgetPercent;
                            // A new loan has no debt or interest at the start of the current year.
                            newCreditsRow["DbtCrrntYrStrt"] = 0;
                            newCreditsRow["IntrstCrrntYrStrt"] = 0;
                            System.DateTime endDate = Convert.ToDateTime(newCreditsRow["EndDate"]);
                            // The budget loan is outstanding today when it is attracted today.
                            newCreditsRow["DbtCrrntYrDate"] = (param.BudgetDate == System.DateTime.Today ? param.BudgetVolume : 0);
                            System.DateTime endOfYearDate = new System.DateTime(paramsList[0].Year, 12, 31);
                            // Debt at each of the four year-ends comes from GetBudgetRest, using
                            // the end date computed above.
                            newCreditsRow["DbtNxtYrStrt"] = this.GetBudgetRest(endDate, endOfYearDate, param);
                            endOfYearDate = new System.DateTime(paramsList[1].Year, 12, 31);
                            newCreditsRow["DbtNxtYrStrt2"] = this.GetBudgetRest(endDate, endOfYearDate, param);
                            endOfYearDate = new System.DateTime(paramsList[2].Year, 12, 31);
                            newCreditsRow["DbtNxtYrStrt3"] = this.GetBudgetRest(endDate, endOfYearDate, param);
                            endOfYearDate = new System.DateTime(paramsList[3].Year, 12, 31);
                            newCreditsRow["DbtNxtYrEnd3"] = this.GetBudgetRest(endDate, endOfYearDate, param);
                            // Interest for the rest of the current year, and then for each of the
                            // three later years.
                            newCreditsRow["IntrstCrrntYrEnd"] = this.GetBudgetPercents0(param, endDate);
                            newCreditsRow["IntrstNxtYr"] = this.GetBudgetPercents(paramsList, param, paramsList[1].Year, endDate);
                            newCreditsRow["IntrstNxtYr2"] = this.GetBudgetPercents(paramsList, param, paramsList[2].Year, endDate);
                            newCreditsRow["IntrstNxtYr3"] = this.GetBudgetPercents(paramsList, param, paramsList[3].Year, endDate);
                            newCreditsRow["RefVariant"] = FinSourcePlanningNavigation.Instance.CurrentVariantID;
                            newCreditsRow["EstimtDate"] = System.DateTime.Today;
                            // Type 1 puts the budget loan into the second report table.
                            newCreditsRow["RefTypeCredit"] = 1;
                            newCreditsRow["RefSStatusPlan"] = -1;
                            newCreditsRow.EndEdit();
                            this.estimateDebtTable.Rows.Add(newCreditsRow);
                        }
                    }
                    // Добавляем строку кредита по операции
                    foreach (Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams param in paramsList)
                    {
                        // One bank-borrowing row is added for each period with the credit flag
                        // set.
                        if (param.CreditCase)
                        {
                            System.Data.DataRow newCreditsRow = this.estimateDebtTable.NewRow();
                            newCreditsRow.BeginEdit();
                            // When refinancing is flagged for the same period, the new bank
                            // borrowing is reduced by the refinancing volume. Example: credit 500
                            // and refinancing 200 give a row sum of 300.
                            newCreditsRow["Sum"] = (param.RefinancingCase ? (param.CreditVolume - param.RefinancingVolume) : param.CreditVolume);
                            newCreditsRow["ID"] = this.GetNewId(this.estimateDebtEntity);
                            newCreditsRow["SourceID"] = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.FinSourcePlanningNavigation.Instance.CurrentSourceID;
                            newCreditsRow["TaskID"] = -1;
                            newCreditsRow["Creditor"] = "Кредиты банков на покрытие дефицита";
                            newCreditsRow["Num"] = string.Format("Кредит на финансирование дефицита бюджета {0} года за счет кредитов банков", param.Year);
                            // The attraction date becomes the contract date.
                            newCreditsRow["ContractDate"] = param.CreditDate;
                            // A term of 0 in the parameters means the loan ends on 31 December of
                            // its own period. Any other term is added as whole years to the
                            // attraction date, so the value list entries 0 to 3 feed AddYears
                            // directly.
                            newCreditsRow["EndDate"] = new System.DateTime(param.Year, 12, 31);
                            // Example: term 1 with attraction on 15 April of Y gives an end on 15
                            // April of Y+1.
                            if (param.CreditCurrency != 0)
                            {
                                newCreditsRow["EndDate"] = param.CreditDate.AddYears(param.CreditCurrency);
                            }
                            System.DateTime endDate = Convert.ToDateTime(newCreditsRow["EndDate"]);
                            newCreditsRow["OKV"] = "RUB";
                            // The rate is the percent entered for the period.
                            newCreditsRow["CreditPercent"] = param.CreditPercent;
                            newCreditsRow["DbtCrrntYrStrt"] = 0;
                            newCreditsRow["IntrstCrrntYrStrt"] = 0;
                            // Current debt includes the new loan only when its attraction date is
                            // exactly today. A date later this year leaves it at 0.
                            newCreditsRow["DbtCrrntYrDate"] = (param.CreditDate == System.DateTime.Today ? newCreditsRow["Sum"] : 0);
                            System.DateTime endYearDay = new System.DateTime(paramsList[0].Year, 12, 31);
                            // The year-end rest is taken at 31 December of each of the four
                            // periods in turn. The same four dates feed DbtNxtYrStrt,
                            // DbtNxtYrStrt2, DbtNxtYrStrt3 and DbtNxtYrEnd3.
                            newCreditsRow["DbtNxtYrStrt"] = this.GetCreditRest(endDate, endYearDay, param);
                            endYearDay = new System.DateTime(paramsList[1].Year, 12, 31);
                            newCreditsRow["DbtNxtYrStrt2"] = this.GetCreditRest(endDate, endYearDay, param);
                            endYearDay = new System.DateTime(paramsList[2].Year, 12, 31);
                            newCreditsRow["DbtNxtYrStrt3"] = this.GetCreditRest(endDate, endYearDay, param);
                            endYearDay = new System.DateTime(paramsList[3].Year, 12, 31);
                            newCreditsRow["DbtNxtYrEnd3"] = this.GetCreditRest(endDate, endYearDay, param);
                            // Interest for the current year and the next three comes from
                            // GetAddPercents0 and GetAddPercents.
                            newCreditsRow["IntrstCrrntYrEnd"] = this.GetAddPercents0(param, endDate);
                            newCreditsRow["IntrstNxtYr"] = this.GetAddPercents(paramsList, param, paramsList[1].Year, endDate);
                            newCreditsRow["IntrstNxtYr2"] = this.GetAddPercents(paramsList, param, paramsList[2].Year, endDate);
                            newCreditsRow["IntrstNxtYr3"] = this.GetAddPercents(paramsList, param, paramsList[3].Year, endDate);
                            newCreditsRow["RefVariant"] = FinSourcePlanningNavigation.Instance.CurrentVariantID;
                            newCreditsRow["EstimtDate"] = System.DateTime.Today;
                            // Type 0 puts the bank loan into the first report table.
                            newCreditsRow["RefTypeCredit"] = 0;
                            newCreditsRow["RefSStatusPlan"] = -1;
                            newCreditsRow.EndEdit();
                            this.estimateDebtTable.Rows.Add(newCreditsRow);
                        }
                    }
                    // Refinancing rows are built only from register credits with plan status 5,
                    // and they are picked from the rows this loop has already added. The bank and
                    // budget rows added above carry status -1, so they never match.
                    DataRow[] refinancingCredits = this.estimateDebtTable.Select("RefSStatusPlan = 5");
                    foreach (DataRow row in refinancingCredits)
                    {
                        // EndDate here is the value set in the first loop, the renewal date when
                        // the credit has one. It becomes the start of the refinancing loan.
                        DateTime startDate = Convert.ToDateTime(row["EndDate"]);
                        Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams ep = null;
                        // GetYearParams throws when the credit's end year is not one of the four
                        // forecast periods. Such credits are skipped with continue, so a credit
                        // ending outside this year and the next three gets no refinancing row.
                        try
                        {
                            ep = this.GetYearParams(paramsList, startDate.Year);
                        }
                        catch
                        {
                            continue;
                        }
                        // Refinancing applies only when the flag is set for the year the old
                        // credit ends.
                        if (ep.RefinancingCase)
                        {
                            // A refinancing term of 0 means the new loan runs to 31 December of
                            // the year the old one ends. Otherwise it runs that many whole years
                            // from the old end date. Example: old end 2025-05-20 with term 2 gives
                            // 2027-05-20.
                            DateTime refinansingDate = (ep.RefinancingCurrency == 0 ? new DateTime(startDate.Year, 12, 31) : startDate.AddYears(ep.RefinancingCurrency));
                            System.Data.DataRow newCreditsRow = this.estimateDebtTable.NewRow();
                            newCreditsRow.BeginEdit();
                            // The amount refinanced is the old credit's debt as of today, computed
                            // above in DbtCrrntYrDate. A missing value is treated as 0 for the
                            // interest calculations below.
                            decimal sum = (row.IsNull("DbtCrrntYrDate") ? 0 : Convert.ToDecimal(row["DbtCrrntYrDate"]));
                            newCreditsRow["Sum"] = sum;
                            newCreditsRow["ID"] = this.GetNewId(this.estimateDebtEntity);
                            newCreditsRow["SourceID"] = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.FinSourcePlanningNavigation.Instance.CurrentSourceID;
                            newCreditsRow["TaskID"] = -1;
                            // The rate is the bank-credit percent of that year's parameters.
                            newCreditsRow["CreditPercent"] = ep.CreditPercent;
                            // Creditor and number name the old contract by its number and contract
                            // date.
                            newCreditsRow["Creditor"] = string.Format("На рефинансирование договора {0} от {1}", row["Num"], Convert.ToDateTime(row["ContractDate"]).ToShortDateString());
                            newCreditsRow["EndDate"] = refinansingDate;
                            newCreditsRow["Num"] = string.Format("На рефинансирование договора '{0}' от {1}", row["Num"], Convert.ToDateTime(row["ContractDate"]).ToShortDateString());
                            // The new contract date is the old end date.
                            newCreditsRow["ContractDate"] = row["EndDate"];
                            // This assignment stores the old row's DbtCrrntYrDate cell as it is.
                            // The interest calculations below use the decimal sum.
                            newCreditsRow["Sum"] = row["DbtCrrntYrDate"];
                            newCreditsRow["OKV"] = "RUB";
                            newCreditsRow["DbtCrrntYrStrt"] = 0;
                            newCreditsRow["IntrstCrrntYrStrt"] = 0;
                            // Current debt holds the sum only when the old credit ends today.
                            newCreditsRow["DbtCrrntYrDate"] = (startDate == System.DateTime.Today ? newCreditsRow["Sum"] : 0);
                            // The refinanced sum counts as debt at the end of year Y only when the
                            // new loan starts on or before 31 December of Y and ends after it.
                            // Example: start 2025-05-20 and end 2027-05-20 give the sum for
                            // year-ends 2025 and 2026, and 0 for 2027 and later.
                            newCreditsRow["DbtNxtYrStrt"] = (((refinansingDate > new DateTime(System.DateTime.Today.Year, 12, 31)) && (startDate <= new DateTime(System.DateTime.Today.Year, 12, 31))) ? newCreditsRow["Sum"] : 0);
                            newCreditsRow["DbtNxtYrStrt2"] = (((refinansingDate > new DateTime((System.DateTime.Today.Year + 1), 12, 31)) && (startDate <= new DateTime((System.DateTime.Today.Year + 1), 12, 31))) ? newCreditsRow["Sum"] : 0);
                            newCreditsRow["DbtNxtYrStrt3"] = (((refinansingDate > new DateTime((System.DateTime.Today.Year + 2), 12, 31)) && (startDate <= new DateTime((System.DateTime.Today.Year + 2), 12, 31))) ? newCreditsRow["Sum"] : 0);
                            newCreditsRow["DbtNxtYrEnd3"] = (((refinansingDate > new DateTime((System.DateTime.Today.Year + 3), 12, 31)) && (startDate <= new DateTime((System.DateTime.Today.Year + 3), 12, 31))) ? newCreditsRow["Sum"] : 0);
                            // Interest for the current year runs only if the refinancing starts
                            // this year. It uses the rate the user entered for bank credits in the
                            // matching period.
                            newCreditsRow["IntrstCrrntYrEnd"] = this.GetRefinansingPercents0(ep, startDate, ep.CreditPercent, sum);
                            // Interest for the three later years uses the start and end dates of
                            // the refinancing loan.
                            newCreditsRow["IntrstNxtYr"] = this.GetRefinansingPercents(paramsList, ep, paramsList[1].Year, startDate, refinansingDate, ep.CreditPercent, sum);
                            newCreditsRow["IntrstNxtYr2"] = this.GetRefinansingPercents(paramsList, ep, paramsList[2].Year, startDate, refinansingDate, ep.CreditPercent, sum);
                            newCreditsRow["IntrstNxtYr3"] = this.GetRefinansingPercents(paramsList, ep, paramsList[3].Year, startDate, refinansingDate, ep.CreditPercent, sum);
                            newCreditsRow["RefVariant"] = FinSourcePlanningNavigation.Instance.CurrentVariantID;
                            newCreditsRow["EstimtDate"] = System.DateTime.Today;
                            // Type 0 places refinancing rows with the bank loans in the first
                            // report table, and status -1 marks them for the transfer.
                            newCreditsRow["RefTypeCredit"] = 0;
                            newCreditsRow["RefSStatusPlan"] = -1;
                            newCreditsRow.EndEdit();
                            this.estimateDebtTable.Rows.Add(newCreditsRow);
                        }
                    }
                }
                finally
                {
                    this.estimateDebtTable.EndLoadData();
                }
                // The returned table is the field itself, which the caller binds to the grid.
                return this.estimateDebtTable;
            }
        }

        /// <summary>
        /// Returns the rate as an object, so the caller stores whatever type the journal or the
        /// credit row holds.
        /// </summary>
        private object GetCreditPercent(System.Data.DataRow creditRow, Garvefen.FM.ServerLibrary.IDatabase db)
        {
            // The credit ID is bound twice because the parameters follow the order of the ? marks.
            string query = "select CreditPercent from t_S_JournalPercentCI where RefCreditInc = ? and ChargeDate in (select Max(ChargeDate) from t_S_JournalPercentCI where RefCreditInc = ? and ChargeDate <= ?)";
            object rate = db.ExecQuery(query, Garvefen.FM.ServerLibrary.QueryResultTypes.Scalar, new System.Data.IDbDataParameter[] {
                        new Garvefen.FM.Common.DbParameterDescriptor("p0", creditRow["ID"]),
                        new Garvefen.FM.Common.DbParameterDescriptor("p1", creditRow["ID"]),
                        new Garvefen.FM.Common.DbParameterDescriptor("p2", System.DateTime.Today)});
            // The rate is taken from the latest journal entry on or before today. Without such an
            // entry the contract rate from the credit row is used.
            if (((rate != null) && (rate != System.DBNull.Value)))
            {
                return rate;
            }
            return creditRow["CreditPercent"];
        }

        /// <summary>
        /// Debt of a planned bank loan at one year-end.
        /// </summary>
        private decimal GetCreditRest(System.DateTime creditEndDate, System.DateTime endOfYear, Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams calculateParams)
        {
            decimal restSum = 0;
            // The rest counts only while the loan is alive at the given year end: it must end
            // after that date and have been attracted on or before it. The result is net of
            // refinancing when that flag is on.
            if (((creditEndDate > endOfYear) 
                        && (calculateParams.CreditDate <= endOfYear)))
            {
                // Example: volume 500 with refinancing 200 flagged, attraction in March of Y and
                // end in March of Y+1. The end of Y gives 300, and the end of Y+1 gives 0.
                restSum = calculateParams.CreditVolume;
                if ((calculateParams.RefinancingCase == true))
                {
                    restSum -= calculateParams.RefinancingVolume;
                }
            }
            return restSum;
        }

        /// <summary>
        /// Debt of a planned budget loan at one year-end.
        /// </summary>
        private decimal GetBudgetRest(System.DateTime creditEndDate, System.DateTime endOfYear, Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams calculateParams)
        {
            decimal restSum = 0;
            // Same window as GetCreditRest, from the budget credit's own date, for the budget volume.
            if (((creditEndDate > endOfYear) 
                        && (calculateParams.BudgetDate <= endOfYear)))
            {
                // Example: volume 1,000 attracted in June of Y with term 2 ends in June of Y+2. It
                // counts at the ends of Y and Y+1 and is 0 at the end of Y+2.
                restSum = calculateParams.BudgetVolume;
            }
            return restSum;
        }

        /// <summary>
        /// Turns the parameter rows into CalculateParams objects. It first pushes pending grid
        /// edits into the DataTable and, when checkParams is true, validates them.
        /// </summary>
        private System.Collections.Generic.List<Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams> GetCalculateParams(bool checkParams)
        {
            if ((this.vo.ugeCalculationParams.ugData.ActiveRow != null))
            {
                // The active row's pending edit is pushed into the DataTable before the rows are
                // read.
                this.vo.ugeCalculationParams.ugData.ActiveRow.Update();
            }
            // UpdateData writes the pending row edits of the grid to its data source.
            this.vo.ugeCalculationParams.ugData.UpdateData();
            string warningStr = string.Empty;
            if (((checkParams == true) 
                        && (this.CheckFillParams(ref warningStr) == false)))
            {
                // The first missing value found is reported, and null tells the caller to stop.
                MessageBox.Show(warningStr, "Оценка расходов на обслуживание", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return null;
            }
            System.Collections.Generic.List<Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams> paramsList = new System.Collections.Generic.List<Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams>();
            // One object per row, in the table's row order.
            foreach (System.Data.DataRow row in this.estimateParamsTable.Rows)
            {
                paramsList.Add(new Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams(row));
            }
            return paramsList;
        }

        /// <summary>
        /// Returns an empty table with the schema of the results entity.
        /// </summary>
        private System.Data.DataTable GetEmptyResultsTable()
        {
            using (Garvefen.FM.ServerLibrary.IDataUpdater du = this.estimateDebtEntity.GetDataUpdater("1 = 2", null, new System.Data.IDbDataParameter[0]))
            {
                System.Data.DataTable dt = new System.Data.DataTable();
                du.Fill(ref dt);
                return dt;
            }
        }

        /// <summary>
        /// Finds the foreign currencies of the variant's open bank and budget credits, as pairs of
        /// Code and CodeLetter.
        /// </summary>
        private System.Collections.Generic.Dictionary<int,string> GetCurrencyList(int refVariant)
        {
            Garvefen.FM.ServerLibrary.IEntity EntityCredit = this.Workplace.ActiveScheme.RootPackage.FindEntityByName(@"d3a9668b-0a65-4a6a-bca6-090768c822d0");
            // The currency list uses the same open-at-1-January rule for the current variant only,
            // and includes credits whose end date is exactly 1 January.
            string subQuery = string.Format(@"select id from {0} where RefVariant = {1} and (RefSTypeCredit = 0 or RefSTypeCredit = 1) 
                    and (RenewalDate >= ? or (EndDate >= ? and RenewalDate is null))", EntityCredit.FullDBName, refVariant);
            Garvefen.FM.ServerLibrary.IEntity EntityOKV = this.Workplace.ActiveScheme.RootPackage.FindEntityByName(@"72f22b5d-fea9-4c6b-8c8d-a6df7ddc4db0");
            string query;
            System.Data.DataTable okvList;
            System.Collections.Generic.Dictionary<int,string> currencyList;
            using (Garvefen.FM.ServerLibrary.IDatabase dbdwh = this.Workplace.ActiveScheme.SchemeDWH.DB)
            {
                // The subquery limits the join to credits open at 1 January of this year. Distinct
                // keeps one row per currency.
                query = string.Format(@"select Distinct okv.Code, okv.CodeLetter from {0} credit, {1} okv where credit.RefOKV = okv.ID and credit.ID in ({2}) ", EntityCredit.FullDBName, EntityOKV.FullDBName, subQuery);
                // Both ? marks get 1 January of this year.
                okvList = ((System.Data.DataTable)(dbdwh.ExecQuery(query, Garvefen.FM.ServerLibrary.QueryResultTypes.DataTable, 
                                dbdwh.CreateParameter("p0", new System.DateTime(System.DateTime.Today.Year, 1, 1)), 
                                dbdwh.CreateParameter("p1", new System.DateTime(System.DateTime.Today.Year, 1, 1)))));
                currencyList = new System.Collections.Generic.Dictionary<int,string>();
                foreach (System.Data.DataRow row in okvList.Rows)
                {
                    int okvCode = Convert.ToInt32(row[0]);
                    // Code -1 stands for base currency and is left out, so only foreign currencies
                    // switch on the rate toggles.
                    if ((okvCode != -1))
                    {
                        // The key is the numeric Code. The value is the letter code that
                        // SetParamsGrid compares with USD and EUR.
                        currencyList.Add(okvCode, row[1].ToString());
                    }
                }
            }
            return currencyList;
        }

        /// <summary>
        /// Checks that each checked operation has its values and that every period has a credit
        /// percent. It sets warningStr to the first problem found.
        /// </summary>
        private bool CheckFillParams(ref string warningStr)
        {
            // Leaving edit mode commits the value still being typed, so the checks see it.
            this.vo.ugeCalculationParams.ugData.PerformAction(UltraGridAction.ExitEditMode);
            foreach (UltraGridRow row in this.vo.ugeCalculationParams.ugData.Rows)
            {
                // Each grid row is committed to its DataRow, so the checks below read current
                // values.
                row.Update();
            }
            foreach (System.Data.DataRow row in this.estimateParamsTable.Rows)
            {
                if (Convert.ToBoolean(row["RefinancingCase"]))
                {
                    // Each checked operation needs its volume, term and, for credit and budget,
                    // date. The first gap found stops the check with its message.
                    if (((row.IsNull("RefinancingVolume") == true) 
                                || (row.IsNull("RefinancingCurrency") == true)))
                    {
                        warningStr = "Параметры операций по рефинансированию не заполнены";
                        return false;
                    }
                }
                if (Convert.ToBoolean(row["CreditCase"]))
                {
                    if (((row.IsNull("CreditVolume") == true) 
                                || (row.IsNull("CreditDate") || (row.IsNull("CreditCurrency") == true))))
                    {
                        warningStr = "Параметры операций по финансированию дефицита кредитами банков не заполнены";
                        return false;
                    }
                }
                if (Convert.ToBoolean(row["BudgetCase"]))
                {
                    if (((row.IsNull("BudgetVolume") == true) 
                                || (row.IsNull("BudgetDate") || (row.IsNull("BudgetCurrency") == true))))
                    {
                        warningStr = "Параметры операций по финансированию дефицита бюджетными кредитами не заполнены";
                        return false;
                    }
                }
                // A credit percent is required in every period, whether or not any operation is
                // checked.
                if ((row.IsNull("CreditPercent") == true))
                {
                    warningStr = "Процент по кредитам не заполнен";
                    return false;
                }
            }
            // All four periods passed every check.
            return true;
        }

        /// <summary>
        /// Interest on a planned budget loan for the rest of the current year.
        /// </summary>
        private decimal GetBudgetPercents0(Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams calculateParams, System.DateTime creditEndDate)
        {
            System.DateTime startYearDate = new System.DateTime(System.DateTime.Today.Year, 1, 1);
            System.DateTime endYearDate = new System.DateTime(System.DateTime.Today.Year, 12, 31);
            // Only an attraction within the current calendar year produces interest here.
            System.DateTime attractionDate = Convert.ToDateTime(calculateParams.BudgetDate);
            if (((attractionDate >= startYearDate) 
                        && (attractionDate <= endYearDate)))
            {
                decimal calendarPercent = calculateParams.BudgetPercent;
                // Interest for the part of the current year after attraction. Example: 1,000,000
                // at 10% attracted 1 July gives 183 days to 31 December, and with a year base of
                // 365 that is 1,000,000*10*183/100/365 = 50,136.99. Attraction on 31 December
                // gives 0 days and 0 interest.
                return (calculateParams.BudgetVolume * calendarPercent * (endYearDate - attractionDate).Days / 100 / Server.Utils.GetYearBase(calculateParams.Year));
            }
            // Attractions before or after the current year give 0.
            return 0;
        }

        /// <summary>
        /// Interest on a planned budget loan for the costed year. The branches are tried in order
        /// and the first match returns. They cover attraction within the costed year, then maturity
        /// within it after attraction in an earlier period, then a full year while the loan runs
        /// past the year end.
        /// </summary>
        private decimal GetBudgetPercents(System.Collections.Generic.List<Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams> paramsList, Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams calculateParams, int year, System.DateTime creditEndDate)
        {
            // The costed year runs from 1 January to 31 December of year.
            System.DateTime startYearDate = new System.DateTime(year, 1, 1);
            System.DateTime endYearDate = new System.DateTime(year, 12, 31);
            System.DateTime attractionDate = calculateParams.BudgetDate;
            // Привлекли в текущем году
            if (((startYearDate <= attractionDate) 
                        && (attractionDate <= endYearDate)))
            {
                // The attraction falls in the year being costed, so days are counted from the
                // attraction date to 31 December of the period the parameters belong to. The year
                // base is taken for the costed year.
                return (calculateParams.BudgetVolume * calculateParams.BudgetPercent * ((new System.DateTime(calculateParams.Year, 12, 31) - attractionDate).Days) / 100 / Server.Utils.GetYearBase(year));
            }
            // Привлечение было в прошлом
            // Рассчитываем проценты за текущий год
            // Привлекли в прошлом году - за текущий год считаем по всем
            if ((((new System.DateTime(paramsList[2].Year, 1, 1) <= attractionDate) 
                        && (attractionDate <= new System.DateTime(paramsList[2].Year, 12, 31))) 
                        && ((startYearDate <= creditEndDate) 
                        && (creditEndDate <= endYearDate))))
            {
                // The loan matures inside the costed year, so interest runs from 1 January to
                // maturity inclusive, hence the +1. Example: maturity 30 June in a non-leap year
                // gives 180+1 = 181 days.
                return ((paramsList[2].BudgetVolume * paramsList[2].BudgetPercent * ((creditEndDate - startYearDate).Days + 1)) / 100 / Server.Utils.GetYearBase(year));
            }
            // Привлекли в этом или прошлом или позанешлом году - за текущий год считаем по всем
            if ((((new System.DateTime(paramsList[1].Year, 1, 1) <= attractionDate) 
                        && (attractionDate <= new System.DateTime(paramsList[1].Year, 12, 31))) 
                        && ((startYearDate <= creditEndDate) 
                        && (creditEndDate <= endYearDate))))
            {
                // Volume and rate come from paramsList[1], the period whose year holds the
                // attraction date. Example: attraction on 1 March of Y+1 with term 1 ends on 1
                // March of Y+2. Costed in Y+2, this branch counts 59+1 = 60 days in a non-leap
                // year.
                return ((paramsList[1].BudgetVolume * paramsList[1].BudgetPercent * ((creditEndDate - startYearDate).Days + 1)) / 100 / Server.Utils.GetYearBase(year));
            }
            // This branch is for a loan attracted between today and the end of the current year
            // that matures inside the costed year. It uses the current period's volume and rate.
            if ((((System.DateTime.Today <= attractionDate) 
                        && (attractionDate <= new System.DateTime(paramsList[0].Year, 12, 31))) 
                        && ((startYearDate <= creditEndDate) 
                        && (creditEndDate <= endYearDate))))
            {
                // The attraction here lies between today and the end of the current period, so
                // paramsList[0] supplies the volume and rate.
                return ((paramsList[0].BudgetVolume * paramsList[0].BudgetPercent * ((creditEndDate - startYearDate).Days + 1)) / 100 / Server.Utils.GetYearBase(year));
            }
            // Рассчитываем на текущий год
            // Привлекли в текущем году, выданный досрочно или отсроченный - за текущий год считаем по всем
            if ((((System.DateTime.Today <= attractionDate) 
                        && (attractionDate <= new System.DateTime(paramsList[0].Year, 12, 31))) 
                        && (creditEndDate > endYearDate)))
            {
                // A loan that is still alive after the costed year ends is charged a full year of
                // interest: volume*rate/100 with no day count. Example: 1,000,000 at 8% gives
                // 80,000.
                return (paramsList[0].BudgetVolume * paramsList[0].BudgetPercent) / 100;
            }
            // For the first following year the checks stop here. Loans attracted in the second or
            // third period cannot owe interest in it, so the result is 0.
            if ((year == paramsList[1].Year))
            {
                return 0;
            }
            // Рассчитываем на запас 1
            // Привлекли в этот, прошлый или позапрошлый год
            if ((((new System.DateTime(paramsList[1].Year, 1, 1) <= attractionDate) 
                        && (attractionDate <= new System.DateTime(paramsList[1].Year, 12, 31))) 
                        && (creditEndDate > endYearDate)))
            {
                // A loan attracted in the first following period that runs past the costed year
                // pays a full year at that period's rate.
                return (paramsList[1].BudgetVolume * paramsList[1].BudgetPercent) / 100;
            }
            // For the second following year, only loans from the current and first following
            // period can still be running, so the third-period check below is reached only for the
            // last year.
            if ((year == paramsList[2].Year))
            {
                return 0;
            }
            // Рассчитываем на запас 2
            // Привлекли в этом, прошлом, позапрошлом или позайпозапрошлом - за текущий считаем по всем
            if ((((new System.DateTime(paramsList[2].Year, 1, 1) <= attractionDate) 
                        && (attractionDate <= new System.DateTime(paramsList[2].Year, 12, 31))) 
                        && (creditEndDate > endYearDate)))
            {
                // A loan from the second following period that runs past the last costed year pays
                // a full year at that period's rate.
                return (paramsList[2].BudgetVolume * paramsList[2].BudgetPercent) / 100;
            }
            // Привлекли в другой год, отличающийся от указанных - считальем 0
            return 0;
        }

        /// <summary>
        /// Interest on a planned bank loan for the rest of the current year. The principal is the
        /// borrowing net of refinancing when that flag is on.
        /// </summary>
        private decimal GetAddPercents0(Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams calculateParams, System.DateTime creditEndDate)
        {
            System.DateTime startYearDate = new System.DateTime(System.DateTime.Today.Year, 1, 1);
            System.DateTime endYearDate = new System.DateTime(System.DateTime.Today.Year, 12, 31);
            System.DateTime attractionDate = Convert.ToDateTime(calculateParams.CreditDate);
            // Привлекли в текущем году
            if (((attractionDate >= startYearDate) 
                        && (attractionDate <= endYearDate)))
            {
                // Example: 500,000 with 200,000 refinanced, at 12%, attracted on 1 October, gives
                // 91 days. With a year base of 365, that is 300,000*12*91/100/365 = 8,975.34.
                decimal calendarPercent = calculateParams.CreditPercent;
                return ((calculateParams.RefinancingCase == true ? (calculateParams.CreditVolume - calculateParams.RefinancingVolume) : calculateParams.CreditVolume) * calendarPercent * (endYearDate - attractionDate).Days / 100 / Server.Utils.GetYearBase(calculateParams.Year));
            }
            // Attractions outside the current year give 0.
            return 0;
        }

        /// <summary>
        /// Interest on a planned bank loan for the costed year. It uses the same branch order as
        /// GetBudgetPercents, but with bank volumes and rates.
        /// </summary>
        private decimal GetAddPercents(System.Collections.Generic.List<Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams> paramsList, Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams calculateParams, int year, System.DateTime creditEndDate)
        {
            System.DateTime startYearDate = new System.DateTime(year, 1, 1);
            System.DateTime endYearDate = new System.DateTime(year, 12, 31);
            System.DateTime attractionDate = calculateParams.CreditDate;
            // Привлекли в текущем году
            if (((startYearDate <= attractionDate) 
                        && (attractionDate <= endYearDate)))
            {
                // Same first-year rule as GetBudgetPercents, but the principal is the bank
                // borrowing net of refinancing when that flag is on.
                return ((calculateParams.RefinancingCase == true ? (calculateParams.CreditVolume - calculateParams.RefinancingVolume) : calculateParams.CreditVolume) * calculateParams.CreditPercent * ((new System.DateTime(calculateParams.Year, 12, 31) - attractionDate).Days) / 100 / Server.Utils.GetYearBase(year));
            }
            // Привлечение было в прошлом
            // Рассчитываем проценты за текущий год
            // Привлекли в прошлом году - за текущий год считаем по всем
            if ((((new System.DateTime(paramsList[2].Year, 1, 1) <= attractionDate) 
                        && (attractionDate <= new System.DateTime(paramsList[2].Year, 12, 31))) 
                        && ((startYearDate <= creditEndDate) 
                        && (creditEndDate <= endYearDate))))
            {
                // The refinancing flag is read from the period being costed, while volumes and
                // rates come from the period the loan was attracted in.
                return ((calculateParams.RefinancingCase == true ? (paramsList[2].CreditVolume - paramsList[2].RefinancingVolume) : paramsList[2].CreditVolume) * paramsList[2].CreditPercent * ((creditEndDate - startYearDate).Days + 1) / 100 / Server.Utils.GetYearBase(year));
            }
            // Привлекли в этом или прошлом или позанешлом году - за текущий год считаем по всем
            if ((((new System.DateTime(paramsList[1].Year, 1, 1) <= attractionDate) 
                        && (attractionDate <= new System.DateTime(paramsList[1].Year, 12, 31))) 
                        && ((startYearDate <= creditEndDate) 
                        && (creditEndDate <= endYearDate))))
            {
                // Attraction in the first following period with maturity in the costed year: days
                // from 1 January to maturity inclusive, at that period's net volume and rate.
                return ((calculateParams.RefinancingCase == true ? (paramsList[1].CreditVolume - paramsList[1].RefinancingVolume) : paramsList[1].CreditVolume) * paramsList[1].CreditPercent * ((creditEndDate - startYearDate).Days + 1) / 100 / Server.Utils.GetYearBase(year));
            }
            if ((((System.DateTime.Today <= attractionDate) 
                        && (attractionDate <= new System.DateTime(paramsList[0].Year, 12, 31))) 
                        && ((startYearDate <= creditEndDate) 
                        && (creditEndDate <= endYearDate))))
            {
                // Attraction between today and the end of the current period with maturity in the
                // costed year uses the current period's values.
                return ((calculateParams.RefinancingCase == true ? (paramsList[0].CreditVolume - paramsList[0].RefinancingVolume) : paramsList[0].CreditVolume) * paramsList[0].CreditPercent * ((creditEndDate - startYearDate).Days + 1) / 100 / Server.Utils.GetYearBase(year));
            }
            // Рассчитываем на текущий год
            // Привлекли в текущем году, выданный досрочно или отсроченный - за текущий год считаем по всем
            if ((((System.DateTime.Today <= attractionDate) 
                        && (attractionDate <= new System.DateTime(paramsList[0].Year, 12, 31))) 
                        && (creditEndDate > endYearDate)))
            {
                // A full year of interest on the net borrowing of the current period for a loan
                // still running after the costed year.
                return (((calculateParams.RefinancingCase == true ? (paramsList[0].CreditVolume - paramsList[0].RefinancingVolume) : paramsList[0].CreditVolume) * paramsList[0].CreditPercent) / 100);
            }
            if ((year == paramsList[1].Year))
            {
                // The first following year stops here with 0, as in GetBudgetPercents.
                return 0;
            }
            // Рассчитываем на запас 1
            // Привлекли в этот, прошлый или позапрошлый год
            if ((((new System.DateTime(paramsList[1].Year, 1, 1) <= attractionDate) 
                        && (attractionDate <= new System.DateTime(paramsList[1].Year, 12, 31))) 
                        && (creditEndDate > endYearDate)))
            {
                // A loan from the first following period still running after the costed year pays
                // a full year.
                return (((calculateParams.RefinancingCase == true ? (paramsList[1].CreditVolume - paramsList[1].RefinancingVolume) : paramsList[1].CreditVolume) * paramsList[1].CreditPercent) / 100);
            }
            if ((year == paramsList[2].Year))
            {
                // The second following year stops here with 0.
                return 0;
            }
            // Рассчитываем на запас 2
            // Привлекли в этом, прошлом, позапрошлом или позайпозапрошлом - за текущий считаем по всем
            if ((((new System.DateTime(paramsList[2].Year, 1, 1) <= attractionDate) 
                        && (attractionDate <= new System.DateTime(paramsList[2].Year, 12, 31))) 
                        && (creditEndDate > endYearDate)))
            {
                // A loan from the second following period still running after the costed year pays
                // a full year.
                return (((calculateParams.RefinancingCase == true ? (paramsList[2].CreditVolume - paramsList[2].RefinancingVolume) : paramsList[2].CreditVolume) * paramsList[2].CreditPercent) / 100);
            }
            // Привлекли в другой год, отличающийся от указанных - считальем 0
            return 0;
        }

        /// <summary>
        /// Interest on a refinancing loan for the rest of the current year.
        /// </summary>
        private decimal GetRefinansingPercents0(Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams calculateParams, System.DateTime attractionDate, decimal percentRate, decimal creditSum)
        {
            System.DateTime startYearDate = new System.DateTime(System.DateTime.Today.Year, 1, 1);
            System.DateTime endYearDate = new System.DateTime(System.DateTime.Today.Year, 12, 31);
            if (((attractionDate >= startYearDate) 
                        && (attractionDate <= endYearDate)))
            {
                // Example: 200,000 at 9% starting on 1 July gives 183 days. With a year base of
                // 365, that is 200,000*9*183/100/365 = 9,024.66. The base is taken for the year of
                // the parameter row.
                return (creditSum * percentRate * (endYearDate - attractionDate).Days / 100 / Server.Utils.GetYearBase(calculateParams.Year));
            }
            // A start outside the current year gives 0.
            return 0;
        }

        /// <summary>
        /// Interest on a refinancing loan for the costed year, on the refinanced sum at the given
        /// rate, with the same branch order as GetBudgetPercents. calculateParams was chosen by the
        /// start year, so in the first branch its year equals the costed year.
        /// </summary>
        private decimal GetRefinansingPercents(System.Collections.Generic.List<Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams> paramsList, Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams calculateParams, int year, System.DateTime creditStartDate, System.DateTime creditEndDate, decimal percentRate, decimal creditSum)
        {
            System.DateTime startYearDate = new System.DateTime(year, 1, 1);
            System.DateTime endYearDate = new System.DateTime(year, 12, 31);
            // Привлекли в текущем году
            if (((startYearDate <= creditStartDate) 
                        && (creditStartDate <= endYearDate)))
            {
                // The refinancing loan starts in the costed year, so interest runs from its start
                // to 31 December of the parameters' year.
                return (creditSum * percentRate * ((new System.DateTime(calculateParams.Year, 12, 31) - creditStartDate).Days) / 100 / Server.Utils.GetYearBase(year));
            }
            // A start in the second following period with the end within the costed year counts
            // the days from 1 January to the end, inclusive.
            if ((((new System.DateTime(paramsList[2].Year, 1, 1) <= creditStartDate) 
                        && (creditStartDate <= new System.DateTime(paramsList[2].Year, 12, 31))) 
                        && ((startYearDate <= creditEndDate) 
                        && (creditEndDate <= endYearDate))))
            {
                // Like the branches below, this one takes the refinanced debt of this credit,
                // passed in as creditSum.
                return ((creditSum * percentRate * ((creditEndDate - startYearDate).Days + 1)) / 100 / Server.Utils.GetYearBase(year));
            }
            // A start in the first following period with the end within the costed year uses the
            // same day count.
            if ((((new System.DateTime(paramsList[1].Year, 1, 1) <= creditStartDate) 
                        && (creditStartDate <= new System.DateTime(paramsList[1].Year, 12, 31))) 
                        && ((startYearDate <= creditEndDate) 
                        && (creditEndDate <= endYearDate))))
            {
                return ((creditSum * percentRate * ((creditEndDate - startYearDate).Days + 1)) / 100 / Server.Utils.GetYearBase(year));
            }
            // A start from today to the end of the current period with the end within the costed
            // year uses the same day count.
            if ((((System.DateTime.Today <= creditStartDate) 
                        && (creditStartDate <= new System.DateTime(paramsList[0].Year, 12, 31))) 
                        && ((startYearDate <= creditEndDate) 
                        && (creditEndDate <= endYearDate))))
            {
                return ((creditSum * percentRate * ((creditEndDate - startYearDate).Days + 1)) / 100 / Server.Utils.GetYearBase(year));
            }
            if ((((System.DateTime.Today <= creditStartDate) 
                        && (creditStartDate <= new System.DateTime(paramsList[0].Year, 12, 31))) 
                        && (creditEndDate > endYearDate)))
            {
                // A refinancing loan still alive after the costed year pays a full year of
                // interest on the refinanced sum.
                return ((creditSum * percentRate) / 100);
            }
            // These early returns test the year of the parameter row, not the costed year. The
            // parameter row is the one matching the refinancing start year.
            if ((calculateParams.Year == paramsList[1].Year))
            {
                return 0;
            }
            // A start in the first following period, with the loan still running after the costed
            // year, pays a full year.
            if ((((new System.DateTime(paramsList[1].Year, 1, 1) <= creditStartDate) 
                        && (creditStartDate <= new System.DateTime(paramsList[1].Year, 12, 31))) 
                        && (creditEndDate > endYearDate)))
            {
                return ((creditSum * percentRate) / 100);
            }
            if ((calculateParams.Year == paramsList[2].Year))
            {
                return 0;
            }
            // A start in the second following period, with the loan still running after the costed
            // year, pays a full year.
            if ((((new System.DateTime(paramsList[2].Year, 1, 1) <= creditStartDate) 
                        && (creditStartDate <= new System.DateTime(paramsList[2].Year, 12, 31))) 
                        && (creditEndDate > endYearDate)))
            {
                return ((creditSum * percentRate) / 100);
            }
            // Any other start gives 0.
            return 0;
        }

        /// <summary>
        /// Loads the register credits used for the results rows.
        /// </summary>
        private System.Data.DataTable GetCredits()
        {
            Garvefen.FM.ServerLibrary.IEntity EntityCredit = this.Workplace.ActiveScheme.RootPackage.FindEntityByName(@"d3a9668b-0a65-4a6a-bca6-090768c822d0");
            // This takes credits of the current variant or variant 0, of types 0 and 1, excluding
            // plan statuses 2 and 3, and still open on 1 January of this year by renewal date or
            // end date.
            string filter = @"(RefVariant = ? or RefVariant = 0) and (RefSTypeCredit = 0 or RefSTypeCredit = 1)
                    and (RefSStatusPlan <> 3 and RefSStatusPlan <> 2)
                    and (RenewalDate >= ? or (EndDate > ? and RenewalDate is null))";
            // The parameters follow the ? marks: the variant, then 1 January twice.
            using (Garvefen.FM.ServerLibrary.IDataUpdater du = EntityCredit.GetDataUpdater(filter, null, new System.Data.IDbDataParameter[] {
                                new OleDbParameter("p0", Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.FinSourcePlanningNavigation.Instance.CurrentVariantID), 
                                new OleDbParameter("p1", new System.DateTime(System.DateTime.Today.Year, 1, 1)), 
                                new OleDbParameter("p2", new System.DateTime(System.DateTime.Today.Year, 1, 1))}))
            {
                System.Data.DataTable dt = new System.Data.DataTable();
                du.Fill(ref dt);
                return dt;
            }
        }

        /// <summary>
        /// Planned bank receipt for the period year, read for the current variant.
        /// </summary>
        private decimal GetCreditVolume(Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams calculateParams)
        {
            Garvefen.FM.ServerLibrary.IEntity drainEntity = this.Workplace.ActiveScheme.RootPackage.FindEntityByName(@"47d09e3f-c5b1-4a73-80cc-3a222ab8fe30");
            // RefYearDayUNV values of the period year are matched by the year followed by four
            // characters. The row with the highest ID for the variant and year supplies the
            // planned amount. No row gives 0.
            string query = string.Format(@"select ReceiptCreditPlan from {0} where RefBrwVariant = {1} and RefYearDayUNV like '{2}____' and ID = (select Max(ID) from {0} where RefBrwVariant = {1} and RefYearDayUNV like '{2}____')", drainEntity.FullDBName, Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.FinSourcePlanningNavigation.Instance.CurrentVariantID, calculateParams.Year);
            using (Garvefen.FM.ServerLibrary.IDatabase dbdwh = this.Workplace.ActiveScheme.SchemeDWH.DB)
            {
                // The query runs on its own connection, which is disposed after the value is read.
                object volume = dbdwh.ExecQuery(query, Garvefen.FM.ServerLibrary.QueryResultTypes.Scalar);
                if (((volume != null) 
                            && (volume != System.DBNull.Value)))
                {
                    return Convert.ToDecimal(volume);
                }
                return 0;
            }
        }

        /// <summary>
        /// Planned budget receipt for the period year, with the same row choice as GetCreditVolume.
        /// </summary>
        private decimal GetBudgetVolume(Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams calculateParams)
        {
            Garvefen.FM.ServerLibrary.IEntity drainEntity = this.Workplace.ActiveScheme.RootPackage.FindEntityByName(@"47d09e3f-c5b1-4a73-80cc-3a222ab8fe30");
            string query = string.Format(@"select ReceiptBudgCreditPlan from {0} where RefBrwVariant = {1} and RefYearDayUNV like '{2}____' and ID = (select Max(ID) from {0} where RefBrwVariant = {1} and RefYearDayUNV like '{2}____')", drainEntity.FullDBName, Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.FinSourcePlanningNavigation.Instance.CurrentVariantID, calculateParams.Year);
            using (Garvefen.FM.ServerLibrary.IDatabase dbdwh = this.Workplace.ActiveScheme.SchemeDWH.DB)
            {
                object volume = dbdwh.ExecQuery(query, Garvefen.FM.ServerLibrary.QueryResultTypes.Scalar);
                if (((volume != null) 
                            && (volume != System.DBNull.Value)))
                {
                    return Convert.ToDecimal(volume);
                }
                return 0;
            }
        }

        /// <summary>
        /// Total remaining debt of status-5 credits of variant 0 or the current variant. Each
        /// credit's renewal date, or its end date when there is none, must fall within the period
        /// year.
        /// </summary>
        private decimal GetRefinansingCreditsValue(Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams calculateParams)
        {
            Garvefen.FM.ServerLibrary.IEntity EntityCredit = this.Workplace.ActiveScheme.RootPackage.FindEntityByName(@"d3a9668b-0a65-4a6a-bca6-090768c822d0");
            string filter = string.Format(@"(RefVariant = 0 or RefVariant = {0}) and (RefSTypeCredit = 0 or RefSTypeCredit = 1) 
                and ((RenewalDate >= ? and RenewalDate <= ?) or (RenewalDate is null and EndDate >= ? and EndDate <= ?)) and RefSStatusPlan = 5", Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.FinSourcePlanningNavigation.Instance.CurrentVariantID);
            // The four parameters are 1 January and 31 December of the year, once for the
            // renewal-date range and once for the end-date range.
            using (Garvefen.FM.ServerLibrary.IDataUpdater du = EntityCredit.GetDataUpdater(filter, null, new System.Data.IDbDataParameter[] {
                                new OleDbParameter("p0", new System.DateTime(calculateParams.Year, 1, 1)), 
                                new OleDbParameter("p1", new System.DateTime(calculateParams.Year, 12, 31)), 
                                new OleDbParameter("p2", new System.DateTime(calculateParams.Year, 1, 1)), 
                                new OleDbParameter("p3", new System.DateTime(calculateParams.Year, 12, 31))}))
            {
                System.Data.DataTable dt = new System.Data.DataTable();
                du.Fill(ref dt);
                using (Garvefen.FM.ServerLibrary.IDatabase db = this.Workplace.ActiveScheme.SchemeDWH.DB)
                {
                    decimal totalCreditsReminder = 0;
                    foreach (System.Data.DataRow row in dt.Rows)
                    {
                        int okvCode = Convert.ToInt32(row["RefOKV"]);
                        // Foreign-currency credits are converted at the period's rate for their
                        // currency. Base-currency credits (RefOKV -1) use 1.
                        decimal courseRate = (okvCode == -1 ? 1 : calculateParams.GetCreditExchangeRate(this.GetOKVName(row, db)));
                        // Example: a base credit with remainder 1,000 and a USD credit with
                        // remainder 10 at a USD rate of 90 give 1,900. At the default rate of 0 in
                        // a new parameter row, foreign credits add nothing.
                        totalCreditsReminder += this.GetReminder(row, db) * courseRate;
                    }
                    return totalCreditsReminder;
                }
            }
        }

        /// <summary>
        /// Remaining debt of a credit in its own currency: the sums of enrollDT minus the sums of
        /// extractDT, over all their rows.
        /// </summary>
        private decimal GetReminder(System.Data.DataRow creditRow, Garvefen.FM.ServerLibrary.IDatabase db)
        {
            // In this method the detail tables are read through the given connection, with no date
            // filter.
            System.Data.DataTable enrollDT = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetDetailTable(db, Convert.ToInt32(creditRow["ID"]), "16dcd75b-6fca-4a12-aad7-e942a35defa2");
            System.Data.DataTable extractDT = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetDetailTable(db, Convert.ToInt32(creditRow["ID"]), "ac92f6b5-3fb3-47ff-82f5-a31f0d0dd672");
            int creditOkvKey = Convert.ToInt32(creditRow["RefOKV"]);
            decimal restSum = 0;
            // Base-currency credits sum the Sum column. Foreign ones sum CurrencySum, so the
            // remainder is in the credit's own currency before the caller converts it.
            if ((creditOkvKey == -1))
            {
                foreach (System.Data.DataRow row in enrollDT.Rows)
                {
                    if ((row.IsNull("Sum") == false))
                    {
                        restSum += Convert.ToDecimal(row["Sum"]);
                    }
                }
                foreach (System.Data.DataRow row in extractDT.Rows)
                {
                    if ((row.IsNull("Sum") == false))
                    {
                        restSum -= Convert.ToDecimal(row["Sum"]);
                    }
                }
                // Example: Sum values of 1,000 and 500 in enrollDT and 400 in extractDT give
                // 1,100.
                return restSum;
            }
            else
            {
                // Выводим значение в валюте кредита
                foreach (System.Data.DataRow row in enrollDT.Rows)
                {
                    if ((row.IsNull("CurrencySum") == false))
                    {
                        restSum += Convert.ToDecimal(row["CurrencySum"]);
                    }
                }
                foreach (System.Data.DataRow row in extractDT.Rows)
                {
                    if ((row.IsNull("CurrencySum") == false))
                    {
                        restSum -= Convert.ToDecimal(row["CurrencySum"]);
                    }
                }
                return restSum;
            }
        }

        /// <summary>
        /// Creditor name shown in the results row.
        /// </summary>
        private string GetCreditor(System.Data.DataRow creditRow, Garvefen.FM.ServerLibrary.IDatabase db)
        {
            // Credits with plan status 1 get the fixed budget-loan creditor name instead of an
            // organisation lookup.
            if ((Convert.ToInt32(creditRow["RefSStatusPlan"]) == 1))
            {
                return "Бюджетный кредит на покрытие дефицита";
            }
            // The organisation is looked up by RefOrganizations in d_Organizations_Plan through
            // the shared connection.
            return db.ExecQuery("Select Name from d_Organizations_Plan where id = ?", Garvefen.FM.ServerLibrary.QueryResultTypes.Scalar, db.CreateParameter("p0", creditRow["RefOrganizations"])).ToString();
        }

        /// <summary>
        /// Letter code of the credit's currency, looked up by RefOKV.
        /// </summary>
        private string GetOKVName(System.Data.DataRow creditRow, Garvefen.FM.ServerLibrary.IDatabase db)
        {
            return db.ExecQuery("select CodeLetter from d_OKV_Currency where ID = ?", Garvefen.FM.ServerLibrary.QueryResultTypes.Scalar, db.CreateParameter("p0", creditRow["RefOKV"])).ToString();
        }

        /// <summary>
        /// Debt at 1 January of this year. It is enrollDT minus extractDT for facts before that
        /// date, plus repaymentPlanDT rows with an EndDate up to that date and RefTypeSum 1.
        /// Example: 1,000 - 300 + 0 = 700.
        /// </summary>
        private decimal CalculateCurrentYearBeginningRest(System.Data.DataRow creditRow)
        {
            // "FactDate < ?" leaves out facts dated on 1 January itself, while the plan rows
            // include an EndDate on that day.
            System.Data.DataTable enrollDT = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetDetailTable(Convert.ToInt32(creditRow["ID"]), "16dcd75b-6fca-4a12-aad7-e942a35defa2", this.Workplace.ActiveScheme, "FactDate < ?", new object[] {
                        this.currentYearBegining});
            System.Data.DataTable extractDT = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetDetailTable(Convert.ToInt32(creditRow["ID"]), "ac92f6b5-3fb3-47ff-82f5-a31f0d0dd672", this.Workplace.ActiveScheme, "FactDate < ?", new object[] {
                        this.currentYearBegining});
            System.Data.DataTable repaymentPlanDT = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetDetailTable(Convert.ToInt32(creditRow["ID"]), "ca275b02-7565-47ee-b254-e41e1de5cad3", this.Workplace.ActiveScheme, "EndDate <= ? and RefTypeSum = ?", new object[] {
                        this.currentYearBegining, 
                        1});
            // Базовая валюта
            return (this.GetSum(enrollDT, 1, "Sum") - this.GetSum(extractDT, 1, "Sum") + this.GetSum(repaymentPlanDT, 1, "Sum"));
        }

        /// <summary>
        /// Sum of the interest detail with a FactDate from 1 January to today, with both ends
        /// included by between.
        /// </summary>
        private decimal GetCurrentYearBeginingPercents(System.Data.DataRow creditRow)
        {
            System.Data.DataTable percentsDT = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetDetailTable(Convert.ToInt32(creditRow["ID"]), "df0d25f8-0f60-48bc-b020-4d9e23719208", this.Workplace.ActiveScheme, "FactDate between ? and ?", new object[] {
                        this.currentYearBegining, 
                        System.DateTime.Today});
            return this.GetSum(percentsDT, 1, "Sum");
        }

        /// <summary>
        /// Debt as of today, built like the year-start debt but with facts through today and plan
        /// rows due by today.
        /// </summary>
        private decimal CalculateCurrentYearToDateRest(System.Data.DataRow creditRow, decimal currencyRate)
        {
            // A FactDate before tomorrow includes every time on today's date.
            System.Data.DataTable enrollDT = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetDetailTable(Convert.ToInt32(creditRow["ID"]), "16dcd75b-6fca-4a12-aad7-e942a35defa2", this.Workplace.ActiveScheme, "FactDate < ?", new object[] {
                        System.DateTime.Today.AddDays(1)});
            System.Data.DataTable extractDT = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetDetailTable(Convert.ToInt32(creditRow["ID"]), "ac92f6b5-3fb3-47ff-82f5-a31f0d0dd672", this.Workplace.ActiveScheme, "FactDate < ?", new object[] {
                        System.DateTime.Today.AddDays(1)});
            System.Data.DataTable repaymentPlanDT = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetDetailTable(Convert.ToInt32(creditRow["ID"]), "ca275b02-7565-47ee-b254-e41e1de5cad3", this.Workplace.ActiveScheme, "EndDate <= ? and RefTypeSum = ?", new object[] {
                        System.DateTime.Today, 
                        1});
            // Базовая валюта
            return (this.GetSum(enrollDT, 1, "Sum") - this.GetSum(extractDT, 1, "Sum") + this.GetSum(repaymentPlanDT, 1, "Sum"));
        }

        /// <summary>
        /// Debt at 31 December of the given period. It takes facts through today and plan rows due
        /// by that date, adds futureEnrollDT rows starting after today and subtracts
        /// futureExtractDT rows ending after today, both up to that date.
        /// </summary>
        private decimal CalculateLastYearEnd(System.Data.DataRow creditRow, decimal currencyRate, Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams param, System.Collections.Generic.List<Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams> paramsList)
        {
            System.DateTime lastYearEnd = new System.DateTime(param.Year, 12, 31);
            System.Data.DataTable enrollDT = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetDetailTable(Convert.ToInt32(creditRow["ID"]), "16dcd75b-6fca-4a12-aad7-e942a35defa2", this.Workplace.ActiveScheme, "FactDate <= ?", new object[] {
                        DateTime.Today});
            System.Data.DataTable extractDT = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetDetailTable(Convert.ToInt32(creditRow["ID"]), "ac92f6b5-3fb3-47ff-82f5-a31f0d0dd672", this.Workplace.ActiveScheme, "FactDate <= ?", new object[] {
                        DateTime.Today});
            System.Data.DataTable repaymentPlanDT = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetDetailTable(Convert.ToInt32(creditRow["ID"]), "ca275b02-7565-47ee-b254-e41e1de5cad3", this.Workplace.ActiveScheme, "EndDate <= ? and RefTypeSum = ?", new object[] {
                        lastYearEnd, 
                        1});
            System.Data.DataTable futureEnrollDT = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetDetailTable(Convert.ToInt32(creditRow["ID"]), "93714e83-fa03-4c02-9c44-c09780ed8705", this.Workplace.ActiveScheme, "StartDate > ? and StartDate <= ?", new object[] {
                        DateTime.Today, 
                        lastYearEnd});
            // Example: 700 from facts, 0 from the plan, 200 starting next year and 100 ending next
            // year give 700 + 200 - 100 = 800 at that year's end.
            System.Data.DataTable futureExtractDT = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetDetailTable(Convert.ToInt32(creditRow["ID"]), "eee6593d-4cb6-40ec-ac7e-58bf26a46664", this.Workplace.ActiveScheme, "EndDate > ? and EndDate <= ?", new object[] {
                        DateTime.Today, 
                        lastYearEnd});
            // Базовая валюта
            return (this.GetSum(enrollDT, 1, "Sum") - this.GetSum(extractDT, 1, "Sum") + this.GetSum(repaymentPlanDT, 1, "Sum") + this.GetSum(futureEnrollDT, 1, "Sum") - this.GetSum(futureExtractDT, 1, "Sum"));
        }

        /// <summary>
        /// Debt at the start of the given period, from the same five parts as CalculateLastYearEnd,
        /// but cut at 31 December of the year before.
        /// </summary>
        private decimal CalculateNextYearBeginningRest(System.Data.DataRow creditRow, decimal currencyRate, Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams param, System.Collections.Generic.List<Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams> paramsList)
        {
            // The rest at the start of a forecast year is taken at 31 December of the year before.
            // Example: period 2026 uses 2025-12-31.
            System.DateTime beginNextYear = new System.DateTime(param.Year - 1, 12, 31);
            System.Data.DataTable enrollDT = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetDetailTable(Convert.ToInt32(creditRow["ID"]), "16dcd75b-6fca-4a12-aad7-e942a35defa2", this.Workplace.ActiveScheme, "FactDate <= ?", new object[] {
                        DateTime.Today});
            System.Data.DataTable extractDT = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetDetailTable(Convert.ToInt32(creditRow["ID"]), "ac92f6b5-3fb3-47ff-82f5-a31f0d0dd672", this.Workplace.ActiveScheme, "FactDate <= ?", new object[] {
                        DateTime.Today});
            System.Data.DataTable repaymentPlanDT = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetDetailTable(Convert.ToInt32(creditRow["ID"]), "ca275b02-7565-47ee-b254-e41e1de5cad3", this.Workplace.ActiveScheme, "EndDate <= ? and RefTypeSum = ?", new object[] {
                        beginNextYear, 
                        1});
            System.Data.DataTable futureEnrollDT = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetDetailTable(Convert.ToInt32(creditRow["ID"]), "93714e83-fa03-4c02-9c44-c09780ed8705", this.Workplace.ActiveScheme, "StartDate > ? and StartDate <= ?", new object[] {
                        DateTime.Today, 
                        beginNextYear});
            System.Data.DataTable futureExtractDT = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetDetailTable(Convert.ToInt32(creditRow["ID"]), "eee6593d-4cb6-40ec-ac7e-58bf26a46664", this.Workplace.ActiveScheme, "EndDate > ? and EndDate <= ?", new object[] {
                        DateTime.Today, 
                        beginNextYear});
            // Базовая валюта
            return (this.GetSum(enrollDT, 1, "Sum") - this.GetSum(extractDT, 1, "Sum") + this.GetSum(repaymentPlanDT, 1, "Sum") + this.GetSum(futureEnrollDT, 1, "Sum") - this.GetSum(futureExtractDT, 1, "Sum"));
        }

        /// <summary>
        /// Interest still due this year: the payments of the credit's payment detail due from
        /// tomorrow to 31 December, converted at the current period's rate.
        /// </summary>
        private decimal CalculatePercent1(System.Data.DataRow creditRow, Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams calculateParams, System.DateTime calculateDate, string currencyCode, Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.FinSourcePlanningServer planningServer, Garvefen.FM.ServerLibrary.IDatabase db)
        {
            int creditStatus = Convert.ToInt32(creditRow["RefSStatusPlan"]);
            DateTime endDate = calculateDate;
            if ((!DateTime.TryParse(creditRow["EndDate"].ToString(), out endDate)))
            {
                DateTime.TryParse(creditRow["RenewalDate"].ToString(), out endDate);
            }
            // Interest for the current year counts only payments due from tomorrow to 31 December,
            // so payments up to today are left out.
            System.DateTime startperiodDate = System.DateTime.Today.AddDays(1);
            System.DateTime endPeriodDate = new System.DateTime(System.DateTime.Today.Year, 12, 31);
            Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Credit credit = new Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Credit(creditRow);
            // Between includes both ends, so a payment due on 31 December counts.
            System.Data.DataTable paytable = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetDetailTable(credit.ID, "b31a609f-56ce-47a1-88e2-09e0dc1ca991", this.Workplace.ActiveScheme, "EndDate BETWEEN ? and ?", new object[] {
                        startperiodDate, 
                        endPeriodDate});
            // Base-currency credits sum Sum. Others sum CurrencySum multiplied by the period's
            // exchange rate.
            return this.GetSum(paytable, calculateParams.GetCreditExchangeRate(currencyCode), (credit.RefOKV == -1 ? "Sum" : "CurrencySum"));
        }

        /// <summary>
        /// Interest of a later year: the payments of the payment detail due within that calendar
        /// year, converted at that period's rate.
        /// </summary>
        private decimal CalculatePercent(System.Data.DataRow creditRow, System.DateTime calculateDate, System.Collections.Generic.List<Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams> paramsList, Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams calculateParams, string currencyCode, Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.FinSourcePlanningServer planningServer, Garvefen.FM.ServerLibrary.IDatabase db)
        {
            int creditStatus = Convert.ToInt32(creditRow["RefSStatusPlan"]);
            DateTime endDate = calculateDate;
            if ((!DateTime.TryParse(creditRow["EndDate"].ToString(), out endDate)))
            {
                DateTime.TryParse(creditRow["RenewalDate"].ToString(), out endDate);
            }
            // Later years cover the whole calendar year of the given period.
            System.DateTime startperiodDate = new System.DateTime(calculateParams.Year, 1, 1);
            System.DateTime endPeriodDate = new System.DateTime(calculateParams.Year, 12, 31);
            Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Credit credit = new Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Credit(creditRow);
            System.Data.DataTable paytable = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetDetailTable(credit.ID, "b31a609f-56ce-47a1-88e2-09e0dc1ca991", this.Workplace.ActiveScheme, "EndDate BETWEEN ? and ?", new object[] {
                        startperiodDate, 
                        endPeriodDate});
            // Example: CurrencySum values of 100 and 200 at a USD rate of 90 give 27,000.
            return this.GetSum(paytable, calculateParams.GetCreditExchangeRate(currencyCode), (credit.RefOKV == -1 ? "Sum" : "CurrencySum"));
        }

        /// <summary>
        /// Adds the non-null values of sumColumn, each multiplied by currencyRate. An empty table
        /// gives 0.
        /// </summary>
        private decimal GetSum(System.Data.DataTable dt, decimal currencyRate, string sumColumn)
        {
            decimal resultSum = 0;
            foreach (System.Data.DataRow row in dt.Rows)
            {
                if ((row.IsNull(sumColumn) == false))
                {
                    resultSum += Convert.ToDecimal(row[sumColumn]) * currencyRate;
                }
            }
            return resultSum;
        }

        /// <summary>
        /// Returns the rate detail of a credit with one extra row appended: the day after
        /// ChargeDate, with the given percent.
        /// </summary>
        private System.Data.DataTable GetPercentTable(int creditID, System.DateTime ChargeDate, decimal creditPercent, Garvefen.FM.ServerLibrary.IDatabase db)
        {
            System.Data.DataTable justment = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetDetailTable(db, creditID, "f9b2db9b-9ba8-4294-bdff-a0aa156addd5");
            System.Data.DataRow row = justment.NewRow();
            // Добавляем дополнительные значения
            // 1 - дата отчисления
            row["ChargeDate"] = ChargeDate.AddDays(1);
            // 2 - процентная ставка
            row["CreditPercent"] = creditPercent;
            justment.Rows.Add(row);
            return justment;
        }

        /// <summary>
        /// Copies cells by index from startIndex up to but not including columnCount, so
        /// columnCount acts as an end index. Example: 5 and 17 copy cells 5 to 16.
        /// </summary>
        internal void AssignRowValues(System.Data.DataRow drDest, System.Data.DataRow drSource, int startIndex, int columnCount)
        {
            for (int i = startIndex; (i < columnCount); i++)
            {
                drDest[i] = drSource[i];
            }
        }

        /// <summary>
        /// Builds four tables for the report. The first holds bank-type loans by currency with a
        /// subtotal, and the second budget-type loans likewise. The third holds exchange rates, and
        /// the fourth one general row with the date, the year and the grand totals.
        /// </summary>
        internal System.Data.DataTable[] GetReportData()
        {
            // Returns null when there are no results, so the report is built from an empty set of
            // tables.
            if ((this.estimateDebtTable.Rows.Count == 0))
            {
                return null;
            }
            // The columns are untyped and unnamed. Only their count matters, because values are
            // copied by index.
            System.Data.DataTable mainTable = new System.Data.DataTable();
            // Report tables have 17 columns: five text columns, the rate, and eleven amounts in
            // columns 6 to 16.
            for (int i = 0; (i < 17); i++)
            {
                mainTable.Columns.Add();
            }
            // totalTable holds the two running rows that GetCurrencyTable adds to: the group
            // subtotal and the grand total.
            DataTable totalTable = mainTable.Clone();
            System.Data.DataRow totalTableResultRow = totalTable.Rows.Add();
            System.Data.DataRow totalTableTotalRow = totalTable.Rows.Add();
            // The first table holds bank-type credits (0) by currency RUB, EUR and USD, followed
            // by one subtotal row.
            DataTable dtRUB = this.GetCurrencyTable("RUB", 0, ref totalTableResultRow, ref totalTableTotalRow);
            // Without a primary key, Merge appends each currency's rows after the previous ones,
            // since all these tables have the same column names.
            dtRUB.Merge(this.GetCurrencyTable("EUR", 0, ref totalTableResultRow, ref totalTableTotalRow));
            dtRUB.Merge(this.GetCurrencyTable("USD", 0, ref totalTableResultRow, ref totalTableTotalRow));
            // The subtotal row is copied into a new last row of the first table.
            this.AssignRowValues(dtRUB.Rows.Add(), totalTableResultRow, 0, 17);
            // A fresh detached row restarts the subtotal for budget-type credits (1).
            // totalTableTotalRow keeps adding across both groups.
            totalTableResultRow = totalTable.NewRow();
            // The second table starts empty, with the schema of the first.
            DataTable dtEURUSD = dtRUB.Clone();
            dtEURUSD.Merge(this.GetCurrencyTable("RUB", 1, ref totalTableResultRow, ref totalTableTotalRow));
            dtEURUSD.Merge(this.GetCurrencyTable("EUR", 1, ref totalTableResultRow, ref totalTableTotalRow));
            dtEURUSD.Merge(this.GetCurrencyTable("USD", 1, ref totalTableResultRow, ref totalTableTotalRow));
            // The budget subtotal is copied into a new last row of the second table.
            this.AssignRowValues(dtEURUSD.Rows.Add(), totalTableResultRow, 0, 17);
            DataTable dtExchange = new DataTable();
            dtExchange.Columns.Add();
            dtExchange.Columns.Add();
            dtExchange.Columns.Add();
            // The connection is used for the currency reference lookups.
            using (Garvefen.FM.ServerLibrary.IDatabase dbdwh = this.Workplace.ActiveScheme.SchemeDWH.DB)
            {
                System.Collections.Generic.Dictionary<int,string>.Enumerator cEnumerator = this.currencyList.GetEnumerator();
                while (cEnumerator.MoveNext())
                {
                    // The currency code is turned into a reference ID. Codes without a reference
                    // entry get no current rate row.
                    int okvRefKey = this.GetRefOkv(cEnumerator.Current.Key, dbdwh);
                    if ((okvRefKey != -1))
                    {
                        // The latest known rate up to today for each foreign currency, reported
                        // with today's date.
                        decimal rate = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetLastCurrencyExchange(DateTime.Today, okvRefKey);
                        dtExchange.Rows.Add(cEnumerator.Current.Value, rate, DateTime.Today.ToShortDateString());
                    }
                }
                // False skips validation, so the report is built even with incomplete parameters.
                // Pending grid edits are still committed.
                System.Collections.Generic.List<Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams> paramsList = this.GetCalculateParams(false);
                foreach (Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams param in paramsList)
                {
                    if ((param.EURCurrencyRate > 0))
                    {
                        // Forecast rates are reported with the period's credit date. Periods with
                        // no rate entered are skipped.
                        dtExchange.Rows.Add("EUR", param.EURCurrencyRate, param.CreditDate.ToShortDateString());
                    }
                    if ((param.USDCurrencyRate > 0))
                    {
                        dtExchange.Rows.Add("USD", param.USDCurrencyRate, param.CreditDate.ToShortDateString());
                    }
                }
            }
            DataTable dtGeneral = new DataTable();
            for (int i = 0; (i < dtRUB.Columns.Count); i++)
            {
                dtGeneral.Columns.Add();
            }
            // Column 0 gets today's date and column 1 the year. Columns 2 to 4 stay empty.
            System.Data.DataRow generalRow = dtGeneral.Rows.Add();
            generalRow[0] = DateTime.Today.ToShortDateString();
            generalRow[1] = DateTime.Today.Year;
            // The general row gets columns 5 to 16 of the grand total after the date and year.
            this.AssignRowValues(generalRow, totalTableTotalRow, 5, 17);
            // The tables go to CreateReport in this order.
            return new System.Data.DataTable[] {
                    dtRUB,
                    dtEURUSD,
                    dtExchange,
                    dtGeneral};
        }

        /// <summary>
        /// Copies the results rows of one currency and credit type into a 17-column table. It also
        /// adds amounts 6 to 16 to both running rows.
        /// </summary>
        private System.Data.DataTable GetCurrencyTable(string currencyCode, int creditType, ref System.Data.DataRow resultRow, ref System.Data.DataRow totalRow)
        {
            DataTable dt = new DataTable();
            for (int i = 0; (i < 17); i++)
            {
                dt.Columns.Add(i.ToString());
            }
            // Rows within a currency are listed in order of end date.
            System.Data.DataRow[] rows = this.estimateDebtTable.Select(string.Format("OKV = '{0}' and RefTypeCredit = {1}", currencyCode, creditType), "EndDate ASC");
            foreach (System.Data.DataRow row in rows)
            {
                // Column order is creditor, end date, number, contract date, currency and rate,
                // then the eleven amounts, from debt at the start of this year to debt at the end
                // of the last year.
                System.Data.DataRow dtRow = dt.Rows.Add(new object[] {
                                row["Creditor"],
                                Convert.ToDateTime(row["EndDate"]).ToShortDateString(),
                                row["Num"],
                                Convert.ToDateTime(row["ContractDate"]).ToShortDateString(),
                                row["OKV"],
                                row["CreditPercent"],
                                row["DbtCrrntYrStrt"],
                                row["IntrstCrrntYrStrt"],
                                row["DbtCrrntYrDate"],
                                row["IntrstCrrntYrEnd"],
                                row["DbtNxtYrStrt"],
                                row["IntrstNxtYr"],
                                row["DbtNxtYrStrt2"],
                                row["IntrstNxtYr2"],
                                row["DbtNxtYrStrt3"],
                                row["IntrstNxtYr3"],
                                row["DbtNxtYrEnd3"]});
                // Example: two rows with 100 and 50 in column 6 leave 150 in that column of
                // resultRow.
                for (int i = 6; (i <= 16); i++)
                {
                    // Each amount is added to both the group subtotal and the grand total. The
                    // first value found sets the cell.
                    resultRow[i] = (resultRow.IsNull(i) ? Convert.ToDecimal(dtRow[i]) : (Convert.ToDecimal(resultRow[i]) + Convert.ToDecimal(dtRow[i])));
                    totalRow[i] = (totalRow.IsNull(i) ? Convert.ToDecimal(dtRow[i]) : (Convert.ToDecimal(totalRow[i]) + Convert.ToDecimal(dtRow[i])));
                }
            }
            return dt;
        }

        /// <summary>
        /// Maps a numeric currency Code to its reference ID, or to -1 when none is found.
        /// </summary>
        private int GetRefOkv(int okvCode, Garvefen.FM.ServerLibrary.IDatabase db)
        {
            // The code is written into the SQL text.
            object result = db.ExecQuery(string.Format("select id from d_OKV_Currency where Code = {0}", okvCode), Garvefen.FM.ServerLibrary.QueryResultTypes.Scalar);
            if (((result != null) 
                        && (result != System.DBNull.Value)))
            {
                return Convert.ToInt32(result);
            }
            return -1;
        }

        /// <summary>
        /// Finds the parameters of a given year. FillResultsTable relies on the exception to skip
        /// years outside the four periods.
        /// </summary>
        private Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams GetYearParams(System.Collections.Generic.List<Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams> paramsList, int year)
        {
            foreach (Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.ExpenseValuationUI.CalculateParams param in paramsList)
            {
                if ((param.Year == year))
                {
                    return param;
                }
            }
            throw new System.Exception(string.Format("Параметры с указанным годом {0} не найдены", year));
        }

        /// <summary>
        /// Copies the planned loan rows of the results into the credit register one by one, then
        /// computes their detail plans.
        /// </summary>
        private void CreditTransfer(Garvefen.FM.ServerLibrary.IDatabase db)
        {
            Garvefen.FM.ServerLibrary.IEntity EntityCredit = this.Workplace.ActiveScheme.RootPackage.FindEntityByName(@"d3a9668b-0a65-4a6a-bca6-090768c822d0");
            // The empty register table from the updater gives the schema, and the same updater
            // writes each new row.
            using (Garvefen.FM.ServerLibrary.IDataUpdater du = EntityCredit.GetDataUpdater("1 = 2", null, new System.Data.IDbDataParameter[0]))
            {
                System.Data.DataTable dtCredits = new System.Data.DataTable();
                du.Fill(ref dtCredits);
                // Only rows with plan status -1 are moved into the register, which means only the
                // bank, budget and refinancing rows this form created.
                System.Data.DataRow[] newCredits = this.estimateDebtTable.Select("RefSStatusPlan = -1");
                foreach (System.Data.DataRow row in newCredits)
                {
                    System.Data.DataRow newCreditsRow = dtCredits.NewRow();
                    newCreditsRow.BeginEdit();
                    // On SQL Server, GetNewId leaves ID as DBNull until the insert assigns it.
                    newCreditsRow["ID"] = this.GetNewId(EntityCredit);
                    newCreditsRow["SourceID"] = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.FinSourcePlanningNavigation.Instance.CurrentSourceID;
                    newCreditsRow["RefVariant"] = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.FinSourcePlanningNavigation.Instance.CurrentVariantID;
                    newCreditsRow["TaskID"] = -1;
                    newCreditsRow["PumpID"] = -1;
                    newCreditsRow["Num"] = row["Num"];
                    DateTime contractDate = Convert.ToDateTime(row["ContractDate"]);
                    newCreditsRow["ContractDate"] = contractDate;
                    // The number text also serves as the purpose.
                    newCreditsRow["Purpose"] = row["Num"];
                    newCreditsRow["Sum"] = row["Sum"];
                    // The start date equals the contract date, which is the attraction date of the
                    // planned loan.
                    newCreditsRow["StartDate"] = contractDate;
                    newCreditsRow["CreditPercent"] = row["CreditPercent"];
                    DateTime endDate = Convert.ToDateTime(row["EndDate"]);
                    newCreditsRow["EndDate"] = endDate;
                    // The renewal date is set to the end date, so the filters in GetCredits, which
                    // test RenewalDate first, see the same date.
                    newCreditsRow["RenewalDate"] = endDate;
                    // The borrowing term is stored as the number of days between contract date and
                    // end date. Example: 2025-03-01 to 2026-03-01 gives 365.
                    newCreditsRow["CurrencyBorrow"] = (endDate - contractDate).Days;
                    newCreditsRow["ChargeFirstDay"] = false;
                    newCreditsRow["PretermDischarge"] = false;
                    // The period code comes from GetCreditPeriod, by the length of the loan.
                    newCreditsRow["RefSCreditPeriod"] = this.GetCreditPeriod(contractDate, endDate);
                    newCreditsRow["RefSExtension"] = 1;
                    newCreditsRow["RefSRepayDebt"] = 0;
                    newCreditsRow["RefSRepayPercent"] = 1;
                    newCreditsRow["RefOrganizations"] = -1;
                    // Type 0 or 1 comes from the results row.
                    newCreditsRow["RefSTypeCredit"] = row["RefTypeCredit"];
                    newCreditsRow["RefOKV"] = -1;
                    // Transferred credits enter the register with plan status 0 and base currency
                    // (-1). FillDetailsData therefore always picks the base-currency server for
                    // them.
                    newCreditsRow["RefSStatusPlan"] = 0;
                    newCreditsRow["RefPeriodDebt"] = -1;
                    newCreditsRow["RefPeriodRate"] = 4;
                    newCreditsRow["Occasion"] = "Нет";
                    newCreditsRow["RefSStatusDog"] = -1;
                    newCreditsRow["RefTypeContract"] = -1;
                    newCreditsRow["RefRegions"] = -1;
                    newCreditsRow["RefKindBorrow"] = -1;
                    newCreditsRow.EndEdit();
                    dtCredits.Rows.Add(newCreditsRow);
                    // Rows are sent one at a time so that on SQL Server the identity just assigned
                    // can be read back before the next insert.
                    System.Data.DataTable changes = dtCredits.GetChanges();
                    du.Update(ref changes);
                    if ((string.Compare(this.Workplace.ActiveScheme.SchemeDWH.FactoryName, "System.Data.SqlClient", true) == 0))
                    {
                        // The updater hands the inserted row back with the identity the database
                        // gave it (not the table's latest identity, which may be another session's).
                        // The row then carries the real ID that FillDetailsData needs to attach
                        // the detail plans.
                        newCreditsRow["ID"] = changes.Rows[0]["ID"];
                    }
                    // Accepting the changes after each insert keeps the next GetChanges limited to
                    // the next new row, so no row is inserted twice.
                    dtCredits.AcceptChanges();
                }
                // Detail plans are computed only after all rows are inserted and hold their final
                // IDs.
                this.FillDetailsData(dtCredits);
            }
        }

        /// <summary>
        /// Computes interest, the attraction plan, the principal plan and the debt service plan for
        /// every transferred credit. It uses the base or the currency planning server, chosen by
        /// RefOKV.
        /// </summary>
        private void FillDetailsData(System.Data.DataTable dtCredits)
        {
            Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.FinSourcePlanningServer server = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.FinSourcePlanningServer.GetPlaningIncomesServer();
            Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.FinSourcePlanningServer currencyServer = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.FinSourcePlanningServer.GetCurrencyPlaningIncomesServer();
            Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.FinSourcePlanningServer factory = null;
            foreach (System.Data.DataRow row in dtCredits.Rows)
            {
                Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Credit credit = new Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Credit(row);
                if ((credit.RefOKV == -1))
                {
                    factory = server;
                }
                else
                {
                    factory = currencyServer;
                }
                // Interest, attraction plan, principal repayment plan and debt-service plan are
                // calculated in this order for every new credit.
                factory.CalcPercents(new System.Data.DataRow[] {
                                row}, -1, false);
                // The attraction plan uses the base year of the navigation.
                factory.CalcAttractionPlan(credit, Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.FinSourcePlanningNavigation.BaseYear);
                Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.MainDebtPaiPlanParams mdpPlanParams = new Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.MainDebtPaiPlanParams();
                // The principal plan spans the credit's start to its end, with today as the
                // formation date.
                mdpPlanParams.FormDate = DateTime.Today;
                mdpPlanParams.CalculationName = "Оценка расходов на погашение основного долга";
                mdpPlanParams.BaseYear = FinSourcePlanningNavigation.BaseYear;
                mdpPlanParams.StartDate = credit.StartDate;
                mdpPlanParams.EndDate = credit.EndDate;
                // The principal is repaid in one payment at the end, and interest is paid yearly,
                // with day 31 used as the payment day.
                mdpPlanParams.PayPeriodicity = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.PayPeriodicity.Single;
                mdpPlanParams.PayDay = 31;
                mdpPlanParams.HasAttractionFacts = false;
                factory.CalculateAcquittanceMainPlan(credit, mdpPlanParams);
                // Interest plan parameters: periods end on day 31, the payment day is 31 with no
                // day correction, payments are yearly, and the plan runs from the start to the end
                // of the credit.
                Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.PercentCalculationParams pCalcParams = new Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.PercentCalculationParams();
                pCalcParams.StartDate = credit.StartDate;
                pCalcParams.EndDate = credit.EndDate;
                pCalcParams.EndPeriodDay = 31;
                pCalcParams.PaymentDay = 31;
                pCalcParams.PaymentDayCorrection = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.DayCorrection.NoCorrection;
                pCalcParams.PaymentsPeriodicity = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.PayPeriodicity.Year;
                pCalcParams.FormDate = DateTime.Today;
                pCalcParams.CalculationComment = "Оценка расходов на обслуживание долга";
                factory.CalcDebtServicePlan(credit, Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.FinSourcePlanningNavigation.BaseYear, pCalcParams);
            }
        }

        /// <summary>
        /// Maps a loan length to a period code of 1, 2, 3 or 0.
        /// </summary>
        private int GetCreditPeriod(System.DateTime startDate, System.DateTime endDate)
        {
            // The +1 counts both ends. Example: from a date to the same date a year later, in a
            // non-leap year, is 366 days, or 1.0027 years, rounded to 1.00, so code 1.
            int days = (endDate - startDate).Days + 1;
            // The term in years is days/365, rounded to two places with midpoint away from zero.
            // Up to 1 year gives 1, over 1 up to 5 gives 2, over 5 up to 30 gives 3, and over 30
            // gives 0. Example: 2024-01-01 to 2025-12-31 is 731 days, 2.00 years, so 2.
            double years = System.Math.Round(Convert.ToDouble((((double)(days)) / 365)), 2, System.MidpointRounding.AwayFromZero);
            if ((years <= 1))
            {
                return 1;
            }
            else
            {
                if (((years > 1) 
                            && (years <= 5)))
                {
                    return 2;
                }
                else
                {
                    if (((years > 5) 
                                && (years <= 30)))
                    {
                        return 3;
                    }
                    else
                    {
                        // Terms of over 30 years get 0.
                        return 0;
                    }
                }
            }
        }

        private object GetNewId(Garvefen.FM.ServerLibrary.IEntity entity)
        {
            // On SQL Server the ID is left as DBNull so the database identity assigns it. Other
            // providers take the next value from the entity's generator.
            if ((string.Compare(this.Workplace.ActiveScheme.SchemeDWH.FactoryName, "System.Data.SqlClient", true) == 0))
            {
                return System.DBNull.Value;
            }
            return entity.GetGeneratorNextValue;
        }

        /// <summary>
        /// Values of one parameter row in typed form, read by the calculation methods. The
        /// operation fields are read-only after construction, and the budget fields also have
        /// setters.
        /// </summary>
        private class CalculateParams
        {
            private readonly int year;
            private readonly decimal creditPercent;
            private readonly decimal usdCurrencyRate;
            private readonly decimal eurCurrencyRate;
            private readonly bool refinancingCase;
            private readonly decimal refinancingVolume;
            /// <summary>
            /// Term values 0 to 3 from the value lists: 0 means the end of the year, and 1 to 3
            /// mean whole years.
            /// </summary>
            private readonly int refinancingCurrency;
            private readonly bool creditCase;
            private readonly decimal creditVolume;
            private readonly System.DateTime creditDate;
            private readonly int creditCurrency;
            private bool budgetCase;
            private decimal budgetVolume;
            private System.DateTime budgetDate;
            private int budgetCurrency;
            private decimal budgetPercent;

            /// <summary>
            /// Builds parameters for a volume lookup from the year, the rates and a credit date.
            /// The budget fields keep their defaults: false, 0 and DateTime.MinValue.
            /// </summary>
            public CalculateParams(int year, decimal creditPercent, decimal creditVolume, System.DateTime creditDate, decimal usdCurrencyRate, decimal eurCurrencyRate)
            {
                this.year = year;
                this.creditPercent = creditPercent;
                this.creditVolume = creditVolume;
                this.creditDate = creditDate;
                this.usdCurrencyRate = usdCurrencyRate;
                this.eurCurrencyRate = eurCurrencyRate;
                this.refinancingCase = false;
                // This constructor is used only for the volume lookups on a flag change, so every
                // operation is off and the terms default to one year.
                this.refinancingCurrency = 1;
                this.refinancingVolume = 0;
                this.creditCase = false;
                this.creditCurrency = 1;
            }

            /// <summary>
            /// Reads every column of a parameter row. The flags use Convert.ToBoolean and need
            /// values, and the rest parse the cell text.
            /// </summary>
            public CalculateParams(System.Data.DataRow paramsRow)
            {
                // TryParse leaves a field at 0 or DateTime.MinValue when the cell is empty, so
                // unchecked operations carry zero volumes and a minimum date.
                int.TryParse(paramsRow["Period"].ToString(), out this.year);
                // Text is produced by ToString and parsed by TryParse in the same current culture,
                // so numbers and dates round-trip.
                decimal.TryParse(paramsRow["USDExchR"].ToString(), out this.usdCurrencyRate);
                decimal.TryParse(paramsRow["EURExchR"].ToString(), out this.eurCurrencyRate);
                this.refinancingCase = Convert.ToBoolean(paramsRow["RefinancingCase"]);
                decimal.TryParse(paramsRow["RefinancingVolume"].ToString(), out this.refinancingVolume);
                int.TryParse(paramsRow["RefinancingCurrency"].ToString(), out this.refinancingCurrency);
                this.creditCase = Convert.ToBoolean(paramsRow["CreditCase"]);
                decimal.TryParse(paramsRow["CreditVolume"].ToString(), out this.creditVolume);
                System.DateTime.TryParse(paramsRow["CreditDate"].ToString(), out this.creditDate);
                int.TryParse(paramsRow["CreditCurrency"].ToString(), out this.creditCurrency);
                decimal.TryParse(paramsRow["CreditPercent"].ToString(), out this.creditPercent);
                this.budgetCase = Convert.ToBoolean(paramsRow["BudgetCase"]);
                decimal.TryParse(paramsRow["BudgetVolume"].ToString(), out this.budgetVolume);
                System.DateTime.TryParse(paramsRow["BudgetDate"].ToString(), out this.budgetDate);
                int.TryParse(paramsRow["BudgetCurrency"].ToString(), out this.budgetCurrency);
                decimal.TryParse(paramsRow["BudgetPercent"].ToString(), out this.budgetPercent);
            }

            public int Year
            {
                get
                {
                    return this.year;
                }
            }

            public decimal CreditPercent
            {
                get
                {
                    return this.creditPercent;
                }
            }

            public decimal USDCurrencyRate
            {
                get
                {
                    return this.usdCurrencyRate;
                }
            }

            public decimal EURCurrencyRate
            {
                get
                {
                    return this.eurCurrencyRate;
                }
            }

            public bool RefinancingCase
            {
                get
                {
                    return this.refinancingCase;
                }
            }

            public decimal RefinancingVolume
            {
                get
                {
                    return this.refinancingVolume;
                }
            }

            public int RefinancingCurrency
            {
                get
                {
                    return this.refinancingCurrency;
                }
            }

            public bool CreditCase
            {
                get
                {
                    return this.creditCase;
                }
            }

            public decimal CreditVolume
            {
                get
                {
                    return this.creditVolume;
                }
            }

            public System.DateTime CreditDate
            {
                get
                {
                    return this.creditDate;
                }
            }

            public int CreditCurrency
            {
                get
                {
                    return this.creditCurrency;
                }
            }

            /// <summary>
            /// Looks up the rate by the letter code of a credit.
            /// </summary>
            public decimal GetCreditExchangeRate(string currencyCode)
            {
                // Only USD and EUR have forecast rates. Every other code, including RUB, converts
                // at 1.
                switch (currencyCode)
                {
                    case "USD":
                        return this.USDCurrencyRate;
                    case "EUR":
                        return this.EURCurrencyRate;
                }
                return 1;
            }

            /// <summary>
            /// Budget values can be changed after construction through these setters.
            /// </summary>
            public bool BudgetCase
            {
                get
                {
                    return this.budgetCase;
                }
                set
                {
                    this.budgetCase = value;
                }
            }

            public decimal BudgetVolume
            {
                get
                {
                    return this.budgetVolume;
                }
                set
                {
                    this.budgetVolume = value;
                }
            }

            public System.DateTime BudgetDate
            {
                get
                {
                    return this.budgetDate;
                }
                set
                {
                    this.budgetDate = value;
                }
            }

            public int BudgetCurrency
            {
                get
                {
                    return this.budgetCurrency;
                }
                set
                {
                    this.budgetCurrency = value;
                }
            }

            public decimal BudgetPercent
            {
                get
                {
                    return this.budgetPercent;
                }
                set
                {
                    this.budgetPercent = value;
                }
            }
        }
    }
}
