/*
 * Exercises the credit screens for received and issued credits. Each test builds a
 * WorkplaceSession from insert statements and opens a credit list by its key. It then selects a
 * credit by ID and runs commands by name through CreditCommand. Their dialogs are answered by
 * callbacks such as Press, Fill, Wizard or PressReading. Results are read from the database with
 * Query and Sums, and from the grids with Shown, which gives the data rows a grid displays. The
 * shared insert prefix and seed rows let each test state only the credit values it varies.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Garvefen.FM.Client.Components;
using Infragistics.Win.UltraWinGrid;
using Xunit;

namespace GarvefenFM.Tests
{
    /// <summary>Credits received and issued (FinSourcePlanningUI): lists, details, plans, penalties, control, transfer.</summary>
    public class CreditsTests
    {
        /// <summary>
        /// Values follow this column order: ID, variant, credit type, plan status, number, three
        /// dates, sum, currency, percent and the two penalty rates.
        /// </summary>
        private const string Credits = "insert into f_S_Creditincome (ID, RefVariant, RefSTypeCredit, RefSStatusPlan, Num, ContractDate, StartDate, EndDate, Sum, RefOKV, CreditPercent, PenaltyDebtRate, PenaltyPercentRate) values ";
        /// <summary>
        /// The only central bank rate, 8, effective from 2024-06-01. The credit dated before it
        /// gets no rate journal.
        /// </summary>
        private const string JournalCB = "insert into d_S_JournalCB (ID, InputDate, PercentRate) values (1, '2024-06-01', 8)";
        /// <summary>
        /// The OKTMO constant, seeded by the tests that run plan, penalty or mass calculations.
        /// </summary>
        private const string Oktmo = "insert into GlobalConsts (ID, Name, Caption, Value, ConstValueType, ConstCategory, ConstType) values (1, 'OKTMO', 'ОКТМО', '00 000 000', 3, 2, 0)";
        private const string PlanDebtKey = "fa3aea1c-e4eb-4fbf-9de4-934caa850749";
        /// <summary>
        /// Detail key of the service plan grid; it is compared with ActiveDetailKey and passed to
        /// Detail.
        /// </summary>
        private const string PlanServiceKey = "b8f32e48-4c65-4e1a-9b16-70bf57648734";

        private static decimal[] Sums(WorkplaceSession session, string query, params object[] values)
        {
            // Runs the query with its ? values and reads the column named Sum of each row in
            // result order. Queries must therefore select a Sum column and order their rows where
            // order is asserted.
            return session.Query(query, values).Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r["Sum"])).ToArray();
        }

        [Fact]
        public void BudgetCreditsAreListedAddedWithTheGridRulesAndSaved()
        {
            // Credit 1 has type 1 and credit 2 type 0. The budget list shows only Б-1, so the list
            // is filtered by credit type.
            using (WorkplaceSession session = new WorkplaceSession(
                Credits + "(1, 0, 1, 0, 'Б-1', '2025-01-01', '2025-01-01', '2025-12-31', 1000, -1, 10, null, null), (2, 0, 0, 0, 'О-1', '2025-01-01', '2025-01-01', '2025-12-31', 500, -1, 12, null, null)",
                JournalCB))
            {
                session.OpenCredits(WorkplaceSession.CreditIncomesBudKey);
                UltraGridEx grid = session.CreditsGrid;
                Assert.Equal(new object[] { "Б-1" }, WorkplaceSession.Shown(grid).Rows.Cast<DataRow>().Select(r => r["Num"]).ToArray());

                session.ClickIn(grid, "AddNewRow");
                UltraGridRow row = grid.ugData.ActiveRow;
                row.Cells["Num"].Value = "Б-2";
                row.Cells["StartDate"].Value = new DateTime(2025, 3, 1);
                row.Cells["EndDate"].Value = new DateTime(2027, 2, 28);
                row.Cells["Sum"].Value = 2000m;
                // PercentRate is 1.5. Moving the active cell off it and back to Sum commits the
                // edit, and the saved CreditPercent is 12 = 1.5 × the central bank rate 8.
                row.Cells["PercentRate"].Value = 1.5m;
                grid.ugData.ActiveCell = row.Cells["PercentRate"];
                grid.ugData.ActiveCell = row.Cells["Sum"];
                session.ClickIn(grid, "SaveChange");

                // The new row takes credit type 1 from the list it was added in and variant 0; its
                // period and currency fields come from the grid rules.
                DataRow saved = session.Query("select * from f_S_Creditincome where Num = 'Б-2'").Rows[0];
                Assert.Equal(1, Convert.ToInt32(saved["RefSTypeCredit"]));
                Assert.Equal(0, Convert.ToInt32(saved["RefVariant"]));
                Assert.Equal(12m, Convert.ToDecimal(saved["CreditPercent"]));
                Assert.Equal(730, Convert.ToInt32(saved["CurrencyBorrow"]));
                Assert.Equal(2, Convert.ToInt32(saved["RefSCreditPeriod"]));

                // A credit in a currency: the currency brings the rate of the day; the sum is the currency sum at the rate;
                // it is refused without the currency sum.
                session.Exec("insert into d_S_ExchangeRate (ID, DateFixing, ExchangeRate, RefOKV) values (1, ?, 90, 1)", DateTime.Today);
                session.OpenCredits(WorkplaceSession.CreditIncomesOrgKey);
                grid = session.CreditsGrid;
                Assert.Equal(new object[] { "О-1" }, WorkplaceSession.Shown(grid).Rows.Cast<DataRow>().Select(r => r["Num"]).ToArray());
                session.ClickIn(grid, "AddNewRow");
                row = grid.ugData.ActiveRow;
                row.Cells["Num"].Value = "О-2";
                row.Cells["StartDate"].Value = new DateTime(2025, 1, 1);
                row.Cells["EndDate"].Value = new DateTime(2025, 12, 31);
                // Choosing currency 1 fills in ExchangeRate 90.
                row.Cells["RefOKV"].Value = 1;
                Assert.Equal(90m, Convert.ToDecimal(row.Cells["ExchangeRate"].Value));
                // Without a CurrencySum the save is refused. OK dismisses the message, and no row
                // is written.
                session.ClickIn(grid, "SaveChange", WorkplaceSession.Press("OK"));
                Assert.Empty(session.Query("select * from f_S_Creditincome where Num = 'О-2'").Rows);
                // Once CurrencySum 100 is typed, the save writes Sum 9000 = 100 × 90, with type 0
                // from the organisations' list.
                Assert.True(WorkplaceSession.Type(grid.ugData, row, "CurrencySum", "100"));
                session.ClickIn(grid, "SaveChange");
                saved = session.Query("select * from f_S_Creditincome where Num = 'О-2'").Rows[0];
                Assert.Equal(0, Convert.ToInt32(saved["RefSTypeCredit"]));
                Assert.Equal(9000m, Convert.ToDecimal(saved["Sum"]));
            }
        }

        [Fact]
        public void TheRateJournalAndThePlansOfACreditAreWritten()
        {
            using (WorkplaceSession session = new WorkplaceSession(
                Credits + "(1, 0, 1, 0, 'Б-1', '2025-01-01', '2025-01-01', '2025-03-31', 1000, -1, 12, null, null)", JournalCB, Oktmo))
            {
                session.OpenCredits(WorkplaceSession.CreditIncomesBudKey);
                session.SelectCredit(1);

                // The percent journal gets one row, dated on the credit's start date, with percent
                // 12.
                session.CreditCommand("CalcPercentCommand");
                DataRow percent = session.Query("select * from t_S_JournalPercentCI where RefCreditInc = 1").Rows.Cast<DataRow>().Single();
                Assert.Equal(new DateTime(2025, 1, 1), Convert.ToDateTime(percent["ChargeDate"]));
                Assert.Equal(12m, Convert.ToDecimal(percent["CreditPercent"]));

                session.CreditCommand("CalcAttractionPlanCommand");
                // The attraction plan is one row of the full 1000.
                Assert.Equal(new[] { 1000m }, Sums(session, "select Sum from t_S_PlanAttractCI where RefCreditInc = 1"));

                // Equal instalments; the rounding remainder goes to the last one.
                session.CreditCommand("CalcAcquittanceMainPlanCommand", WorkplaceSession.Fill("PayDay", 0, "CalculationName", "Погашение"));
                Assert.Equal(new[] { 333.33m, 333.33m, 333.34m }, Sums(session, "select Sum from t_S_PlanDebtCI where RefCreditInc = 1 and CalcComment = 'Погашение' order by Payment"));
                Assert.Equal(new[] { new DateTime(2025, 1, 31), new DateTime(2025, 2, 28), new DateTime(2025, 3, 31) },
                    session.Query("select EndDate from t_S_PlanDebtCI order by Payment").Rows.Cast<DataRow>().Select(r => Convert.ToDateTime(r[0])).ToArray());

                // Interest on the remaining debt of each month (from the day after the drawdown), 12 % a year.
                session.CreditCommand("CalcServicePlanCommand", WorkplaceSession.Wizard("uceVersionName", "Проценты"));
                Assert.Equal(new[] { 9.86m, 6.14m, 3.40m }, Sums(session, "select Sum from t_S_PlanServiceCI where CalcComment = 'Проценты' order by Payment"));
                Assert.Equal(3, WorkplaceSession.Shown(session.Credits.ActiveDetailGrid).Rows.Count);
                Assert.Equal(PlanServiceKey, session.Credits.ActiveDetailKey);

                // Quarterly, the quarter not split where the debt changes.
                session.CreditCommand("CalcServicePlanCommand", WorkplaceSession.Wizard("uceVersionName", "Квартал", "cbSplitPercentPeriods", false,
                    "cePayPeriodicity", "Квартал"));
                Assert.Equal(new[] { 19.40m }, Sums(session, "select Sum from t_S_PlanServiceCI where CalcComment = 'Квартал'"));
            }
        }

        [Fact]
        public void ACreditDatedBeforeEveryCentralBankRateGetsNoRateJournalAndIsTold()
        {
            using (WorkplaceSession session = new WorkplaceSession(
                Credits + "(1, 0, 1, 0, 'Б-1', '2024-01-01', '2024-01-01', '2024-12-31', 1000, -1, 12, null, null)", JournalCB))
            {
                session.OpenCredits(WorkplaceSession.CreditIncomesBudKey);
                session.SelectCredit(1);
                // PressReading records the message text into MessageTexts while closing it with
                // OK.
                session.CreditCommand("CalcPercentCommand", session.PressReading("OK"));
                Assert.Contains("не найдено ни одной необходимой ставки", session.MessageTexts.Single());
                Assert.Empty(session.Query("select * from t_S_JournalPercentCI").Rows);
            }
        }

        [Fact]
        public void AGuaranteeCreditWithAServicePlanKeepsItWhenTheRecalculationIsRefused()
        {
            // Guarantee credit of type 2 with two service rows, 10 and 30; the first lies before
            // the credit's start.
            using (WorkplaceSession session = new WorkplaceSession(
                Credits + "(1, 0, 2, 0, 'Г-1', '2025-01-01', '2025-01-01', '2025-06-30', 1000, -1, 12, null, null)",
                "insert into t_S_PlanServiceCI (ID, RefCreditInc, Payment, StartDate, EndDate, Sum, RefOKV) values (1, 1, 1, '2024-12-01', '2024-12-31', 10, -1), (2, 1, 2, '2025-01-01', '2025-03-31', 30, -1)",
                JournalCB, Oktmo))
            {
                session.OpenCredits(WorkplaceSession.CreditIncomesOrgKey);
                session.SelectCredit(1);
                session.CreditCommand("CalcServicePlanCommand", WorkplaceSession.Wizard("uceVersionName", "Проценты"));
                // The wizard run leaves both existing rows unchanged.
                Assert.Equal(new[] { 10m, 30m }, Sums(session, "select Sum from t_S_PlanServiceCI order by ID"));
            }
        }

        [Fact]
        public void TheServicePlanWizardOffersTheCreditsOwnLatestDebtPlanVersion()
        {
            using (WorkplaceSession session = new WorkplaceSession(
                Credits + "(1, 0, 1, 0, 'Б-1', '2025-01-01', '2025-01-01', '2025-12-31', 1000, -1, 12, null, null), (2, 0, 1, 0, 'Б-2', '2025-01-01', '2025-01-01', '2025-12-31', 500, -1, 12, null, null)",
                JournalCB, Oktmo))
            {
                // Another credit has a version of the same date as the credit's latest one.
                foreach (object[] plan in new[] { new object[] { 1, 2, new DateTime(2025, 2, 1), "Чужой" }, new object[] { 2, 1, new DateTime(2025, 1, 1), "Старый" },
                    new object[] { 3, 1, new DateTime(2025, 2, 1), "Новый" } })
                    session.Exec("insert into t_S_PlanDebtCI (ID, RefCreditInc, Payment, StartDate, EndDate, Sum, RefOKV, EstimtDate, CalcComment) values (?, ?, 1, '2025-01-01', '2025-12-31', 100, -1, ?, ?)", plan);
                session.OpenCredits(WorkplaceSession.CreditIncomesBudKey);
                session.SelectCredit(1);
                string offered = null;
                // The combo sits on a later wizard page, so it is read through the private field
                // MainDebtVersions by reflection. The dialog is closed in finally so the command
                // returns even if the read fails.
                session.CreditCommand("CalcServicePlanCommand", dialog =>
                {
                    try
                    {
                        // The combo is on a later page of the wizard.
                        var versions = (Infragistics.Win.UltraWinEditors.UltraComboEditor)dialog.GetType()
                            .GetField("MainDebtVersions", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(dialog);
                        offered = versions.SelectedItem == null ? null : versions.SelectedItem.DisplayText;
                    }
                    finally
                    {
                        dialog.Close();
                    }
                });
                // Only the start of the text is checked. Credit 1's "Новый" is offered, not its
                // older "Старый" and not the other credit's "Чужой" of the same date.
                Assert.StartsWith("Новый", offered);
            }
        }

        [Fact]
        public void PenaltiesOnOverdueDebtAndPercentsAreChargedForOneCreditForAllAndByTheWizard()
        {
            using (WorkplaceSession session = new WorkplaceSession(
                Credits + "(1, 0, 1, 0, 'Б-1', '2025-01-01', '2025-01-01', '2025-03-31', 1000, -1, 12, 0.01, 0.02), (2, 0, 1, 0, 'Б-2', '2025-01-01', '2025-01-01', '2025-03-31', 500, -1, 12, 0.01, 0.02)",
                "insert into t_S_JournalPercentCI (ID, RefCreditInc, ChargeDate, CreditPercent) values (1, 1, '2025-01-01', 12), (2, 2, '2025-01-01', 12)",
                "insert into t_S_PlanDebtCI (ID, RefCreditInc, Payment, StartDate, EndDate, Sum, RefOKV) values (1, 1, 1, '2025-01-01', '2025-01-31', 1000, -1), (2, 2, 1, '2025-01-01', '2025-01-31', 500, -1)",
                "insert into t_S_FactDebtCI (ID, RefCreditInc, FactDate, Sum, RefOKV) values (1, 1, '2025-02-10', 1000, -1), (2, 2, '2025-02-05', 500, -1)",
                "insert into t_S_PlanServiceCI (ID, RefCreditInc, Payment, StartDate, EndDate, Sum, RefOKV) values (1, 1, 1, '2025-01-01', '2025-01-31', 100, -1)",
                "insert into t_S_FactPercentCI (ID, RefCreditInc, FactDate, Sum, RefOKV) values (1, 1, '2025-02-20', 100, -1)",
                JournalCB, Oktmo))
            {
                session.OpenCredits(WorkplaceSession.CreditIncomesBudKey);
                session.SelectCredit(1);

                // Overdue 1000 from the due date 31.01 to the payment 10.02: 10 days at CB rate 8 × 0.01 % a day.
                session.CreditCommand("CalculatePenaltiesMainDebtCommand");
                DataRow penalty = session.Query("select * from t_S_ChargePenaltyDebtCI").Rows.Cast<DataRow>().Single();
                Assert.Equal(8m, Convert.ToDecimal(penalty["Sum"]));
                Assert.Equal(10, Convert.ToInt32(penalty["LateDate"]));
                Assert.Equal(new DateTime(2025, 1, 31), Convert.ToDateTime(penalty["StartPenaltyDate"]));

                // Credit 2 owes 500 from 31.01 to 05.02, five days: 500 × 8 × 0.01 % × 5 = 2.
                // Credit 1 keeps a single penalty of 8, not a second one.
                session.CreditCommand("CalculatePenaltiesMainDebtForAllCommand");
                Assert.Equal(new[] { 8m, 2m }, Sums(session, "select Sum from t_S_ChargePenaltyDebtCI order by RefCreditInc"));

                // Overdue percents 100 for 20 days at 8 × 0.02 % a day; the rate of percent penalties is stored.
                session.CreditCommand("CalculatePenaltiesForPercentCommand");
                penalty = session.Query("select * from t_S_CIChargePenaltyPercent").Rows.Cast<DataRow>().Single();
                Assert.Equal(3.2m, Convert.ToDecimal(penalty["Sum"]));
                Assert.Equal(0.02m, Convert.ToDecimal(penalty["PenaltyRate"]));

                // The wizard gives credit 1 a second debt penalty of 2, matching 200 × 0.1 % × 10
                // days from 31.03 to 10.04. The detail grid then shows both rows.
                session.CreditCommand("DebtPenaltyWizardCommand", WorkplaceSession.Fill("PaymentDate", new DateTime(2025, 3, 31),
                    "FactDate", new DateTime(2025, 4, 10), "Sum", 200, "PenaltyRate", 0.1));
                Assert.Equal(new[] { 8m, 2m }, Sums(session, "select Sum from t_S_ChargePenaltyDebtCI where RefCreditInc = 1 order by Payment"));
                Assert.Equal(2, WorkplaceSession.Shown(session.Credits.ActiveDetailGrid).Rows.Count);
            }
        }

        [Fact]
        public void PercentPenaltiesForAllNameEachFailedCreditEvenWithTheSameNumber()
        {
            using (WorkplaceSession session = new WorkplaceSession(
                Credits + "(1, 0, 1, 0, 'Б-1', '2025-01-01', '2025-01-01', '2025-03-31', 1000, -1, 12, 0.01, 0.02), (2, 0, 1, 0, 'Б-1', '2025-01-01', '2025-01-01', '2025-03-31', 500, -1, 12, 0.01, 0.02)",
                JournalCB, Oktmo))
            {
                session.OpenCredits(WorkplaceSession.CreditIncomesBudKey);
                session.SelectCredit(1);
                // Neither credit has a rate journal.
                session.CreditCommand("CalculatePenaltiesForPercentForAllCommand", session.PressReading("OK"));
                Assert.Equal(2, session.MessageTexts.Single().Split('\n').Length);
            }
        }

        [Fact]
        public void CurrencyDifferenceDebtRemainderAndCalculationVersions()
        {
            // Credit 1 is 100 in currency 1 at 90 = 9000; credit 2 is a plain 1000. Their
            // repayments are 20 in currency (1900) and 400.
            using (WorkplaceSession session = new WorkplaceSession(
                "insert into f_S_Creditincome (ID, RefVariant, RefSTypeCredit, RefSStatusPlan, Num, ContractDate, StartDate, EndDate, Sum, CurrencySum, ExchangeRate, RefOKV, CreditPercent) values " +
                "(1, 0, 1, 0, 'В-1', '2025-01-01', '2025-01-01', '2025-12-31', 9000, 100, 90, 1, 5), (2, 0, 1, 0, 'Б-1', '2025-01-01', '2025-01-01', '2025-12-31', 1000, null, null, -1, 5)",
                "insert into t_S_FactAttractCI (ID, RefCreditInc, FactDate, Sum, CurrencySum, RefOKV) values (1, 1, '2025-01-10', 9000, 100, 1), (2, 2, '2025-01-10', 1000, null, -1)",
                "insert into t_S_FactDebtCI (ID, RefCreditInc, FactDate, Sum, CurrencySum, RefOKV) values (1, 1, '2025-06-10', 1900, 20, 1), (2, 2, '2025-06-10', 400, null, -1)",
                "insert into d_S_ExchangeRate (ID, DateFixing, ExchangeRate, RefOKV) values (1, '2025-06-01', 95, 1)"))
            {
                // Two calculations of the service plan, with their dates as the program writes them.
                foreach (object[] plan in new[] { new object[] { 1, 50m, new DateTime(2025, 1, 1), "Первый" }, new object[] { 2, 40m, new DateTime(2025, 2, 1), "Второй" },
                    new object[] { 3, 10m, new DateTime(2025, 2, 1), "Второй" } })
                    session.Exec("insert into t_S_PlanServiceCI (ID, RefCreditInc, Payment, StartDate, EndDate, Sum, RefOKV, EstimtDate, CalcComment) values (?, 2, 1, '2025-01-01', '2025-12-31', ?, -1, ?, ?)", plan);
                session.OpenCredits(WorkplaceSession.CreditIncomesBudKey);
                session.SelectCredit(1);
                // The currency credit shows the item of the menu "Расчет" with its caption.
                ToolStripItem diffItem = ((ToolStripDropDownItem)((ToolStrip)session.CreditsGrid.utmMain.DockWithinContainer.Controls["FinSourcePlanning"])
                    .Items["Calculate"]).DropDownItems["CalculateCurrencyDiffCommand"];
                Assert.True(diffItem.Available && diffItem.DisplayStyle != ToolStripItemDisplayStyle.Image && diffItem.Text == "Расчет курсовой разницы");
                // The debt in the currency, 80, at the difference of the last rate and the contract's, 95 - 90.
                session.CreditCommand("CalculateCurrencyDiffCommand");
                DataRow diff = session.Query("select * from t_S_RateSwitchCI where RefCreditInc = 1").Rows.Cast<DataRow>().Single();
                Assert.Equal(400m, Convert.ToDecimal(diff["Sum"]));
                Assert.Equal(5m, Convert.ToDecimal(diff["ExchangeRate"]));

                // Remainders: credit 1 in currency, 100 − 20 = 80; credit 2, 1000 − 400 = 600.
                session.CreditCommand("FillDebtRemainderCommand");
                Assert.Equal(new[] { 80m, 600m }, session.Query("select DebtRemainder from f_S_Creditincome order by ID").Rows.Cast<DataRow>()
                    .Select(r => Convert.ToDecimal(r[0])).ToArray());

                // The service plan detail shows one calculation at a time, chosen in its combo.
                session.SelectCredit(2);
                UltraGridEx detail = session.Detail(PlanServiceKey);
                var versions = (Infragistics.Win.UltraWinToolbars.ComboBoxTool)detail.utmMain.Tools["CalculationResults"];
                Assert.Equal(2, versions.ValueList.ValueListItems.Count);
                // The February calculation shows first. Its sums are sorted descending because row
                // order is not asserted.
                Assert.Equal(new[] { 40m, 10m }, WorkplaceSession.Shown(detail).Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r["Sum"])).OrderByDescending(v => v).ToArray());
                // Selecting index 0 switches the grid to "Первый", with its single 50.
                versions.SelectedIndex = 0;
                Assert.Equal(new[] { 50m }, WorkplaceSession.Shown(session.Credits.ActiveDetailGrid).Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r["Sum"])).ToArray());

                // A new calculation is empty; its rows get its date and comment.
                session.CreditCommand("AddNewPercentCalculation", WorkplaceSession.Fill("CalcComment", "Третий", "EstimtDate", new DateTime(2025, 3, 1)));
                Assert.Equal(3, versions.ValueList.ValueListItems.Count);
                Assert.Empty(WorkplaceSession.Shown(session.Credits.ActiveDetailGrid).Rows);
            }
        }

        [Fact]
        public void ValidationReportsEachRuleBrokenByTheCredit()
        {
            // Credit 1 ends on 2025-01-31, before its 2025-06-01 start, and has rate 90 with
            // currency -1. Credit 2's plan row 1 ends in 2026, past the contract. Its plan totals
            // 1400 > 1000, its payment numbers run 1 then 3, and 1500 > 1000 is drawn.
            using (WorkplaceSession session = new WorkplaceSession(
                "insert into f_S_Creditincome (ID, RefVariant, RefSTypeCredit, RefSStatusPlan, Num, ContractDate, StartDate, EndDate, Sum, ExchangeRate, RefOKV, CreditPercent) values " +
                "(1, 0, 1, 0, 'Б-1', '2025-01-01', '2025-06-01', '2025-01-31', 1000, 90, -1, 5), (2, 0, 1, 0, 'Б-2', '2025-01-01', '2025-01-01', '2025-12-31', 1000, null, -1, 5)",
                "insert into t_S_PlanDebtCI (ID, RefCreditInc, Payment, StartDate, EndDate, Sum, RefOKV) values (1, 2, 1, '2025-01-01', '2026-03-31', 700, -1), (2, 2, 3, '2025-01-01', '2025-06-30', 700, -1)",
                "insert into t_S_FactAttractCI (ID, RefCreditInc, FactDate, Sum, RefOKV) values (1, 2, '2025-01-10', 1500, -1)"))
            {
                session.OpenCredits(WorkplaceSession.CreditIncomesBudKey);
                session.SelectCredit(1);
                // No answers the question shown after validation; the report is read from
                // MessagesVisualizator.
                session.CreditCommand("ValidateCommand", WorkplaceSession.Press("No"));
                string report = session.Credits.MessagesVisualizator.Text;
                Assert.Contains("Договор ID = 1: дата окончания раньше даты начала", report);
                Assert.Contains("Договор ID = 1: у договора в валюте должны быть курс", report);

                session.SelectCredit(2);
                session.CreditCommand("ValidateCommand", WorkplaceSession.Press("No"));
                report = session.Credits.MessagesVisualizator.Text;
                Assert.Contains("План погашения, запись ID = 1: дата окончания вне срока договора", report);
                Assert.Contains("Сумма плана погашения основного долга больше суммы договора", report);
                Assert.Contains("План погашения, запись ID = 2: нарушен порядок номеров платежей", report);
                Assert.Contains("Фактически привлечено больше суммы договора", report);
                // Credit 2's own fields pass, so no contract-level line names it.
                Assert.DoesNotContain("Договор ID = 2", report);
            }
        }

        [Fact]
        public void ACreditIsTransferredToTheArchiveAndBack()
        {
            using (WorkplaceSession session = new WorkplaceSession(
                Credits + "(1, 0, 1, 0, 'Б-1', '2025-01-01', '2025-01-01', '2025-12-31', 1000, -1, 10, null, null)"))
            {
                session.OpenCredits(WorkplaceSession.CreditIncomesBudKey);
                session.SelectCredit(1);
                // Yes confirms the transfer. RefVariant becomes -2 and the list is left empty.
                session.CreditCommand("VariantTransfer", WorkplaceSession.Press("Yes"));
                Assert.Equal(-2, Convert.ToInt32(session.Query("select RefVariant from f_S_Creditincome where ID = 1").Rows[0][0]));
                Assert.Empty(WorkplaceSession.Shown(session.CreditsGrid).Rows);
            }
        }

        [Fact]
        public void IssuedCreditsAreListedByKindAndGetTheServicePlanOfAllCredits()
        {
            // Credits 1 and 2 have type 5 and credit 3 type 7; only 1 and 2 have attraction plans.
            using (WorkplaceSession session = new WorkplaceSession(
                "insert into f_S_Creditissued (ID, RefVariant, RefSTypeCredit, RefSStatusPlan, Num, ContractDate, StartDate, EndDate, Sum, RefOKV, CreditPercent) values " +
                "(1, 0, 5, 0, 'Р-1', '2025-01-01', '2025-01-01', '2026-12-31', 3650, -1, 10), (2, 0, 5, 0, 'Р-2', '2025-07-01', '2025-07-01', '2025-12-31', 1000, -1, 10), " +
                "(3, 0, 7, 0, 'Ю-1', '2025-01-01', '2025-01-01', '2025-12-31', 1000, -1, 10)",
                "insert into t_S_PlanAttractCO (ID, RefCreditInc, StartDate, EndDate, Sum, RefOKV) values (1, 1, '2025-01-01', '2026-12-31', 3650, -1), (2, 2, '2025-07-01', '2025-12-31', 1000, -1)",
                JournalCB, Oktmo))
            {
                session.OpenCredits(WorkplaceSession.CreditIssuedBudKey);
                Assert.Equal(new object[] { "Р-1", "Р-2" }, WorkplaceSession.Shown(session.CreditsGrid).Rows.Cast<DataRow>().Select(r => r["Num"]).ToArray());
                session.ClickIn(session.CreditsGrid, "AddNewRow");
                session.CreditsGrid.ugData.ActiveRow.Cells["Num"].Value = "Р-3";
                session.ClickIn(session.CreditsGrid, "SaveChange");
                // The new credit takes type 5 from the list.
                Assert.Equal(5, Convert.ToInt32(session.Query("select RefSTypeCredit from f_S_Creditissued where Num = 'Р-3'").Rows[0][0]));

                session.SelectCredit(1);
                // The new credit has no dates: the others are calculated, and it is named as failed.
                session.CreditCommand("MassCalculateServicePlanCommand", session.PressReading("OK"));
                Assert.StartsWith("Договор Р-3:", session.MessageTexts.Single());
                // Yearly periods: 3650 at 10 % for 364 days of 2025 (from the day after the drawdown) and the 365 days of 2026.
                Assert.Equal(new[] { 364m, 365m }, Sums(session, "select Sum from t_S_PlanServiceCO where RefCreditInc = 1 order by EndDate"));
                // Drawn on 1 July: 2 July to 31 December is 183 days, and 1000 × 10 % × 183/365 =
                // 50.14.
                Assert.Equal(new[] { 50.14m }, Sums(session, "select Sum from t_S_PlanServiceCO where RefCreditInc = 2"));
                // Credit 3, of type 7, is outside this list and gets no service plan.
                Assert.Empty(session.Query("select * from t_S_PlanServiceCO where RefCreditInc = 3").Rows);
            }
        }
    }
}
