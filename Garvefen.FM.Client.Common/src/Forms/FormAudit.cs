/*
 * Shows the change history of one record as a modal, read-only grid. ShowAudit queries audit rows
 * filtered by object name and record id through the scheme's audit interface and releases that
 * interface. It then passes the table to the private constructor, which binds it to a grid that
 * fills the window above a close button. When the grid lays out its columns, it hides every column
 * except change time, operation and user, and shows operation codes as text through a value list.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace Garvefen.FM.Client.Common.Forms
{
    /// <summary>
    /// Окно с историей изменений (аудитом) записи.
    /// </summary>
    public class FormAudit : Form
    {
        private readonly UltraGrid ugAudit = new UltraGrid();

        /// <summary>
        /// Private, so ShowAudit is the only way to create this window, and the audit table is
        /// always bound before the window is shown.
        /// </summary>
        private FormAudit(string caption, DataTable auditData)
        {
            Text = string.Format("История изменений: {0}", caption);
            Size = new Size(700, 400);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            // The Cancel result together with CancelButton closes the window both on a click and
            // on Esc.
            Button btnClose = new Button { Text = "Закрыть", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            CancelButton = btnClose;
            ugAudit.Dock = DockStyle.Fill;
            ugAudit.InitializeLayout += ugAudit_InitializeLayout;
            ugAudit.DataSource = auditData;
            // The fill grid is added before the bottom button, so it is docked last and takes only
            // the space left above the button.
            Controls.Add(ugAudit);
            Controls.Add(btnClose);
        }

        private void ugAudit_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // InitializeLayout can run again when the data is rebound. An existing value list is
            // therefore reused, and the count check below keeps its three items from being added a
            // second time.
            ValueList operations = e.Layout.ValueLists.Exists("KindOfOperation") ? e.Layout.ValueLists["KindOfOperation"] : e.Layout.ValueLists.Add("KindOfOperation");
            if (operations.ValueListItems.Count == 0)
            {
                operations.ValueListItems.Add(0).DisplayText = "Добавление";
                operations.ValueListItems.Add(1).DisplayText = "Изменение";
                operations.ValueListItems.Add(2).DisplayText = "Удаление";
            }
            ColumnsCollection columns = e.Layout.Bands[0].Columns;
            // Every column is hidden first, so only the three columns listed below stay visible,
            // whatever else the audit query returns. The audit table must contain those three
            // columns.
            foreach (UltraGridColumn column in columns)
                column.Hidden = true;
            string[,] shown = { { "CHANGETIME", "Время изменения" }, { "KINDOFOPERATION", "Операция" }, { "USERNAME", "Пользователь" } };
            for (int i = 0; i < shown.GetLength(0); i++)
            {
                columns[shown[i, 0]].Hidden = false;
                columns[shown[i, 0]].Header.Caption = shown[i, 1];
                columns[shown[i, 0]].Width = 180;
            }
            // With the value list the operation cell shows text for the stored code: 0 shows the
            // add label, 1 the change label, 2 the delete label.
            columns["KINDOFOPERATION"].ValueList = operations;
            e.Layout.Override.AllowUpdate = DefaultableBoolean.False;
        }

        /// <summary>
        /// Показывает модально историю изменений записи recordID объекта objectName, по времени.
        /// </summary>
        /// <param name="caption">Наименование объекта для заголовка окна</param>
        /// <param name="showObjects">Какие записи показывать; здесь всегда только аудит записи</param>
        public static void ShowAudit(IWorkplace workplace, string objectName, string caption, int recordID, AuditShowObjects showObjects)
        {
            DataTable auditData = new DataTable();
            // The audit interface is disposed as soon as the rows are read, so it is not held for
            // as long as the modal window stays open.
            using (IDataOperations audit = workplace.ActiveScheme.GetAudit())
            {
                // The two ? placeholders are positional and are filled in the order of the
                // descriptors, object name first and record id second.
                audit.GetAuditData(ref auditData, " where ObjectName = ? and RecordID = ?",
                    new DbParameterDescriptor("ObjectName", objectName), new DbParameterDescriptor("RecordID", recordID));
            }
            using (FormAudit form = new FormAudit(caption, auditData))
                form.ShowDialog(workplace.WindowHandle);
        }
    }
}
