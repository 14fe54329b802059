using System.Drawing;
using System.Windows.Forms;
using Garvefen.FM.Client.Common;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.DiagramEditor.Example
{
    /// <summary>
    /// Окно дизайнера схемы с редактором диаграммы документа: панель инструментов редактора,
    /// сам редактор и строка состояния (индикатор операций). Дерево объектов дизайнера здесь не
    /// строится: выделение объекта в дереве и обновление пакета пишутся в строку состояния.
    /// </summary>
    public class SchemeDesigner : Form, ISchemeEditor, IOperation
    {
        private readonly IScheme scheme;
        private readonly DiargamEditor editor;
        private readonly ToolStripStatusLabel status = new ToolStripStatusLabel();

        public SchemeDesigner(IScheme scheme)
        {
            this.scheme = scheme;
            Size = new Size(900, 600);
            editor = new DiargamEditor(this);
            editor.Dock = DockStyle.Fill;
            // Редактор лежит на панели окна: заголовок окна - имя метафайла (Parent.Parent).
            Panel panel = new Panel();
            panel.Dock = DockStyle.Fill;
            panel.Controls.Add(editor);
            StatusStrip statusStrip = new StatusStrip();
            statusStrip.Items.Add(status);
            Controls.Add(panel);
            Controls.Add(editor.ToolBar);
            Controls.Add(statusStrip);
        }

        public DiargamEditor Editor
        {
            get { return editor; }
        }

        /// <summary>Открывает документ: заголовок окна - имя документа.</summary>
        public void Open(IDocument document)
        {
            Text = document.Name;
            editor.Open(document);
        }

        /// <summary>Нажимает пункт панели или меню диаграммы с этим ключом команды.</summary>
        public void Run(string key)
        {
            (Find(editor.ToolBar.Items, key) ?? Find(editor.DiagramMenu.Items, key)).PerformClick();
        }

        private static ToolStripItem Find(ToolStripItemCollection items, string key)
        {
            foreach (ToolStripItem item in items)
            {
                ToolStripItem found = item.Name == key ? item
                    : item is ToolStripMenuItem ? Find(((ToolStripMenuItem)item).DropDownItems, key) : null;
                if (found != null)
                    return found;
            }
            return null;
        }

        #region ISchemeEditor

        public IScheme Scheme
        {
            get { return scheme; }
        }

        public IOperation Operation
        {
            get { return this; }
        }

        public void RefreshPackage(string key)
        {
            status.Text = "Пакет обновлен: " + scheme.GetObjectByKey(key).Caption;
        }

        public void SelectObject(string key, bool expand)
        {
            ICommonObject obj = scheme.GetObjectByKey(key);
            status.Text = "Выделен объект: " + (obj == null ? key : obj.Caption);
        }

        /// <summary>Имя объекта в дереве - его ключ.</summary>
        public string GetNameByServerName(string key)
        {
            return key;
        }

        public object GetObjectByPathName(string name)
        {
            return scheme.GetObjectByKey(name);
        }

        #endregion ISchemeEditor

        #region IOperation

        string IOperation.Text
        {
            get { return status.Text; }
            set { status.Text = value; }
        }

        public void StartOperation()
        {
            Cursor = Cursors.WaitCursor;
        }

        public void StopOperation()
        {
            Cursor = Cursors.Default;
            status.Text = string.Empty;
        }

        #endregion IOperation
    }
}
