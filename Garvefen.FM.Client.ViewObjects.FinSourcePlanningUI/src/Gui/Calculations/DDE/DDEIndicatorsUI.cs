/*
 * Drives the available debt capacity screen, whose view has a parameter strip above two grids. The
 * upper grid edits the source data entity without a filter: sourceData is filled on open and on
 * refresh, and saving writes it back and then reloads it. The read-only lower grid shows the table
 * returned by DDEService.CalculateDDE when its Calculate button is clicked. The calculation
 * parameters are gathered from the controls at that moment. GetReportData gives reports a copy of
 * the last result.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Calculations.DDE;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Calculations.DDE.Commands;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.DDE;
using Garvefen.FM.Client.Workplace.Services;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    /// <summary>
    /// Расчет доступной долговой емкости (ДДЕ): исходные данные (f_S_SrcDataCDbt), параметры расчета
    /// и результат DDEService.CalculateDDE.
    /// </summary>
    internal class DDEIndicatorsUI : BaseViewObj
    {
        /// <summary>
        /// Holds the table bound to the source grid; it is replaced on every load, and Save writes
        /// this same instance back.
        /// </summary>
        private DataTable sourceData;
        /// <summary>
        /// Stays null until the first calculation.
        /// </summary>
        private DataTable resultData;

        internal DDEIndicatorsUI(string key)
            : base(key)
        {
            Caption = "Доступная долговая емкость";
            // The view is created here, before any wiring, because every following line reaches
            // its grids through ViewObject.
            fViewCtrl = new DDEIndicatorsView();

            DDEIndicatorsView view = ViewObject;
            // Saving writes the table and then reloads it; both handlers return true to the grid.
            view.ugeSourceData.OnSaveChanges += delegate { SaveSourceData(); return true; };
            view.ugeSourceData.OnRefreshData += delegate { LoadSourceData(); return true; };
            // Both source data commands sit on the utbColumns toolbar of the source grid.
            CommandService.AttachToolbarTool(new AddSourceDataRowCommand(), view.ugeSourceData.utmMain.Toolbars["utbColumns"]);
            CommandService.AttachToolbarTool(new FillSourceDataCommand(), view.ugeSourceData.utmMain.Toolbars["utbColumns"]);

            view.ugeResult.IsReadOnly = true;
            UltraToolbar resultToolbar = view.ugeResult.utmMain.Toolbars["utbColumns"];
            // Infragistics needs the tool in the manager's Tools collection before a toolbar can
            // add it by key.
            ButtonTool btnCalculate = new ButtonTool("btnCalculate");
            btnCalculate.SharedProps.Caption = "Рассчитать";
            view.ugeResult.utmMain.Tools.Add(btnCalculate);
            resultToolbar.Tools.AddTool("btnCalculate");
            // ToolClick fires for every tool of the result grid, so only the btnCalculate key
            // starts a calculation.
            view.ugeResult.ToolClick += delegate(object sender, ToolClickEventArgs e)
            {
                if (e.Tool.Key == "btnCalculate")
                    Calculate();
            };
            CommandService.AttachToolbarTool(new DdeReportCommand(), resultToolbar);

            // Source data is shown as soon as the screen opens; the result grid stays empty until
            // Calculate is clicked.
            LoadSourceData();
        }

        public DDEIndicatorsView ViewObject
        {
            get { return (DDEIndicatorsView)fViewCtrl; }
        }

        public override Control Control
        {
            get { return fViewCtrl; }
        }

        public override string FullCaption
        {
            get { return Caption; }
        }

        /// <summary>
        /// Left empty because the constructor already assigns fViewCtrl.
        /// </summary>
        protected override void SetViewCtrl()
        {
        }

        private IEntity SourceEntity
        {
            // Looked up in the active scheme on every access rather than cached.
            get { return FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme.RootPackage.FindEntityByName(SchemeObjectsKeys.f_S_SrcDataCDbt); }
        }

        private void LoadSourceData()
        {
            // A new table replaces the old one, so edits not yet saved are discarded on refresh.
            sourceData = new DataTable();
            using (IDataUpdater du = SourceEntity.GetDataUpdater(string.Empty, null, new IDbDataParameter[0]))
                du.Fill(ref sourceData);
            ViewObject.ugeSourceData.DataSource = sourceData;
        }

        private void SaveSourceData()
        {
            // Commits the cell being edited into sourceData before the updater writes it.
            ViewObject.ugeSourceData.ugData.UpdateData();
            using (IDataUpdater du = SourceEntity.GetDataUpdater(string.Empty, null, new IDbDataParameter[0]))
                du.Update(ref sourceData);
            // Reloads so the grid shows what the database holds after the write.
            LoadSourceData();
        }

        /// <summary>Параметры расчета с формы.</summary>
        private DdeCalculationParams GetCalculationParams()
        {
            DDEIndicatorsView view = ViewObject;
            DdeCalculationParams calculationParams = new DdeCalculationParams();
            calculationParams.FormDate = DateTime.Today;
            calculationParams.Year = (int)view.nudYear.Value;
            // A year after the current calendar year gives NextYear; the current year or any
            // earlier one gives CurrentYear.
            calculationParams.PlaningLevel = calculationParams.Year > DateTime.Today.Year ? DdePlaningLevel.NextYear : DdePlaningLevel.CurrentYear;
            // The combo index is cast directly, so the item order Год, Квартал, Месяц must match
            // the order of the enum values.
            calculationParams.CalculationPeriod = (DdeCalculationPeriod)view.cbPeriod.SelectedIndex;
            // Quarter and month are always passed, whatever period is chosen.
            calculationParams.Quarter = (int)view.nudQuarter.Value;
            calculationParams.Month = (int)view.nudMonth.Value;
            calculationParams.SplitQuarterToMonths = view.cbSplitQuarter.Checked;
            calculationParams.ReduceCharge = view.cbReduceCharge.Checked;
            calculationParams.ConsiderRestChange = view.cbConsiderRestChange.Checked;
            calculationParams.UsdRate = view.nudUsdRate.Value;
            calculationParams.EurRate = view.nudEurRate.Value;
            calculationParams.PlaningVariant = FinSourcePlanningNavigation.Instance.CurrentVariantID;
            return calculationParams;
        }

        private void Calculate()
        {
            DDEService service = new DDEService(FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme);
            // Each calculation replaces the previous result; it uses the current funding source
            // and the current variant set in the parameters.
            resultData = service.CalculateDDE(GetCalculationParams(), FinSourcePlanningNavigation.Instance.CurrentSourceID);
            ViewObject.ugeResult.DataSource = resultData;
        }

        /// <summary>Данные отчета: результат последнего расчета.</summary>
        public DataTable GetReportData()
        {
            // Before any calculation this returns an empty table; otherwise it returns a copy, so
            // report code cannot change the table bound to the grid.
            return resultData == null ? new DataTable() : resultData.Copy();
        }
    }

    /// <summary>Вид расчета ДДЕ: параметры сверху, исходные данные и результат.</summary>
    internal class DDEIndicatorsView : BaseView
    {
        public UltraGridEx ugeSourceData = new UltraGridEx();
        public UltraGridEx ugeResult = new UltraGridEx();
        public NumericUpDown nudYear = new NumericUpDown();
        public ComboBox cbPeriod = new ComboBox();
        public NumericUpDown nudQuarter = new NumericUpDown();
        public NumericUpDown nudMonth = new NumericUpDown();
        public CheckBox cbSplitQuarter = new CheckBox();
        public CheckBox cbReduceCharge = new CheckBox();
        public CheckBox cbConsiderRestChange = new CheckBox();
        public NumericUpDown nudUsdRate = new NumericUpDown();
        public NumericUpDown nudEurRate = new NumericUpDown();

        public DDEIndicatorsView()
        {
            FlowLayoutPanel pnParams = new FlowLayoutPanel();
            pnParams.Dock = DockStyle.Top;
            pnParams.Height = 60;
            nudYear.Name = "nudYear";
            // Minimum and Maximum are set before Value; a BaseYear outside 1990-2100 would make
            // the Value assignment throw ArgumentOutOfRangeException.
            nudYear.Minimum = 1990;
            nudYear.Maximum = 2100;
            nudYear.Value = FinSourcePlanningNavigation.BaseYear;
            cbPeriod.Name = "cbPeriod";
            cbPeriod.DropDownStyle = ComboBoxStyle.DropDownList;
            cbPeriod.Items.AddRange(new object[] { "Год", "Квартал", "Месяц" });
            // Preselecting index 0 keeps SelectedIndex from being -1 when the parameters are cast
            // to the period enum.
            cbPeriod.SelectedIndex = 0;
            nudQuarter.Name = "nudQuarter";
            nudQuarter.Minimum = 1;
            nudQuarter.Maximum = 4;
            nudMonth.Name = "nudMonth";
            nudMonth.Minimum = 1;
            nudMonth.Maximum = 12;
            nudUsdRate.Name = "nudUsdRate";
            nudEurRate.Name = "nudEurRate";
            // Exchange rates allow four decimals and range from 0 to 100000.
            foreach (NumericUpDown rate in new[] { nudUsdRate, nudEurRate })
            {
                rate.DecimalPlaces = 4;
                rate.Maximum = 100000;
            }
            cbSplitQuarter.Name = "cbSplitQuarter";
            cbSplitQuarter.Text = "Разбивать квартал на месяцы";
            cbReduceCharge.Name = "cbReduceCharge";
            cbReduceCharge.Text = "Сокращать начисления";
            cbConsiderRestChange.Name = "cbConsiderRestChange";
            cbConsiderRestChange.Text = "Учитывать изменение остатка";
            foreach (CheckBox box in new[] { cbSplitQuarter, cbReduceCharge, cbConsiderRestChange })
                box.AutoSize = true;
            pnParams.Controls.AddRange(new Control[]
            {
                Caption("Год"), nudYear, Caption("Период"), cbPeriod, Caption("Квартал"), nudQuarter,
                Caption("Месяц"), nudMonth, Caption("Курс доллара"), nudUsdRate, Caption("Курс евро"), nudEurRate,
                cbSplitQuarter, cbReduceCharge, cbConsiderRestChange
            });

            // Horizontal orientation stacks the panels, with source data on top and the result
            // below.
            SplitContainer scData = new SplitContainer();
            scData.Dock = DockStyle.Fill;
            scData.Orientation = Orientation.Horizontal;
            ugeSourceData.Name = "ugeSourceData";
            ugeSourceData.Dock = DockStyle.Fill;
            ugeResult.Name = "ugeResult";
            ugeResult.Dock = DockStyle.Fill;
            scData.Panel1.Controls.Add(ugeSourceData);
            scData.Panel2.Controls.Add(ugeResult);
            // The fill container is added before the top panel, so layout docks the panel first
            // and the split container takes only the space left below it.
            Controls.Add(scData);
            Controls.Add(pnParams);
        }

        private static Label Caption(string text)
        {
            Label label = new Label();
            label.Text = text;
            label.AutoSize = true;
            // The top padding moves the label text down within the flow row.
            label.Padding = new Padding(0, 6, 0, 0);
            return label;
        }

        public override string Text
        {
            get { return "Доступная долговая емкость"; }
        }
    }
}
