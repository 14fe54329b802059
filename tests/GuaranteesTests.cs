/*
 * Exercises the guarantees-issued workplace end to end. Each test builds a WorkplaceSession from
 * SQL inserts, opens the guarantees list, selects a guarantee and runs its commands, answering the
 * dialogs a command raises with the Press, Fill or Wizard handlers passed along. It then reads the
 * tables the command wrote back through Query. The insert prefixes keep the seeds short: RefOKV -1
 * goes with rouble sums, and the currency guarantee carries a CurrencySum and an ExchangeRate.
 * Column turns a one-column result into two-place decimals, so the worked amounts in the comments
 * compare exactly.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;
using Infragistics.Win.UltraWinGrid;
using NPOI.SS.UserModel;
using Xunit;

namespace GarvefenFM.Tests
{
    /// <summary>Guarantees issued (FinSourcePlanningUI): list and guaranteed contract, plans, penalties, control, transfer and report.</summary>
    public class GuaranteesTests
    {
        /// <summary>
        /// A RefVariant of 0 puts a guarantee on the current list. Rows with -2 are left off it, as
        /// both the list test and the transfer test show.
        /// </summary>
        private const string Guarantees = "insert into f_S_Guarantissued (ID, RefVariant, RefSStatusPlan, Num, StartDate, EndDate, Sum, CurrencySum, ExchangeRate, RefOKV) values ";
        private const string Principal = "insert into t_S_PrincipalContrGrnt (ID, RefGrnt, Num, StartDate, EndDate, Sum, CurrencySum, ExchangeRate, RefOKV, CreditPercent, PenaltyDebtRate, PenaltyPercentRate) values ";
        /// <summary>
        /// The central bank rate of 8 used by the contract penalty calculations.
        /// </summary>
        private const string JournalCB = "insert into d_S_JournalCB (ID, InputDate, PercentRate) values (1, '2024-06-01', 8)";
        private const string Oktmo = "insert into GlobalConsts (ID, Name, Caption, Value, ConstValueType, ConstCategory, ConstType) values (1, 'OKTMO', 'ОКТМО', '00 000 000', 3, 2, 0)";

        private static decimal[] Column(WorkplaceSession session, string query)
        {
            // Math.Round defaults to rounding half to even. Each value is converted to decimal
            // first so integer and floating columns compare alike.
            return session.Query(query).Rows.Cast<DataRow>().Select(r => Math.Round(Convert.ToDecimal(r[0]), 2)).ToArray();
        }

        [Fact]
        public void AGuaranteeAndItsPrincipalContractAreAddedAndSaved()
        {
            using (WorkplaceSession session = new WorkplaceSession(
                Guarantees + "(1, 0, 0, 'Г-1', '2025-01-01', '2025-12-31', 1000, null, null, -1), (2, -2, 0, 'Г-0', '2024-01-01', '2024-12-31', 10, null, null, -1)"))
            {
                session.OpenGuarantees();
                UltraGridEx grid = session.GuaranteesGrid;
                Assert.Equal(new object[] { "Г-1" }, WorkplaceSession.Shown(grid).Rows.Cast<DataRow>().Select(r => r["Num"]).ToArray());

                // Rows are added and saved with the toolbar of the given grid, not the workplace
                // toolbar.
                session.ClickIn(grid, "AddNewRow");
                UltraGridRow row = grid.ugData.ActiveRow;
                row.Cells["Num"].Value = "Г-2";
                row.Cells["StartDate"].Value = new DateTime(2025, 3, 1);
                row.Cells["EndDate"].Value = new DateTime(2025, 3, 10);
                row.Cells["Sum"].Value = 500m;
                session.ClickIn(grid, "SaveChange");
                DataRow saved = session.Query("select * from f_S_Guarantissued where Num = 'Г-2'").Rows[0];
                // The registration date is filled with today's date on save.
                Assert.Equal(DateTime.Today, Convert.ToDateTime(saved["RegDate"]));
                // A start and end nine days apart give a period of 10, so both the first and the
                // last day are counted.
                Assert.Equal(10, Convert.ToInt32(saved["GuarantPeriod"]));
                Assert.Equal(0, Convert.ToInt32(saved["RefVariant"]));

                // A guarantee in a currency is refused without its currency sum.
                session.ClickIn(grid, "AddNewRow");
                row = grid.ugData.ActiveRow;
                row.Cells["Num"].Value = "Г-3";
                row.Cells["RefOKV"].Value = 1;
                row.Cells["ExchangeRate"].Value = 95m;
                // The save is refused because the currency sum is missing. The OK handler
                // dismisses the warning, and nothing is stored.
                session.ClickIn(grid, "SaveChange", WorkplaceSession.Press("OK"));
                Assert.Empty(session.Query("select * from f_S_Guarantissued where Num = 'Г-3'").Rows);
                // Type returns true once the grid accepts the typed sum. The second save then
                // stores it.
                Assert.True(WorkplaceSession.Type(grid.ugData, row, "CurrencySum", "100"));
                session.ClickIn(grid, "SaveChange");
                Assert.Equal(new[] { 100m }, Column(session, "select CurrencySum from f_S_Guarantissued where Num = 'Г-3'"));

                // The guaranteed contract is a detail of the guarantee.
                session.SelectGuarantee(Convert.ToInt32(saved["ID"]));
                // Picks the guarantee's detail grid by that key string.
                UltraGridEx detail = session.GuaranteeDetail("44ffbcd4-7dd7-455d-a871-0bc681dd6f51");
                session.ClickIn(detail, "AddNewRow");
                detail.ugData.ActiveRow.Cells["Num"].Value = "К-7";
                detail.ugData.ActiveRow.Cells["Sum"].Value = 400m;
                session.ClickIn(detail, "SaveChange");
                DataRow contract = session.Query("select * from t_S_PrincipalContrGrnt").Rows.Cast<DataRow>().Single();
                Assert.Equal(saved["ID"], contract["RefGrnt"]);
                // RefOKV was never set, yet the contract is stored with -1, the same value the
                // rouble guarantees carry.
                Assert.Equal(-1, Convert.ToInt32(contract["RefOKV"]));
            }
        }

        [Fact]
        public void ANewGuaranteeSavedIsChangedAndSavedAgain()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                session.OpenGuarantees();
                UltraGridEx grid = session.GuaranteesGrid;
                session.ClickIn(grid, "AddNewRow");
                grid.ugData.ActiveRow.Cells["Num"].Value = "Г-1";
                session.ClickIn(grid, "SaveChange");
                // The second save must update the row saved just before. The stored number is the
                // new one.
                grid.ugData.ActiveRow.Cells["Num"].Value = "Г-2";
                session.ClickIn(grid, "SaveChange");
                Assert.Equal("Г-2", session.Query("select Num from f_S_Guarantissued").Rows[0][0]);
            }
        }

        [Fact]
        public void ThePlansRateJournalAndBalanceOfGuaranteesInRoublesAndInACurrency()
        {
            using (WorkplaceSession session = new WorkplaceSession(
                Guarantees + "(1, 0, 0, 'Г-1', '2025-01-01', '2025-12-31', 1000, null, null, -1), (2, 0, 0, 'Г-2', '2025-01-01', '2025-12-31', 9000, 100, 90, 1)",
                Principal + "(1, 1, 'К-1', '2025-01-01', '2025-03-31', 1000, null, null, -1, 12, null, null), (2, 2, 'К-2', '2025-01-01', '2025-03-31', 9000, 100, 90, 1, 12, null, null)",
                "insert into t_S_FactAttractPrGrnt (ID, RefGrnt, FactDate, Sum, RefOKV) values (1, 1, '2025-01-01', 1000, -1)",
                "insert into t_S_FactDebtPrGrnt (ID, RefGrnt, FactDate, Sum, RefOKV) values (1, 1, '2025-02-01', 300, -1)",
                "insert into t_S_FactAttractGrnt (ID, RefGrnt, FactDate, Sum, RefOKV, RefTypSum) values (1, 1, '2025-03-01', 100, -1, 1)",
                JournalCB, Oktmo))
            {
                session.OpenGuarantees();
                session.SelectGuarantee(1);
                // The interest journal takes the 12 % rate from the guaranteed contract.
                session.GuaranteeCommand("btnCalcPercent");
                DataRow percent = session.Query("select * from t_S_JournalPercentGrnt where RefGrnt = 1").Rows.Cast<DataRow>().Single();
                Assert.Equal(12m, Convert.ToDecimal(percent["CreditPercent"]));

                session.GuaranteeCommand("CalcGuaranteeAttractPlanCommand", WorkplaceSession.Press("OK"));
                // The drawdown plan is one payment equal to the contract sum of 1000.
                Assert.Equal(new[] { 1000m }, Column(session, "select Sum from t_S_PlanAttractPrGrnt where RefGrnt = 1"));

                session.GuaranteeCommand("FillPlanDebtCommand", WorkplaceSession.Fill("PayDay", 0));
                // 1000 over three monthly payments: 333.33 twice, and the last takes the rounding
                // remainder, 333.34.
                Assert.Equal(new[] { 333.33m, 333.33m, 333.34m }, Column(session, "select Sum from t_S_PlanDebtPrGrnt where RefGrnt = 1 order by Payment"));

                // Interest on the remaining debt of each month (from the day after the drawdown), 12 % a year.
                session.GuaranteeCommand("FillPlanServiceCommand", WorkplaceSession.Wizard("uceVersionName", "Проценты", "cePayPeriodicity", "Месяц"));
                // On an actual/365 basis the figures are 1000 × 12 % × 30/365 = 9.86, 666.67 × 12
                // % × 28/365 = 6.14, and 333.34 × 12 % × 31/365 = 3.40.
                Assert.Equal(new[] { 9.86m, 6.14m, 3.40m }, Column(session, "select Sum from t_S_PlanServicePrGrnt where CalcComment = 'Проценты' order by Payment"));
                Assert.Equal(3, WorkplaceSession.Shown(session.Guarantees.ActiveDetailGrid).Rows.Count);

                // The obligation execution plan: the debt payments (kind 1) and the interest payments (kind 2).
                session.GuaranteeCommand("ObligationExecutionPlanCommand", WorkplaceSession.Press("OK"));
                // Grouped by RefTypSum: the 1000 of debt, and 9.86 + 6.14 + 3.40 = 19.40 of
                // interest.
                Assert.Equal(new[] { 1000m, 19.40m }, Column(session, "select sum(Sum) from t_S_PlanAttractGrnt where RefGrnt = 1 group by RefTypSum order by RefTypSum"));

                // Attracted 1000, repaid 300, returned under the guarantee 100.
                session.GuaranteeCommand("CalculateGuarantyBalanceCommand", WorkplaceSession.Press("OK"));
                // 1000 − 300 − 100 = 600.
                Assert.Equal(new[] { 600m }, Column(session, "select DebtRemainder from f_S_Guarantissued where ID = 1"));

                // In a currency: the shares of the currency sum and their roubles at the guarantee's rate.
                session.SelectGuarantee(2);
                session.GuaranteeCommand("FillPlanDebtCommand", WorkplaceSession.Fill("PayDay", 0));
                // The currency sum of 100 is split the same way: 33.33, 33.33, 33.34.
                Assert.Equal(new[] { 33.33m, 33.33m, 33.34m }, Column(session, "select CurrencySum from t_S_PlanDebtPrGrnt where RefGrnt = 2 order by Payment"));
                session.GuaranteeCommand("FillPlanServiceCommand", WorkplaceSession.Wizard("uceVersionName", "Валюта", "cePayPeriodicity", "Месяц"));
                // The same interest formula on the currency remainders: 100 × 12 % × 30/365 =
                // 0.99, 66.67 × 12 % × 28/365 = 0.61, 33.34 × 12 % × 31/365 = 0.34.
                Assert.Equal(new[] { 0.99m, 0.61m, 0.34m }, Column(session, "select CurrencySum from t_S_PlanServicePrGrnt where RefGrnt = 2 order by Payment"));
                // Roubles are the rounded currency interest times the rate of 90: 0.99 × 90 =
                // 89.10, and so on.
                Assert.Equal(new[] { 89.10m, 54.90m, 30.60m }, Column(session, "select Sum from t_S_PlanServicePrGrnt where RefGrnt = 2 order by Payment"));
            }
        }

        [Fact]
        public void PenaltiesOnTheOverdueDebtAndPercentsOfTheGuaranteedContract()
        {
            using (WorkplaceSession session = new WorkplaceSession(
                Guarantees + "(1, 0, 0, 'Г-1', '2025-01-01', '2025-12-31', 1000, null, null, -1)",
                Principal + "(1, 1, 'К-1', '2025-01-01', '2025-03-31', 1000, null, null, -1, 12, 0.01, 0.02)",
                "insert into t_S_PlanDebtPrGrnt (ID, RefGrnt, Payment, StartDate, EndDate, Sum, RefOKV) values (1, 1, 1, '2025-01-01', '2025-01-31', 1000, -1)",
                "insert into t_S_FactDebtPrGrnt (ID, RefGrnt, FactDate, Sum, RefOKV) values (1, 1, '2025-02-10', 1000, -1)",
                "insert into t_S_PlanServicePrGrnt (ID, RefGrnt, Payment, StartDate, EndDate, Sum, RefOKV) values (1, 1, 1, '2025-01-01', '2025-01-31', 100, -1)",
                "insert into t_S_FactPercentPrGrnt (ID, RefGrnt, FactDate, Sum, RefOKV) values (1, 1, '2025-02-20', 100, -1)",
                JournalCB, Oktmo))
            {
                session.OpenGuarantees();
                session.SelectGuarantee(1);
                // Overdue 1000 from the due date 31.01 to the payment 10.02: 10 days at CB rate 8 × 0.01 % a day.
                session.GuaranteeCommand("CalculateDebtPenaltyCommand");
                DataRow penalty = session.Query("select * from t_S_ChargePenaltyDebtPrGrnt").Rows.Cast<DataRow>().Single();
                // 1000 × 10 days × 8 × 0.01 % = 8.
                Assert.Equal(8m, Convert.ToDecimal(penalty["Sum"]));
                Assert.Equal(10, Convert.ToInt32(penalty["LateDate"]));
                // Overdue percents 100 for 20 days at 8 × 0.02 % a day.
                session.GuaranteeCommand("CalculatePercentPenaltyCommand");
                // 100 × 20 days × 8 × 0.02 % = 3.2.
                Assert.Equal(new[] { 3.2m }, Column(session, "select Sum from t_S_PrGrntChargePenaltyPercent"));
                // By the wizard: 200 overdue 10 days at 0.1 % a day.
                session.GuaranteeCommand("GuaranteeDebtPenaltyWizardCommand", WorkplaceSession.Fill("PaymentDate", new DateTime(2025, 3, 31),
                    "FactDate", new DateTime(2025, 4, 10), "Sum", 200, "PenaltyRate", 0.1));
                // 200 × 10 days × 0.1 % = 2. Ordered by Payment, the wizard row follows the
                // calculated one.
                Assert.Equal(new[] { 8m, 2m }, Column(session, "select Sum from t_S_ChargePenaltyDebtPrGrnt order by Payment"));
                Assert.Equal(2, WorkplaceSession.Shown(session.Guarantees.ActiveDetailGrid).Rows.Count);
                session.GuaranteeCommand("GuaranteePercentPenaltyWizardCommand", WorkplaceSession.Fill("PaymentDate", new DateTime(2025, 3, 31),
                    "FactDate", new DateTime(2025, 4, 5), "Sum", 100, "PenaltyRate", 0.2));
                // 100 × 5 days × 0.2 % = 1.
                Assert.Equal(new[] { 3.2m, 1m }, Column(session, "select Sum from t_S_PrGrntChargePenaltyPercent order by Payment"));
            }
        }

        [Fact]
        public void ValidationRunsTheGuaranteeRules()
        {
            using (WorkplaceSession session = new WorkplaceSession(
                Guarantees + "(1, 0, 0, 'Г-1', '2025-06-01', '2025-01-31', 1000, null, null, -1), (2, 0, 0, 'Г-2', '2025-01-01', '2025-12-31', 1000, null, null, -1)",
                "insert into t_S_FactAttractGrnt (ID, RefGrnt, FactDate, Sum, RefOKV, RefTypSum) values (1, 2, '2025-03-01', 1500, -1, 1)"))
            {
                session.OpenGuarantees();
                session.SelectGuarantee(1);
                // The No handler answers the dialog that ValidateCommand raises. The messages stay
                // in MessagesVisualizator.
                session.GuaranteeCommand("ValidateCommand", WorkplaceSession.Press("No"));
                string report = session.Guarantees.MessagesVisualizator.Text;
                // Guarantee 1 ends before it starts.
                Assert.Contains("Гарантия ID = 1: срок действия раньше даты начала", report);
                session.SelectGuarantee(2);
                session.GuaranteeCommand("ValidateCommand", WorkplaceSession.Press("No"));
                report = session.Guarantees.MessagesVisualizator.Text;
                // Guarantee 2 has 1500 executed against a sum of 1000. Its dates are valid, so no
                // message is prefixed with its ID.
                Assert.Contains("Исполнено по гарантии больше суммы гарантии", report);
                Assert.DoesNotContain("Гарантия ID = 2", report);
            }
        }

        [Fact]
        public void AGuaranteeIsTransferredToTheArchiveAndTheReportListsTheCurrentOnes()
        {
            using (WorkplaceSession session = new WorkplaceSession(
                Guarantees + "(1, 0, 0, 'Г-1', '2025-01-01', '2025-12-31', 1000, null, null, -1), (2, 0, 0, 'Г-2', '2025-02-01', '2025-12-31', 500, null, null, -1)",
                Principal + "(1, 1, 'К-1', '2025-01-01', '2025-03-31', 1000, null, null, -1, 12, null, null)",
                "insert into t_S_FactAttractGrnt (ID, RefGrnt, FactDate, Sum, RefOKV, RefTypSum) values (1, 1, '2025-03-01', 150, -1, 1)"))
            {
                session.OpenGuarantees();
                session.SelectGuarantee(2);
                // Yes confirms the transfer and OK dismisses the result. The guarantee moves to
                // variant -2, off the current list.
                session.GuaranteeCommand("VariantTransfer", WorkplaceSession.Press("Yes"), WorkplaceSession.Press("OK"));
                Assert.Equal(-2, Convert.ToInt32(session.Query("select RefVariant from f_S_Guarantissued where ID = 2").Rows[0][0]));

                session.GuaranteeCommand("GovernmentGuaranteeReport", WorkplaceSession.Press("OK"));
                ISheet sheet;
                // LastReport gives the path of the latest report file with that title, which is
                // opened to read its first sheet.
                using (FileStream stream = File.OpenRead(WorkplaceSession.LastReport("Государственные гарантии")))
                    sheet = WorkbookFactory.Create(stream).GetSheetAt(0);
                // Sheet rows are zero-based. Only Г-1 is listed, because Г-2 was archived above.
                Assert.Equal("Г-1", sheet.GetRow(3).GetCell(0).StringCellValue);
                // 1000 less the 150 executed under the guarantee.
                Assert.Equal(850, sheet.GetRow(3).GetCell(4).NumericCellValue);
                Assert.Equal("К-1", sheet.GetRow(3).GetCell(5).StringCellValue);
                // The footer sits two rows below the single data row.
                Assert.Equal("Сформировано в Garvefen FM", sheet.GetRow(5).GetCell(0).StringCellValue);
            }
        }
    }
}
