/*
 * Drives the planning navigation panel and the items it opens through WorkplaceSession. The tests
 * cover the variant labels and data source, item visibility by user permissions, and variant
 * selection, including the prompt when an item needs a variant. They also cover copying, locking,
 * marking current and deleting variants, and unsaved edits kept through those actions. The rest
 * check the reference book editors, the exchange rate wizard and the credit debt reports on the
 * panel's menu. Each test seeds its own database through the session constructor or Exec, acts
 * through buttons, grid cells and dialog callbacks, and checks both the UI and the stored rows.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI;
using Infragistics.Win.UltraWinGrid;
using NPOI.SS.UserModel;
using Xunit;

namespace GarvefenFM.Tests
{
    public class FinSourcePlanningTests
    {
        /// <summary>
        /// Variant 5 is current and variant 6 is not. Their name, year, plan period and comment
        /// feed the panel labels.
        /// </summary>
        private const string Variants = "insert into d_Variant_Borrow (ID, Code, Name, CurrentYear, PlanPeriod, VariantComment, CurrentVariant) values " +
            "(5, 1, 'Вариант 2026', 2026, '2026-2028', 'Основной', 1), (6, 2, 'Вариант 2027', 2027, '2027-2029', 'Запасной', 0)";

        [Fact]
        public void ThePanelShowsItsGroupsAndTheCurrentVariant()
        {
            using (WorkplaceSession session = new WorkplaceSession(Variants))
            {
                // FinSourcePlanning opens the panel and returns it, so its properties can be read.
                FinSourcePlanningNavigation panel = session.FinSourcePlanning();

                Assert.Equal("Вариант 2026", session.PanelText("lblVariantCodeName"));
                // The years label joins CurrentYear and PlanPeriod with " - ".
                Assert.Equal("2026 - 2026-2028", session.PanelText("lblVariantYears"));
                Assert.Equal("Основной", session.PanelText("lblVariantComment"));
                // The variant's data source: the budget project of the next year, made for it.
                DataTable source = session.Query("select ID from DataSources where SupplierCode = 'ФО' and DataCode = 29 and Year = ?", DateTime.Today.Year + 1);
                Assert.Equal(Convert.ToInt32(source.Rows.Cast<DataRow>().Single()[0]), panel.CurrentSourceID);
                Assert.Equal("Журнал ставок ЦБ", session.PanelItem("961f6510-026c-4211-bc30-232b76b3eccd_if").Text);
                // VariantKey with the same "_if" suffix as the other keys finds the variant list
                // item.
                Assert.Equal("Вариант.Источники финансирования", session.PanelItem(WorkplaceSession.VariantKey + "_if").Text);
                Assert.NotNull(session.PanelItem("799c95c4-1816-45dc-8faf-1326767c0a98_if"));
            }
        }

        [Fact]
        public void SectionsFollowTheModulePermissions()
        {
            // User 1 is the administrator; the current user (2) may see credits received and the reference books.
            using (WorkplaceSession session = new WorkplaceSession("insert into Users (ID, Name) values (1, 'admin')",
                "insert into Permissions (ObjectID, UserID, Operation) select ID, 2, 29001 from Objects where Name = 'CreditIncomes'",
                "insert into Permissions (ObjectID, UserID, Operation) select ID, 2, 28004 from Objects where Name = 'ReferenceBooks'"))
            {
                session.FinSourcePlanning();

                // Items covered by the two granted objects appear. The items checked as null,
                // including the DDEIndicatorsUI one, are hidden from this user.
                Assert.NotNull(session.PanelItem("d3a9668b-0a65-4a6a-bca6-090768c822d0_Bud_if"));
                Assert.NotNull(session.PanelItem("b18eda9d-cc97-4e68-8724-9a343cc2298c_if"));
                Assert.Null(session.PanelItem("799c95c4-1816-45dc-8faf-1326767c0a98_if"));
                Assert.Null(session.PanelItem("042556fd-89a9-4b44-bc3e-2e645560a6bf_if"));
                Assert.Null(session.PanelItem("Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.DDEIndicatorsUI"));
                // Items without a section of their own keep the calculations group.
                Assert.NotNull(session.PanelItem("d108b2dc-4725-4d98-88f1-2c3db453c6ff_if"));
            }
        }

        [Fact]
        public void AnItemThatNeedsAVariantAsksForOneAndIsCancelledWithout()
        {
            using (WorkplaceSession session = new WorkplaceSession(Variants))
            {
                FinSourcePlanningNavigation panel = session.FinSourcePlanning();
                // Find with true searches the panel's nested controls for the button.
                Button select = (Button)panel.Controls.Find("btnSelectVariant", true)[0];

                // ChooseRecord answers the variant dialog with the record ID to pick.
                session.Run(select.PerformClick, WorkplaceSession.ChooseRecord(6));
                Assert.Equal(6, panel.CurrentVariantID);
                Assert.Equal("Вариант 2027", session.PanelText("lblVariantCodeName"));

                // Choosing -1 leaves no variant selected, which the panel reports as -1.
                session.Run(select.PerformClick, WorkplaceSession.ChooseRecord(-1));
                Assert.Equal(-1, panel.CurrentVariantID);
                // With no variant the item asks for one, and pressing the cancel button leaves
                // nothing open.
                session.OpenItem("961f6510-026c-4211-bc30-232b76b3eccd_if", WorkplaceSession.Press("Отмена"));
                Assert.Null(session.Workplace.ActiveContent);

                // Choosing variant 5 in the item's prompt both sets the current variant and opens
                // the item.
                session.OpenItem("961f6510-026c-4211-bc30-232b76b3eccd_if", WorkplaceSession.ChooseRecord(5));
                Assert.Equal(5, panel.CurrentVariantID);
                Assert.IsType<JournalCBDataClsUI>(session.ActiveView);
                Assert.Equal("ИФ_Журнал ставок ЦБ", session.ActiveView.ViewCtrl.Text);
            }
        }

        [Fact]
        public void VariantsAreCopiedLockedMarkedCurrentAndDeletedWithTheirData()
        {
            using (WorkplaceSession session = new WorkplaceSession(Variants,
                "insert into f_S_DebtLimit (ID, SourceID, TaskID, RefSVariant, Year, DebtLimit) values (1, 0, -1, 5, 2026, 100)"))
            {
                // Opens the variant list; ClsRow selects the row with the given ID.
                session.OpenItem(WorkplaceSession.VariantKey + "_if");
                session.ClsRow(5);

                // Copying shows two dialogs, answered in this order.
                session.Click("btnCopyVariant", WorkplaceSession.Press("Продолжить"), WorkplaceSession.Press("OK"));
                // The copy's name puts a prefix before the source name; Single requires exactly
                // one such row.
                DataRow copy = session.Query("select * from d_Variant_Borrow where Name = 'Копия Вариант 2026'").Rows.Cast<DataRow>().Single();
                int copyID = Convert.ToInt32(copy["ID"]);
                // The source variant's debt limit of 100 is copied to the new variant.
                Assert.Equal(100.0, Convert.ToDouble(session.Query("select DebtLimit from f_S_DebtLimit where RefSVariant = ?", copyID).Rows[0][0]));

                session.ClsRow(5);
                // Each lock press toggles VariantCompleted, so two presses bring it back to false.
                session.Click("btnLockUnlockVariant", WorkplaceSession.Press("Yes"));
                Assert.True(Convert.ToBoolean(session.Query("select VariantCompleted from d_Variant_Borrow where ID = 5").Rows[0][0]));
                session.Click("btnLockUnlockVariant", WorkplaceSession.Press("Yes"));
                Assert.False(Convert.ToBoolean(session.Query("select VariantCompleted from d_Variant_Borrow where ID = 5").Rows[0][0]));

                // Checking "current" on the copy clears it on the other variants.
                DataGridView view = WorkplaceSession.AllControls(session.ClsGrid.ugData).OfType<DataGridView>().Single();
                DataGridViewRow copyRow = view.Rows.Cast<DataGridViewRow>().Single(r => Convert.ToString(r.Cells["ID"].Value) == copyID.ToString());
                copyRow.Cells["CurrentVariant"].Value = true;
                session.Click("SaveChange");
                // After saving, the copy is the only current variant, so variant 5 has lost the
                // flag.
                Assert.Equal(new[] { copyID }, session.Query("select ID from d_Variant_Borrow where CurrentVariant = 1").Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])));

                session.ClsRow(copyID);
                // Deleting asks for confirmation and then reports; both dialogs are answered.
                session.Click("DeleteSelectedRows", WorkplaceSession.Press("Yes"), WorkplaceSession.Press("OK"));
                Assert.Empty(session.Query("select ID from d_Variant_Borrow where ID = ?", copyID).Rows);
                // The copy's debt limit is deleted with it, while variant 5 keeps its own.
                Assert.Empty(session.Query("select ID from f_S_DebtLimit where RefSVariant = ?", copyID).Rows);
                Assert.Single(session.Query("select ID from f_S_DebtLimit where RefSVariant = 5").Rows);
            }
        }

        [Fact]
        public void UnsavedEditsOfVariantsSurviveDeletingANewVariantAndLockingAVariant()
        {
            using (WorkplaceSession session = new WorkplaceSession(Variants))
            {
                session.OpenItem(WorkplaceSession.VariantKey + "_if");

                // Deleting a variant added in this session keeps the other unsaved edits.
                session.ClsRow(6).Cells["Name"].Value = "Вариант 2027 правка";
                session.Click("AddNewRow");
                session.Click("DeleteSelectedRows");
                session.Click("SaveChange");
                // Saving afterwards still has to write the earlier edit.
                Assert.Equal("Вариант 2027 правка", session.Query("select Name from d_Variant_Borrow where ID = 6").Rows[0][0]);

                // Locking one variant keeps the unsaved edits of it and of the others.
                session.ClsRow(6).Cells["Name"].Value = "Вариант 2027 снова";
                session.ClsRow(5).Cells["Name"].Value = "Вариант 2026 правка";
                // Locking variant 5 must not drop either unsaved name. The save after it writes
                // both names along with the lock.
                session.Click("btnLockUnlockVariant", WorkplaceSession.Press("Yes"));
                session.Click("SaveChange");
                Assert.Equal(new object[] { "Вариант 2026 правка", "Вариант 2027 снова" },
                    session.Query("select Name from d_Variant_Borrow where ID in (5, 6) order by ID").Rows.Cast<DataRow>().Select(r => r[0]));
                Assert.True(Convert.ToBoolean(session.Query("select VariantCompleted from d_Variant_Borrow where ID = 5").Rows[0][0]));
            }
        }

        [Fact]
        public void EachReferenceBookOpensEditsAndSaves()
        {
            // Each entry holds the item key without its suffix, the table, the column and the
            // value to enter.
            string[][] books =
            {
                new[] { "b18eda9d-cc97-4e68-8724-9a343cc2298c", "d_S_KindBorrow", "Name", "Облигационный заем" },
                new[] { "fb83c43e-4db7-48a7-933b-5454aca9e7d3", "d_S_Extensions", "Name", "Бюджетная ссуда" },
                new[] { "61e45c14-66d9-4c1c-be62-31f55d2596a1", "d_S_CollateralObjects", "Name", "Здание" },
                new[] { "97bf26f1-52e0-4807-8d5f-cc1a6350e294", "d_Readings_JobTitleSignature", "Name", "Министр" },
                new[] { "4330f3c7-c1eb-4316-8382-200e6d89bcdf", "d_S_Constant", "KBK", "01020000020000710" },
                new[] { "5db49310-e35b-4f15-8654-64cbbfb63d3a", "d_Fact_Holidays", "Name", "Новый год" },
                new[] { "961f6510-026c-4211-bc30-232b76b3eccd", "d_S_JournalCB", "PercentRate", "16" },
                new[] { "570d06d9-fe94-4091-96f4-2556e4150df4", "d_S_ExchangeRate", "ExchangeRate", "92.5" },
            };
            using (WorkplaceSession session = new WorkplaceSession(Variants))
            {
                foreach (string[] book in books)
                {
                    session.OpenItem(book[0] + "_if");
                    session.Click("AddNewRow");
                    // AddNewRow leaves the new row active, and that row receives the value.
                    session.ClsGrid.ugData.ActiveRow.Cells[book[2]].Value = book[3];
                    session.Click("SaveChange");
                    // Single requires the table to have been empty before the save. Invariant
                    // culture makes "16" and "92.5" compare as written under any current culture.
                    Assert.Equal(book[3], Convert.ToString(session.Query("select " + book[2] + " from " + book[1]).Rows.Cast<DataRow>().Single()[0], System.Globalization.CultureInfo.InvariantCulture));
                }

                // A debt limit belongs to the current variant and its data source.
                FinSourcePlanningNavigation panel = session.FinSourcePlanning();
                session.OpenItem("d108b2dc-4725-4d98-88f1-2c3db453c6ff_if");
                session.Click("AddNewRow");
                session.ClsGrid.ugData.ActiveRow.Cells["DebtLimit"].Value = 500;
                session.Click("SaveChange");
                DataRow limit = session.Query("select * from f_S_DebtLimit").Rows.Cast<DataRow>().Single();
                // The new limit gets variant 5, the panel's source and TaskID -1, although the
                // user entered only the amount.
                Assert.Equal(5, Convert.ToInt32(limit["RefSVariant"]));
                Assert.Equal(panel.CurrentSourceID, Convert.ToInt32(limit["SourceID"]));
                Assert.Equal(-1, Convert.ToInt32(limit["TaskID"]));

                // A failed save keeps the user's new row in the grid.
                session.Exec("create trigger t before insert on f_S_DebtLimit begin select raise(abort, 'closed'); end");
                session.Click("AddNewRow");
                session.ClsGrid.ugData.ActiveRow.Cells["DebtLimit"].Value = 700;
                // OK dismisses the message shown for the failed save.
                session.Click("SaveChange", WorkplaceSession.Press("OK"));
                // Two rows remain: the saved limit and the unsaved new one.
                Assert.Equal(2, session.ClsGrid.ugData.Rows.Count);
            }
        }

        [Fact]
        public void TheRatesWizardLoadsTheCentralBankRatesFromTheSetAddress()
        {
            // A temporary folder with a random name holds the rate file, which the wizard reads
            // from a local path.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            DateTime day = DateTime.Today;
            // The daily file is dated today and gives values with a decimal comma; CNY has a
            // nominal of 10.
            File.WriteAllText(Path.Combine(folder, "daily.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><ValCurs Date=\"" + day.ToString("dd.MM.yyyy") + "\" name=\"Foreign Currency Market\">" +
                "<Valute ID=\"R01235\"><NumCode>840</NumCode><CharCode>USD</CharCode><Nominal>1</Nominal><Name>Доллар США</Name><Value>92,5000</Value></Valute>" +
                "<Valute ID=\"R01375\"><NumCode>156</NumCode><CharCode>CNY</CharCode><Nominal>10</Nominal><Name>Юаней</Name><Value>125,0000</Value></Valute>" +
                "<Valute ID=\"R01239\"><NumCode>978</NumCode><CharCode>EUR</CharCode><Nominal>1</Nominal><Name>Евро</Name><Value>100,2500</Value></Valute></ValCurs>");
            try
            {
                using (WorkplaceSession session = new WorkplaceSession(Variants))
                {
                    session.OpenItem("570d06d9-fe94-4091-96f4-2556e4150df4_if");
                    // The callback drives the wizard: it sets the address to the local file, then
                    // presses Next and Finish.
                    session.Click("RequestRateExchangeCBR", wizard =>
                    {
                        WorkplaceSession.AllControls(wizard).OfType<TextBox>().Single(t => t.Name == "tbAddress").Text = Path.Combine(folder, "daily.xml");
                        WorkplaceSession.Press("Далее >")(wizard);
                        WorkplaceSession.Press("Готово")(wizard);
                    });

                    // CNY is not among the currencies of the scheme: only USD and EUR are written, once.
                    DataTable rates = session.Query("select c.CodeLetter, r.ExchangeRate from d_S_ExchangeRate r join d_OKV_Currency c on c.ID = r.RefOKV order by c.CodeLetter");
                    // Rows are ordered by letter code and formatted with invariant culture, so the
                    // expected text does not depend on the current culture.
                    Assert.Equal(new[] { "EUR 100.25", "USD 92.5" }, rates.Rows.Cast<DataRow>().Select(r => r[0] + " " + Convert.ToDouble(r[1]).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    // The grid reloads and shows exactly the two new rates.
                    Assert.Equal(2, session.ClsGrid.ugData.Rows.Count);
                }
            }
            finally
            {
                // The folder and its file are removed recursively even when an assertion fails.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheReportMenuMakesTheCreditDebtReports()
        {
            DateTime today = DateTime.Today;
            using (WorkplaceSession session = new WorkplaceSession(Variants))
            {
                // Credit 1 of 1000 was drawn two years ago and credit 2 of 500 a year ago; another
                // 300 is drawn on credit 2 in five days.
                session.Exec("insert into f_S_Creditincome (ID, Num, ContractDate, Sum) values (1, 'К-1', ?, 1000), (2, 'К-2', ?, 500)", today.AddYears(-2), today.AddYears(-1));
                session.Exec("insert into t_S_FactAttractCI (ID, RefCreditInc, FactDate, Sum) values (1, 1, ?, 1000), (2, 2, ?, 500), (3, 2, ?, 300)", today.AddYears(-2), today.AddYears(-1), today.AddDays(5));
                // 400 of credit 1 was repaid last month.
                session.Exec("insert into t_S_FactDebtCI (ID, RefCreditInc, FactDate, Sum) values (1, 1, ?, 400)", today.AddMonths(-1));
                // 600 of credit 1 was planned for last month; the other plans fall due next year.
                session.Exec("insert into t_S_PlanDebtCI (ID, RefCreditInc, EndDate, Sum) values (1, 1, ?, 600), (2, 1, ?, 400), (3, 2, ?, 500)", today.AddMonths(-1), today.AddYears(1), today.AddYears(1));
                // The reports menu is found by name among the panel's tool strips; Single fails
                // unless there is exactly one.
                ToolStripDropDownButton reports = WorkplaceSession.AllControls(session.FinSourcePlanning()).OfType<ToolStrip>()
                    .SelectMany(t => t.Items.OfType<ToolStripDropDownButton>()).Single(i => i.Name == "pmReports");

                session.Run(reports.DropDownItems["btnFactDebts"].PerformClick, WorkplaceSession.Press("OK"));
                ISheet fact = FirstSheet(WorkplaceSession.LastReport("Фактическая задолженность по кредитам"));
                Assert.Equal("К-1", fact.GetRow(3).GetCell(0).StringCellValue);
                // Credit 1's actual debt: 1000 drawn − 400 repaid = 600.
                Assert.Equal(600, fact.GetRow(3).GetCell(5).NumericCellValue);
                // A fact after today does not count yet.
                Assert.Equal(500, fact.GetRow(4).GetCell(5).NumericCellValue);

                session.Run(reports.DropDownItems["btnExpireDebts"].PerformClick, WorkplaceSession.Press("OK"));
                ISheet expired = FirstSheet(WorkplaceSession.LastReport("Просроченная задолженность по кредитам"));
                Assert.Equal("К-1", expired.GetRow(3).GetCell(0).StringCellValue);
                // Overdue debt of credit 1: 600 planned for last month − 400 repaid = 200. The
                // plans due next year are not overdue yet.
                Assert.Equal(200, expired.GetRow(3).GetCell(5).NumericCellValue);
                // Row 5 holds a fixed footer line under the data row.
                Assert.Equal("Сформировано в Garvefen FM", expired.GetRow(5).GetCell(0).StringCellValue);
            }
        }

        private static ISheet FirstSheet(string file)
        {
            // Opens the report file and returns the first sheet of the workbook read from it; the
            // stream is closed when the method returns.
            using (FileStream stream = File.OpenRead(file))
                return WorkbookFactory.Create(stream).GetSheetAt(0);
        }
    }
}
