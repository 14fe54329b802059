/*
 * Drives the global constants workplace through a WorkplaceSession over a seeded store. Each test
 * opens one page of constants by kind, acts through toolbar tools and grid cells, then checks the
 * grid's rights, the in-memory ConstsTable and the rows read back with StoredConsts. NewSession
 * seeds four constants with IDs 1 to 4, so the next constant added gets ID 5. AssertSaveRefused is
 * the shared check for every save rule: exactly one warning with the expected text, and stored
 * rows unchanged. Export and import tests write to a random temporary file, which a finally block
 * deletes whether the test passes or fails.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Garvefen.FM.ServerLibrary;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Xunit;

namespace GarvefenFM.Tests
{
    public class GlobalConstsTests
    {
        /// <summary>
        /// Builds a session with one Configuration, one Configurable and two Custom constants, so
        /// each page has something to show. The developerMode flag goes straight to the
        /// WorkplaceSession constructor and lifts the Configuration page's restrictions.
        /// </summary>
        private static WorkplaceSession NewSession(bool developerMode = false)
        {
            WorkplaceSession session = new WorkplaceSession(developerMode);
            // Its caption is reused by a Custom row in the caption clash test, which shows that
            // captions must be unique across pages, not only within one.
            session.AddConst(1, "OKTMO", "ОКТМО", "63 000 000", DataAttributeTypes.dtString, GlobalConstsTypes.Configuration);
            session.AddConst(2, "TerrPartType", "Тип территории", 3, DataAttributeTypes.dtInteger, GlobalConstsTypes.Configurable);
            session.AddConst(3, "Const_3", "Порог", 10, DataAttributeTypes.dtInteger, GlobalConstsTypes.Custom);
            // A boolean constant holding 1. The format test sets it to 2, which must be refused.
            session.AddConst(4, "Const_4", "Признак", 1, DataAttributeTypes.dtBoolean, GlobalConstsTypes.Custom);
            return session;
        }

        /// <summary>
        /// Reads a column of the first band of the workplace grid, so tests can check its
        /// CellActivation or Hidden flag.
        /// </summary>
        private static UltraGridColumn Column(WorkplaceSession session, string name)
        {
            return session.Grid.ugData.DisplayLayout.Bands[0].Columns[name];
        }

        [Fact]
        public void EachPageShowsItsConstantsWithTheRightsOfItsKind()
        {
            using (WorkplaceSession session = NewSession())
            {
                // Without developer mode the Configuration page is read-only: no add or delete
                // tools, and AllowUpdate is False for the whole grid.
                DataTable configuration = session.OpenConsts(GlobalConstsTypes.Configuration);
                Assert.Equal("OKTMO", configuration.Rows.Cast<DataRow>().Single()["NAME"]);
                Assert.Equal("Garvefen FM - Конфигурационные константы (0)", session.Workplace.Text);
                Assert.False(session.Tool("AddNewRow").Visible);
                Assert.False(session.Tool("DeleteSelectedRows").Visible);
                Assert.Equal(DefaultableBoolean.False, session.Grid.ugData.DisplayLayout.Override.AllowUpdate);

                // The Configurable page lets values change but keeps identifiers fixed, so it
                // still has no add tool.
                DataTable configurable = session.OpenConsts(GlobalConstsTypes.Configurable);
                Assert.Equal("TerrPartType", configurable.Rows.Cast<DataRow>().Single()["NAME"]);
                Assert.False(session.Tool("AddNewRow").Visible);
                Assert.NotEqual(DefaultableBoolean.False, session.Grid.ugData.DisplayLayout.Override.AllowUpdate);
                Assert.Equal(Activation.NoEdit, Column(session, "NAME").CellActivation);
                Assert.Equal(Activation.AllowEdit, Column(session, "VALUE").CellActivation);

                // The Custom page shows both Custom rows in ID order, with full rights and the
                // load menu. Its NAME column is hidden because new identifiers are generated as
                // Const_ plus the ID, as the save test shows.
                DataTable custom = session.OpenConsts(GlobalConstsTypes.Custom);
                Assert.Equal(new[] { "Порог", "Признак" }, custom.Rows.Cast<DataRow>().Select(r => r["CAPTION"]));
                Assert.Equal("Пользовательские константы", session.ActiveView.Caption);
                Assert.True(session.Tool("AddNewRow").Visible);
                Assert.True(session.Tool("DeleteSelectedRows").Visible);
                Assert.True(session.Tool("menuLoad").Visible);
                Assert.True(Column(session, "NAME").Hidden);
                // One tab per kind of constant, searched through every nested control of the
                // workplace form.
                Assert.Equal(3, session.Workplace.Controls.OfType<System.Windows.Forms.Control>()
                    .SelectMany(WorkplaceSession.AllControls).OfType<System.Windows.Forms.TabControl>().Single().TabCount);
            }
        }

        [Fact]
        public void InDeveloperModeConfigurationConstantsCanBeEdited()
        {
            // In developer mode even the Configuration page gets the add tool, grid updates and an
            // editable NAME column.
            using (WorkplaceSession session = NewSession(true))
            {
                session.OpenConsts(GlobalConstsTypes.Configuration);

                Assert.True(session.Tool("AddNewRow").Visible);
                Assert.NotEqual(DefaultableBoolean.False, session.Grid.ugData.DisplayLayout.Override.AllowUpdate);
                Assert.Equal(Activation.AllowEdit, Column(session, "NAME").CellActivation);
            }
        }

        [Fact]
        public void AddEditAndDeleteCustomConstantsAndSave()
        {
            using (WorkplaceSession session = NewSession())
            {
                session.OpenConsts(GlobalConstsTypes.Custom);
                session.Click("AddNewRow");
                // The row created by AddNewRow becomes the active row. FillConst then sets its
                // caption, value and value type.
                UltraGridRow added = session.Grid.ugData.ActiveRow;
                // The value is kept as a string, so the comma decimal separator reaches the type
                // check unchanged.
                WorkplaceSession.FillConst(added, "Ставка", "7,5", DataAttributeTypes.dtFloat);
                session.SelectConst(3).Cells["VALUE"].Value = "20";
                // Selecting constant 4 alone means DeleteSelectedRows removes only that row.
                session.SelectConst(4);
                session.Click("DeleteSelectedRows");

                session.Click("SaveChange");

                // No dialog at all means every save rule passed.
                Assert.Empty(session.DialogsSeen);
                DataRow[] stored = session.StoredConsts().Rows.Cast<DataRow>().ToArray();
                // The new row took ID 5 when it was added, while constant 4 still existed. After
                // the save, 4 is gone and 5 is stored.
                Assert.Equal(new long[] { 1, 2, 3, 5 }, stored.Select(r => (long)r["ID"]));
                Assert.Equal("20", stored[2]["Value"]);
                // The hidden identifier was generated from the ID, and the page supplied the
                // Custom kind.
                Assert.Equal("Const_5", stored[3]["Name"]);
                Assert.Equal("Ставка", stored[3]["Caption"]);
                Assert.Equal((long)GlobalConstsTypes.Custom, stored[3]["ConstType"]);
                Assert.Equal((long)DataAttributeTypes.dtFloat, stored[3]["ConstValueType"]);
                // SaveChange turns off once nothing is pending.
                Assert.False(session.Tool("SaveChange").Enabled);
            }
        }

        /// <summary>Saves the page; a warning naming the fault must come up, and the database must stay as it was.</summary>
        private static void AssertSaveRefused(WorkplaceSession session, string fault)
        {
            // Snapshot taken before the save, so any partial write would show up in the comparison
            // below.
            DataTable before = session.StoredConsts();
            // The handler passed with the click deals with the warning. MessageTexts then has to
            // hold exactly one text containing the fault.
            session.Click("SaveChange", session.PressReading("OK"));
            Assert.Contains(fault, session.MessageTexts.Single());
            Assert.StartsWith("Сохранение данных", session.DialogsSeen.Last());
            // Each row is joined with '|' so every column value is compared, in stored order.
            Assert.Equal(before.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)),
                session.StoredConsts().Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));
        }

        [Fact]
        public void SavingARowWithAnEmptyFieldIsRefused()
        {
            using (WorkplaceSession session = NewSession())
            {
                session.OpenConsts(GlobalConstsTypes.Custom);
                session.Click("AddNewRow");
                WorkplaceSession.FillConst(session.Grid.ugData.ActiveRow, "Ставка", DBNull.Value, DataAttributeTypes.dtFloat);

                // An empty value is refused even though the caption and type are filled.
                AssertSaveRefused(session, "Поле 'Значение константы' константы не заполнено");
            }
        }

        [Fact]
        public void SavingAnIdentifierWithOtherThanLatinLettersDigitsAndUnderscoreIsRefused()
        {
            // Developer mode is needed here because identifiers on the Configurable page are
            // NoEdit otherwise.
            using (WorkplaceSession session = NewSession(true))
            {
                session.OpenConsts(GlobalConstsTypes.Configurable);
                // Cyrillic letters break the rule of Latin letters, digits and underscore only.
                session.SelectConst(2).Cells["NAME"].Value = "Terr_Тип";

                AssertSaveRefused(session, "Идентификатор 'Terr_Тип' константы содержит недопустимые символы");
            }
        }

        [Fact]
        public void SavingTwoConstantsRenamedToOneIdentifierIsRefused()
        {
            using (WorkplaceSession session = NewSession(true))
            {
                // Added before OpenConsts so both Configurable constants are on the page when it
                // loads.
                session.AddConst(5, "Region", "Регион", 1, DataAttributeTypes.dtInteger, GlobalConstsTypes.Configurable);
                session.OpenConsts(GlobalConstsTypes.Configurable);
                session.SelectConst(2).Cells["NAME"].Value = "Terr";
                // Each rename alone is valid. Only together do they collide, so identifier
                // uniqueness is checked over the edited rows as well as the stored ones.
                session.SelectConst(5).Cells["NAME"].Value = "Terr";

                AssertSaveRefused(session, "Константа с идентификатором 'Terr' уже существует в коллекции");
            }
        }

        [Fact]
        public void SavingACaptionThatAnotherConstantHasIsRefused()
        {
            using (WorkplaceSession session = NewSession())
            {
                session.OpenConsts(GlobalConstsTypes.Custom);
                session.Click("AddNewRow");
                // The caption belongs to the Configuration constant on another page.
                WorkplaceSession.FillConst(session.Grid.ugData.ActiveRow, "ОКТМО", "1", DataAttributeTypes.dtInteger);

                AssertSaveRefused(session, "Константа с наименованием 'ОКТМО' уже существует в коллекции");
            }
        }

        [Fact]
        public void SavingAValueNotOfTheConstantsTypeIsRefused()
        {
            using (WorkplaceSession session = NewSession())
            {
                session.OpenConsts(GlobalConstsTypes.Custom);
                session.SelectConst(4).Cells["VALUE"].Value = "2";

                // A boolean constant given 2 fails the format check. The warning names the ID and
                // caption of the failing row.
                AssertSaveRefused(session, "ID = 4 'Признак': Константа имеет значение, не соответствующее формату");
            }
        }

        [Fact]
        public void CancelDropsTheEditsAndRefreshShowsTheStoredConstants()
        {
            using (WorkplaceSession session = NewSession())
            {
                DataTable shown = session.OpenConsts(GlobalConstsTypes.Custom);
                session.SelectConst(3).Cells["VALUE"].Value = "99";
                session.Click("AddNewRow");

                // CancelChange rolls back both the edited value and the added row, leaving the
                // stored values 10 and 1.
                session.Click("CancelChange");
                Assert.Equal(new[] { "10", "1" }, session.ConstsTable.Rows.Cast<DataRow>().Select(r => r["VALUE"]));

                // Changes the store directly, behind the page's back. Refresh must reload the page
                // to show 11.
                session.Exec("update GlobalConsts set Value = ? where ID = ?", "11", 3);
                session.Click("Refresh");
                Assert.Equal(new[] { "11", "1" }, session.ConstsTable.Rows.Cast<DataRow>().Select(r => r["VALUE"]));
            }
        }

        [Fact]
        public void ClearingThePageDeletesItsConstantsOnly()
        {
            using (WorkplaceSession session = NewSession())
            {
                session.OpenConsts(GlobalConstsTypes.Custom);

                // The Yes handler confirms the clearing prompt.
                session.Click("ClearCurrentTable", WorkplaceSession.Press("Yes"));

                // Only the Custom rows 3 and 4 are deleted from the store; 1 and 2 on the other
                // pages stay.
                Assert.Equal(new long[] { 1, 2 }, session.StoredConsts().Rows.Cast<DataRow>().Select(r => (long)r["ID"]));
                // The loaded rows remain in ConstsTable but are all marked Deleted.
                Assert.Empty(session.ConstsTable.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted));
            }
        }

        [Theory]
        [InlineData("menuSave", "menuLoad", ".xml")]
        [InlineData("excelExport", "menuLoadExcel", ".xls")]
        public void ExportThePageAndImportItBack(string saveTool, string loadTool, string extension)
        {
            // Each tool pair writes and reads its own format, named by the extension passed in.
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + extension);
            try
            {
                using (WorkplaceSession session = NewSession())
                {
                    session.OpenConsts(GlobalConstsTypes.Custom);
                    DataTable before = session.StoredConsts();
                    session.Click(saveTool, WorkplaceSession.ChooseFile(file));
                    Assert.True(File.Exists(file));
                    session.Click("ClearCurrentTable", WorkplaceSession.Press("Yes"));
                    // Clearing leaves only the two non-Custom constants in the store.
                    Assert.Equal(2, session.StoredConsts().Rows.Count);

                    session.Click(loadTool, WorkplaceSession.ChooseFile(file));
                    // Imported rows wait as Added until SaveChange writes them.
                    Assert.Equal(2, session.ConstsTable.Rows.Cast<DataRow>().Count(r => r.RowState == DataRowState.Added));
                    session.Click("SaveChange");

                    Assert.Empty(session.DialogsSeen.Where(d => d.StartsWith("Сохранение")));
                    // With the originals gone, the imported rows go back under their old IDs and
                    // values, so the stored table matches the snapshot exactly.
                    Assert.Equal(before.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)),
                        session.StoredConsts().Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ImportedCustomConstantsWhoseNamesExistGetNewIdentifiersAndAreCheckedOnSave()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            try
            {
                using (WorkplaceSession session = NewSession())
                {
                    session.OpenConsts(GlobalConstsTypes.Custom);
                    DataTable before = session.StoredConsts();
                    session.Click("menuSave", WorkplaceSession.ChooseFile(file));

                    // This time the originals are still stored when the file is loaded back.
                    session.Click("menuLoad", WorkplaceSession.ChooseFile(file));
                    DataRow[] imported = session.ConstsTable.Rows.Cast<DataRow>().Where(r => r.RowState == DataRowState.Added).ToArray();
                    // The imported rows clash with existing IDs, so they get the next free IDs, 5
                    // and 6, and identifiers generated from them.
                    Assert.Equal(new long[] { 5, 6 }, imported.Select(r => (long)r["ID"]));
                    Assert.Equal(new[] { "Const_5", "Const_6" }, imported.Select(r => r["NAME"]));

                    // New identifiers do not fix the captions, so the save is refused at the first
                    // clash, 'Порог'.
                    AssertSaveRefused(session, "Константа с наименованием 'Порог' уже существует в коллекции");
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void TheAuditShowsEachChangeOfAConstant()
        {
            using (WorkplaceSession session = NewSession())
            {
                session.OpenConsts(GlobalConstsTypes.Custom);
                session.Click("AddNewRow");
                WorkplaceSession.FillConst(session.Grid.ugData.ActiveRow, "Ставка", "1", DataAttributeTypes.dtInteger);
                session.Click("SaveChange");
                // Constant 5 changes once after being added. The edit of constant 3 must not
                // appear in 5's history.
                session.SelectConst(5).Cells["VALUE"].Value = "2";
                session.Click("SaveChange");
                session.SelectConst(3).Cells["VALUE"].Value = "30";
                session.Click("SaveChange");
                DataTable shown = null;

                session.ShowConstAudit(5, dialog =>
                {
                    // Takes the data bound to the dialog's only grid before closing it with its
                    // close button.
                    shown = (DataTable)WorkplaceSession.AllControls(dialog).OfType<UltraGrid>().Single().DataSource;
                    WorkplaceSession.Press("Закрыть")(dialog);
                });

                Assert.StartsWith("История изменений: Пользовательские константы", session.DialogsSeen.Single());
                // One audit row for each save that touched constant 5, in order: kind 0 for the
                // add, then kind 1 for the edit. Each row is recorded under the current Windows
                // user.
                Assert.Equal(new long[] { 0, 1 }, shown.Rows.Cast<DataRow>().Select(r => (long)r["KINDOFOPERATION"]));
                Assert.All(shown.Rows.Cast<DataRow>(), r => Assert.Equal(Environment.UserName, r["USERNAME"]));
            }
        }
    }
}
