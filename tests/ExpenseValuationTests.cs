/*
 * Exercises the debt service cost estimate view from start to finish through WorkplaceSession,
 * which seeds a database with SQL, opens the planning panel and drives the view's grids, tool
 * buttons and dialogs. NewSession builds one fixed borrowing variant and opens the estimate item.
 * The helpers then find the parameter grid ("ugeCalculationParams"), its period rows and the
 * results grid ("ugeContracts"). Each test ticks period cases, edits rates and dates, presses
 * tools with dialog callbacks, and checks the computed result rows, the rows written by transfer
 * and save, and the spreadsheet report. Expected interest is recomputed with the same day-count
 * arithmetic, so the checks hold in leap and ordinary years.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Garvefen.FM.Client.Components;
using Infragistics.Win.UltraWinGrid;
using NPOI.SS.UserModel;
using Xunit;

namespace GarvefenFM.Tests
{
    /// <summary>The debt service cost estimate of FinSourcePlanningUI (ExpenseValuationUI).</summary>
    public class ExpenseValuationTests
    {
        /// <summary>
        /// Key of the panel item that NewSession opens; it is passed to OpenItem as it stands.
        /// </summary>
        private const string ItemKey = "4c605776-b478-4a18-bc9a-28c82ff34186_if";

        /// <summary>
        /// Every seeded date is built from this year, so the periods Y to Y+3 and the expected
        /// debts stay valid whenever the tests run. The value is read once, when the type is first
        /// used.
        /// </summary>
        private static readonly int Y = DateTime.Today.Year;

        /// <summary>
        /// Variant 5 with one bank credit of 1000 (200 repaid before this year, 300 and 500 planned
        /// for the next two years, interest 80 and 50, 40 paid this year) and a planned borrowing
        /// of 600 next year.
        /// </summary>
        private static WorkplaceSession NewSession(params string[] more)
        {
            // The constructor statements seed the variant, two creditors, a constant and the
            // planned borrowing volumes: 600 of bank credits in Y+1 and 300 of budget credits in
            // Y+2. Each period key is the year's digits followed by 0001.
            WorkplaceSession session = new WorkplaceSession(
                "insert into d_Variant_Borrow (ID, Code, Name, CurrentYear, PlanPeriod, CurrentVariant) values (5, 1, 'Вариант ИФ', " + Y + ", '', 1)",
                "insert into d_Organizations_Plan (ID, Name) values (1, 'Банк'), (2, 'Банк 2')",
                "insert into GlobalConsts (ID, Name, Caption, Value, ConstValueType, ConstCategory, ConstType) values (1, 'OKTMO', 'ОКТМО', '00 000 000', 3, 2, 0)",
                "insert into f_S_VolumeHoldings (ID, SourceID, RefBrwVariant, RefYearDayUNV, ReceiptCreditPlan, ReceiptBudgCreditPlan) values (1, 1, 5, " + (Y + 1) + "0001, 600, 0), (2, 1, 5, " + (Y + 2) + "0001, 0, 300)");
            // Credit 1 has plan status 0, so it is an ordinary bank credit; the three ? parameters
            // bind the contract, start and end dates in that order.
            session.Exec("insert into f_S_Creditincome (ID, RefVariant, RefSTypeCredit, RefSStatusPlan, RefOKV, RefOrganizations, Num, ContractDate, StartDate, EndDate, Sum, CreditPercent) " +
                "values (1, 5, 0, 0, -1, 1, 'К-1', ?, ?, ?, 1000, 10)", new DateTime(Y - 1, 3, 1), new DateTime(Y - 1, 3, 1), new DateTime(Y + 2, 6, 30));
            // The interest journal of a transferred credit starts from the central bank rate.
            session.Exec("insert into d_S_JournalCB (ID, InputDate, PercentRate) values (1, ?, 7.5)", new DateTime(Y - 1, 1, 1));
            // Drawn in full as 1000, with 200 repaid late last year (next line), so the debt at
            // the start of this year is 800.
            session.Exec("insert into t_S_FactAttractCI (ID, RefCreditInc, FactDate, Sum) values (1, 1, ?, 1000)", new DateTime(Y - 1, 3, 1));
            session.Exec("insert into t_S_FactDebtCI (ID, RefCreditInc, FactDate, Sum) values (1, 1, ?, 200)", new DateTime(Y - 1, 12, 1));
            // The 40 of interest paid this year comes back in the result as IntrstCrrntYrStrt.
            session.Exec("insert into t_S_FactPercentCI (ID, RefCreditInc, FactDate, Sum) values (1, 1, ?, 40)", new DateTime(Y, 1, 1));
            // Planned repayments of 300 in Y+1 and 500 in Y+2 take the debt from 800 to 500 at the
            // start of Y+2 and to 0 at the start of Y+3.
            session.Exec("insert into t_S_PlanDebtCI (ID, RefCreditInc, EndDate, Sum) values (1, 1, ?, 300), (2, 1, ?, 500)", new DateTime(Y + 1, 6, 30), new DateTime(Y + 2, 6, 30));
            // Planned interest, expected back unchanged as IntrstNxtYr (80) and IntrstNxtYr2 (50),
            // with nothing for Y+3.
            session.Exec("insert into t_S_PlanServiceCI (ID, RefCreditInc, EndDate, Sum) values (1, 1, ?, 80), (2, 1, ?, 50)", new DateTime(Y + 1, 6, 30), new DateTime(Y + 2, 6, 30));
            // A credit to refinance (status 5): 500 drawn, due in the middle of next year.
            session.Exec("insert into f_S_Creditincome (ID, RefVariant, RefSTypeCredit, RefSStatusPlan, RefOKV, RefOrganizations, Num, ContractDate, StartDate, EndDate, Sum, CreditPercent) " +
                "values (2, 5, 0, 5, -1, 2, 'К-2', ?, ?, ?, 500, 9)", new DateTime(Y - 1, 1, 10), new DateTime(Y - 1, 1, 10), new DateTime(Y + 1, 6, 30));
            // Credit 2 has no repayment facts or plans, so its whole 500 is the debt that
            // refinancing in Y+1 picks up.
            session.Exec("insert into t_S_FactAttractCI (ID, RefCreditInc, FactDate, Sum) values (2, 2, ?, 500)", new DateTime(Y - 1, 1, 10));
            // Extra statements run after the base rows and before the panel loads, so the view
            // already sees them when it opens.
            foreach (string sql in more)
                session.Exec(sql);
            // The panel has to be open before OpenItem can find the item by its key.
            session.FinSourcePlanning();
            session.OpenItem(ItemKey);
            return session;
        }

        private static UltraGridEx ViewGrid(WorkplaceSession session, string name)
        {
            // Controls.Find searches nested controls as well. Indexing [0] throws when no control
            // has that name, so a renamed grid fails here rather than later.
            return (UltraGridEx)session.ActiveView.ViewCtrl.Controls.Find(name, true)[0];
        }

        private static UltraGridRow Period(WorkplaceSession session, int year)
        {
            // First throws when the grid has no row for the year, so a missing period fails at
            // this point.
            return ViewGrid(session, "ugeCalculationParams").ugData.Rows.First(r => Convert.ToInt32(r.Cells["Period"].Value) == year);
        }

        /// <summary>Ticks a check box cell of the grid, as the user's click does.</summary>
        private static void Tick(UltraGridEx grid, UltraGridRow row, string column)
        {
            // The grid row is matched through the Tag of the DataGridView row that shows it. The
            // first view holding such a row is the one that gets edited.
            DataGridView view = WorkplaceSession.AllControls(grid).OfType<DataGridView>().First(v => v.Rows.Cast<DataGridViewRow>().Any(r => r.Tag == row));
            view.Rows.Cast<DataGridViewRow>().First(r => r.Tag == row).Cells[column].Value = true;
            // DoEvents lets the view's handlers react to the change before the caller reads
            // dependent cells such as the volumes.
            Application.DoEvents();
        }

        private static ToolStripComboBox Calculations(WorkplaceSession session)
        {
            // The combo lists the calculations: index 0 is the entry for new data and later
            // indices are saved calculations.
            return (ToolStripComboBox)session.Tool("CalculationResults");
        }

        private static DataRow Result(WorkplaceSession session, string creditor)
        {
            // Filters the rows shown in the results grid by creditor name. Single demands exactly
            // one match, so a missing or duplicated result row fails the test.
            return WorkplaceSession.Shown(ViewGrid(session, "ugeContracts")).Select(string.Format("Creditor = '{0}'", creditor)).Single();
        }

        [Fact]
        public void TheCostIsEstimatedThePlannedCreditTransferredAndTheCalculationSavedReportedReloadedAndCleared()
        {
            using (WorkplaceSession session = NewSession())
            {
                // Four periods are expected: this year and the three after it.
                Assert.Equal(new[] { Y, Y + 1, Y + 2, Y + 3 }, ViewGrid(session, "ugeCalculationParams").ugData.Rows.Select(r => Convert.ToInt32(r.Cells["Period"].Value)));
                // Bank credits next year: the volume comes from the borrowing volume of the variant.
                UltraGridRow next = Period(session, Y + 1);
                // Ticking the credit case fills CreditVolume from the variant's planned bank
                // borrowing for Y+1, which is 600.
                Tick(ViewGrid(session, "ugeCalculationParams"), next, "CreditCase");
                Assert.Equal(600m, Convert.ToDecimal(next.Cells["CreditVolume"].Value));
                // Type enters the date as text through the grid and reports whether the grid
                // accepted it.
                Assert.True(WorkplaceSession.Type(ViewGrid(session, "ugeCalculationParams").ugData, next, "CreditDate", (Y + 1) + "-03-01"));
                next.Cells["CreditPercent"].Value = 8m;

                // FillCreditsData runs the estimate, and Press answers its dialog with OK.
                session.Click("FillCreditsData", WorkplaceSession.Press("OK"));
                DataRow credit = Result(session, "Банк");
                // For credit 1: 800 = 1000 drawn − 200 repaid. It stays 800 into Y+1, then 800 −
                // 300 = 500 at the start of Y+2 and 500 − 500 = 0 at the start of Y+3. Interest
                // comes from the paid fact (40) and the plans (80 and 50).
                Assert.Equal(new[] { 800m, 40m, 800m, 800m, 500m, 0m, 0m, 80m, 50m, 0m },
                    new[] { "DbtCrrntYrStrt", "IntrstCrrntYrStrt", "DbtCrrntYrDate", "DbtNxtYrStrt", "DbtNxtYrStrt2", "DbtNxtYrStrt3", "DbtNxtYrEnd3", "IntrstNxtYr", "IntrstNxtYr2", "IntrstNxtYr3" }
                        .Select(c => Convert.ToDecimal(credit[c])));
                // The planned credit of 600 at 8% from 1 March for a year: interest to the end of
                // next year, then from 1 January to its end; its debt stands at the end of next year only.
                DataRow planned = Result(session, "Кредиты банков на покрытие дефицита");
                // The day counts of Y+1 and Y+2 keep the expected interest right when either year
                // is a leap year.
                int nextDays = DateTime.IsLeapYear(Y + 1) ? 366 : 365, lastDays = DateTime.IsLeapYear(Y + 2) ? 366 : 365;
                Assert.Equal(new DateTime(Y + 2, 3, 1), Convert.ToDateTime(planned["EndDate"]));
                Assert.Equal(new[] { 0m, 600m, 0m }, new[] { "DbtNxtYrStrt", "DbtNxtYrStrt2", "DbtNxtYrStrt3" }.Select(c => Convert.ToDecimal(planned[c])));
                // The interval from 1 March to 31 December is 305 days, with no extra day added.
                // In a 365-day year that gives 600 × 8 × 305 / 100 / 365 ≈ 40.1096.
                Assert.Equal(Math.Round(600m * 8 * (new DateTime(Y + 1, 12, 31) - new DateTime(Y + 1, 3, 1)).Days / 100 / nextDays, 4), Math.Round(Convert.ToDecimal(planned["IntrstNxtYr"]), 4));
                // The last year counts both ends: 1 January to 1 March is 59 days, plus 1 gives 60
                // in an ordinary year, so 600 × 8 × 60 / 100 / 365 ≈ 7.8904. Rounding both sides
                // to 4 places absorbs differences in the last decimals.
                Assert.Equal(Math.Round(600m * 8 * ((new DateTime(Y + 2, 3, 1) - new DateTime(Y + 2, 1, 1)).Days + 1) / 100 / lastDays, 4), Math.Round(Convert.ToDecimal(planned["IntrstNxtYr2"]), 4));

                // The planned credit goes to the credits of the variant with its plans.
                session.Click("TransfertCredits", WorkplaceSession.Press("OK"));
                // Only the transferred credit has an ID above the two seeded ones. Single fails if
                // the transfer added no credit or several.
                DataRow added = session.Query("select * from f_S_Creditincome where ID > 2").Rows.Cast<DataRow>().Single();
                Assert.Equal(5, Convert.ToInt32(added["RefVariant"]));
                Assert.Equal(600m, Convert.ToDecimal(added["Sum"]));
                Assert.Equal(new DateTime(Y + 1, 3, 1), Convert.ToDateTime(added["StartDate"]));
                // The full 600 has to be planned both as attraction and as repayment; for the
                // service plans the test only requires that rows exist.
                Assert.Equal(600m, Convert.ToDecimal(session.Query("select sum(Sum) from t_S_PlanAttractCI where RefCreditInc = ?", added["ID"]).Rows[0][0]));
                Assert.Equal(600m, Convert.ToDecimal(session.Query("select sum(Sum) from t_S_PlanDebtCI where RefCreditInc = ?", added["ID"]).Rows[0][0]));
                Assert.NotEmpty(session.Query("select * from t_S_PlanServiceCI where RefCreditInc = ?", added["ID"]).Rows);

                // Saved under a name typed in the dialog.
                session.Click("SaveData", WorkplaceSession.Fill("CalcComment", "Оценка"), WorkplaceSession.Press("OK"));
                // One parameter row per period (4), and one result row per creditor line: the two
                // banks and the planned credit (3).
                Assert.Equal(4, session.Query("select * from f_S_ParametrsEstimt where CalcComment = 'Оценка' and RefVariant = 5").Rows.Count);
                Assert.Equal(3, session.Query("select * from f_S_EstimtDbtServ where CalcComment = 'Оценка' and RefVariant = 5").Rows.Count);

                // The report of the results: bank credits by currency with their subtotal.
                session.Click("ReportExpenceValuation", WorkplaceSession.Press("OK"));
                ISheet sheet;
                // LastReport returns the path of the latest report file written under that title.
                using (FileStream stream = File.OpenRead(WorkplaceSession.LastReport("Отчет по оценке расходов на обслуживание долга")))
                    sheet = WorkbookFactory.Create(stream).GetSheetAt(0);
                // Rows 4 to 6 of the first sheet hold the creditor names in this order, and the
                // next row holds their subtotal.
                Assert.Equal(new[] { "Банк 2", "Кредиты банков на покрытие дефицита", "Банк" }, new[] { 4, 5, 6 }.Select(r => sheet.GetRow(r).GetCell(0).StringCellValue));
                Assert.Equal("500", sheet.GetRow(6).GetCell(12).StringCellValue);
                // The cells are compared as text, so the report writes column 12 as strings: 500
                // for credit 1's row and 1600 for the subtotal.
                Assert.Equal("1600", sheet.GetRow(7).GetCell(12).StringCellValue);
                // The view's own button fills the office report of the same tables.
                session.Click("CreateReport", WorkplaceSession.Press("OK"));

                // New data clears the results; the saved calculation comes back from the list.
                Calculations(session).SelectedIndex = 0;
                Assert.Empty(WorkplaceSession.Shown(ViewGrid(session, "ugeContracts")).Rows);
                Calculations(session).SelectedIndex = 1;
                Assert.Equal(800m, Convert.ToDecimal(Result(session, "Банк")["DbtNxtYrStrt"]));
                Assert.True(Convert.ToBoolean(Period(session, Y + 1).Cells["CreditCase"].Value));

                // Clearing deletes the saved calculation and takes it off the list.
                session.Click("btnClearData");
                Assert.Empty(session.Query("select * from f_S_EstimtDbtServ").Rows);
                Assert.Empty(session.Query("select * from f_S_ParametrsEstimt").Rows);
                // Only the new-data entry is left on the list.
                Assert.Equal(new[] { "Новые данные для расчета" }, Calculations(session).Items.Cast<string>());
            }
        }

        [Fact]
        public void ACalculationSavedUnderANameWithACommaComesBackAndAFailedResaveKeepsIt()
        {
            using (WorkplaceSession session = NewSession())
            {
                // A name holding a comma has to survive the round trip through the list. Selecting
                // index 0 and then 1 reloads it, and the 800 debt shows it came back.
                session.Click("FillCreditsData", WorkplaceSession.Press("OK"));
                session.Click("SaveData", WorkplaceSession.Fill("CalcComment", "Оценка, вариант 1"), WorkplaceSession.Press("OK"));
                Calculations(session).SelectedIndex = 0;
                Calculations(session).SelectedIndex = 1;
                Assert.Equal(800m, Convert.ToDecimal(Result(session, "Банк")["DbtNxtYrStrt"]));

                // Saving again under that name the same day replaces it; when writing the results
                // fails, the saved calculation stays whole.
                Func<string> saved = () => string.Join(",", session.Query("select ID from f_S_ParametrsEstimt union all select ID from f_S_EstimtDbtServ").Rows.Cast<DataRow>().Select(r => r[0]));
                // The ID list joins the IDs of all saved parameter and result rows. Equal strings
                // before and after the failed save show that no row was deleted or added.
                string before = saved();
                // The estimate is filled again before the resave so that there are results to
                // write.
                session.Click("FillCreditsData", WorkplaceSession.Press("OK"));
                // The SQLite trigger aborts every insert into the results table, so the resave
                // fails part way through.
                session.Exec("create trigger t before insert on f_S_EstimtDbtServ begin select raise(abort, 'closed'); end");
                // The failure has to surface as an exception from the click.
                Assert.ThrowsAny<Exception>(() => session.Click("SaveData", WorkplaceSession.Fill("CalcComment", "Оценка, вариант 1")));
                Assert.Equal(before, saved());
            }
        }

        [Fact]
        public void RefinancingReplacesTheDueDebtAndReducesTheBankCreditAndABudgetCreditCountsFromItsOwnDate()
        {
            using (WorkplaceSession session = NewSession())
            {
                UltraGridEx parameters = ViewGrid(session, "ugeCalculationParams");
                UltraGridRow next = Period(session, Y + 1), later = Period(session, Y + 2);
                // Only credit 2 has status 5 and falls due in Y+1, so RefinancingVolume is its
                // 500. Credit 1's planned repayment of 300 does not count.
                Tick(parameters, next, "CreditCase");
                Tick(parameters, next, "RefinancingCase");
                Tick(parameters, later, "BudgetCase");
                // The volumes: the debt of the credits due next year, the planned borrowings.
                Assert.Equal(new[] { 500m, 600m }, new[] { "RefinancingVolume", "CreditVolume" }.Select(c => Convert.ToDecimal(next.Cells[c].Value)));
                // BudgetVolume takes the 300 of budget credits planned for Y+2.
                Assert.Equal(300m, Convert.ToDecimal(later.Cells["BudgetVolume"].Value));
                // Here the date cells are set directly as DateTime values instead of being typed
                // as text.
                next.Cells["CreditDate"].Value = new DateTime(Y + 1, 3, 1);
                next.Cells["CreditPercent"].Value = 8m;
                later.Cells["BudgetDate"].Value = new DateTime(Y + 2, 4, 1);
                later.Cells["BudgetPercent"].Value = 3m;

                session.Click("FillCreditsData", WorkplaceSession.Press("OK"));
                // The day count of Y+1 keeps the expected interest right in a leap year.
                int nextDays = DateTime.IsLeapYear(Y + 1) ? 366 : 365;
                // The bank credit is what refinancing leaves of the borrowing.
                Assert.Equal(100m, Convert.ToDecimal(Result(session, "Кредиты банков на покрытие дефицита")["Sum"]));
                // The due debt of 500 is borrowed again for a year from its due date at the bank rate.
                DataRow refinancing = Result(session, "На рефинансирование договора К-2 от " + new DateTime(Y - 1, 1, 10).ToShortDateString());
                // The refinancing credit is the full 500 and runs one year from the Jun 30 due
                // date. Its debt stands only at the start of Y+2.
                Assert.Equal(500m, Convert.ToDecimal(refinancing["Sum"]));
                Assert.Equal(new DateTime(Y + 2, 6, 30), Convert.ToDateTime(refinancing["EndDate"]));
                Assert.Equal(new[] { 0m, 500m, 0m }, new[] { "DbtNxtYrStrt", "DbtNxtYrStrt2", "DbtNxtYrStrt3" }.Select(c => Convert.ToDecimal(refinancing[c])));
                // From 30 June to 31 December is 184 days. At the 8% CreditPercent of Y+1 in an
                // ordinary year: 500 × 8 × 184 / 100 / 365 ≈ 20.1644.
                Assert.Equal(Math.Round(500m * 8 * 184 / 100 / nextDays, 4), Math.Round(Convert.ToDecimal(refinancing["IntrstNxtYr"]), 4));
                // The budget credit of 300 for a year from 1 April in two years: a debt at the end of that year only.
                DataRow budget = Result(session, "Бюджетный кредит на покрытие дефицита");
                // The debt stands only at the start of Y+3 and is gone by its end.
                Assert.Equal(new[] { 0m, 0m, 300m, 0m }, new[] { "DbtNxtYrStrt", "DbtNxtYrStrt2", "DbtNxtYrStrt3", "DbtNxtYrEnd3" }.Select(c => Convert.ToDecimal(budget[c])));
                // From 1 April to 31 December is 274 days: 300 × 3 × 274 / 100 / 365 ≈ 6.7562 in
                // an ordinary year.
                Assert.Equal(Math.Round(300m * 3 * (new DateTime(Y + 2, 12, 31) - new DateTime(Y + 2, 4, 1)).Days / 100 / (DateTime.IsLeapYear(Y + 2) ? 366 : 365), 4),
                    Math.Round(Convert.ToDecimal(budget["IntrstNxtYr2"]), 4));
            }
        }

        [Fact]
        public void EachCreditRefinancedInTheThirdPeriodPaysInterestOnItsOwnDebt()
        {
            // Two more status 5 credits fall due in Y+2: 400 to the first bank, due May 31, and
            // 200 to the second, due Sep 30. Both are fully drawn.
            using (WorkplaceSession session = NewSession(
                "insert into f_S_Creditincome (ID, RefVariant, RefSTypeCredit, RefSStatusPlan, RefOKV, RefOrganizations, Num, StartDate, EndDate, Sum, CreditPercent) " +
                "values (3, 5, 0, 5, -1, 1, 'К-3', '" + (Y - 1) + "-02-01', '" + (Y + 2) + "-05-31', 400, 9), (4, 5, 0, 5, -1, 2, 'К-4', '" + (Y - 1) + "-02-01', '" + (Y + 2) + "-09-30', 200, 9)",
                "insert into t_S_FactAttractCI (ID, RefCreditInc, FactDate, Sum) values (3, 3, '" + (Y - 1) + "-02-01', 400), (4, 4, '" + (Y - 1) + "-02-01', 200)"))
            {
                UltraGridRow third = Period(session, Y + 2);
                Tick(ViewGrid(session, "ugeCalculationParams"), third, "RefinancingCase");
                // The Y+2 volume sums only the debts due that year: 400 + 200 = 600. Credit 2's
                // 500 falls in Y+1 and is left out.
                Assert.Equal(600m, Convert.ToDecimal(third.Cells["RefinancingVolume"].Value));
                // The period's CreditPercent is the rate the refinancing credits get.
                third.Cells["CreditPercent"].Value = 10m;

                session.Click("FillCreditsData", WorkplaceSession.Press("OK"));
                // Each is borrowed again for a year from its due date: the last year pays interest
                // from 1 January to the new due date on its own debt.
                foreach (DateTime due in new[] { new DateTime(Y + 3, 5, 31), new DateTime(Y + 3, 9, 30) })
                {
                    // Refinancing rows share a name prefix, so each is picked out by its new due
                    // date.
                    DataRow refinancing = WorkplaceSession.Shown(ViewGrid(session, "ugeContracts")).Rows.Cast<DataRow>()
                        .Single(r => r["Creditor"].ToString().StartsWith("На рефинансирование") && Convert.ToDateTime(r["EndDate"]) == due);
                    // For the May 31 date in an ordinary year there are 150 days from January 1,
                    // plus 1 gives 151. With a Sum of 400 that is 400 × 10 × 151 / 100 / 365 ≈
                    // 16.548, checked within 0.001.
                    Assert.Equal(Convert.ToDouble(refinancing["Sum"]) * 10 * ((due - new DateTime(Y + 3, 1, 1)).Days + 1) / 100 / (DateTime.IsLeapYear(Y + 3) ? 366 : 365),
                        Convert.ToDouble(refinancing["IntrstNxtYr3"]), 0.001);
                }
            }
        }

        [Fact]
        public void AForeignCreditToRefinanceCountsInRoublesAtThePeriodsRate()
        {
            // Adds currency ID 7 (code 840) and credit 3 in that currency, due in Y+1. It was
            // drawn as 9000 in roubles and 100 in the currency.
            using (WorkplaceSession session = NewSession(
                "insert into d_OKV_Currency (ID, Code, CodeLetter) values (7, 840, 'USD')",
                "insert into f_S_Creditincome (ID, RefVariant, RefSTypeCredit, RefSStatusPlan, RefOKV, RefOrganizations, Num, StartDate, EndDate, Sum, CreditPercent) " +
                "values (3, 5, 0, 5, 7, 2, 'К-3', '" + (Y - 1) + "-02-01', '" + (Y + 1) + "-05-31', 9000, 5)",
                "insert into t_S_FactAttractCI (ID, RefCreditInc, FactDate, Sum, CurrencySum) values (3, 3, '" + (Y - 1) + "-02-01', 9000, 100)"))
            {
                UltraGridRow next = Period(session, Y + 1);
                // The period's rate is set before the tick so that the volume is computed with it.
                next.Cells["USDExchR"].Value = 90m;
                // A message box on the way (the currency looked up by its ID among codes) fails the test.
                session.Run(() => Tick(ViewGrid(session, "ugeCalculationParams"), next, "RefinancingCase"));
                // 500 from credit 2 plus 100 × 90 = 9500. The 9000 rouble sum of the fact does not
                // count.
                Assert.Equal(500m + 100 * 90m, Convert.ToDecimal(next.Cells["RefinancingVolume"].Value));
            }
        }
    }
}
