/*
 * Drives the finance-source planning workplace through its UI and checks four calculations against
 * figures worked by hand: the budget-project indicators and their cell colours, the available debt
 * capacity, the borrowing volume over four years, and the budget remains. Each test seeds tables
 * with SQL inserts given to a WorkplaceSession. It then opens the navigator and an item by key,
 * and picks variants through dialogs that handlers answer. Finally it clicks a command and reads
 * grid cells, queries or the Excel report. Years come from today's date, so the seeded
 * RefYearDayUNV values are the year followed by a four-digit day, the same as year * 10000 + day.
 */
using Garvefen.FM.ServerLibrary;
using System.Data;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI;
using Garvefen.FM.ServerLibrary.FinSourcePlanning;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Xunit;
using System.IO;
using NPOI.SS.UserModel;
using Infragistics.Win.UltraWinToolbars;

namespace GarvefenFM.Tests
{
    /// <summary>The calculations of FinSourcePlanningUI: the budget project assessment.</summary>
    public class FinSourcePlanningCalculationsTests
    {
        /// <summary>
        /// Full type name of the BKKU indicators view; it serves both as the navigator item key and
        /// as the expected type of the view that opens.
        /// </summary>
        private const string BKKUKey = "Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.BKKUIndicatorsUI";

        /// <summary>Answers the classifier picker (frmModalTemplate) with the record of this ID.</summary>
        private static Action<Form> PickRecord(int id)
        {
            return dialog =>
            {
                // Only the first UltraGridEx of the dialog is searched, and its ID cells go
                // through Convert.ToInt32, so a negative id such as -1 works as long as the picker
                // lists it.
                UltraGridEx grid = WorkplaceSession.AllControls(dialog).OfType<UltraGridEx>().First();
                // First throws InvalidOperationException when no row carries the id, so the test
                // fails inside the dialog rather than picking some other record.
                grid.ugData.ActiveRow = grid.ugData.Rows.First(r => Convert.ToInt32(r.Cells["ID"].Value) == id);
                WorkplaceSession.Press("Выбрать")(dialog);
            };
        }

        /// <summary>
        /// Finds the editor by name anywhere under the view, because Controls.Find searches all
        /// children. It clicks the editor's first child Button through session.Run, with PickRecord
        /// answering the picker. A missing editor fails on the [0] index.
        /// </summary>
        private static void ChooseVariant(WorkplaceSession session, string editor, int id)
        {
            UltraTextEditor text = (UltraTextEditor)session.ActiveView.ViewCtrl.Controls.Find(editor, true)[0];
            Button button = text.Controls.OfType<Button>().First();
            session.Run(button.PerformClick, PickRecord(id));
        }

        [Fact]
        public void TheBudgetProjectIsAssessedFromTheVariantsAndItsRowsColoured()
        {
            // The plan starts next year; the indicator columns Value0, Value1 and Value2 are the
            // years y, y + 1 and y + 2.
            int y = DateTime.Today.Year + 1;
            // The income rows of year y + 1 lie under days 0001 and 0002 and are summed, 600 + 400
            // = 1000. The credit is in borrow variant 5, the one picked in uteVariantIf, while
            // incomes and outcomes are in variant 1.
            using (WorkplaceSession session = new WorkplaceSession(
                "insert into d_Variant_Borrow (ID, Code, Name, CurrentYear, PlanPeriod, CurrentVariant) values (5, 1, 'Вариант ИФ', " + y + ", '', 1)",
                "insert into d_Variant_Income (ID, Code, Name) values (1, 1, 'Доходы проекта')",
                "insert into d_Variant_Outcome (ID, Code, Name) values (1, 1, 'Расходы проекта')",
                // Incomes 1000 a year; outcomes 1050 (deficit 5%), 1200 (20%), 1000.
                "insert into f_D_FOPlanInc (ID, SourceID, RefVariant, RefYearDayUNV, Forecast) values (1, 1, 1, " + y + "0001, 1000), (2, 1, 1, " + (y + 1) + "0001, 600), (3, 1, 1, " + (y + 1) + "0002, 400), (4, 1, 1, " + (y + 2) + "0001, 1000)",
                "insert into f_R_FO26R (ID, SourceID, RefVariant, RefYearDayUNV, Summa) values (1, 1, 1, " + y + "0001, 1050), (2, 1, 1, " + (y + 1) + "0001, 1200), (3, 1, 1, " + (y + 2) + "0001, 1000)",
                // A credit of 700 taken in the first year, 400 of it repaid in the second: debt 70%, 30%, 30%.
                "insert into f_S_Creditincome (ID, RefVariant, StartDate, Sum) values (1, 5, '" + y + "-02-01', 700)",
                "insert into t_S_PlanDebtCI (ID, RefCreditInc, EndDate, Sum) values (1, 1, '" + (y + 1) + "-06-01', 400)",
                // Service 200 in the third year: 20% of the outcomes.
                "insert into t_S_PlanServiceCI (ID, RefCreditInc, EndDate, Sum) values (1, 1, '" + (y + 2) + "-03-01', 200)"))
            {
                session.FinSourcePlanning();
                session.OpenItem(BKKUKey);
                Assert.Equal(BKKUKey, session.ActiveView.GetType().FullName);
                // All three variants must be set before btnCalculate: variant 5 holds the credit,
                // and income and outcome variant 1 hold the yearly sums.
                ChooseVariant(session, "uteVariantIf", 5);
                ChooseVariant(session, "uteVariantIncome", 1);
                ChooseVariant(session, "uteVariantOutcome", 1);
                // The editor shows a dotted caption, a prefix joined to the variant's name, not
                // the bare name.
                Assert.Equal("Вариант.Доходы.Доходы проекта", session.ActiveView.ViewCtrl.Controls.Find("uteVariantIncome", true)[0].Text);

                session.Click("btnCalculate");

                UltraGrid grid = session.Grid.ugData;
                // Looks a row up by IndicatorName; First throws if the calculation produced no
                // such indicator.
                Func<string, UltraGridRow> row = name => grid.Rows.First(r => (string)r.Cells["IndicatorName"].Value == name);
                // The green expected on passing cells is this exact ARGB value, not a named
                // colour.
                Color green = Color.FromArgb(0, 172, 77);
                // The deficit is taken over incomes: (1050 - 1000) / 1000 = 5%, whereas over
                // outcomes it would be about 4.76. Cell values are boxed doubles, so the expected
                // array holds 5.0 rather than 5.
                Assert.Equal(new object[] { 5.0, 20.0, 0.0 }, Enumerable.Range(0, 3).Select(i => row("БК1").Cells["Value" + i].Value));
                // 5% stays green and 20% turns red, so the colour limit of БК1 lies between these
                // two values.
                Assert.Equal(new[] { green, Color.Red, green }, Enumerable.Range(0, 3).Select(i => row("БК1").Cells["Value" + i].Appearance.BackColor));
                // БК2 follows the debt share: 70% in year y is yellow, 30% in the later years
                // green.
                Assert.Equal(new[] { Color.Yellow, green, green }, Enumerable.Range(0, 3).Select(i => row("БК2").Cells["Value" + i].Appearance.BackColor));
                // БК3 is the service share: no service in the first two years gives green, and 200
                // of 1000 outcomes in year y + 2 gives red.
                Assert.Equal(new[] { green, green, Color.Red }, Enumerable.Range(0, 3).Select(i => row("БК3").Cells["Value" + i].Appearance.BackColor));

                // An income variant without data: nothing is assessed; the row tells why.
                ChooseVariant(session, "uteVariantIncome", -1);
                session.Click("btnCalculate");
                Assert.Equal(AssessionType.NotAssessed, (AssessionType)row("БК1").Cells["AssessionType"].Value);
                // A not-assessed indicator still paints its first-year cell red.
                Assert.Equal(Color.Red, row("БК1").Cells["Value0"].Appearance.BackColor);
                // Making БК2 the active row is what fills tbIndicatorInfo; the text names the year
                // and the kind of data lacking.
                grid.ActiveRow = row("БК2");
                Assert.Contains(y + ": нет данных \"Доходы\"", session.ActiveView.ViewCtrl.Controls.Find("tbIndicatorInfo", true)[0].Text);
            }
        }

        [Fact]
        public void NotAssessedIndicatorsAreSavedToXml()
        {
            // Only the borrow variant is seeded and no income or outcome variant is picked, so
            // every indicator ends not assessed with a list of reasons.
            using (WorkplaceSession session = new WorkplaceSession(
                "insert into d_Variant_Borrow (ID, Code, Name, CurrentYear, PlanPeriod, CurrentVariant) values (5, 1, 'Вариант ИФ', " + (DateTime.Today.Year + 1) + ", '', 1)"))
            {
                session.FinSourcePlanning();
                session.OpenItem(BKKUKey);
                ChooseVariant(session, "uteVariantIf", 5);
                session.Click("btnCalculate");
                // A random name under the temp folder keeps repeated runs apart.
                string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
                // The grid's save menu opens a file dialog, which ChooseFile answers with this
                // path.
                session.ClickIn(session.Grid, "menuSave", WorkplaceSession.ChooseFile(file));
                DataTable saved = new DataTable();
                saved.ReadXml(file);
                // The file is deleted right after reading and before the assertions, so a failing
                // assertion leaves no file behind.
                File.Delete(file);
                Assert.Equal(session.Grid.ugData.Rows.Count, saved.Rows.Count);
                // In the grid NonAssessReason holds a List<string>. The XML holds one string with
                // the reasons joined by Environment.NewLine, and the cast throws if the cell holds
                // anything else.
                Assert.Equal(string.Join(Environment.NewLine, (System.Collections.Generic.List<string>)session.Grid.ugData.Rows[0].Cells["NonAssessReason"].Value), saved.Rows[0]["NonAssessReason"]);
                Assert.IsType<System.Collections.Generic.List<string>>(session.Grid.ugData.Rows[0].Cells["NonAssessReason"].Value);
            }
        }

        [Fact]
        public void TheAvailableDebtCapacityIsIncomeLessChargesAndPlannedPaymentsAndTakesAddedSourceData()
        {
            const string DDEKey = "Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.DDEIndicatorsUI";
            // The calculation covers year y only; the single result row is captioned with it.
            int y = DateTime.Today.Year + 1;
            // Of the source rows only the fact row (IsPlan 0) of year y is taken. The dollar
            // repayment has Sum 900 and CurrencySum 10, and at rate 90 both give 900, so PlanDebt
            // is 300 + 900 + 100 = 1300 either way. The capital rows reference variant 0, not 5,
            // yet their 100 and 60 still count.
            using (WorkplaceSession session = new WorkplaceSession(
                "insert into GlobalConsts (ID, Name, Caption, Value, ConstValueType, ConstCategory, ConstType) values (1, 'OKTMO', 'ОКТМО', '00 000 000', 3, 2, 0)",
                "insert into d_Variant_Borrow (ID, Code, Name, CurrentYear, PlanPeriod, CurrentVariant) values (5, 1, 'Вариант ИФ', " + y + ", '', 1)",
                // The next year's source data (IsPlan 0); the plan row of the same year is not taken.
                "insert into f_S_SrcDataCDbt (ID, Year, IsPlan, Income, Charge, SrvcDbtCharge, BdgtInvCharge, ChangeRemains, SafetyStock) values (1, " + y + ", 0, 5000, 3000, 200, 100, 50, 150), (2, " + y + ", 1, 999, 0, 0, 0, 0, 0)",
                // Credit repayment 300 roubles and 10 dollars, service 40; securities 100 and 60; guarantee 250.
                "insert into f_S_Creditincome (ID, RefVariant, RefSStatusPlan) values (1, 5, 0), (2, 5, 0)",
                "insert into t_S_PlanDebtCI (ID, RefCreditInc, EndDate, Sum, CurrencySum, RefOKV) values (1, 1, '" + y + "-06-01', 300, null, -1), (2, 1, '" + y + "-07-01', 900, 10, 1)",
                // Credit 1 counts its own latest estimate, not credit 2's later one nor its older one.
                "insert into t_S_PlanServiceCI (ID, RefCreditInc, EndDate, Sum, EstimtDate) values (1, 1, '" + y + "-06-01', 40, '2020-02-01'), (2, 1, '" + y + "-06-01', 15, '2020-01-01'), (3, 2, null, 0, '2020-03-01')",
                "insert into f_S_Capital (ID, RefVariant, RefStatusPlan) values (1, 0, 1)",
                "insert into t_S_CPPlanDebt (ID, RefCap, EndDate, Sum) values (1, 1, '" + y + "-05-01', 100)",
                "insert into t_S_CPPlanService (ID, RefCap, EndDate, Sum) values (1, 1, '" + y + "-05-01', 60)",
                "insert into f_S_Guarantissued (ID, RefVariant, RefSStatusPlan) values (1, 5, 0)",
                "insert into t_S_PlanAttractGrnt (ID, RefGrnt, EndDate, Sum) values (1, 1, '" + y + "-09-01', 250)"))
            {
                session.FinSourcePlanning();
                session.OpenItem(DDEKey);
                Assert.Equal(DDEKey, session.ActiveView.GetType().FullName);
                ((NumericUpDown)session.ActiveView.ViewCtrl.Controls.Find("nudUsdRate", true)[0]).Value = 90;
                UltraGridEx source = (UltraGridEx)session.ActiveView.ViewCtrl.Controls.Find("ugeSourceData", true)[0];
                UltraGridEx result = (UltraGridEx)session.ActiveView.ViewCtrl.Controls.Find("ugeResult", true)[0];
                // The source grid lists both rows of year y, the fact row and the plan row, though
                // only the fact row is used.
                Assert.Equal(2, source.ugData.Rows.Count);

                session.ClickIn(result, "btnCalculate");
                // Single throws unless the calculation yields exactly one year row.
                UltraGridRow row = result.ugData.Rows.Single();
                // CurrentCharge is Charge less SrvcDbtCharge, 3000 - 200 = 2800. AvailableDebt is
                // ContentDebt less the three payment sums, 2350 - 1300 - 100 - 250 = 700.
                // BdgtInvCharge 100 and ChangeRemains 50 enter none of these figures.
                Assert.Equal(y + " год", row.Cells["Caption"].Value);
                // Content 5000 - (3000 - 200) + 150 = 2350; payments 300 + 10 * 90 + 100, 40 + 60, 250.
                Assert.Equal(new[] { 2800m, 2350m, 1300m, 100m, 250m, 700m },
                    new[] { "CurrentCharge", "ContentDebt", "PlanDebt", "PlanService", "ContLiability", "AvailableDebt" }.Select(c => Convert.ToDecimal(row.Cells[c].Value)));

                // The report: the result row under the headers of the template "DdeReport".
                session.ClickIn(result, "DdeReport", WorkplaceSession.Press("OK"));
                // Takes the newest file by write time whose name ends in the report title, so
                // older report files in DocumentsFolder do not interfere.
                string report = new DirectoryInfo(Garvefen.FM.Common.Templates.TemplatesDocumentsHelper.DocumentsFolder)
                    .GetFiles("*_Построить отчет.xlsx").OrderBy(f => f.LastWriteTimeUtc).Last().FullName;
                using (FileStream stream = File.OpenRead(report))
                {
                    // Row index 3 is the first row below the template headers; cells 4, 5 and 14
                    // hold the caption, the income and the available debt.
                    IRow reportRow = WorkbookFactory.Create(stream).GetSheetAt(0).GetRow(3);
                    Assert.Equal(new object[] { y + " год", 5000d, 700d }, new object[] { reportRow.GetCell(4).StringCellValue, reportRow.GetCell(5).NumericCellValue, reportRow.GetCell(14).NumericCellValue });
                }

                // A source row added and saved from the view counts in the next calculation.
                session.ClickIn(source, "AddSourceDataRow");
                // The new row sets only Year, IsPlan and Income; the other amounts stay unset.
                source.ugData.ActiveRow.Cells["Year"].Value = y;
                source.ugData.ActiveRow.Cells["IsPlan"].Value = false;
                source.ugData.ActiveRow.Cells["Income"].Value = 1000;
                session.ClickIn(source, "SaveChange");
                // Three rows after saving: the two seeded ones and the new one.
                Assert.Equal(3, source.ugData.Rows.Count);
                session.ClickIn(result, "btnCalculate");
                // The two fact rows of year y are summed. Income 5000 + 1000 = 6000 lifts the
                // content and the available debt by 1000, so 700 + 1000 = 1700.
                Assert.Equal(1700m, Convert.ToDecimal(result.ugData.Rows.Single().Cells["AvailableDebt"].Value));
            }
        }
    
        [Fact]
        public void TheBorrowingVolumeIsCalculatedFromTheNavigatorToolForFourYears()
        {
            // Here y is the current year, and the calculation covers y to y + 3.
            int y = DateTime.Today.Year;
            // The third income row is at budget level 5, and its 5000 stays out of the totals. The
            // two level 3 rows give 700 + 300 = 1000, the 300 being under the code of d_KD_Plan
            // row 1.
            using (WorkplaceSession session = new WorkplaceSession(
                "insert into d_Variant_Borrow (ID, Code, Name, CurrentYear, PlanPeriod, CurrentVariant) values (5, 1, 'Вариант ИФ', " + y + ", '', 1)",
                "insert into d_Variant_Income (ID, Code, Name) values (1, 1, 'Доходы проекта')",
                "insert into d_Variant_Outcome (ID, Code, Name) values (2, 1, 'Расходы проекта')",
                // A subject (budget level 3): incomes 1000 and 300 of grants next year, outcomes 1200.
                "insert into d_KD_Plan (ID, SourceID, CodeStr) values (1, 1, '00020203000'), (2, 1, '00010100000')",
                "insert into f_D_FOPlanIncDivide (ID, SourceID, RefVariant, RefYearDayUNV, RefKD, RefBudLevel, Forecast) values (1, 1, 1, " + (y + 1) + "0001, 2, 3, 700), (2, 1, 1, " + (y + 1) + "0001, 1, 3, 300), (3, 1, 1, " + (y + 1) + "0001, 2, 5, 5000)",
                "insert into f_R_FO26R (ID, SourceID, RefVariant, RefYearDayUNV, RefBdgtLvls, Summa) values (1, 1, 2, " + (y + 1) + "0001, 3, 1200)"))
            {
                // TerrPartType is set to 3, the level of the counted rows, before the navigator
                // opens.
                session.AddConst(1, "TerrPartType", "Тип территории", 3, DataAttributeTypes.dtInteger, GlobalConstsTypes.Configurable);
                session.FinSourcePlanning();
                session.OpenItem("47d09e3f-c5b1-4a73-80cc-3a222ab8fe30_if");
                // The tool is found by Name across every ToolStrip of the navigator; the second
                // FinSourcePlanning call returns that navigator.
                ToolStripItem tool = WorkplaceSession.AllControls(session.FinSourcePlanning()).OfType<ToolStrip>()
                    .SelectMany(t => t.Items.Cast<ToolStripItem>()).First(i => i.Name == "CalculateBorrowingValume");
                // The dialog gets IncomesVariant 1 and OutcomesVariant 2 and is confirmed with OK.
                // It is kept as a lambda because the same calculation runs three times.
                Action calculate = () => session.Run(tool.PerformClick, WorkplaceSession.Fill("IncomesVariant", 1, "OutcomesVariant", 2), WorkplaceSession.Press("OK"));
                calculate();
                // Kept as a Func so the view's rows can be read again after a saved result is
                // chosen.
                Func<DataTable> data = () => ((Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.BorrowingVolume.BorrowingVolumeUI)session.ActiveView).GetBorrowingData();
                DataTable rows = data();
                // One row a year, for y to y + 3.
                Assert.Equal(4, rows.Rows.Count);
                DataRow next = rows.Select("RefYearDayUNV = " + (y + 1) + "0001")[0];
                Assert.Equal(1000m, Convert.ToDecimal(next["Income"]));
                Assert.Equal(300m, Convert.ToDecimal(next["Subvention"]));
                Assert.Equal(1200m, Convert.ToDecimal(next["Charge"]));
                // NonBorrow is Charge less Income, 1200 - 1000 = 200; the Subvention 300 is part
                // of the 1000, not added to it.
                Assert.Equal(200m, Convert.ToDecimal(next["NonBorrow"]));
                // RefBrwVariant is 5, the current borrow variant.
                Assert.Equal(5, Convert.ToInt32(next["RefBrwVariant"]));

                // The report: a row a year, the period and the variants above.
                session.Click("BorrowingValumeReport", WorkplaceSession.Press("OK"));
                ISheet sheet;
                string report = new DirectoryInfo(Garvefen.FM.Common.Templates.TemplatesDocumentsHelper.DocumentsFolder)
                    .GetFiles("*_Отчет по необходимым заимствованиям*").OrderBy(f => f.LastWriteTimeUtc).Last().FullName;
                using (FileStream stream = File.OpenRead(report))
                    sheet = WorkbookFactory.Create(stream).GetSheetAt(0);
                // Sheet row 2 holds the period and the income variant's caption. Row 6 is the year
                // y + 1 row, with the year in cell 27, income in cell 0 and NonBorrow in cell 26.
                Assert.Equal(y + " - " + (y + 3), sheet.GetRow(2).GetCell(0).StringCellValue);
                Assert.Equal("Вариант.Доходы.Доходы проекта", sheet.GetRow(2).GetCell(1).StringCellValue);
                Assert.Equal(y + 1, sheet.GetRow(6).GetCell(27).NumericCellValue);
                Assert.Equal(1000, sheet.GetRow(6).GetCell(0).NumericCellValue);
                Assert.Equal(200, sheet.GetRow(6).GetCell(26).NumericCellValue);

                // Saved under names; a name chosen in the list loads its rows, clearing deletes them.
                session.Click("SaveChange", WorkplaceSession.Fill("CalcComment", "Расчет 1"));
                calculate();
                session.Click("SaveChange", WorkplaceSession.Fill("CalcComment", "Расчет 2"));
                // Counts the rows saved under a name, passed as a positional ? parameter.
                Func<string, int> saved = name => Convert.ToInt32(session.Query("select count(*) from f_S_VolumeHoldings where CalcComment = ?", name).Rows[0][0]);
                Assert.Equal(new[] { 4, 4 }, new[] { saved("Расчет 1"), saved("Расчет 2") });
                ComboBoxTool results = (ComboBoxTool)session.Grid.utmMain.Tools["CalculationResults"];
                // Selecting a saved name in the CalculationResults combo loads its rows into the
                // view.
                results.SelectedIndex = results.ValueList.FindString("Расчет 1");
                Assert.Equal(new[] { "Расчет 1" }, data().Rows.Cast<DataRow>().Select(r => (string)r["CalcComment"]).Distinct());
                // ClearCurrentTable, confirmed with Yes, deletes the loaded name's rows from the
                // table and leaves the other name's four.
                session.Click("ClearCurrentTable", WorkplaceSession.Press("Yes"));
                Assert.Equal(new[] { 0, 4 }, new[] { saved("Расчет 1"), saved("Расчет 2") });
                // A name with "_" replaces only its own rows.
                calculate();
                // As a LIKE pattern, "Расчет _" would also match "Расчет 2". That count staying at
                // 4 shows the save replaced rows by the exact name.
                session.Click("SaveChange", WorkplaceSession.Fill("CalcComment", "Расчет _"));
                Assert.Equal(new[] { 4, 4 }, new[] { saved("Расчет 2"), saved("Расчет _") });
            }
        }

        [Fact]
        public void TheBudgetRemainsFollowFromIncomesChargesAndTheShareSaleEnteredInItsView()
        {
            int y = DateTime.Today.Year + 1;
            // Income variant 2 holds a single 7 in year y; all outcome rows are in variant 1, so
            // both calculations use the same charges.
            using (WorkplaceSession session = new WorkplaceSession(
                "insert into d_Variant_Borrow (ID, Code, Name, CurrentYear, PlanPeriod, CurrentVariant) values (5, 1, 'Вариант ИФ', " + y + ", '', 1)",
                "insert into f_D_FOPlanInc (ID, SourceID, RefVariant, RefYearDayUNV, Forecast) values (1, 1, 1, " + y + "0001, 1000), (2, 1, 1, " + (y + 1) + "0001, 600), (3, 1, 1, " + (y + 1) + "0002, 400), (4, 1, 2, " + y + "0001, 7)",
                "insert into f_R_FO26R (ID, SourceID, RefVariant, RefYearDayUNV, Summa) values (1, 1, 1, " + y + "0001, 1050), (2, 1, 1, " + (y + 1) + "0001, 1200), (3, 1, 1, " + (y + 2) + "0001, 300)"))
            {
                // The share sale of the first year, entered in its view of the current variant.
                session.FinSourcePlanning();
                // In the share-sale view the new row is tied to the current borrow variant 5,
                // which the RefSVariant query below checks.
                session.OpenItem("27a49ecd-e9e7-49bc-bec7-c3fd83a10522_if");
                session.ClickIn(session.ClsGrid, "AddNewRow");
                // y * 10000 + 1 is the same value as the year followed by 0001 in the seeded rows.
                session.ClsGrid.ugData.ActiveRow.Cells["RefYearDayUNV"].Value = y * 10000 + 1;
                session.ClsGrid.ugData.ActiveRow.Cells["Forecast"].Value = 80m;
                session.ClickIn(session.ClsGrid, "SaveChange");
                Assert.Equal(5, Convert.ToInt32(session.Query("select RefSVariant from f_S_Plan").Rows[0][0]));

                session.OpenItem("1a8df258-af45-45fd-a3bb-9820d9401f59_if");
                // The dialog fields set the income and outcome variants and the opening remains of
                // the first year.
                session.Click("btnCalculatePlanResult", WorkplaceSession.Fill("IncomesVariant", 1, "OutcomesVariant", 1, "RemainsBegin", 50));
                // Remains 50 - 50 + 80 = 80, then 80 - 200 = -120, then -120 - 300 = -420.
                UltraGridRow[] rows = session.ClsGrid.ugData.Rows.OrderBy(r => Convert.ToInt32(r.Cells["RefYearDayUNV"].Value)).ToArray();
                Assert.Equal(3, rows.Length);
                // Deficit is income less charges, 1000 - 1050 = -50; Sources is the share sale of
                // 80 in year y.
                Assert.Equal(new[] { -50m, 80m, 80m }, new[] { "Deficit", "Sources", "RemainsEnd" }.Select(c => Convert.ToDecimal(rows[0].Cells[c].Value)));
                // Each year begins with the previous year's RemainsEnd; year y + 1 has income 600
                // + 400 = 1000 against charges of 1200.
                Assert.Equal(new[] { 80m, 1000m, -120m }, new[] { "RemainsBegin", "Income", "RemainsEnd" }.Select(c => Convert.ToDecimal(rows[1].Cells[c].Value)));
                // Year y + 2 has no income in variant 1, so its whole 300 of charges lowers the
                // remains.
                Assert.Equal(-420m, Convert.ToDecimal(rows[2].Cells["RemainsEnd"].Value));

                // A second calculation replaces the variant's rows.
                session.Click("btnCalculatePlanResult", WorkplaceSession.Fill("IncomesVariant", 2, "OutcomesVariant", 1, "RemainsBegin", 0));
                // Three rows, not six: the variant's rows are replaced.
                Assert.Equal(3, Convert.ToInt32(session.Query("select count(*) from f_S_RemainsDesign").Rows[0][0]));
                // With incomes from variant 2 and zero opening remains, the first year ends at 7 -
                // 1050 + 80 = -963. The share sale still counts because it is tied to the borrow
                // variant.
                Assert.Equal(7m - 1050m + 80m, Convert.ToDecimal(session.Query("select RemainsEnd from f_S_RemainsDesign where RefYearDayUNV = ?", y * 10000 + 1).Rows[0][0]));
            }
        }
    }
}
