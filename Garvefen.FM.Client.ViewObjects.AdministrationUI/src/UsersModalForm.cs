/*
 * Builds a fixed-size picker whose list binds to the table's default view and shows the Name
 * column. The caller opens it as a dialog and reads SelectedRow after it closes.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Garvefen.FM.Client.ViewObjects.AdministrationUI
{
    /// <summary>
    /// Модальная форма выбора пользователя или группы из списка (столбцы ID, Name).
    /// </summary>
    internal class UsersModalForm : Form
    {
        private readonly ListBox lbItems = new ListBox();

        public UsersModalForm(DataTable items, string caption)
        {
            Text = caption;
            Size = new Size(320, 400);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            lbItems.Name = "lbItems";
            lbItems.Dock = DockStyle.Fill;
            lbItems.DisplayMember = "Name";
            // Binding to DefaultView makes each list item a DataRowView, which SelectedRow unwraps
            // to its DataRow.
            lbItems.DataSource = items.DefaultView;
            // A double-click closes with OK only when an item is selected. The OK button closes
            // without that test, which is why callers also check SelectedRow for null.
            lbItems.DoubleClick += delegate { if (lbItems.SelectedItem != null) DialogResult = DialogResult.OK; };

            Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Top | AnchorStyles.Right, Location = new Point(144, 8) };
            Button btnCancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Top | AnchorStyles.Right, Location = new Point(226, 8) };
            Panel pnlButtons = new Panel { Dock = DockStyle.Bottom, Height = 40 };
            pnlButtons.Controls.Add(btnOK);
            pnlButtons.Controls.Add(btnCancel);
            // The list is added before the bottom panel. Docking lays out the later-added panel
            // first, so the filled list takes only the space above it.
            Controls.Add(lbItems);
            Controls.Add(pnlButtons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        /// <summary>
        /// Выбранная запись или null.
        /// </summary>
        public DataRow SelectedRow
        {
            get { return lbItems.SelectedItem == null ? null : ((DataRowView)lbItems.SelectedItem).Row; }
        }
    }
}
