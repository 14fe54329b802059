/*
 * Modal dialog that shows, in a grid, the records that kept a data source from being deleted, with
 * a single close button.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;

namespace Garvefen.FM.Client.Components
{
    /// <summary>
    /// Записи, из-за которых источник не удалось удалить.
    /// </summary>
    public class FrmSourceDeleteError : Form
    {
        private UltraGrid ugErrors;
        private Button btnClose;

        public FrmSourceDeleteError()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The caption names the source id, the error table is bound as given, and the form is
        /// disposed once the user closes it.
        /// </summary>
        public static void ShowErrorData(DataTable errors, int sourceID, Form owner)
        {
            using (FrmSourceDeleteError form = new FrmSourceDeleteError())
            {
                form.Text = string.Format("Ошибки удаления источника {0}", sourceID);
                form.ugErrors.DataSource = errors;
                form.ShowDialog(owner);
            }
        }

        /// <summary>
        /// The grid is added before the button, so it fills the space above the bottom-docked Close
        /// button.
        /// </summary>
        private void InitializeComponent()
        {
            this.ugErrors = new UltraGrid();
            this.btnClose = new Button();
            this.ugErrors.Dock = DockStyle.Fill;
            this.btnClose.Dock = DockStyle.Bottom;
            this.btnClose.DialogResult = DialogResult.OK;
            this.btnClose.Name = "btnClose";
            this.btnClose.Text = "Закрыть";
            this.Controls.Add(this.ugErrors);
            this.Controls.Add(this.btnClose);
            this.AcceptButton = this.btnClose;
            this.ClientSize = new Size(600, 320);
            this.StartPosition = FormStartPosition.CenterParent;
        }
    }
}
