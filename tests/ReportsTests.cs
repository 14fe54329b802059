/*
 * Exercises the workplace's reports panel through WorkplaceSession: which items it shows, the
 * report tree loaded from the server, reports made from templates into Excel and Word files, and
 * the register views of b_Org_EGRUL and b_IP_EGRIP with their grids, report buttons and history.
 * Tests seed rows with session.Exec, open an item, then act on controls found by name in the
 * active view. Message boxes are answered through WorkplaceSession.Press. Generated files are
 * found with WorkplaceSession.LastReport and read back with NPOI.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.ReportsUI.Gui;
using Garvefen.FM.ServerLibrary.TemplatesService;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTree;
using NPOI.SS.UserModel;
using NPOI.XWPF.UserModel;
using Xunit;

namespace GarvefenFM.Tests
{
    public class ReportsTests
    {
        /// <summary>
        /// Inserts one register row. The INN is "77" plus the first eight characters of the OGRN,
        /// so rows that share an OGRN also share INN and KPP, and an OGRN shorter than eight
        /// characters makes Substring throw.
        /// </summary>
        private static void AddOrganization(WorkplaceSession session, string ogrn, string name, DateTime recordDate)
        {
            session.Exec("insert into b_Org_EGRUL (OGRN, INN, KPP, Name, Address, RecordDate) values (?, ?, ?, ?, ?, ?)",
                ogrn, "77" + ogrn.Substring(0, 8), "770101001", name, "г. Москва", recordDate);
        }

        /// <summary>
        /// Returns the highest ID in the table, taken as the row just inserted. The table name is
        /// concatenated into the SQL, and callers here pass only fixed names.
        /// </summary>
        private static int LastID(WorkplaceSession session, string table)
        {
            return Convert.ToInt32(session.Query("select max(ID) from " + table).Rows[0][0]);
        }

        [Fact]
        public void TheReportBuilderItemIsShownToMembersOfGroup1Only()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                session.AddReportsPanel();
                // The first session seeds no Users row and sees the builder item. The second seeds
                // one user and does not see it, while ReportsUI stays visible to that user.
                Assert.True(session.ReportsItem("ReportsConstructor").Visible);
            }
            using (WorkplaceSession session = new WorkplaceSession("insert into Users (ID, Name) values (1, 'Администратор')"))
            {
                session.AddReportsPanel();
                Assert.False(session.ReportsItem("ReportsConstructor").Visible);
                Assert.True(session.ReportsItem("ReportsUI").Visible);
            }
        }

        [Fact]
        public void TheReportBuilderViewOpens()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                session.AddReportsPanel();
                session.OpenReportsItem("ReportsConstructor");

                // Both the view object and its control are checked by type, and the control's Text
                // carries the builder's caption.
                Assert.IsType<ReportsConstructorUI>(session.ActiveView);
                Assert.IsType<ReportsConstructorView>(session.ActiveView.ViewCtrl);
                Assert.Equal("Конструктор отчетов", session.ActiveView.ViewCtrl.Text);
            }
        }

        [Fact]
        public void TheReportsTreeComesFromTheServerWithItsIcons()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                session.AddReportsPanel();
                session.OpenReportsItem("ReportsUI");
                // Find searches nested controls, and Single fails unless exactly one tReports
                // control exists.
                UltraTree tree = (UltraTree)session.ActiveView.ViewCtrl.Controls.Find("tReports", true).Single();

                UltraTreeNode folder = tree.Nodes.Single(n => n.Key == "UFKReports");
                Assert.Equal("Единые государственные реестры", folder.Text);
                // The folder node's Tag is Unknown, while each report node's Tag is its document
                // type: Excel for EGRUL and Word for EGRIP.
                Assert.Equal(TemplateDocumentTypes.Unknown, folder.Tag);
                Assert.Equal(new[] { "ReportUFKEGRUL", "ReportUFKEGRIP" }, folder.Nodes.Select(n => n.Key));
                Assert.Equal(new object[] { TemplateDocumentTypes.Excel2007Document, TemplateDocumentTypes.Word2007Document }, folder.Nodes.Select(n => n.Tag));
                Assert.All(new[] { folder, folder.Nodes[0], folder.Nodes[1] }, n => Assert.True(n.ImageIndex >= 0));
                // The templates of FinSourcePlanningUI's views are made in their views, not offered here.
                Assert.Equal(new[] { "UFKReports", "IFReports" }, tree.Nodes.Select(n => n.Key));
                // The second folder holds three reports, in the order the server returns them.
                Assert.Equal(new[] { "ReportIFFactDebts", "ReportIFExpireDebts", "GovernmentGuaranteeReport" }, tree.Nodes[1].Nodes.Select(n => n.Key));
            }
        }

        [Fact]
        public void DoubleClickingAReportMakesItsDocumentFromTheTemplate()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                // Two rows share OGRN 1027700000001 with different record dates, and the report
                // shows only the later one.
                AddOrganization(session, "1027700000001", "ООО \"Бета\"", new DateTime(2020, 1, 10));
                AddOrganization(session, "1027700000001", "ООО \"Бета плюс\"", new DateTime(2023, 5, 4));
                AddOrganization(session, "1027700000002", "АО \"Альфа\"", new DateTime(2021, 3, 1));
                session.AddReportsPanel();
                session.OpenReportsItem("ReportsUI");
                UltraTree tree = (UltraTree)session.ActiveView.ViewCtrl.Controls.Find("tReports", true).Single();
                // Expanding the tree and then pumping the message queue with DoEvents lets the
                // tree finish its updates before a node is double-clicked.
                tree.ExpandAll();
                Application.DoEvents();

                // The first node of the first folder is the EGRUL report, in the order checked in
                // the tree test. Press answers the message box the report shows, and it is the
                // only dialog seen.
                session.DoubleClickNode(tree.Nodes[0].Nodes[0], WorkplaceSession.Press("OK"));

                string file = WorkplaceSession.LastReport("Реестр юридических лиц (ЕГРЮЛ)");
                Assert.StartsWith("Отчет:", session.DialogsSeen.Single());
                ISheet sheet;
                using (FileStream stream = File.OpenRead(file))
                    sheet = WorkbookFactory.Create(stream).GetSheetAt(0);
                Assert.Equal("Реестр юридических лиц (ЕГРЮЛ)", sheet.GetRow(0).GetCell(0).StringCellValue);
                // Data starts on row 3 with АО "Альфа", followed by a single row for OGRN
                // 1027700000001 carrying the later name and its date of 4 May 2023.
                Assert.Equal("АО \"Альфа\"", sheet.GetRow(3).GetCell(3).StringCellValue);
                Assert.Equal("1027700000001", sheet.GetRow(4).GetCell(0).StringCellValue);
                Assert.Equal("ООО \"Бета плюс\"", sheet.GetRow(4).GetCell(3).StringCellValue);
                Assert.Equal(new DateTime(2023, 5, 4), sheet.GetRow(4).GetCell(5).DateCellValue);
                // The rows below the marked one move down past the data.
                Assert.Equal("Сформировано в Garvefen FM", sheet.GetRow(6).GetCell(0).StringCellValue);
            }
        }

        [Fact]
        public void AReportWhoseTemplateHasNoDocumentIsNotMade()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                session.AddReportsPanel();
                session.OpenReportsItem("ReportsUI");
                // The template loses its document after the view has loaded the tree, so the
                // failure shows only when the report is made.
                session.Exec("update Templates set DocumentFileName = null where Code = ?", "ReportUFKEGRIP");
                UltraTree tree = (UltraTree)session.ActiveView.ViewCtrl.Controls.Find("tReports", true).Single();
                tree.ExpandAll();
                Application.DoEvents();
                string folder = Garvefen.FM.Common.Templates.TemplatesDocumentsHelper.DocumentsFolder;
                // Counts the matching files before the click, treating a missing folder as none,
                // so the comparison below proves that no new file was written.
                int files = Directory.Exists(folder) ? Directory.GetFiles(folder, "Реестр индивидуальных*").Length : 0;

                session.DoubleClickNode(tree.Nodes[0].Nodes[1], WorkplaceSession.Press("OK"));

                Assert.StartsWith("Отчеты:", session.DialogsSeen.Single());
                Assert.Equal(files, Directory.Exists(folder) ? Directory.GetFiles(folder, "Реестр индивидуальных*").Length : 0);
            }
        }

        [Fact]
        public void TheRegisterViewsShowTheirRecordsAndMakeTheirReports()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                AddOrganization(session, "1027700000001", "ООО \"Бета\"", new DateTime(2020, 1, 10));
                // One individual entrepreneur with a known date, so the Word table's date column
                // can be checked.
                session.Exec("insert into b_IP_EGRIP (OGRNIP, INN, Name, Address, RecordDate) values (?, ?, ?, ?, ?)",
                    "304770000000011", "770000000011", "Иванов Иван Иванович", "г. Тверь", new DateTime(2019, 2, 1));
                session.AddReportsPanel();

                session.OpenReportsItem("b_Org_EGRUL");
                Assert.IsType<EgrulClsUI>(session.ActiveView);
                // The grid's DataSource is a DataTable whose first row is the single seeded
                // organization.
                Assert.Equal("ООО \"Бета\"", ((DataTable)RegisterGrid(session).DataSource).Rows[0]["Name"]);

                session.OpenReportsItem("b_IP_EGRIP");
                Assert.IsType<EgripClsUI>(session.ActiveView);
                // The EGRIP view offers only its own report button, not the EGRUL one.
                Assert.DoesNotContain(RegisterTools(session), t => t.Name == "ReportUFKEGRUL");
                // Run performs the click and answers the message box that follows with OK.
                session.Run(() => ((ToolStripButton)RegisterTools(session).Single(t => t.Name == "ReportUFKEGRIP")).PerformClick(),
                    WorkplaceSession.Press("OK"));

                XWPFDocument document;
                using (FileStream stream = File.OpenRead(WorkplaceSession.LastReport("Реестр индивидуальных предпринимателей (ЕГРИП)")))
                    document = new XWPFDocument(stream);
                XWPFTable table = document.Tables.Single();
                // The table has two rows: a header and the one seeded entrepreneur. The
                // entrepreneur's cells appear in column order, with the date written as
                // day.month.year.
                Assert.Equal(2, table.Rows.Count);
                Assert.Equal(new[] { "304770000000011", "770000000011", "Иванов Иван Иванович", "г. Тверь", "01.02.2019" },
                    table.Rows[1].GetTableCells().Select(c => c.GetText()));
            }
        }

        [Fact]
        public void ShowTheHistoryOfTheActiveRecordAndOfItsDetailRecord()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                AddOrganization(session, "1027700000001", "ООО \"Бета\"", new DateTime(2020, 1, 10));
                int orgID = LastID(session, "b_Org_EGRUL");
                // The update after the insert gives the organization two history entries, and the
                // OKVED insert gives its detail record one.
                session.Exec("update b_Org_EGRUL set Address = ? where ID = ?", "г. Тула", orgID);
                session.Exec("insert into b_Org_EGRULOKVED (RefOrgEGRUL, Code, Name) values (?, ?, ?)", orgID, "62.01", "Разработка программ");
                session.AddReportsPanel();
                session.OpenReportsItem("b_Org_EGRUL");
                UltraGridEx grid = RegisterGrid(session);
                // The active row is set and messages are pumped so that the detail grid is filled
                // for this organization before its single row is picked.
                grid.ugData.ActiveRow = grid.ugData.Rows.Single();
                Application.DoEvents();
                UltraGridEx detail = (UltraGridEx)session.ActiveView.ViewCtrl.Controls.Find("ugeDetail_RefOrgEGRUL", true).Single();
                detail.ugData.ActiveRow = detail.ugData.Rows.Single();

                ((ToolStripButton)RegisterTools(session).First(t => t.Name == "ShowHistory")).PerformClick();
                UltraGridEx history = (UltraGridEx)session.ActiveView.ViewCtrl.Controls.Find("ugeHistory", true).Single();
                // The history grid appears on the first click and lists the organization's
                // operations in order.
                Assert.True(history.Visible);
                Assert.Equal(new[] { "Добавление", "Изменение" }, Operations(history));

                ((ToolStripButton)RegisterTools(session).First(t => t.Name == "ShowDetailHistory")).PerformClick();
                // ShowDetailHistory switches the same grid to the active detail record's history.
                Assert.Equal(new[] { "Добавление" }, Operations(history));

                ((ToolStripButton)RegisterTools(session).First(t => t.Name == "ShowHistory")).PerformClick();
                // ShowHistory toggles, so a second click hides the history grid.
                Assert.False(history.Visible);
            }
        }

        /// <summary>
        /// Lists the Операция column of the history grid's DataTable in row order.
        /// </summary>
        private static string[] Operations(UltraGridEx history)
        {
            return ((DataTable)history.DataSource).Rows.Cast<DataRow>().Select(r => (string)r["Операция"]).ToArray();
        }

        private static UltraGridEx RegisterGrid(WorkplaceSession session)
        {
            // Finds the register's main grid by its name anywhere in the active view. Single fails
            // if it is missing or repeated.
            return (UltraGridEx)session.ActiveView.ViewCtrl.Controls.Find("ugeCls", true).Single();
        }

        private static ToolStripItem[] RegisterTools(WorkplaceSession session)
        {
            // Finds the ToolStrip named ReportsCls in the active view and returns all its items,
            // so tests can look up buttons by name.
            return session.ActiveView.ViewCtrl.Controls.Find("ReportsCls", true).Cast<ToolStrip>().Single().Items.Cast<ToolStripItem>().ToArray();
        }
    }
}
