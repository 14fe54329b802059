/*
 * Exercises three consolidated budget forecast forms through a WorkplaceSession: the balance by
 * regions and budget levels, the monthly income year plan, and the prior forecast. Each test
 * builds a fresh session with NewSession and inserts fact rows for that session's source. It then
 * opens a form by its key, sets parameters by control name and presses buttons. The grid is read
 * back through ForecastData with Row or Plan. Picker dialogs are answered by callbacks passed to
 * Press, which act on the open dialog and confirm it. Database effects of saves, copies, transfers
 * and splits are checked with Query on the same session.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using NPOI.HSSF.UserModel;
using Xunit;

namespace GarvefenFM.Tests
{
    public class ConsBudgetForecastTests
    {
        /// <summary>
        /// Form keys passed to OpenForecast; they choose which forecast view the session opens.
        /// </summary>
        private const string Balance = "ConsBudgetForecast.Balance";
        private const string IncomesYearPlan = "ConsBudgetForecast.IncomesYearPlan";
        private const string PriorForecast = "ConsBudgetForecast.PriorForecast";

        /// <summary>A session with the budget draft source of 2025; regions 10 (subject), 11 (district), 12 (city).</summary>
        private static WorkplaceSession NewSession(out int source)
        {
            // The source is created first because the dictionary rows below are tied to its ID
            // through the ? placeholders, which are filled in order.
            WorkplaceSession session = new WorkplaceSession();
            source = session.AddSource(2025);
            // Region tree: 1 is the root and 10 hangs directly under it. District 11 sits under
            // group 20 and city 12 under group 30. RefTerr points at the partition types inserted
            // next.
            session.Exec("insert into d_Regions_Plan (ID, SourceID, Code, Name, RefTerr, ParentID) values (1, ?, 0, 'Все территории', 1, null), " +
                "(10, ?, 1, 'Область', 3, 1), (20, ?, 2, 'Муниципальные районы', 1, 1), (11, ?, 3, 'Район А', 4, 20), " +
                "(30, ?, 4, 'Городские округа', 1, 1), (12, ?, 5, 'Город Б', 7, 30)", source, source, source, source, source, source);
            session.Exec("insert into fx_FX_TerritorialPartitionType (ID, Name) values (1, 'Все'), (3, 'Субъект'), (4, 'МР'), (7, 'ГО')");
            // Codes 2 and 3 hang under root 1, and code 4 under 2. Code 5 belongs to source 999
            // rather than to the session's source. The code pickers below list only the four codes
            // of the session's source, which shows it is filtered out.
            session.Exec("insert into d_KD_PlanIncomes (ID, SourceID, ParentID, CodeStr, Name) values (1, ?, null, '00000000', 'Доходы'), " +
                "(2, ?, 1, '00010102', 'НДФЛ'), (3, ?, 1, '00020200', 'Дотации'), (4, ?, 2, '00010102010', 'НДФЛ с доходов'), (5, 999, null, '00010999', 'Код другого источника')", source, source, source, source);
            // Variants 1 and 3 carry RefYear 2025 and variant 8 carries 2024. The contingent
            // variant picker for 2025 lists only 1 and 3.
            session.Exec("insert into d_Variant_PlanIncomes (ID, Code, Name, RefYear) values (1, 1, 'Контингент', 2025), (3, 3, 'Распределение', 2025), (8, 8, 'Прошлый год', 2024)");
            return session;
        }

        private static DataRow Row(DataTable table, string column, object value)
        {
            // Compares through Convert.ToString, so an int, long, decimal or string key matches
            // the same cell text. Single throws when no row or more than one row matches, so a
            // missing or duplicated line fails the test here.
            return table.Rows.Cast<DataRow>().Single(r => Convert.ToString(r[column]) == Convert.ToString(value));
        }

        [Fact]
        public void TheBalanceSumsIncomesAndChargesByRegionsAndLevels()
        {
            int source;
            using (WorkplaceSession session = NewSession(out source))
            {
                // The variant 5 rows feed the balance. The variant 6 row of 1000 has the same
                // code, region and level as the first row but lies outside the chosen incomes
                // variant. It must appear in no sum. Code 3 adds 30 to the income total only.
                session.Exec("insert into f_D_FOPlanIncDivide (SourceID, RefVariant, RefYearDayUNV, RefKD, RefRegions, RefBudLevel, Forecast) values " +
                    "(?, 5, 20250001, 2, 11, 5, 100), (?, 5, 20250001, 2, 11, 6, 40), (?, 5, 20250001, 2, 12, 15, 70), (?, 5, 20250001, 2, 10, 3, 500), " +
                    "(?, 5, 20250001, 3, 10, 3, 30), (?, 6, 20250001, 2, 11, 5, 1000)", source, source, source, source, source, source);
                // The only charge row: variant 7, region 11, level 5, 120. It is chosen through
                // nmChargeVariant.
                session.Exec("insert into f_R_FO26R (SourceID, RefVariant, RefYearDayUNV, RefRegions, RefBdgtLvls, Summa) values (?, 7, 20250001, 11, 5, 120)", source);
                session.OpenForecast(Balance);
                session.SetParam("nmVariantYear", 2025);
                session.SetParam("nmYear", 2025);
                session.SetParam("nmIncomesVariant", 5);
                session.SetParam("nmChargeVariant", 7);
                session.Press("btnBuild");

                DataTable table = session.ForecastData;
                // Balance columns join a region ID and a budget level with an underscore. Column
                // 11_4 = 140 is the 100 of level 5 plus the 40 of level 6 for region 11.
                // Result_Result = 710 = 100 + 40 + 70 + 500, the variant 5 rows of code 2; the
                // 1000 of variant 6 stays out.
                DataRow taxes = Row(table, "Name", "Налоговые и неналоговые");
                Assert.Equal(100m, taxes["11_5"]);
                Assert.Equal(140m, taxes["11_4"]);
                Assert.Equal(70m, taxes["12_15"]);
                Assert.Equal(710m, taxes["Result_Result"]);
                // Total incomes add code 3's 30 to the 710 of the tax group.
                Assert.Equal(740m, Row(table, "Name", "ИТОГО ДОХОДОВ")["Result_Result"]);
                // The deficit of region 11, level 5, is income 100 minus charge 120.
                Assert.Equal(-20m, Row(table, "Name", "Дефицит")["11_5"]);
                // After the build, exactly one DataSources row of data code 29 for 2025 is
                // expected.
                Assert.Equal(1L, session.Query("select count(*) from DataSources where DataCode = 29 and Year = 2025").Rows[0][0]);
            }
        }

        [Fact]
        public void AnIncomeCodeTickedInThePickerGetsItsOwnBalanceRowAndMarksItsParents()
        {
            int source;
            using (WorkplaceSession session = NewSession(out source))
            {
                // Child code 4 holds 25 and its parent code 2 holds 100, both for region 11, level
                // 5.
                session.Exec("insert into f_D_FOPlanIncDivide (SourceID, RefVariant, RefYearDayUNV, RefKD, RefRegions, RefBudLevel, Forecast) values " +
                    "(?, 5, 20250001, 4, 11, 5, 25), (?, 5, 20250001, 2, 11, 5, 100)", source, source);
                session.OpenForecast(Balance);
                session.SetParam("nmVariantYear", 2025);
                session.SetParam("nmYear", 2025);
                session.SetParam("nmIncomesVariant", 5);
                object[] parents = null;
                // The callback runs while the picker is open and confirms it by pressing Выбрать
                // at its end. The parents it captures are checked after Press returns.
                session.Press("btnIncomeCodes", dialog =>
                {
                    DataGridView view = WorkplaceSession.AllControls(dialog).OfType<DataGridView>().First();
                    // Codes are sorted before comparing, so grid order is not asserted. The two
                    // blank strings are rows with no CodeStr. Code 00010999 of the other source is
                    // absent.
                    Assert.Equal(new[] { "", "", "00010102", "00010102010", "00020200" },
                        view.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells["CodeStr"].Value)).OrderBy(c => c));
                    // The IsParent flags are read after this tick, so they reflect it. Ticking
                    // code 4 marks its parent 2 and the row with ID -1.
                    view.Rows.Cast<DataGridViewRow>().Single(r => Convert.ToString(r.Cells["CodeStr"].Value) == "00010102010").Cells["SelectCode"].Value = true;
                    UltraGrid grid = WorkplaceSession.AllControls(dialog).OfType<UltraGrid>().First();
                    // The IDs are sorted numerically so -1 comes before 2. The expected array
                    // holds longs, so the grid's ID cells are compared as long values.
                    parents = grid.Rows.Where(r => (bool)r.Cells["IsParent"].Value).Select(r => r.Cells["ID"].Value).OrderBy(id => Convert.ToInt32(id)).ToArray();
                    WorkplaceSession.Press("Выбрать")(dialog);
                });
                Assert.Equal(new object[] { -1L, 2L }, parents);
                session.Press("btnBuild");

                // The ticked code gets its own line, keyed by its CodeStr and carrying its name;
                // 25 is its single fact row.
                DataRow code = Row(session.ForecastData, "Code", "00010102010");
                Assert.Equal("НДФЛ с доходов", code["Name"]);
                Assert.Equal(25m, code["11_5"]);
                // The group line still holds 125, the parent's 100 plus the child's 25. Giving the
                // child its own line does not take it out of the group.
                Assert.Equal(125m, Row(session.ForecastData, "Name", "Налоговые и неналоговые")["11_5"]);
            }
        }

        [Fact]
        public void TwoTickedCodesOfOneNameShareABalanceRowWithTheSumOfBoth()
        {
            int source;
            using (WorkplaceSession session = NewSession(out source))
            {
                // Code 6 is a second child of 2 with the same name as code 4.
                session.Exec("insert into d_KD_PlanIncomes (ID, SourceID, ParentID, CodeStr, Name) values (6, ?, 2, '00010102020', 'НДФЛ с доходов')", source);
                session.Exec("insert into f_D_FOPlanIncDivide (SourceID, RefVariant, RefYearDayUNV, RefKD, RefRegions, RefBudLevel, Forecast) values " +
                    "(?, 5, 20250001, 4, 11, 5, 25), (?, 5, 20250001, 6, 11, 5, 30)", source, source);
                session.OpenForecast(Balance);
                session.SetParam("nmVariantYear", 2025);
                session.SetParam("nmYear", 2025);
                session.SetParam("nmIncomesVariant", 5);
                session.Press("btnIncomeCodes", dialog =>
                {
                    // The prefix 000101020 picks both 00010102010 and 00010102020 but not 00010102
                    // itself.
                    foreach (DataGridViewRow row in WorkplaceSession.AllControls(dialog).OfType<DataGridView>().First().Rows.Cast<DataGridViewRow>()
                        .Where(r => Convert.ToString(r.Cells["CodeStr"].Value).StartsWith("000101020")))
                        row.Cells["SelectCode"].Value = true;
                    WorkplaceSession.Press("Выбрать")(dialog);
                });
                session.Press("btnBuild");

                // Row throws when two lines carry this name, so this also checks that both ticked
                // codes share one line: 55 = 25 + 30.
                Assert.Equal(55m, Row(session.ForecastData, "Name", "НДФЛ с доходов")["11_5"]);
            }
        }

        [Fact]
        public void ThePriorForecastGridIsExportedToExcel()
        {
            int source;
            using (WorkplaceSession session = NewSession(out source))
            {
                // Split variant 3, region 10, level 2: code 2 at 100000 and code 3 at 40000.
                session.Exec("insert into f_D_FOPlanIncDivide (SourceID, RefVariant, RefYearDayUNV, RefKD, RefRegions, RefBudLevel, Forecast) values " +
                    "(?, 3, 20250001, 2, 10, 2, 100000), (?, 3, 20250001, 3, 10, 2, 40000)", source, source);
                session.OpenForecast(PriorForecast);
                session.SetParam("nmYear", 2025);
                session.SetParam("nmBudLevelVariant", 3);
                session.SetParam("cbEstimate", false);
                session.Press("btnShow");
                // A random file name under the temp folder. The finally block deletes it whether
                // or not the assertions pass.
                string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xls");
                // ChooseFile answers the save dialog that excelExport opens with this path.
                session.Click("excelExport", WorkplaceSession.ChooseFile(file));
                try
                {
                    using (FileStream stream = File.OpenRead(file))
                    {
                        NPOI.SS.UserModel.ISheet sheet = new HSSFWorkbook(stream).GetSheet("test");
                        // NPOI row indexes start at zero. The header is row 5, and the data rows 6
                        // to 8 follow in code order.
                        Assert.Equal(new[] { "Код", "Наименование", "КБС 2025", "КБС 2026", "КБС 2027" }, sheet.GetRow(5).Cells.Select(c => c.StringCellValue));
                        Assert.Equal(new[] { "00000000", "00010102", "00020200" }, new[] { 6, 7, 8 }.Select(r => sheet.GetRow(r).GetCell(0).StringCellValue));
                        // 140 is the 00000000 total: (100000 + 40000) / 1000. The export carries
                        // the values shown in thousands, as numeric cells.
                        Assert.Equal(140d, sheet.GetRow(6).GetCell(2).NumericCellValue);
                        Assert.Equal(0, sheet.NumMergedRegions);
                    }
                }
                finally
                {
                    File.Delete(file);
                }
            }
        }

        /// <summary>The monthly plan of income code 2 for the regional budget, by municipalities only.</summary>
        private static void ShowPlan(WorkplaceSession session, int source)
        {
            // Two plan rows for code 2 at level 3: region 11 with 5000 and region 12 with 3000,
            // both with RefKVSR -1.
            session.Exec("insert into f_D_FOPlanIncDivide (SourceID, RefVariant, RefYearDayUNV, RefKD, RefRegions, RefBudLevel, RefKVSR, YearPlan) values " +
                "(?, -2, 20250100, 2, 11, 3, -1, 5000), (?, -2, 20250100, 2, 12, 3, -1, 3000)", source, source);
            session.OpenForecast(IncomesYearPlan);
            session.SetParam("nmYear", 2025);
            session.SetParam("cbMunicipal", "Только МО");
            session.SetParam("cbBudgetLevel", "Областной бюджет");
            session.Press("btnIncomesCode", dialog =>
            {
                // The picker lists the four codes of the session's source in this order; the other
                // source's code is absent.
                Assert.Equal(new[] { "00000000", "00010102", "00010102010", "00020200" }, WorkplaceSession.AllControls(dialog).OfType<UltraGrid>().First()
                    .Rows.Select(r => Convert.ToString(r.Cells["CodeStr"].Value)));
                // Choose selects the row whose ID is 2 and confirms the picker.
                WorkplaceSession.Choose("ID", 2)(dialog);
            });
            session.Press("btnShow");
        }

        private static decimal Plan(WorkplaceSession session, string region, string column)
        {
            // Goes through Row, so the region name must match exactly one grid line; the cell is
            // converted to decimal.
            return Convert.ToDecimal(Row(session.ForecastData, "RegionName", region)[column]);
        }

        [Fact]
        public void TheMonthlyPlanRecomputesTotalsOnEditAndSavesTheEditedCell()
        {
            int source;
            using (WorkplaceSession session = NewSession(out source))
            {
                ShowPlan(session, source);
                // Plan values show in thousands: 5000 stored appears as 5. Итого 8 = 5 + 3 of the
                // two municipalities, and Всего is also 8 while region 10 has no plan.
                Assert.Equal(5m, Plan(session, "Район А", "1_OB"));
                Assert.Equal(8m, Plan(session, "Итого", "1_OB"));
                Assert.Equal(8m, Plan(session, "Всего", "1_OB"));

                // Totals recompute on the edit, before any save. Всего becomes 15 = 8 + 7 while
                // Итого stays 8, so Итого sums the municipalities only and Всего adds the region's
                // line.
                session.ForecastCell("RegionName", "Область", "1_OB").Value = 7m;
                Assert.Equal(15m, Plan(session, "Всего", "1_OB"));
                Assert.Equal(8m, Plan(session, "Итого", "1_OB"));

                // Saving writes the edit back multiplied by 1000. The region line's 7 becomes a
                // YearPlan of 7000 on the region 10, level 3 row with the same variant, period key
                // and code. The grid still shows 7 and 15 afterwards.
                session.Click("SaveChange");
                Assert.Equal(7000m, Convert.ToDecimal(session.Query("select YearPlan from f_D_FOPlanIncDivide where RefRegions = 10 and RefBudLevel = 3 " +
                    "and RefVariant = -2 and RefYearDayUNV = 20250100 and RefKD = 2").Rows[0][0]));
                Assert.Equal(7m, Plan(session, "Область", "1_OB"));
                Assert.Equal(15m, Plan(session, "Всего", "1_OB"));
            }
        }

        [Fact]
        public void TheLocalBudgetsPlanShowsTheLocalLevelAndTheMonthlyReport()
        {
            int source;
            using (WorkplaceSession session = NewSession(out source))
            {
                // A second 2025 source for the monthly report; its Month is set to 1 below.
                int report = session.AddSource(2025, "2");
                session.Exec("update DataSources set Month = 1 where ID = ?", report);
                // One report region and one report code, whose CodeStr equals that of plan code 2.
                session.Exec("insert into d_Regions_MonthRep (ID, SourceID, RefDocType) values (1, ?, 3)", report);
                session.Exec("insert into d_KD_MonthRep (ID, SourceID, CodeStr) values (1, ?, '00010102')", report);
                // Report year plans: 9000 at level 3, 4000 at level 5 and 1000 at level 6.
                session.Exec("insert into f_F_MonthRepIncomes (SourceID, RefYearDayUNV, RefKD, RefRegions, RefBdgtLevels, YearPlanReport) values " +
                    "(?, 20250100, 1, 1, 3, 9000), (?, 20250100, 1, 1, 5, 4000), (?, 20250100, 1, 1, 6, 1000)", report, report, report);
                // District 11's plan of 6000 at level 14.
                session.Exec("insert into f_D_FOPlanIncDivide (SourceID, RefVariant, RefYearDayUNV, RefKD, RefRegions, RefBudLevel, RefKVSR, YearPlan) values " +
                    "(?, -2, 20250100, 2, 11, 14, -1, 6000)", source);
                session.OpenForecast(IncomesYearPlan);
                session.SetParam("nmYear", 2025);
                session.SetParam("cbMunicipal", "Только МО");
                session.SetParam("cbBudgetLevel", "Местные бюджеты");
                // Choose is passed directly as the callback, without checking the picker's list.
                session.Press("btnIncomesCode", WorkplaceSession.Choose("ID", 2));
                session.Press("btnShow");

                // Level 14's 6000 shows as 6 in the KMB column. The report line shows 5 = (4000 +
                // 1000) / 1000, levels 5 and 6 only; level 3's 9000 is not in it.
                Assert.Equal(6m, Plan(session, "Район А", "1_KMB"));
                Assert.Equal(5m, Plan(session, "Годовые назначения по МесОтч", "1_KMB"));
            }
        }

        [Fact]
        public void AMonthOfThePlanIsCopiedLockedAndUnlockedAndTheForecastGoesToJanuary()
        {
            int source;
            using (WorkplaceSession session = NewSession(out source))
            {
                ShowPlan(session, source);
                // Inserted after the grid is shown, so this row is only in the database for the
                // copy to pick up. Code 4 is a child of the chosen code 2.
                session.Exec("insert into f_D_FOPlanIncDivide (SourceID, RefVariant, RefYearDayUNV, RefKD, RefRegions, RefBudLevel, RefKVSR, YearPlan) values " +
                    "(?, -2, 20250100, 4, 11, 3, -1, 200)", source);
                session.SetParam("nmSourceMonth", 1);
                session.SetParam("nmDestMonth", 3);
                // The copy from month 1 to month 3 writes rows under key 20250300. The sum is 8200
                // = 5000 + 3000 + 200, all three rows of month 1. Район А's 3_OB of 5.2 = (5000 +
                // 200) / 1000 shows that the child code's plan counts under code 2.
                session.Press("btnCopyMonth");
                Assert.Equal(8200m, Convert.ToDecimal(session.Query("select sum(YearPlan) from f_D_FOPlanIncDivide where RefYearDayUNV = 20250300").Rows[0][0]));
                Assert.Equal(5.2m, Plan(session, "Район А", "3_OB"));

                // Blocking flags all three rows under key 20250100 and the grid's 1_IsBlocked
                // column, while month 3 stays open. Unblocking clears the grid flag again.
                session.Press("btnBlockMonth");
                Assert.Equal(3L, session.Query("select count(*) from f_D_FOPlanIncDivide where RefYearDayUNV = 20250100 and IsBlocked = 1").Rows[0][0]);
                Assert.True((bool)Row(session.ForecastData, "RegionName", "Район А")["1_IsBlocked"]);
                Assert.False((bool)Row(session.ForecastData, "RegionName", "Район А")["3_IsBlocked"]);
                session.Press("btnUnblockMonth");
                Assert.False((bool)Row(session.ForecastData, "RegionName", "Район А")["1_IsBlocked"]);

                // A variant 1 forecast of 12000 for region 11, code 2, level 3.
                session.Exec("insert into f_D_FOPlanIncDivide (SourceID, RefVariant, RefYearDayUNV, RefKD, RefRegions, RefBudLevel, RefKVSR, Forecast) values " +
                    "(?, 1, 20250001, 2, 11, 3, -1, 12000)", source);
                session.SetParam("nmVariant", 1);
                // The transfer puts the variant 1 forecast into month 1: Район А shows 12 = 12000
                // / 1000. Город Б has no forecast row and drops to 0, so the month's plan is
                // replaced, not added to. Month 3 keeps 5.2.
                session.Press("btnTransfert");
                Assert.Equal(12m, Plan(session, "Район А", "1_OB"));
                Assert.Equal(0m, Plan(session, "Город Б", "1_OB"));
                Assert.Equal(5.2m, Plan(session, "Район А", "3_OB"));
            }
        }

        [Fact]
        public void ALockedMonthOfThePlanTakesNoTypingUntilUnlocked()
        {
            int source;
            using (WorkplaceSession session = NewSession(out source))
            {
                ShowPlan(session, source);
                // The data grid is found by the control name _ugData, searching the active view's
                // children recursively.
                UltraGrid grid = (UltraGrid)session.ActiveView.ViewCtrl.Controls.Find("_ugData", true)[0];
                // A lambda, so each use finds the row among the grid's current rows after the
                // button presses in between.
                Func<UltraGridRow> area = () => grid.Rows.Single(r => Convert.ToString(r.Cells["RegionName"].Value) == "Район А");
                session.Press("btnBlockMonth");
                // Type reports whether the typing was taken. It is refused in blocked month 1 and
                // accepted in month 2.
                Assert.False(WorkplaceSession.Type(grid, area(), "1_OB", "9"));
                Assert.True(WorkplaceSession.Type(grid, area(), "2_OB", "9"));
                session.Press("btnUnblockMonth");
                Assert.True(WorkplaceSession.Type(grid, area(), "1_OB", "9"));
                // The 9 typed after unlocking stays in the cell as 9.
                Assert.Equal(9m, Plan(session, "Район А", "1_OB"));
            }
        }

        /// <summary>Shows the prior forecast of 2025 (forecast only) for the territory and form, split variant 3.</summary>
        private static DataTable ShowPriorForecast(WorkplaceSession session, string territory, string form)
        {
            session.OpenForecast(PriorForecast);
            session.SetParam("nmYear", 2025);
            session.SetParam("cbTerrType", territory);
            session.SetParam("cbForm", form);
            session.SetParam("nmContingentVariant", 1);
            session.SetParam("nmBudLevelVariant", 3);
            session.SetParam("cbEstimate", false);
            session.Press("btnShow");
            return session.ForecastData;
        }

        [Fact]
        public void ThePriorForecastByBudgetLevelsSumsBothLevelsIntoTheParentsOnce()
        {
            int source;
            using (WorkplaceSession session = NewSession(out source))
            {
                // Region 10, code 2: level 3 with 10000 and level 14 with 5000.
                session.Exec("insert into f_D_FOPlanIncDivide (SourceID, RefVariant, RefYearDayUNV, RefKD, RefRegions, RefBudLevel, Forecast) values " +
                    "(?, 3, 20250001, 2, 10, 3, 10000), (?, 3, 20250001, 2, 10, 14, 5000)", source, source);
                DataTable table = ShowPriorForecast(session, "Субъект", "Вариант распределения");
                // KBS adds the levels: 15 = 10 + 5. The root 00000000 also shows 15, not 30, so
                // the levels reach the parent once. OB shows level 3 alone, 10.
                Assert.Equal(15m, Row(table, "Code", "00010102")["KBS_2025"]);
                Assert.Equal(15m, Row(table, "Code", "00000000")["KBS_2025"]);
                Assert.Equal(10m, Row(table, "Code", "00000000")["OB_2025"]);
            }
        }

        [Fact]
        public void SavingAnEditOfTheBudgetLevelsFormLeavesTheContingentAlone()
        {
            int source;
            using (WorkplaceSession session = NewSession(out source))
            {
                // Contingent rows: a 2025 forecast of 1200000 and a 2024 estimate of 900000, both
                // for code 2 in region 10.
                session.Exec("insert into f_D_FOPlanInc (SourceID, RefVariant, RefYearDayUNV, RefKD, RefRegions, Forecast, Estimate) values " +
                    "(?, 1, 20250001, 2, 10, 1200000, null), (?, 1, 20240001, 2, 10, null, 900000)", source, source);
                // Split rows for 2025: 600000 at level 3 and 400000 at level 14.
                session.Exec("insert into f_D_FOPlanIncDivide (SourceID, RefVariant, RefYearDayUNV, RefKD, RefRegions, RefBudLevel, Forecast) values " +
                    "(?, 3, 20250001, 2, 10, 3, 600000), (?, 3, 20250001, 2, 10, 14, 400000)", source, source);
                ShowPriorForecast(session, "Субъект", "Вариант распределения");
                // Shown again with estimates before editing.
                session.SetParam("cbEstimate", true);
                session.Press("btnShow");
                // OB goes from 600 to 700. After the save, KBS is recomputed from the levels: 1100
                // = 700 + 400.
                session.ForecastCell("Code", "00010102", "OB_2025").Value = 700m;
                session.Click("SaveChange");
                Assert.Equal(1100m, Row(session.ForecastData, "Code", "00010102")["KBS_2025"]);
                // The contingent table keeps both values. Coalesce takes Forecast or else
                // Estimate, and ordering by period key puts the 2024 row first.
                Assert.Equal(new[] { 900000m, 1200000m }, session.Query("select coalesce(Forecast, Estimate) from f_D_FOPlanInc where RefKD = 2 order by RefYearDayUNV")
                    .Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r[0])));
            }
        }

        [Fact]
        public void ACityDistrictsPriorForecastShowsItsLevelInEveryForm()
        {
            int source;
            using (WorkplaceSession session = NewSession(out source))
            {
                // City 12, level 15, 7000.
                session.Exec("insert into f_D_FOPlanIncDivide (SourceID, RefVariant, RefYearDayUNV, RefKD, RefRegions, RefBudLevel, Forecast) values " +
                    "(?, 3, 20250001, 2, 12, 15, 7000)", source);
                foreach (string form in new[] { "Контингент", "Контингент по уровням бюджетов", "Вариант распределения" })
                {
                    // Each of the three forms shows the city's 7 in the GO column, on the code
                    // line and on the root line alike.
                    DataTable table = ShowPriorForecast(session, "Городской округ", form);
                    Assert.Equal(7m, Row(table, "Code", "00010102")["GO_2025"]);
                    Assert.Equal(7m, Row(table, "Code", "00000000")["GO_2025"]);
                }
            }
        }

        [Fact]
        public void ThePriorForecastIsEditedSavedAndSplitByBudgetLevels()
        {
            int source;
            using (WorkplaceSession session = NewSession(out source))
            {
                // Level 2 rows for code 2: a 2025 forecast of 100000 and a 2024 estimate of 80000.
                session.Exec("insert into f_D_FOPlanIncDivide (SourceID, RefVariant, RefYearDayUNV, RefKD, RefRegions, RefBudLevel, Forecast, Estimate) values " +
                    "(?, 3, 20250001, 2, 10, 2, 100000, null), (?, 3, 20240001, 2, 10, 2, null, 80000)", source, source);
                session.OpenForecast(PriorForecast);
                session.SetParam("nmYear", 2025);
                session.SetParam("cbTerrType", "Субъект");
                session.SetParam("cbForm", "Контингент");
                session.Press("btnContingentVariant", dialog =>
                {
                    // Only variants 1 and 3 carry RefYear 2025, so variant 8 is not offered.
                    Assert.Equal(new[] { "1", "3" }, WorkplaceSession.AllControls(dialog).OfType<UltraGrid>().First().Rows
                        .Select(r => Convert.ToString(r.Cells["ID"].Value)).OrderBy(id => id));
                    WorkplaceSession.Choose("ID", 1)(dialog);
                });
                session.Press("btnBudLevelVariant", WorkplaceSession.Choose("ID", 3));
                // Choosing the split variant leaves the contingent variant parameter at 1.
                Assert.Equal(1m, session.Param("nmContingentVariant"));
                session.Press("btnShow");
                Assert.Equal(100m, Row(session.ForecastData, "Code", "00010102")["KBS_2025"]);
                Assert.Equal(80m, Row(session.ForecastData, "Code", "00010102")["KBS_2024"]);
                Assert.Equal(100m, Row(session.ForecastData, "Code", "00000000")["KBS_2025"]);

                // Saving the edit writes 150 × 1000. The 2024 row has a null Forecast, so the sum
                // is the 2025 row's 150000, and its 80 estimate still shows.
                session.ForecastCell("Code", "00010102", "KBS_2025").Value = 150m;
                session.Click("SaveChange");
                Assert.Equal(150m, Row(session.ForecastData, "Code", "00010102")["KBS_2025"]);
                Assert.Equal(80m, Row(session.ForecastData, "Code", "00010102")["KBS_2024"]);
                Assert.Equal(150000m, Convert.ToDecimal(session.Query("select sum(Forecast) from f_D_FOPlanIncDivide where RefKD = 2").Rows[0][0]));

                // A contingent of 1000000 for 2025, variant 1. The rules split code 00010102 into
                // 60 % at level 3 and 40 % at level 14.
                session.Exec("insert into f_D_FOPlanInc (SourceID, RefVariant, RefYearDayUNV, RefKD, RefRegions, Forecast) values (?, 1, 20250001, 2, 10, 1000000)", source);
                session.Exec("insert into DisintRules (KD, RefBudLevel, Normative) values ('00010102', 3, 60), ('00010102', 14, 40)");
                session.SetParam("nmBudLevelVariant", -1);
                session.Press("btnSplit");
                // The split sets the split variant parameter from -1 to 9.
                Assert.Equal(9m, session.Param("nmBudLevelVariant"));
                DataRow row = Row(session.ForecastData, "Code", "00010102");
                // KBS shows the contingent, 1000. OB gets 60 % of it, 600, and KMB gets 40 %, 400.
                Assert.Equal(1000m, row["KBS_2025"]);
                Assert.Equal(600m, row["OB_2025"]);
                Assert.Equal(400m, row["KMB_2025"]);
            }
        }
    }
}
