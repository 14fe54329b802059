/*
 * Drives the bond buyback view of FinSourcePlanningUI through a WorkplaceSession seeded with the
 * statements in Issue. The tests check the figures the view shows, what it stores in
 * f_S_BondBuyback, the report it writes and the warnings it raises. Each test opens the view
 * through Open, sets inputs on the view's controls and presses toolbar tools with session.Click,
 * passing the answer to any message box that follows. Warnings reads the view's non-public warning
 * dictionary by reflection. The last test calls CapitalOperationsServer directly to check that
 * price and yield invert each other and how bonds in circulation are counted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations.DataWarning;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations.Redemption;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;
using NPOI.SS.UserModel;
using Xunit;

namespace GarvefenFM.Tests
{
    /// <summary>The bond buyback calculator of FinSourcePlanningUI and the price and yield arithmetic under it.</summary>
    public class RedemptionTests
    {
        /// <summary>
        /// Key that session.OpenItem uses to find the buyback view; Open passes it for every test
        /// here.
        /// </summary>
        private const string RedemptionKey = "Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations.Redemption.RedemptionUI";

        /// <summary>
        /// Issue RU-1 (listed while its discharge date is ahead): coupon periods of 2026 and 2027,
        /// coupons of 85 (8.5 % of 1000) paid at their ends, the whole nominal repaid at the end of
        /// 2027, 1000 bonds placed.
        /// </summary>
        private static readonly string[] Issue =
        {
            "insert into f_S_Capital (ID, RefVariant, ExstraIssue, OfficialNumber, StartDate, DateDischarge, Nominal, Count) values (1, 0, 0, 'RU-1', '2026-01-01', '2099-01-01', 1000, 1000)",
            "insert into t_S_CPPlanService (ID, RefCap, StartDate, EndDate) values (1, 1, '2026-01-01', '2026-12-31'), (2, 1, '2027-01-01', '2027-12-31')",
            "insert into t_S_CPJournalPercent (ID, RefCap, ChargeDate, CreditPercent, Coupon) values (1, 1, '2026-12-31', 8.5, 85), (2, 1, '2027-12-31', 8.5, 85)",
            "insert into t_S_CPPlanDebt (ID, RefCap, EndDate, PercentNom) values (1, 1, '2027-12-31', 100)",
            "insert into t_S_CPFactCapital (ID, RefCap, DateDoc, Quantity) values (1, 1, '2026-01-01', 1000)"
        };

        /// <summary>
        /// Sets the buyback date only after OpenItem has built the view, so every test starts on 15
        /// March 2026, 73 days into the 2026 coupon period of RU-1. The returned control is the one
        /// the tests read and write.
        /// </summary>
        private static RedemptionView Open(WorkplaceSession session)
        {
            session.OpenItem(RedemptionKey);
            RedemptionView view = (RedemptionView)session.ActiveView.ViewCtrl;
            view.RedemptionDate.Value = new DateTime(2026, 3, 15);
            return view;
        }

        /// <summary>
        /// Reads the keys of the non-public WarningList dictionary on BaseCapitalOperationsUI by
        /// reflection. Each key names a field flagged by the last Calculate, and the tests sort
        /// them before comparing because the dictionary has no fixed order.
        /// </summary>
        private static ICollection<string> Warnings(WorkplaceSession session)
        {
            return ((Dictionary<string, DataWarningNotifier>)typeof(BaseCapitalOperationsUI)
                .GetProperty("WarningList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(session.ActiveView)).Keys;
        }

        [Fact]
        public void ABuybackIsCalculatedSavedReloadedReportedAndDeleted()
        {
            // Issue is seeded into a fresh session for this test alone, and the using block
            // disposes the session at the end.
            using (WorkplaceSession session = new WorkplaceSession(Issue))
            {
                RedemptionView view = Open(session);
                // The issue on the buyback date: its coupon period, rate, nominal, accrued coupon
                // (1000 x 8.5 % x 73 days / 365) and bonds in circulation.
                Assert.Equal(new DateTime(2026, 1, 1), view.StartCpnDate.Value);
                Assert.Equal(8.5m, Convert.ToDecimal(view.CouponRate.Value));
                Assert.Equal(1000m, Convert.ToDecimal(view.Nom.Value));
                Assert.Equal(17m, Convert.ToDecimal(view.AI.Value));
                // All 1000 placed bonds count as in circulation because Issue seeds no repayment.
                Assert.Equal(1000, Convert.ToInt64(view.MaxCapitalsCount.Value));

                // The price from a yield of 10 %: the coupons and the nominal discounted to the date,
                // less the accrued coupon; the count for 500 000 of free funds and the totals.
                view.rb2.Checked = true;
                // With rb2 checked, YTM and TotalSum are the inputs, and the price, count and
                // totals are read back after Calculate.
                view.YTM.Value = 10m;
                view.TotalSum.Value = 500000m;
                session.Click("Calculate");
                Assert.Equal(975.9701m, Convert.ToDecimal(view.CPRub.Value));
                // CP is CPRub as a percent of the 1000 nominal: 975.9701 / 10 = 97.59701, shown to
                // three places.
                Assert.Equal(97.597m, Convert.ToDecimal(view.CP.Value));
                Assert.Equal(85m, Convert.ToDecimal(view.Cpn.Value));
                // 503 is the whole number of bonds that 500 000 buys at the dirty price of
                // 975.9701 + 17 = 992.9701, since 500 000 / 992.9701 ≈ 503.5.
                Assert.Equal(503, Convert.ToInt64(view.TotalCount.Value));
                // The expected totals fit 503 bonds: 503 × 1000 = 503 000 nominal; 503 × (975.9701
                // − 1000) ≈ −12 087; 503 × 17 = 8551 accrued; −12 087 + 8551 = −3536; 503 × 170
                // for the two remaining coupons of 85 = 85 510; and 85 510 + 3536 = 89 046.
                Assert.Equal(new[] { 503000m, -12087m, 8551m, -3536m, 85510m, 89046m },
                    new[] { view.TotalNom, view.TotalDiffPCNom, view.TotalAI, view.TotalCostServLn, view.TotalCpn, view.Economy }.Select(e => Convert.ToDecimal(e.Value)).ToArray());

                // The yield from that price is the yield given; the sum for a given count.
                view.rb1.Checked = true;
                // With rb1 and rb4 checked, the price left in CPRub and the count of 100 are the
                // inputs, and YTM and TotalSum are recomputed.
                view.rb4.Checked = true;
                view.TotalCount.Value = 100;
                session.Click("Calculate");
                Assert.Equal(10m, Convert.ToDecimal(view.YTM.Value));
                // 99 297 is 100 bonds at the dirty price of 992.9701, rounded.
                Assert.Equal(99297m, Convert.ToDecimal(view.TotalSum.Value));

                // Fill answers the save dialog with the comment that becomes the stored Name,
                // which the query below looks up together with the issue ID and the count.
                session.Click("SaveCalculation", WorkplaceSession.Fill("CalcComment", "Выкуп 1"));
                Assert.Equal(1, Convert.ToInt32(session.Query("select count(*) from f_S_BondBuyback where Name = 'Выкуп 1' and CapID = 1 and TotalCount = 100").Rows[0][0]));

                // A new calculation clears the fields; picking the saved one loads it back.
                session.Click("NewCalculation");
                // YTM back at 0 shows that the computed fields were cleared.
                Assert.Equal(0m, Convert.ToDecimal(view.YTM.Value));
                ComboBoxTool calculations = (ComboBoxTool)view.ToolbarsManager.Tools["Calculations"];
                // Index 0 is the only saved calculation. Selecting it brings back the date and the
                // inputs as well as the results.
                calculations.SelectedIndex = 0;
                Assert.Equal(10m, Convert.ToDecimal(view.YTM.Value));
                Assert.Equal(new DateTime(2026, 3, 15), view.RedemptionDate.Value);
                Assert.Equal(99297m, Convert.ToDecimal(view.TotalSum.Value));

                // The report is read from the file LastReport finds under that title. Row 3 holds
                // the calculation's name, and row 13 holds the yield label and its value.
                session.Click("CreateReport", WorkplaceSession.Press("OK"));
                ISheet sheet;
                using (FileStream stream = File.OpenRead(WorkplaceSession.LastReport("Выкуп облигаций")))
                    sheet = WorkbookFactory.Create(stream).GetSheetAt(0);
                Assert.Equal("Выкуп 1", sheet.GetRow(3).GetCell(1).StringCellValue);
                Assert.Equal("Эффективная доходность к погашению, %", sheet.GetRow(13).GetCell(0).StringCellValue);
                Assert.Equal(10, sheet.GetRow(13).GetCell(1).NumericCellValue);

                // Deleting removes both the stored row and the entry in the Calculations list kept
                // from above.
                session.Click("DeleteCalculation", WorkplaceSession.Press("Yes"));
                Assert.Empty(session.Query("select * from f_S_BondBuyback").Rows);
                Assert.Empty(calculations.ValueList.ValueListItems);
            }
        }

        [Fact]
        public void ABuybackByTotalCostIsReloadedWithItAndDeletedOnItsDayAfterARecalculation()
        {
            using (WorkplaceSession session = new WorkplaceSession(Issue))
            {
                RedemptionView view = Open(session);
                // With IsCalcCP checked, CostServLn becomes an input. It starts at 85, one coupon,
                // and is set to 50 so that its reload can be told apart from the default.
                view.IsCalcCP.Checked = true;
                Assert.Equal(85m, Convert.ToDecimal(view.CostServLn.Value));
                view.CostServLn.Value = 50m;
                view.TotalSum.Value = 500000m;
                session.Click("Calculate");
                session.Click("SaveCalculation", WorkplaceSession.Fill("CalcComment", "Выкуп 2"));
                session.Click("NewCalculation");
                ((ComboBoxTool)view.ToolbarsManager.Tools["Calculations"]).SelectedIndex = 0;
                Assert.Equal(50m, Convert.ToDecimal(view.CostServLn.Value));

                // Saved yesterday: reopened, it is loaded, recalculated and deleted.
                session.Exec("update f_S_BondBuyback set CalcDate = ?", DateTime.Today.AddDays(-1));
                // The old view is closed first so that Open builds a new one, which reads the
                // back-dated row afresh instead of keeping the state set above.
                session.Workplace.CloseView(session.ActiveView);
                Open(session);
                session.Click("Calculate");
                session.Click("DeleteCalculation", WorkplaceSession.Press("Yes"));
                Assert.Empty(session.Query("select * from f_S_BondBuyback").Rows);
            }
        }

        [Fact]
        public void AnIssueAddedInTheGridIsListed()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                // No Issue is seeded here, so the only issue is the one entered through the
                // capital grid, with a discharge date far ahead.
                session.OpenCapital();
                session.ClickIn(session.CapitalGrid, "AddNewRow");
                session.CapitalGrid.ugData.ActiveRow.Cells["OfficialNumber"].Value = "RU-9";
                session.CapitalGrid.ugData.ActiveRow.Cells["DateDischarge"].Value = new DateTime(2099, 1, 1);
                session.ClickIn(session.CapitalGrid, "SaveChange");
                // Open returns the view, so its OfficialNumber tool can be read in one expression.
                // The list must hold exactly the new issue.
                ComboBoxTool issues = (ComboBoxTool)Open(session).ToolbarsManager.Tools["OfficialNumber"];
                Assert.Equal(new[] { "RU-9" }, issues.ValueList.ValueListItems.Cast<ValueListItem>().Select(i => i.DisplayText).ToArray());
            }
        }

        [Fact]
        public void OutOfRangeInputsAreWarnedAndNotSaved()
        {
            using (WorkplaceSession session = new WorkplaceSession(Issue))
            {
                RedemptionView view = Open(session);
                // A price above 200 % of the nominal (2000 roubles): the calculation is refused.
                view.CP.Value = 250m;
                view.TotalSum.Value = 500000m;
                // Press answers the message box that Calculate raises. Both CP and CPRub are
                // flagged, and YTM stays at 0 because nothing was computed.
                session.Click("Calculate", WorkplaceSession.Press("OK"));
                Assert.Equal(new[] { "CP", "CPRub" }, Warnings(session).OrderBy(k => k).ToArray());
                Assert.Equal(0m, Convert.ToDecimal(view.YTM.Value));
                session.Click("SaveCalculation", WorkplaceSession.Press("OK"));
                // "Сохранение расчета невозможно" (the text of a message box is not among its controls).
                Assert.Equal(new[] { "Расчет: OK", "Сохранение данных: OK" }, session.DialogsSeen.ToArray());
                Assert.Empty(session.Query("select * from f_S_BondBuyback").Rows);

                // A date before the issue's first coupon period and its placement, more bonds than
                // are placed.
                view.CP.Value = 98m;
                // 1 June 2025 is before 1 January 2026, when RU-1's first coupon period and its
                // placement start, so the date, the coupon start and the count in circulation are
                // flagged. The count of 2000 also exceeds the 1000 placed.
                view.RedemptionDate.Value = new DateTime(2025, 6, 1);
                view.rb4.Checked = true;
                view.TotalCount.Value = 2000;
                session.Click("Calculate", WorkplaceSession.Press("OK"));
                Assert.Equal(new[] { "MaxCapitalsCount", "RedemptionDate", "StartCpnDate", "TotalCount" }, Warnings(session).OrderBy(k => k).ToArray());

                // Restoring the valid date clears three of the warnings on the next Calculate,
                // which shows the warnings are rebuilt on each run. Only the count of 2000 stays
                // flagged.
                view.RedemptionDate.Value = new DateTime(2026, 3, 15);
                session.Click("Calculate", WorkplaceSession.Press("OK"));
                Assert.Equal(new[] { "TotalCount" }, Warnings(session).ToArray());
            }
        }

        [Fact]
        public void PriceAndYieldAreEachOthersInverse()
        {
            using (WorkplaceSession session = new WorkplaceSession(Issue))
            {
                // The server is built on the session's scheme and called without the view.
                // Calculate takes a date, the issue ID, a price or a yield, and which of the two
                // to return.
                CapitalOperationsServer server = new CapitalOperationsServer(session.Workplace.ActiveScheme);
                // One year before the last payment of 1085 alone: at 8.5 % the price is 1000.
                Assert.Equal(1000m, Math.Round(server.Calculate(new DateTime(2026, 12, 31), 1, 8.5m, CalculatedValue.CurrPrice), 6));
                // 1085 / 1.085 = 1000, so giving the price of 1000 back must return 8.5.
                Assert.Equal(8.5m, Math.Round(server.Calculate(new DateTime(2026, 12, 31), 1, 1000m, CalculatedValue.YTM), 6));
                // Between coupons, for yields above and below the coupon and a negative one.
                foreach (decimal ytm in new[] { 3m, 10m, 25m, -1m })
                {
                    decimal price = server.Calculate(new DateTime(2026, 3, 15), 1, ytm, CalculatedValue.CurrPrice);
                    // Each computed price is fed straight back in, so any drift between the two
                    // directions fails at the sixth decimal.
                    Assert.Equal(ytm, Math.Round(server.Calculate(new DateTime(2026, 3, 15), 1, price, CalculatedValue.YTM), 6));
                }
                // Bonds in circulation: placed by the date, less those repaid.
                session.Exec("insert into t_S_CPFactDebt (ID, RefCap, DateDischarge, Quantity) values (1, 1, '2026-06-01', 300)");
                // Before placement the count is 0. The day before the repayment it is 1000, and on
                // the repayment date itself it is already 700, so a repayment counts from its own
                // date.
                Assert.Equal(0, server.GetCapitalCount(1, new DateTime(2025, 12, 31)));
                Assert.Equal(1000, server.GetCapitalCount(1, new DateTime(2026, 5, 31)));
                Assert.Equal(700, server.GetCapitalCount(1, new DateTime(2026, 6, 1)));
            }
        }
    }
}
