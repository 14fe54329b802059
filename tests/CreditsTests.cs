using System;
using System.Data;
using System.Linq;
using Garvefen.FM.Client.Components;
using Xunit;

namespace GarvefenFM.Tests
{
    /// <summary>Credits received and issued (010): lists, details, plans, penalties, control, transfer.</summary>
    public class CreditsTests
    {
        private const string CreditColumns = "insert into f_S_Creditincome (ID, RefVariant, RefSTypeCredit, RefSStatusPlan, Num, ContractDate, StartDate, EndDate, Sum, RefOKV, CreditPercent) values ";

        [Fact]
        public void BudgetCreditsAreListedAddedWithTheGridRulesAndSaved()
        {
            using (WorkplaceSession session = new WorkplaceSession(
                CreditColumns + "(1, 0, 1, 0, 'Б-1', '2025-01-01', '2025-01-01', '2025-12-31', 1000, -1, 10), (2, 0, 0, 0, 'О-1', '2025-01-01', '2025-01-01', '2025-12-31', 500, -1, 12)",
                "insert into d_S_JournalCB (ID, InputDate, PercentRate) values (1, '2024-06-01', 8)"))
            {
                session.OpenCredits(WorkplaceSession.CreditIncomesBudKey);
                UltraGridEx grid = session.CreditsGrid;
                Assert.Equal(new object[] { "Б-1" }, WorkplaceSession.Shown(grid).Rows.Cast<DataRow>().Select(r => r["Num"]).ToArray());

                session.ClickIn(grid, "AddNewRow");
                var row = grid.ugData.ActiveRow;
                row.Cells["Num"].Value = "Б-2";
                row.Cells["StartDate"].Value = new DateTime(2025, 3, 1);
                row.Cells["EndDate"].Value = new DateTime(2027, 2, 28);
                row.Cells["Sum"].Value = 2000m;
                row.Cells["PercentRate"].Value = 1.5m;
                grid.ugData.ActiveCell = row.Cells["PercentRate"];
                grid.ugData.ActiveCell = row.Cells["Sum"];
                session.ClickIn(grid, "SaveChange");

                DataRow saved = session.Query("select * from f_S_Creditincome where Num = 'Б-2'").Rows[0];
                Assert.Equal(1, Convert.ToInt32(saved["RefSTypeCredit"]));
                Assert.Equal(0, Convert.ToInt32(saved["RefVariant"]));
                Assert.Equal(12m, Convert.ToDecimal(saved["CreditPercent"]));
                Assert.Equal(730, Convert.ToInt32(saved["CurrencyBorrow"]));
                Assert.Equal(2, Convert.ToInt32(saved["RefSCreditPeriod"]));
            }
        }
    }
}
