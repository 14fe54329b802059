using System;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalPlanningOperations;
using CalculatedValue = Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations.CalculatedValue;
using Xunit;

namespace GarvefenFM.Tests
{
    /// <summary>Loan placement planning (FinSourcePlanningUI): the coupon rate, yield or price of a planned issue from the others.</summary>
    public class CapitalPlanningOperationsTests
    {
        private const string PlanningKey = "Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalPlanningOperations.PlanningOperationsUI";

        /// <summary>An issue of two yearly coupon periods, 2025-2027 (no leap day), nominal 1000.</summary>
        private static readonly string[] Issue =
        {
            "insert into f_S_Capital (ID, RefVariant, RefStatusPlan, OfficialNumber, StartDate, DateDischarge, Nominal, Count, RefOKV) values (1, 0, 1, 'RU-1', '2025-01-01', '2027-01-01', 1000, 100, -1)",
            "insert into t_S_CPJournalPercent (ID, RefCap, ChargeDate, CreditPercent, Coupon) values (1, 1, '2026-01-01', 7, 70), (2, 1, '2027-01-01', 7, 70)"
        };

        [Fact]
        public void ThePlacementViewComputesTheChosenValueFromTheOthers()
        {
            using (WorkplaceSession session = new WorkplaceSession(Issue))
            {
                session.OpenItem(PlanningKey);
                CapitalOperationsView view = ((CapitalOperationsUI)session.ActiveView).ViewObject;
                Assert.Equal(new DateTime(2025, 1, 1), view.StartDate.Value);
                Assert.Equal(1000m, view.Nom.Value);

                // At par the yield is the coupon rate: 100 / (1 + y) + 1100 / (1 + y)^2 = 1000 at 10 %.
                view.CouponR.Value = 10m;
                view.CurrPricePercent.Value = 100m;
                Assert.Equal(1000m, view.CurrPriceRur.Value);
                session.Click("Calculate");
                Assert.Equal(10m, view.YTM.Value);

                // At 12 %: 100 / 1.12 + 1100 / 1.12^2 = 966.199 roubles.
                view.rbCurrPriceRur.Checked = true;
                view.YTM.Value = 12m;
                session.Click("Calculate");
                Assert.Equal(966.20m, view.CurrPriceRur.Value);
                Assert.Equal(96.6199m, view.CurrPricePercent.Value);

                view.rbCouponR.Checked = true;
                view.CouponR.Value = 0m;
                session.Click("Calculate");
                Assert.Equal(10m, view.CouponR.Value);
            }
        }

        [Fact]
        public void APlannedCouponIsPaidOnTheNominalNotYetRepaid()
        {
            // Half the nominal is repaid with the first coupon: the second coupon is on 500.
            using (WorkplaceSession session = new WorkplaceSession(Issue[0], Issue[1],
                "insert into t_S_CPPlanDebt (ID, RefCap, EndDate, PercentNom) values (1, 1, '2026-01-01', 50), (2, 1, '2027-01-01', 50)"))
            {
                CapitalOperationsServer server = new CapitalOperationsServer(session.Scheme);
                DateTime placement = new DateTime(2025, 1, 1);
                // 600 / 1.1 + 550 / 1.21 = 1000: at a coupon of the yield the price is par.
                Assert.Equal(1000m, Math.Round(server.Calculate(placement, 1, 10m, 10m, CalculatedValue.CurrPrice), 6));
                Assert.Equal(10m, Math.Round(server.CalculateCouponRate(placement, 1, 10m, 1000m), 6));
                Assert.Equal(10m, Math.Round(server.Calculate(placement, 1, 10m, 1000m, CalculatedValue.YTM), 6));
            }
        }
    }
}
