/*
 * Lets the user pick a classifier record in a modal window. The classifier entity is found by name
 * in the active scheme. Its records are read into a DataTable, optionally filtered by source, and
 * shown read-only in a grid preselected on the current ID. The chosen row's ID is returned through
 * newId.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Garvefen.FM.Client.Common;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.Workplace.Gui
{
    /// <summary>
    /// Выбор записи классификатора: окно со списком записей, кнопки "Выбрать" и "Отмена".
    /// </summary>
    internal class ClsManager : IClsManager
    {
        private readonly Workplace workplace;

        public ClsManager(Workplace workplace)
        {
            this.workplace = workplace;
        }

        public bool ShowClsModal(string clsKey, int currentId, int sourceId, int sourceYear, ref object newId)
        {
            IEntity entity = workplace.ActiveScheme.RootPackage.FindEntityByName(clsKey);
            if (entity == null)
                throw new ArgumentException("Нет классификатора " + clsKey, "clsKey");
            DataTable records = new DataTable();
            // Filtering by source happens only when a source is given and the entity has a
            // SourceID attribute; e.g. sourceId 7 gives "SourceID = 7", while -1 loads all
            // records.
            string filter = sourceId == -1 || !entity.Attributes.ContainsKey("SourceID") ? null : "SourceID = " + sourceId;
            using (IDataUpdater updater = entity.GetDataUpdater(filter))
                updater.Fill(ref records);
            using (Form form = new Form())
            {
                DataGridView grid = new DataGridView
                {
                    Name = "dgvRecords", Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
                    SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false, BackgroundColor = SystemColors.Window,
                    AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells, DataSource = records
                };
                Button btnOK = new Button { Text = "Выбрать", DialogResult = DialogResult.OK };
                Button btnCancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel };
                FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
                buttons.Controls.Add(btnCancel);
                buttons.Controls.Add(btnOK);
                form.Controls.Add(grid);
                form.Controls.Add(buttons);
                form.Text = entity.FullCaption;
                form.ClientSize = new Size(560, 360);
                form.StartPosition = FormStartPosition.CenterParent;
                form.AcceptButton = btnOK;
                form.CancelButton = btnCancel;
                // Double-clicking a cell acts like the Выбрать button: setting DialogResult closes
                // the modal form with OK.
                grid.CellDoubleClick += delegate { form.DialogResult = DialogResult.OK; };
                // Selection waits until the form is shown, when the grid has built its rows from
                // the bound table; the row whose ID equals currentId becomes current.
                form.Shown += delegate
                {
                    foreach (DataGridViewRow row in grid.Rows)
                        if (Convert.ToInt32(((DataRowView)row.DataBoundItem)["ID"]) == currentId)
                            grid.CurrentCell = row.Cells[0];
                };
                // Cancel, Esc, closing the window or an empty list return false and leave newId
                // untouched.
                if (form.ShowDialog(workplace) != DialogResult.OK || grid.CurrentRow == null)
                    return false;
                newId = ((DataRowView)grid.CurrentRow.DataBoundItem)["ID"];
                return true;
            }
        }
    }
}
