using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Garvefen.FM.Client.DiagramEditor;
using Garvefen.FM.Client.DiagramEditor.Example;
using Garvefen.FM.Server;
using Garvefen.FM.ServerLibrary;

namespace GarvefenFM.Tests
{
    /// <summary>
    /// The diagram editor example's scheme designer on the server stand-in with a fresh temporary
    /// database, with a new document of the root package open in it.
    /// </summary>
    public sealed class DiagramEditorSession : IDisposable
    {
        private readonly string databasePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".db3");

        public DiagramEditorSession(string configuration = null)
        {
            Scheme = new Scheme(databasePath);
            Document = Scheme.RootPackage.CreateDocument("Диаграмма", "Тест");
            Document.Configuration = configuration;
            Designer = new SchemeDesigner(Scheme);
            Designer.Show();
            Designer.Open(Document);
            Application.DoEvents();
        }

        public Scheme Scheme { get; private set; }

        public IDocument Document { get; private set; }

        public SchemeDesigner Designer { get; private set; }

        public DiargamEditor Editor
        {
            get { return Designer.Editor; }
        }

        public AbstractDiagram Diagram
        {
            get { return Editor.Diagram; }
        }

        public DataTable Query(string query, params object[] values)
        {
            using (IDatabase db = Scheme.SchemeDWH.DB)
                return (DataTable)db.ExecQuery(query, QueryResultTypes.DataTable,
                    values.Select((v, i) => db.CreateParameter("p" + i, v)).ToArray());
        }

        /// <summary>Clicks the diagram's menu or toolbar item of this command key at a click point.</summary>
        public void Run(string key, int x = 0, int y = 0)
        {
            Editor.LastClickPoint = new Point(x, y);
            Designer.Run(key);
            Application.DoEvents();
        }

        /// <summary>Creates an entity from the diagram's menu at a point and returns its shape.</summary>
        public UMLEntityBase NewEntity(string menuItem, int x, int y)
        {
            Run("/ContextMenu/Создать/" + menuItem, x, y);
            return (UMLEntityBase)Diagram.Entities.Last();
        }

        /// <summary>Selects the parent, runs this association item of the diagram's menu and connects it to the child.</summary>
        public UMLAssociation Associate(UMLEntityBase parent, string menuItem, UMLEntityBase child)
        {
            Editor.Select(parent);
            Run("/ContextMenu/Создать/" + menuItem);
            return Editor.PendingAssociation.Connect(child);
        }

        /// <summary>Presses and releases this mouse button on the editor at a point, as a user clicks.</summary>
        public void Click(MouseButtons button, int x, int y)
        {
            foreach (string name in new[] { "OnMouseDown", "OnMouseUp" })
                typeof(Control).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(Editor, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
            Application.DoEvents();
        }

        /// <summary>Selects the shape and clicks the item of its context menu at this path of item names.</summary>
        public void ClickShapeMenu(DiagramEntity shape, params string[] path)
        {
            Editor.Select(shape);
            shape.ContextMenuInitialize();
            ToolStripItemCollection items = ((ContextMenuStrip)typeof(DiagramEntity)
                .GetProperty("ContextMenu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(shape)).Items;
            ToolStripItem item = null;
            foreach (string name in path)
            {
                item = items[name];
                items = item is ToolStripMenuItem ? ((ToolStripMenuItem)item).DropDownItems : null;
            }
            // A click on a top item raises the menu's ItemClicked, which PerformClick does not on Mono.
            if (item.OwnerItem == null)
                typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(item.Owner, new object[] { new ToolStripItemClickedEventArgs(item) });
            else
                item.PerformClick();
            Application.DoEvents();
        }

        public void Dispose()
        {
            Designer.Close();
            Designer.Dispose();
            Application.DoEvents();
            File.Delete(databasePath);
        }
    }
}
