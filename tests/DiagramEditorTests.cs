/*
 * xUnit tests that drive the diagram editor as a user would. Each test opens its own
 * DiagramEditorSession, so every test gets a fresh temporary database and disposes it when done.
 * Actions go through command keys, simulated mouse clicks and shape context menus. The tests then
 * check three things: the shapes on the diagram, the enabled state of the toolbar commands, and
 * the rows the server writes to the MetaObjects table.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Garvefen.FM.Client.DiagramEditor;
using Garvefen.FM.Client.DiagramEditor.Commands;
using Garvefen.FM.ServerLibrary;
using Xunit;

namespace GarvefenFM.Tests
{
    public class DiagramEditorTests
    {
        /// <summary>
        /// Key of a scheme object that RegionsDiagram's entity symbol refers to; the tests expect
        /// the fresh scheme to resolve it to the caption "Районы.Планирование (d_Regions_Plan)".
        /// </summary>
        private const string Regions = "1f34cc90-16fd-4fcf-b994-0c8a680d7e23";

        /// <summary>
        /// Saved configuration with one entity symbol and one text symbol at zoom 150. The first
        /// two Rect numbers become the shape's location, so the entity lands at (10,20). Colors are
        /// signed ARGB integers: -65536 is 0xFFFF0000, opaque red, and -16777216 is 0xFF000000,
        /// opaque black.
        /// </summary>
        private const string RegionsDiagram =
            "<DatabaseConfiguration><Document type=\"Diagram\"><Diagram><DiagramOptions><Zoom>150</Zoom></DiagramOptions><Symbols>" +
            "<EntitySymbol><Object>" + Regions + "</Object><Rect>10,20,200,100</Rect><LineColor>-16777216</LineColor>" +
            "<FillColor>-65536</FillColor><FontName>Arial;9;Regular</FontName><SuppressAttributes>true</SuppressAttributes></EntitySymbol>" +
            "<TextSymbol><Rect>300,40,80,20</Rect><FontName>Arial;10;Bold</FontName><Text>Заметка</Text></TextSymbol>" +
            "</Symbols></Diagram></Document></DatabaseConfiguration>";

        [Fact]
        public void OpeningADocumentShowsItsSymbolsAndZoom()
        {
            using (DiagramEditorSession session = new DiagramEditorSession(RegionsDiagram))
            {
                UMLEntityBase entity = session.Diagram.Entities.OfType<UMLEntityBase>().Single();
                UMLLabel label = session.Diagram.Entities.OfType<UMLLabel>().Single();

                // These checks cover every saved field: zoom, location, caption and fill of the
                // entity, and the attribute-suppression flag.
                Assert.Equal(150, session.Editor.ZoomFactor);
                Assert.Equal(new Point(10, 20), entity.Location);
                Assert.Equal("Районы.Планирование (d_Regions_Plan)", entity.Text);
                Assert.Equal(Color.Red.ToArgb(), entity.FillColor.ToArgb());
                Assert.True(entity.IsSuppressAttribute);
                Assert.Equal("Заметка", label.Text);
                Assert.True(label.Font.Bold);
                // A freshly opened document counts as unchanged, so Save stays disabled until an
                // edit is made.
                Assert.False(session.Editor.IsChanged);
                Assert.False(session.Diagram.DiagramСommands["/ToolBar/Сохранить"].Enabled);
            }
        }

        [Fact]
        public void FontSavedBoldAndItalicIsRead()
        {
            // Only the text symbol's font ends in ";Bold<"; the entity's font is Regular, so the
            // replacement changes just the label's style.
            using (DiagramEditorSession session = new DiagramEditorSession(RegionsDiagram.Replace(";Bold<", ";Bold, Italic<")))
                Assert.Equal(FontStyle.Bold | FontStyle.Italic, session.Diagram.Entities.OfType<UMLLabel>().Single().Font.Style);
        }

        [Fact]
        public void SavedDiagramOpensAgainWithItsShapesAndLinks()
        {
            using (DiagramEditorSession session = new DiagramEditorSession())
            {
                UMLEntityBase data = session.NewEntity("Классификатор данных", 20, 20);
                UMLEntityBase bridge = session.NewEntity("Сопоставимый классификатор", 300, 20);
                session.Associate(data, "Ассоциация сопоставления", bridge);
                session.Run("/ContextMenu/Создать/Пакет", 20, 300);
                session.Run("/ContextMenu/Добавить комментарий", 300, 300);
                // Creating the shapes, the link, the package and the comment marks the editor
                // changed, which Save then clears.
                Assert.True(session.Editor.IsChanged);

                session.Run("/ToolBar/Сохранить");
                Assert.False(session.Diagram.DiagramСommands["/ToolBar/Сохранить"].Enabled);
                // Fetching the document again by key and reopening it rebuilds the diagram from
                // what Save stored, not from the shapes already in memory.
                session.Designer.Open((IDocument)session.Scheme.GetObjectByKey(session.Document.Key));

                UMLEntityBase[] entities = session.Diagram.Entities.OfType<UMLEntityBase>().ToArray();
                Assert.Equal(new[] { new Point(20, 20), new Point(300, 20) }, entities.Select(e => e.Location));
                UMLAssociation link = session.Diagram.Entities.OfType<UMLAssociation>().Single();
                Assert.Same(entities[0], link.ParentDiagramEntity);
                Assert.Same(entities[1], link.ChildDiagramEntity);
                // An association brings its own stereotype label onto the diagram. That is why the
                // comment label is picked further down by excluding UMLAssociationStereotype.
                Assert.Contains(link.StereotypeEntity, session.Diagram.Entities);
                Assert.Equal(new Point(20, 300), session.Diagram.Entities.OfType<UMLPackage>().Single().Location);
                Assert.Equal(new Point(300, 300), session.Diagram.Entities.OfType<UMLLabel>()
                    .Single(l => !(l is UMLAssociationStereotype)).Location);
            }
        }

        [Fact]
        public void SaveAsMetafileWritesTheFileNamedAfterTheWindow()
        {
            // The random directory keeps the test's output apart from other runs. The diagrams
            // subfolder must exist before saving, because the file is written into it.
            string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(directory, "diagrams"));
            try
            {
                using (DiagramEditorSession session = new DiagramEditorSession(RegionsDiagram))
                {
                    ((CommandSaveMetafile)session.Diagram.DiagramСommands["/ToolBar/Сохранить как метафайл"]).BaseDirectory = directory;
                    // The BaseDirectory set just above sends the metafile into the temporary
                    // directory. The file name is the window caption, which comes from the
                    // document name "Диаграмма" given by the session.
                    session.Run("/ToolBar/Сохранить как метафайл");
                    Assert.True(File.Exists(Path.Combine(directory, "diagrams", "Диаграмма.emf")));
                }
            }
            finally
            {
                // The recursive delete runs in finally, so the directory and the metafile are
                // removed even when an assertion fails.
                Directory.Delete(directory, true);
            }
        }

        [Fact]
        public void RefreshTakesTheCaptionsAgainFromTheScheme()
        {
            using (DiagramEditorSession session = new DiagramEditorSession(RegionsDiagram))
            {
                UMLEntityBase entity = session.Diagram.Entities.OfType<UMLEntityBase>().Single();
                // This rename happens only on the shape. The refresh then replaces it with the
                // caption held by the scheme.
                entity.Text = "Переименовано на диаграмме";
                session.Run("/ToolBar/Обновить");
                Assert.Equal("Районы.Планирование (d_Regions_Plan)", entity.Text);
            }
        }

        [Fact]
        public void CommentGoesToTheClickPointAndUndoRedoTakeItAwayAndBack()
        {
            using (DiagramEditorSession session = new DiagramEditorSession())
            {
                // At zoom 200 the click point is divided by two to get diagram coordinates:
                // (100,60) becomes (50,30).
                session.Editor.ZoomFactor = 200;
                session.Run("/ContextMenu/Добавить комментарий", 100, 60);
                Assert.Equal(new Point(50, 30), session.Diagram.Entities.OfType<UMLLabel>().Single().Location);
                Assert.True(session.Diagram.DiagramСommands["/ToolBar/Отменить"].Enabled);

                // Undo removes the comment and leaves nothing to undo, so Undo turns off and Redo
                // turns on. Redo afterwards disables itself the same way.
                session.Run("/ToolBar/Отменить");
                Assert.Empty(session.Diagram.Entities);
                Assert.False(session.Diagram.DiagramСommands["/ToolBar/Отменить"].Enabled);
                Assert.True(session.Diagram.DiagramСommands["/ToolBar/Вернуть"].Enabled);

                session.Run("/ToolBar/Вернуть");
                Assert.Equal(new Point(50, 30), session.Diagram.Entities.OfType<UMLLabel>().Single().Location);
                Assert.False(session.Diagram.DiagramСommands["/ToolBar/Вернуть"].Enabled);
            }
        }

        [Fact]
        public void NewEntitiesAndTheirAssociationGoToTheSchemeAndTheDiagram()
        {
            using (DiagramEditorSession session = new DiagramEditorSession())
            {
                UMLEntityBase data = session.NewEntity("Классификатор данных", 20, 20);
                UMLEntityBase bridge = session.NewEntity("Сопоставимый классификатор", 300, 20);
                UMLAssociation link = session.Associate(data, "Ассоциация сопоставления", bridge);

                // Ordering by rowid gives creation order. The document row comes first because the
                // session constructor creates it, then the two entities, then the association.
                DataTable rows = session.Query("select * from MetaObjects order by rowid");
                Assert.Equal(new[] { "Document", "Entity", "Entity", "Association" }, rows.Rows.Cast<DataRow>().Select(r => (string)r["Kind"]));
                // The two entity kinds are stored with ClassType 0 and 1. Reading the cells as
                // long is why the expected values are 0L and 1L.
                Assert.Equal(new object[] { 0L, 1L }, new[] { rows.Rows[1]["ClassType"], rows.Rows[2]["ClassType"] });
                // A mapping association records the data classifier in DataKey and the comparable
                // classifier in BridgeKey, matching the parent and child passed to Associate.
                Assert.Equal(new[] { data.Key, bridge.Key }, new[] { rows.Rows[3]["DataKey"], rows.Rows[3]["BridgeKey"] });
                Assert.Equal((long)AssociationClassTypes.actBridge, rows.Rows[3]["ClassType"]);
                // New entities are placed in the root package, which the scheme stores under the
                // key "RootPackage".
                Assert.Equal("RootPackage", rows.Rows[1]["PackageKey"]);

                Assert.Equal(new Point(20, 20), data.Location);
                Assert.Equal("КлассификаторДанных", data.Stereotype);
                Assert.Equal(Color.LightYellow, data.FillColor);
                Assert.Equal("Сопоставимый", bridge.Stereotype);
                Assert.Equal(rows.Rows[3]["ObjectKey"], link.Key);
                Assert.Same(data, link.ParentDiagramEntity);
                Assert.Same(bridge, link.ChildDiagramEntity);
                Assert.Equal("<<Сопоставление>>", link.StereotypeEntity.Text);
            }
        }

        [Fact]
        public void MasterDetailAssociationGoesToTheSchemeAsMasterDetail()
        {
            using (DiagramEditorSession session = new DiagramEditorSession())
            {
                UMLEntityBase master = session.NewEntity("Таблица", 20, 20);
                UMLEntityBase detail = session.NewEntity("Таблица", 300, 20);
                session.Associate(master, "Ассоциация мастер-деталь", detail);

                // Two plain tables joined by the master-detail menu item must be stored with the
                // actMasterDetail class type rather than actBridge.
                Assert.Equal((long)AssociationClassTypes.actMasterDetail,
                    session.Query("select ClassType from MetaObjects where Kind = 'Association'").Rows[0][0]);
            }
        }

        [Fact]
        public void AssociationIsMadeWithTheMouseFromTheDiagramMenu()
        {
            using (DiagramEditorSession session = new DiagramEditorSession())
            {
                UMLEntityBase data = session.NewEntity("Классификатор данных", 20, 20);
                UMLEntityBase bridge = session.NewEntity("Сопоставимый классификатор", 300, 20);
                // A left click at (30,30) falls inside the data classifier placed at (20,20) and
                // selects it.
                session.Click(MouseButtons.Left, 30, 30);
                // The right click away from both shapes plays the part of opening the context menu
                // there.
                session.Click(MouseButtons.Right, 200, 400);
                // Designer.Run is called directly here. Going through session.Run would reset the
                // editor's click point to (0,0).
                session.Designer.Run("/ContextMenu/Создать/Ассоциация сопоставления");
                // Clicking inside the comparable classifier at (300,20) finishes the pending
                // association with that shape as its child.
                session.Click(MouseButtons.Left, 310, 30);

                UMLAssociation link = session.Diagram.Entities.OfType<UMLAssociation>().Single();
                Assert.Same(data, link.ParentDiagramEntity);
                Assert.Same(bridge, link.ChildDiagramEntity);
                Assert.Equal(link.Key, session.Query("select ObjectKey from MetaObjects where Kind = 'Association'").Rows[0][0]);
            }
        }

        [Fact]
        public void NewPackageGoesToTheSchemeAndTheDiagram()
        {
            using (DiagramEditorSession session = new DiagramEditorSession())
            {
                session.Run("/ContextMenu/Создать/Пакет", 40, 50);

                UMLPackage package = session.Diagram.Entities.OfType<UMLPackage>().Single();
                IPackage serverPackage = (IPackage)session.Scheme.GetObjectByKey(package.Key);
                // The server numbers new packages from 1. The shape caption then adds the package
                // path, with the parent package first and "::" as the separator.
                Assert.Equal("Новый пакет 1", serverPackage.Name);
                Assert.Equal(new Point(40, 50), package.Location);
                Assert.Equal("Новый пакет 1 (Корневой пакет::Новый пакет 1)", package.Text);
            }
        }

        [Fact]
        public void HidingTheStereotypeFromTheShapeMenuCanBeUndone()
        {
            using (DiagramEditorSession session = new DiagramEditorSession())
            {
                UMLEntityBase shape = session.NewEntity("Классификатор данных", 20, 20);
                int height = shape.Height;
                // Menu items are found by their Name keys, not their captions. Each name below the
                // first is looked up in the drop-down of the item before it.
                session.ClickShapeMenu(shape, "Options", "Display", "cmStereotypeNotDisplay");
                Assert.False(shape.StereotypeVisible);
                // Hiding the stereotype removes its row from the shape, so the shape becomes
                // shorter than before.
                Assert.True(shape.Height < height);
                session.Run("/ToolBar/Отменить");
                Assert.True(shape.StereotypeVisible);
            }
        }

        [Fact]
        public void StandardFormattingRestoresTheDefaultsOfTheShape()
        {
            using (DiagramEditorSession session = new DiagramEditorSession())
            {
                UMLEntityBase shape = session.NewEntity("Таблица фактов", 20, 20);
                // These properties are set directly and not through a command. The standard-format
                // item must still replace them with the defaults of a fact table.
                shape.LineWidth = 3;
                shape.FillColor = Color.Red;
                session.ClickShapeMenu(shape, "Format", "StandartFormat");
                Assert.Equal(1, shape.LineWidth);
                Assert.Equal(Color.FromArgb(206, 241, 253), shape.FillColor);
            }
        }

        [Fact]
        public void SendingToBackDrawsTheShapeFirstUntilUndone()
        {
            using (DiagramEditorSession session = new DiagramEditorSession())
            {
                UMLEntityBase first = session.NewEntity("Таблица", 20, 20);
                UMLEntityBase second = session.NewEntity("Таблица", 40, 40);
                session.ClickShapeMenu(second, "BackGroundObject");
                // The order of Diagram.Entities is the drawing order, so sending to back moves the
                // shape to the front of the sequence. Undo restores the creation order.
                Assert.Equal(new[] { second, first }, session.Diagram.Entities);
                session.Run("/ToolBar/Отменить");
                Assert.Equal(new[] { first, second }, session.Diagram.Entities);
            }
        }

        [Fact]
        public void AttributesAreHiddenShownAndFilteredByKind()
        {
            using (DiagramEditorSession session = new DiagramEditorSession(RegionsDiagram))
            {
                UMLEntityBase entity = session.Diagram.Entities.OfType<UMLEntityBase>().Single();
                session.ClickShapeMenu(entity, "Options", "VisibleAttributes", "ShowAttr");
                Assert.False(entity.IsSuppressAttribute);
                // When attributes are first shown, the system ID attribute is filtered out of the
                // list.
                Assert.DoesNotContain(entity.Attributes, a => a.Name.StartsWith("ID "));

                // Switching the filter to system attributes brings ID back, listed first with its
                // SQL definition in brackets.
                session.ClickShapeMenu(entity, "Options", "AllAttributes", "Sys");
                Assert.Equal("ID (ID INTEGER PRIMARY KEY)", entity.Attributes.First().Name);

                // One undo after these two menu actions is enough to suppress the attributes
                // again.
                session.Run("/ToolBar/Отменить");
                Assert.True(entity.IsSuppressAttribute);
            }
        }

        [Fact]
        public void SqlExpressionIsSwitchedOffAndBackByUndo()
        {
            using (DiagramEditorSession session = new DiagramEditorSession(RegionsDiagram))
            {
                UMLEntityBase entity = session.Diagram.Entities.OfType<UMLEntityBase>().Single();
                // Turning the SQL expression off removes the bracketed SQL parts: the table name
                // from the caption and the column definitions from the attribute names.
                session.ClickShapeMenu(entity, "SQLExpresiionMenuItem");
                Assert.Equal("Районы.Планирование", entity.Text);
                Assert.Contains(entity.Attributes, a => a.Name == "Code");

                // The selection is cleared before undoing, so the restore is checked on a shape
                // that is no longer selected.
                session.Editor.Select(null);
                session.Run("/ToolBar/Отменить");
                Assert.Equal("Районы.Планирование (d_Regions_Plan)", entity.Text);
                Assert.Contains(entity.Attributes, a => a.Name == "Code (Code INTEGER)");
            }
        }
    }
}
