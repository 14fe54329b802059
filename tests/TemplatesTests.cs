/*
 * Drives the templates workplace through a WorkplaceSession to check the web-document template
 * list end to end. Each test seeds rows with AddTemplate or Exec, opens the web templates view,
 * and selects a row when a command needs one. Commands run through Click, and a responder such as
 * Press or ChooseFile answers the dialog the command shows. Results are read back from the
 * Templates table, the stored document, FlagsOf and the grid's active row. The session is disposed
 * at the end of every test.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Common.Templates;
using Garvefen.FM.ServerLibrary.TemplatesService;
using Infragistics.Win.UltraWinGrid;
using Xunit;

namespace GarvefenFM.Tests
{
    public class TemplatesTests
    {
        [Fact]
        public void TheWebDocumentTemplatesAreListedWithTheirColumnsAndFlagIcons()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                // The second template is a report, so the Single call below passes only if the
                // view filters by type.
                int web = session.AddTemplate(TemplateTypes.WebDocument, "Паспорт долга", "passport.html", "<html/>");
                session.AddTemplate(TemplateTypes.Report, "Отчет", "report.xls", "xls");

                UltraGridEx grid = session.OpenWebTemplates();

                DataRow row = ((DataTable)grid.DataSource).Rows.Cast<DataRow>().Single();
                Assert.Equal(web, Convert.ToInt32(row["ID"]));
                // A freshly added template carries only HasDocument, so the flags column starts
                // with one icon.
                Assert.Equal((int)TemplateFlags.HasDocument, Convert.ToInt32(row["Flags"]));
                UltraGridBand band = grid.ugData.DisplayLayout.Bands[0];
                Assert.False(band.Columns["Flags"].Hidden);
                Assert.False(band.Columns["Code"].Hidden);
                Assert.False(band.Columns["DocumentFileName"].Hidden);
                Assert.True(band.Columns["Type"].Hidden);
                // The flag icons depend on a draw filter being attached to the grid.
                Assert.NotNull(grid.ugData.DrawFilter);
                Assert.Equal("Шаблоны WEB-документов", session.ActiveView.ViewCtrl.Text);
            }
        }

        [Fact]
        public void AddADocumentTemplate()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                // A random name keeps runs apart, and the .html extension is kept on the file.
                string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".html");
                File.WriteAllText(file, "<html>Новый</html>");
                session.OpenWebTemplates();
                try
                {
                    session.Click("AddDocumentTemplateCommand", WorkplaceSession.ChooseFile(file));
                }
                finally
                {
                    // The temp file is deleted before any assertion, so the content checks below
                    // must come from what the command stored.
                    File.Delete(file);
                }

                DataRow template = session.Query("select * from Templates where Type = ?", (int)TemplateTypes.WebDocument).Rows.Cast<DataRow>().Single();
                int id = Convert.ToInt32(template["ID"]);
                Assert.Equal((int)TemplateTypes.WebDocument, Convert.ToInt32(template["Type"]));
                Assert.Equal((int)TemplateDocumentTypes.WebDocument, Convert.ToInt32(template["DocumentType"]));
                // Only the file name is stored, not the temp folder path.
                Assert.Equal(Path.GetFileName(file), template["DocumentFileName"]);
                Assert.Equal("<html>Новый</html>", session.TemplateDocument(id));
                // After the add, the new template's row is the active one.
                Assert.Equal(id, Convert.ToInt32(session.TemplatesGrid.ugData.ActiveRow.Cells["ID"].Value));
            }
        }

        [Fact]
        public void OpenATemplate()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                int id = session.AddTemplate(TemplateTypes.WebDocument, "Паспорт долга", "passport.html", "<html>Паспорт</html>");
                // The document is written under the template's code plus the extension of its file
                // name: "Паспорт долга" with "passport.html" becomes "Паспорт долга.html".
                string path = Path.Combine(TemplatesDocumentsHelper.DocumentsFolder, "Паспорт долга.html");
                // Deleting first means the read below proves that this open wrote the file.
                File.Delete(path);
                session.OpenWebTemplates();
                session.SelectTemplate(id);

                // No program opens the file here, so a message says where it was saved.
                session.Click("OpenTemplateCommand", WorkplaceSession.Press("OK"));

                Assert.Equal("<html>Паспорт</html>", File.ReadAllText(path));
                // Opening alone leaves the flags untouched.
                Assert.Equal(TemplateFlags.HasDocument, session.FlagsOf(id));
            }
        }

        [Fact]
        public void EditATemplateAndSaveIt()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                int id = session.AddTemplate(TemplateTypes.WebDocument, "Паспорт долга", "passport.html", "<html>Было</html>");
                session.OpenWebTemplates();
                session.SelectTemplate(id);

                // Saving before editing shows exactly one dialog, which is answered with OK.
                session.Click("SaveTemplateCommand", WorkplaceSession.Press("OK"));
                Assert.Single(session.DialogsSeen);

                // Editing adds IsEditing and records the current Windows user as the editor.
                session.Click("EditTemplateCommand", WorkplaceSession.Press("OK"));
                Assert.Equal(TemplateFlags.HasDocument | TemplateFlags.IsEditing, session.FlagsOf(id));
                Assert.Equal(Environment.UserName, session.Query("select Editor from Templates where ID = ?", id).Rows[0][0]);
                // This stands in for the user changing the opened file on disk.
                File.WriteAllText(Path.Combine(TemplatesDocumentsHelper.DocumentsFolder, "Паспорт долга.html"), "<html>Стало</html>");

                session.Click("SaveTemplateCommand");

                Assert.Equal("<html>Стало</html>", session.TemplateDocument(id));
                // Saving stores the file, drops IsEditing and sets IsChanged, and the grid row
                // shows the same value.
                Assert.Equal(TemplateFlags.HasDocument | TemplateFlags.IsChanged, session.FlagsOf(id));
                Assert.Equal((int)(TemplateFlags.HasDocument | TemplateFlags.IsChanged),
                    Convert.ToInt32(session.TemplatesGrid.ugData.ActiveRow.Cells["Flags"].Value));
            }
        }

        [Fact]
        public void ATemplateThatAnotherUserEditsIsNeitherLockedNorSaved()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                int id = session.AddTemplate(TemplateTypes.WebDocument, "Паспорт долга", "passport.html", "<html>Было</html>");
                // The row is marked in the database as held by another editor.
                session.Exec("update Templates set Flags = ?, Editor = ? where ID = ?", 3, "other", id);
                session.OpenWebTemplates();
                session.SelectTemplate(id);

                session.Click("EditTemplateCommand", WorkplaceSession.Press("OK"));

                // The edit attempt leaves the other user's name in place.
                Assert.Equal("other", session.Query("select Editor from Templates where ID = ?", id).Rows[0][0]);
                // The service refuses a document write while the template is held by another
                // editor.
                Assert.Throws<InvalidOperationException>(() => session.Templates.SetDocument(new byte[0], id));
                Assert.Equal("<html>Было</html>", session.TemplateDocument(id));
            }
        }
    }
}
