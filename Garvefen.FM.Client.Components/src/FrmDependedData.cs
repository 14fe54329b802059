/*
 * Modal dialog listing the schema objects whose data refer to one record, and letting the user
 * continue or cancel. ShowDependedData gets the referencing data from the entity, builds the title
 * and a message that depend on whether any rows came back, and binds the table to the grid. It
 * returns the user's choice. The grid fills the space between the message at the top and the
 * button panel at the bottom.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.Components
{
    /// <summary>
    /// Данные других объектов схемы, ссылающиеся на запись: по строке на объект (ObjectKey,
    /// FullDBName, Caption, RecordsCount), кнопки "Продолжить" и "Отмена".
    /// </summary>
    public class FrmDependedData : Form
    {
        private readonly Label lblMessage = new Label();
        private readonly UltraGrid ugDependedData = new UltraGrid();

        public FrmDependedData()
        {
            // Each button's DialogResult closes the modal form and becomes the value of
            // ShowDialog.
            Button btnOK = new Button { Name = "btnOK", Text = "Продолжить", DialogResult = DialogResult.OK };
            Button btnCancel = new Button { Name = "btnCancel", Text = "Отмена", DialogResult = DialogResult.Cancel };
            // With right-to-left flow the first button added, Cancel, goes to the right edge, and
            // Continue is placed to its left.
            FlowLayoutPanel pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            pnlButtons.Controls.Add(btnCancel);
            pnlButtons.Controls.Add(btnOK);
            lblMessage.Dock = DockStyle.Top;
            lblMessage.Height = 32;
            ugDependedData.Dock = DockStyle.Fill;
            // The grid is added first, so it is docked last and fills what the message and the
            // button panel leave.
            Controls.Add(ugDependedData);
            Controls.Add(lblMessage);
            Controls.Add(pnlButtons);
            // Enter answers Continue and Esc answers Cancel.
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(600, 320);
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// Показывает данные, ссылающиеся на запись id объекта entity; fileName - имя объекта в
        /// заголовке. Результат - ответ пользователя.
        /// </summary>
        public static DialogResult ShowDependedData(IEntity entity, int id, DependedDataSearchType searchType, string fileName, Form owner)
        {
            using (FrmDependedData form = new FrmDependedData())
            {
                // The table is fetched before the form is shown, and its row count chooses the
                // message, so it must not be null.
                DataTable dependedData = entity.GetDependedData(id);
                form.Text = string.Format("{0}: зависимые данные записи {1}", fileName, id);
                form.lblMessage.Text = dependedData.Rows.Count > 0
                    ? string.Format("На запись {0} ссылаются данные:", id)
                    : string.Format("На запись {0} данные не ссылаются.", id);
                form.ugDependedData.DataSource = dependedData;
                // The caller receives OK for Continue, or Cancel for Cancel, Esc or the window's
                // close box.
                return form.ShowDialog(owner);
            }
        }
    }
}
