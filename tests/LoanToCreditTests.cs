/*
 * Drives the bond-to-credit replacement form through a scripted workplace session seeded with two
 * issues, a placement and half-year coupon records. Each test picks RU-2, sets the redemption date
 * and price, switches to the credit tab to enter the credit terms, and then runs toolbar commands
 * by key. The assertions compare the form's fields and its monthly interest plan with sums worked
 * out from the seeded data. They then read back the rows that saving writes to f_S_ReplaceIssForLn
 * and t_S_ReIssForLnServ, the exported report sheet, and what remains after deleting.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations.LoanToCredit;
using NPOI.SS.UserModel;
using Xunit;

namespace GarvefenFM.Tests
{
    /// <summary>Replacing a bond loan with a credit (FinSourcePlanningUI): the calculation, its saving, reloading, report and deletion; the credit's monthly interest plan.</summary>
    public class LoanToCreditTests
    {
        /// <summary>
        /// Two issues; RU-2 (ID 2) runs from 2025 to 2040 with half-year coupons of 40 at 8 %, 1000 bonds placed.
        /// </summary>
        private static WorkplaceSession Session()
        {
            WorkplaceSession session = new WorkplaceSession();
            // The two placeholders after the ID are the number, the start date and the discharge
            // date; only RU-2 gets a placement, service periods and coupons, so RU-1 only makes
            // the pick by number choose between two rows.
            string capital = "insert into f_S_Capital (ID, RefVariant, ExstraIssue, OfficialNumber, StartDate, DateDischarge, RefOKV) values (?, 0, 0, ?, ?, ?, -1)";
            session.Exec(capital, 1, "RU-1", new DateTime(2025, 1, 1), new DateTime(2039, 1, 1));
            session.Exec(capital, 2, "RU-2", new DateTime(2025, 1, 1), new DateTime(2040, 12, 31));
            session.Exec("insert into t_S_CPFactCapital (ID, RefCap, DateDoc, Quantity) values (1, 2, ?, 1000)", new DateTime(2025, 1, 1));
            // 32 half-year periods starting 2025-01-01 end on 2040-12-31, the discharge date of
            // RU-2, and each period ends the day before the next one starts.
            for (int i = 0; i < 32; i++)
            {
                DateTime start = new DateTime(2025, 1, 1).AddMonths(6 * i);
                session.Exec("insert into t_S_CPPlanService (ID, RefCap, StartDate, EndDate) values (?, 2, ?, ?)", i + 1, start, start.AddMonths(6).AddDays(-1));
                // Each coupon of 40 is charged on the last day of its period, at 8 %.
                session.Exec("insert into t_S_CPJournalPercent (ID, RefCap, ChargeDate, CreditPercent, Coupon) values (?, 2, ?, 8, 40)", i + 1, start.AddMonths(6).AddDays(-1));
            }
            return session;
        }

        /// <summary>
        /// Reads the Sum column of the plan grid in row order, so the assertions that use it also
        /// check the order of the months.
        /// </summary>
        private static decimal[] PlanSums(LoanToCreditView view)
        {
            return ((DataTable)view.CreditServisePlanGrid.DataSource).Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r["Sum"])).ToArray();
        }

        [Fact]
        public void ACalculationIsMadeSavedReloadedReportedAndDeleted()
        {
            using (WorkplaceSession session = Session())
            {
                LoanToCreditView view = session.OpenLoanToCredit();
                session.LoanToCreditPick("RegNum", "RU-2");
                Assert.Equal(new DateTime(2040, 12, 31), view.DateDischarge.Value);

                // The bond on the redemption date: the coupon period, its rate, the nominal and the accrued coupon (1000 x 8 % x 73 / 365).
                view.RedemptionDate.Value = new DateTime(2026, 3, 15);
                // 2026-03-15 falls in the third period (i = 2), which starts 2026-01-01.
                Assert.Equal(new DateTime(2026, 1, 1), view.StartCpnDate.Value);
                Assert.Equal(8m, view.CouponRate.Value);
                Assert.Equal(1000m, view.Nom.Value);
                Assert.Equal(16m, view.AI.Value);
                // 30 is the number of coupon periods from the one holding the redemption date (the
                // third of 32) to the last, each paying 40.
                Assert.Equal(30 * 40m, view.Cpn.Value);
                // Equals the 1000 bonds of the single placement row.
                Assert.Equal(1000, Convert.ToInt32(view.MaxCapitalsCount.Value));

                // Bought back at 98.5 % with a credit at 10 % till 30 June, from 1 000 000 of cash.
                view.CP.Value = 98.5m;
                // 98.5 % of the 1000 nominal.
                Assert.Equal(985m, view.CPRub.Value);
                // The credit fields are entered on the second tab.
                view.TabControl.SelectedTab = view.TabControl.Tabs[1];
                view.EndCrdtDate.Value = new DateTime(2026, 6, 30);
                view.CrdtRate.Value = 10m;
                view.RepaymentSum.Value = 1000000m;
                session.LoanToCreditTool("Calculate");

                // The expected yield comes from the server's calculation for issue 2 at the price
                // plus accrued coupon (985 + 16 = 1001), rounded to 4 places away from zero as the
                // form shows it.
                decimal ytm = new CapitalOperationsServer(session.Scheme).Calculate(new DateTime(2026, 3, 15), 2, 985m + 16m, CalculatedValue.YTM);
                Assert.Equal(Math.Round(ytm, 4, MidpointRounding.AwayFromZero), view.YTM.Value);
                // The price in money less the nominal: 985 − 1000.
                Assert.Equal(-15m, view.DiffPCNom.Value);
                // Interest per bond on market price plus accrued coupon (1001) for 16 March - 30 June (107 days).
                Assert.Equal(29.34m, view.ServCrdt.Value);
                // 29.34 plus 1, the amount by which the 1001 paid exceeds the 1000 nominal.
                Assert.Equal(30.34m, view.CostServCrdt.Value);
                // Whole bonds the cash buys at 1001 each, and the credit that covers them.
                Assert.Equal(999m, view.Count.Value);
                Assert.Equal(999999m, view.CrdtSum.Value);
                // The totals are the per-bond values times 999: 999 × 1000, 999 × 16, 999 × −15,
                // 999 × 29.34 and 999 × 30.34. The interest total therefore comes from the rounded
                // per-bond figure and not from the credit sum.
                Assert.Equal(new[] { 999000m, 15984m, -14985m, 29310.66m, 30309.66m },
                    new[] { view.TotalNom, view.TotalCpnInc, view.TotalDiffPCNom, view.TotalServCrdt, view.TotalCostServ }.Select(e => (decimal)e.Value).ToArray());
                // One row per calendar month on the credit sum: 999 999 × 10 % × 16 / 365 =
                // 4383.56 for the rest of March, then 30, 31 and 30 days. Together they make 29
                // 315.04, which is not the 29 310.66 total above.
                Assert.Equal(new[] { 4383.56m, 8219.17m, 8493.14m, 8219.17m }, PlanSums(view));

                session.LoanToCreditTool("SaveCalculation", WorkplaceSession.Fill("CalcComment", "Замена RU-2"));
                // Single() also checks that one save writes exactly one header row.
                DataRow saved = session.Query("select * from f_S_ReplaceIssForLn").Rows.Cast<DataRow>().Single();
                Assert.Equal("Замена RU-2", saved["Name"]);
                Assert.Equal(2, Convert.ToInt32(saved["CapID"]));
                Assert.Equal(999999m, Convert.ToDecimal(saved["CrdtSum"]));
                // The plan is saved as child rows keyed by the header's ID, in the same month
                // order.
                Assert.Equal(new[] { 4383.56m, 8219.17m, 8493.14m, 8219.17m }, session.Query("select Sum from t_S_ReIssForLnServ where RefReplaceIssFLn = ? order by StartDate", saved["ID"])
                    .Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r[0])).ToArray());

                // A new calculation clears the form; picking the saved one brings it back.
                session.LoanToCreditTool("NewCalculation");
                Assert.Equal(0m, view.CrdtSum.Value);
                Assert.Empty(PlanSums(view));
                // A saved calculation is listed under its name followed by the save date in
                // parentheses.
                session.LoanToCreditPick("Calculations", string.Format("Замена RU-2 ({0})", DateTime.Today.ToShortDateString()));
                Assert.Equal(new DateTime(2026, 3, 15), view.RedemptionDate.Value);
                Assert.Equal(new DateTime(2026, 6, 30), view.EndCrdtDate.Value);
                Assert.Equal(999m, view.Count.Value);
                Assert.Equal(30309.66m, view.TotalCostServ.Value);
                Assert.Equal(new[] { 4383.56m, 8219.17m, 8493.14m, 8219.17m }, PlanSums(view));

                session.LoanToCreditTool("CreateReport", WorkplaceSession.Press("OK"));
                ISheet sheet;
                // The report is opened by its title, and only its first sheet is read.
                using (FileStream stream = File.OpenRead(WorkplaceSession.LastReport("Замена облигационного займа кредитом")))
                    sheet = WorkbookFactory.Create(stream).GetSheetAt(0);
                // Row 3 holds the issue number in column 0 and the credit sum in column 7; the
                // monthly sums sit in column 2 of rows 7 to 10.
                Assert.Equal("RU-2", sheet.GetRow(3).GetCell(0).StringCellValue);
                Assert.Equal(999999, sheet.GetRow(3).GetCell(7).NumericCellValue);
                Assert.Equal(new[] { 4383.56, 8219.17, 8493.14, 8219.17 }, Enumerable.Range(7, 4).Select(r => sheet.GetRow(r).GetCell(2).NumericCellValue).ToArray());

                // Deleting needs the Yes confirmation. It removes the header and its plan rows and
                // clears the loaded form.
                session.LoanToCreditTool("DeleteCalculation", WorkplaceSession.Press("Yes"));
                Assert.Empty(session.Query("select * from f_S_ReplaceIssForLn").Rows);
                Assert.Empty(session.Query("select * from t_S_ReIssForLnServ").Rows);
                Assert.Equal(0m, view.CrdtSum.Value);
            }
        }

        /// <summary>
        /// Checks that saving a loaded calculation under a new name gives the new row its own copy
        /// of the plan, and that a reopened form drops a calculation that was not saved today.
        /// </summary>
        [Fact]
        public void ACalculationSavedUnderANewNameKeepsTheLoadedOnesPlanAndOneOfAnEarlierDayIsDeleted()
        {
            using (WorkplaceSession session = Session())
            {
                LoanToCreditView view = session.OpenLoanToCredit();
                session.LoanToCreditPick("RegNum", "RU-2");
                view.RedemptionDate.Value = new DateTime(2026, 3, 15);
                view.CP.Value = 98.5m;
                view.TabControl.SelectedTab = view.TabControl.Tabs[1];
                view.EndCrdtDate.Value = new DateTime(2026, 6, 30);
                view.CrdtRate.Value = 10m;
                view.RepaymentSum.Value = 1000000m;
                session.LoanToCreditTool("Calculate");
                session.LoanToCreditTool("SaveCalculation", WorkplaceSession.Fill("CalcComment", "A"));
                session.LoanToCreditTool("NewCalculation");
                session.LoanToCreditPick("Calculations", string.Format("A ({0})", DateTime.Today.ToShortDateString()));
                session.LoanToCreditTool("SaveCalculation", WorkplaceSession.Fill("CalcComment", "B"));
                foreach (string name in new[] { "A", "B" })
                    Assert.Equal(4, Convert.ToInt32(session.Query("select count(*) from t_S_ReIssForLnServ where RefReplaceIssFLn = (select ID from f_S_ReplaceIssForLn where Name = ?)", name).Rows[0][0]));

                // Saved yesterday: reopened, the first (A) is loaded and deleted.
                session.Exec("update f_S_ReplaceIssForLn set CalcDate = ?", DateTime.Today.AddDays(-1));
                // The view is closed first so that the next open builds a fresh form, with the
                // saved list read again.
                session.Workplace.CloseView(session.ActiveView);
                session.OpenLoanToCredit();
                session.LoanToCreditTool("DeleteCalculation", WorkplaceSession.Press("Yes"));
                Assert.Equal("B", session.Query("select Name from f_S_ReplaceIssForLn").Rows.Cast<DataRow>().Single()[0]);
            }
        }

        [Fact]
        public void TheCreditInterestIsPlannedByCalendarMonthsOnTheDaysOfEachYear()
        {
            using (WorkplaceSession session = Session())
            {
                LoanToCreditView view = session.OpenLoanToCredit();
                session.LoanToCreditPick("RegNum", "RU-2");
                view.RedemptionDate.Value = new DateTime(2027, 12, 15);
                view.CP.Value = 100m;
                view.TabControl.SelectedTab = view.TabControl.Tabs[1];
                // With the checkbox cleared, the credit sum is typed in directly instead of being
                // worked out from the repayment cash.
                view.IsCalcFrmRSum.Checked = false;
                view.CrdtRate.Value = 10m;
                view.CrdtSum.Value = 1000000m;

                // From the day after the credit starts, by calendar months, both ends counted: 16 days of 2027 on 365,
                // then January, February (29 days) and 10 days of March 2028 on 366; the rounding carried to the last.
                view.EndCrdtDate.Value = new DateTime(2028, 3, 10);
                // 2028 is a leap year, so its months are counted on 366 days.
                session.LoanToCreditTool("Calculate");
                DataTable plan = (DataTable)view.CreditServisePlanGrid.DataSource;
                Assert.Equal(new[] { new DateTime(2027, 12, 16), new DateTime(2028, 1, 1), new DateTime(2028, 2, 1), new DateTime(2028, 3, 1) },
                    plan.Rows.Cast<DataRow>().Select(r => Convert.ToDateTime(r["StartDate"])).ToArray());
                Assert.Equal(new[] { new DateTime(2027, 12, 31), new DateTime(2028, 1, 31), new DateTime(2028, 2, 29), new DateTime(2028, 3, 10) },
                    plan.Rows.Cast<DataRow>().Select(r => Convert.ToDateTime(r["EndDate"])).ToArray());
                // The exact values are 4383.5616, 8469.9454, 7923.4973 and 2732.2404. Rounding the
                // first three leaves the plan 0.0057 over, so the last row becomes 2732.2404 −
                // 0.0057 = 2732.2347, shown as 2732.23.
                Assert.Equal(new[] { 4383.56m, 8469.95m, 7923.50m, 2732.23m }, PlanSums(view));

                // A credit ending on a month end: that month is the last row, with the rounding carried (7923.4973 less 0.0057).
                view.EndCrdtDate.Value = new DateTime(2028, 2, 29);
                session.LoanToCreditTool("Calculate");
                Assert.Equal(new[] { 4383.56m, 8469.95m, 7923.49m }, PlanSums(view));

                // A credit ending in its first month: one row of 5 days.
                view.EndCrdtDate.Value = new DateTime(2027, 12, 20);
                session.LoanToCreditTool("Calculate");
                // 16 to 20 December is 5 days: 1 000 000 × 10 % × 5 / 365 = 1369.86.
                Assert.Equal(new[] { 1369.86m }, PlanSums(view));
            }
        }
    }
}
