/*
 * Runs navigator and view commands against a seeded database and checks what they write. "Set all
 * references" in the constants book links attraction and repayment plans to KIF records and makes
 * the KIF row that is lacking. The budget transfer ends with a result dialog, and a selected
 * credit yields two template reports, one in Excel and one in Word. Results are read back through
 * SQL queries or by opening the produced files with NPOI.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Garvefen.FM.Common.Templates;
using Garvefen.FM.ServerLibrary;
using NPOI.SS.UserModel;
using NPOI.XWPF.UserModel;
using Xunit;

namespace GarvefenFM.Tests
{
    /// <summary>
    /// Commands of FinSourcePlanningUI: the navigator's budget transfer, "set all references" of the constants
    /// for IF, the template reports of a contract view.
    /// </summary>
    public class FinSourcePlanningCommandsTests
    {
        /// <summary>
        /// These two keys are joined with the credit type into the ConstKey that SetAllReferences
        /// writes.
        /// </summary>
        private const string AttractKey = "389e43c5-dd23-45d6-bc00-73f9ef0eca71";
        private const string KifKey = "a531f087-b785-4ab6-8934-6f7f29ea4660";

        [Fact]
        public void SetAllReferencesGivesThePlansTheKifOfTheirConstantAndTheKifItsDirection()
        {
            using (WorkplaceSession session = new WorkplaceSession(
                "insert into d_S_Constant (ID, IDConst, KBK, Name) values (1, 'KIFCILendAgnc', '01020000020000710', 'Получение кредитов'), " +
                "(2, 'KIFCILendAgncRepay', '01020000020000810', 'Погашение кредитов')",
                // A credit of another budget (type 5) in roubles, with an attraction and a repayment plan.
                "insert into f_S_Creditincome (ID, RefVariant, RefSTypeCredit, Num, RefOKV) values (1, 0, 5, 'К-1', -1)",
                "insert into t_S_PlanAttractCI (ID, RefCreditInc, Sum) values (1, 1, 100)",
                "insert into t_S_PlanDebtCI (ID, RefCreditInc, Sum) values (1, 1, 100), (2, 1, 50)"))
            {
                // The source ID comes from the navigator, so KIF row 7 for the repayment code can
                // only be inserted after FinSourcePlanning has run.
                int sourceID = session.FinSourcePlanning().CurrentSourceID;
                session.Exec("insert into d_KIF_Plan (ID, SourceID, CodeStr, Name) values (7, ?, '01020000020000810', 'Погашение')", sourceID);
                // The d_S_Constant reference book, the same key as in
                // EachReferenceBookOpensEditsAndSaves.
                session.OpenItem("4330f3c7-c1eb-4316-8382-200e6d89bcdf_if");
                session.Click("SetAllReferences", WorkplaceSession.Press("OK"));

                // The attraction's code had no KIF record: it is made with the constant's name.
                DataRow kif = session.Query("select * from d_KIF_Plan where CodeStr = '01020000020000710'").Rows.Cast<DataRow>().Single();
                // The made row takes the navigator's source ID, the constant's name and RefKif 1;
                // Single fails if the command made more than one.
                Assert.Equal(new object[] { sourceID, "Получение кредитов", 1 },
                    new object[] { Convert.ToInt32(kif["SourceID"]), kif["Name"], Convert.ToInt32(kif["RefKif"]) });
                // The attraction plan now points at the made row.
                Assert.Equal(kif["ID"], session.Query("select RefKIF from t_S_PlanAttractCI").Rows[0][0]);
                // Both repayment plans, 100 and 50, point at the existing row 7, whose code
                // matches the repayment constant.
                Assert.Equal(new[] { 7L, 7L }, session.Query("select RefKIF from t_S_PlanDebtCI").Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r[0])));
                // The existing row gets RefKif -1, unlike the 1 of the made row.
                Assert.Equal(-1, Convert.ToInt32(session.Query("select RefKif from d_KIF_Plan where ID = 7").Rows[0][0]));
                // ConstKey joins the credit type 5, the two keys and two -1 parts with "_".
                Assert.Equal("5_" + AttractKey + "_" + KifKey + "_-1_-1",
                    session.Query("select ConstKey from d_S_Constant where ID = 1").Rows[0][0]);
            }
        }

        [Fact]
        public void TheNavigatorTransfersTheBudgetDataForTheCurrentVariant()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                // TerrPartType 3 is set before the navigator opens, as in the borrowing volume
                // test.
                session.AddConst(1, "TerrPartType", "Тип территории", 3, DataAttributeTypes.dtInteger, GlobalConstsTypes.Configurable);
                ToolStripItem tool = WorkplaceSession.AllControls(session.FinSourcePlanning()).OfType<ToolStrip>()
                    .SelectMany(t => t.Items.Cast<ToolStripItem>()).First(i => i.Name == "BudgetTransfert");
                // No data is seeded; the wizard is finished with Готово and its result dismissed
                // with OK, and the transfer still reports OK.
                session.Run(tool.PerformClick, WorkplaceSession.Press("Готово"), WorkplaceSession.Press("OK"));
                Assert.Equal("Перенос данных из системы \"Бюджет\": OK", session.DialogsSeen.Last());
            }
        }

        [Fact]
        public void AContractReportIsMadeFromTheExcelAndTheWordTemplate()
        {
            using (WorkplaceSession session = new WorkplaceSession(
                "insert into f_S_Creditincome (ID, RefVariant, RefSTypeCredit, Num, ContractDate, Sum, RefOKV) values (1, 0, 1, 'Б-1', '2025-02-03', 1000, -1)"))
            {
                // Report commands work on the credit selected in the CreditIncomesBudKey view.
                session.OpenCredits(WorkplaceSession.CreditIncomesBudKey);
                session.SelectCredit(1);

                // ReportID_8 writes the Excel card under a fixed name in DocumentsFolder, where it
                // is read back.
                session.CreditCommand("ReportID_8", WorkplaceSession.Press("OK"));
                using (FileStream stream = File.OpenRead(Path.Combine(TemplatesDocumentsHelper.DocumentsFolder, "Карточка кредита.xlsx")))
                {
                    ISheet sheet = WorkbookFactory.Create(stream).GetSheetAt(0);
                    // Column 1 of rows 2, 3 and 6 holds the number, date and sum, all as text; the
                    // date stored as year-month-day appears as day.month.year.
                    Assert.Equal(new[] { "Б-1", "03.02.2025", "1000" },
                        new[] { 2, 3, 6 }.Select(r => sheet.GetRow(r).GetCell(1).StringCellValue));
                }

                session.CreditCommand("ReportID_9", WorkplaceSession.Press("OK"));
                using (FileStream stream = File.OpenRead(Path.Combine(TemplatesDocumentsHelper.DocumentsFolder, "Справка по кредиту.docx")))
                {
                    XWPFDocument document = new XWPFDocument(stream);
                    // The Word paragraph at index 1 combines number, date and sum; row 3 of table
                    // 0 repeats the sum.
                    Assert.Equal("Кредит по договору № Б-1 от 03.02.2025 на сумму 1000 руб.", document.Paragraphs[1].Text);
                    Assert.Equal("1000", document.Tables[0].GetRow(3).GetCell(1).GetText());
                }
            }
        }
    }
}
