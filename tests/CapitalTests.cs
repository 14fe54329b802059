using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Capital;
using Infragistics.Win.UltraWinGrid;
using Xunit;

namespace GarvefenFM.Tests
{
    /// <summary>Securities (FinSourcePlanningUI): the issues, their plans, coupons, tranches, balance and transfer.</summary>
    public class CapitalTests
    {
        private const string Capitals = "insert into f_S_Capital (ID, RefVariant, RefStatusPlan, OfficialNumber, StartDate, DateDischarge, Nominal, Count, Sum, RefOKV) values ";

        private static decimal[] Column(WorkplaceSession session, string query)
        {
            return session.Query(query).Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r[0])).ToArray();
        }

        [Fact]
        public void AnIssueIsAddedAndGetsItsPlansCouponsTranchesBalanceAndTransfer()
        {
            using (WorkplaceSession session = new WorkplaceSession(
                Capitals + "(1, 0, 1, 'RU-1', '2025-01-01', '2027-01-01', 1000, 100, 100000, -1), (2, -2, 1, 'RU-A', '2020-01-01', '2021-01-01', 1000, 10, 10000, -1)"))
            {
                session.OpenCapital();
                UltraGridEx grid = session.CapitalGrid;
                Assert.Equal(new object[] { "RU-1" }, WorkplaceSession.Shown(grid).Rows.Cast<DataRow>().Select(r => r["OfficialNumber"]).ToArray());

                // A new issue: the count is the sum over the nominal, the term in days and its band.
                session.ClickIn(grid, "AddNewRow");
                UltraGridRow row = grid.ugData.ActiveRow;
                row.Cells["OfficialNumber"].Value = "RU-2";
                // Dates typed in the grid give the issue its term band (over one year and up to five: 2).
                DataGridViewRow viewRow = WorkplaceSession.AllControls(grid.ugData).OfType<DataGridView>().Single().Rows.Cast<DataGridViewRow>().Single(r => r.Tag == row);
                viewRow.Cells["EndDate"].Value = new DateTime(2028, 3, 1);
                viewRow.Cells["StartDate"].Value = new DateTime(2025, 3, 1);
                Assert.Equal(2, Convert.ToInt32(row.Cells["RefCapPer"].Value));
                row.Cells["DateDischarge"].Value = new DateTime(2028, 3, 1);
                // The count rule needs both the sum and the nominal: the nominal is typed before the sum.
                row.Cells["Nominal"].Value = 1000m;
                row.Cells["Sum"].Value = 250000m;
                row.Update();
                session.ClickIn(grid, "SaveChange");
                grid.ugData.ActiveRow = grid.ugData.Rows.First(r => Equals(r.Cells["OfficialNumber"].Value, "RU-2"));
                row = grid.ugData.ActiveRow;
                row.Cells["Sum"].Value = 300000m;
                row.Cells["DateDischarge"].Value = new DateTime(2028, 3, 2);
                row.Update();
                session.ClickIn(grid, "SaveChange");
                DataRow saved = session.Query("select * from f_S_Capital where OfficialNumber = 'RU-2'").Rows[0];
                Assert.Equal(0, Convert.ToInt32(saved["RefVariant"]));
                Assert.Equal(300, Convert.ToInt32(saved["Count"]));
                Assert.Equal(1097, Convert.ToInt32(saved["CurrencyBorrow"]));

                grid.ugData.ActiveRow = grid.ugData.Rows.First(r => Convert.ToInt32(r.Cells["ID"].Value) == 1);
                System.Windows.Forms.Application.DoEvents();

                // Coupons and the income plan need the placement plan and the rate journal first.
                session.CapitalCommand("btnFillServicePlan", WorkplaceSession.Press("OK"));
                Assert.Empty(session.Query("select * from t_S_CPPlanService").Rows);

                session.CapitalCommand("btnAllocationPlan");
                Assert.Equal(new[] { 100m, 100000m }, session.Query("select Quantity, Sum from t_S_CPPlanCapital where RefCap = 1").Rows[0].ItemArray.Select(Convert.ToDecimal).ToArray());
                // A quantity typed in the plan: the sum is the price times it.
                var ui = (Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.FinSourcePlanningUI)session.ActiveView;
                UltraGridEx plan = ui.ActiveDetailGrid;
                Assert.True(WorkplaceSession.Type(plan.ugData, plan.ugData.Rows[0], "Quantity", "60"));
                Assert.Equal(60000m, Convert.ToDecimal(plan.ugData.Rows[0].Cells["Sum"].Value));

                session.CapitalCommand("btnPayingOffNominalPlan", WorkplaceSession.Fill("PaymentsCount", 2, "PaymentMonths", 12));
                Assert.Equal(new[] { 50m, 50m }, Column(session, "select PercentNom from t_S_CPPlanDebt where RefCap = 1 order by EndDate"));
                Assert.Equal(new DateTime(2026, 1, 1), Convert.ToDateTime(session.Query("select min(EndDate) from t_S_CPPlanDebt").Rows[0][0]));
                // A percent typed in the plan: its sum is that part of the nominal of all the bonds.
                plan = ui.ActiveDetailGrid;
                Assert.True(WorkplaceSession.Type(plan.ugData, plan.ugData.Rows[0], "PercentNom", "40"));
                Assert.Equal(40000m, Convert.ToDecimal(plan.ugData.Rows[0].Cells["Sum"].Value));

                // A coupon on the nominal not yet repaid at the start of its period: 10 % of 1000, then of 500.
                session.CapitalCommand("btnPercents", WorkplaceSession.Fill("CouponRate", 10, "CouponMonths", 12));
                Assert.Equal(new[] { 100m, 50m }, Column(session, "select Coupon from t_S_CPJournalPercent where RefCap = 1 order by ChargeDate"));

                session.CapitalCommand("btnFillServicePlan");
                Assert.Equal(new[] { 10000m, 5000m }, Column(session, "select Sum from t_S_CPPlanService where RefCap = 1 order by StartDate"));
                Assert.Equal(2, WorkplaceSession.Shown(((Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.FinSourcePlanningUI)session.ActiveView).ActiveDetailGrid).Rows.Count);

                session.CapitalCommand("btnFillTransh", WorkplaceSession.Fill("StartDate", new DateTime(2025, 6, 1), "Quantity", 40));
                Assert.Equal(new[] { 40000m }, Column(session, "select Sum from t_S_CPTransh where RefCap = 1"));

                // The balance at the start of the base year: placed, less the nominal repaid by then.
                session.CapitalCommand("btnCalculateCapitalBalance", WorkplaceSession.Press("OK"));
                Assert.Contains("Расчет остатка долга: OK", session.DialogsSeen);
                DataRow issue = session.Query("select * from f_S_Capital where ID = 1").Rows[0];
                Assert.Equal(50000m, new CapitalServer().GetDebtRemainder(issue, new DateTime(2026, 1, 1)));
                Assert.Equal(100000m, new CapitalServer().GetDebtRemainder(issue, new DateTime(2025, 12, 31)));

                session.CapitalCommand("VariantTransfer", WorkplaceSession.Press("Yes"));
                Assert.Equal(-2, Convert.ToInt32(session.Query("select RefVariant from f_S_Capital where ID = 1").Rows[0][0]));
            }
        }
    }
}
