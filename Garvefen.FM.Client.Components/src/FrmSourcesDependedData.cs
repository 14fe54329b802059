/*
 * Modal dialog with the data that depend on a data source, used in two modes. In the DeleteSource
 * mode it asks for confirmation and labels OK as delete, and the caller treats OK as consent to
 * remove the source with those data. In any other mode it only informs: Cancel is hidden and OK is
 * labelled close. In both modes the message changes with whether the table has rows.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;

namespace Garvefen.FM.Client.Components
{
    /// <summary>
    /// Данные объектов схемы, зависящие от источника; при удалении источника - с запросом подтверждения.
    /// </summary>
    public class FrmSourcesDependedData : Form
    {
        private Label lblMessage;
        private UltraGrid ugDependedData;
        private FlowLayoutPanel pnlButtons;
        private Button btnOK;
        private Button btnCancel;

        public FrmSourcesDependedData()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Показывает зависимые данные источника. В режиме DeleteSource OK означает согласие удалить
        /// источник вместе с этими данными.
        /// </summary>
        public static DialogResult ShowDependedData(DataTable dependedData, int sourceID, Form owner, DependedDataSearchType searchType)
        {
            using (FrmSourcesDependedData form = new FrmSourcesDependedData())
            {
                // A null table counts as empty and gets the no-dependencies message.
                bool hasData = dependedData != null && dependedData.Rows.Count > 0;
                form.Text = string.Format("Зависимые данные источника {0}", sourceID);
                form.ugDependedData.DataSource = dependedData;
                // Only DeleteSource asks a question. The other search types share the
                // informational layout.
                if (searchType == DependedDataSearchType.DeleteSource)
                {
                    form.lblMessage.Text = hasData
                        ? string.Format("Источник {0} будет удален вместе с зависимыми данными. Продолжить?", sourceID)
                        : string.Format("Зависимых данных нет. Удалить источник {0}?", sourceID);
                    form.btnOK.Text = "Удалить";
                }
                else
                {
                    form.lblMessage.Text = hasData
                        ? string.Format("От источника {0} зависят данные:", sourceID)
                        : string.Format("От источника {0} данные не зависят.", sourceID);
                    form.btnOK.Text = "Закрыть";
                    // Here the only visible button returns OK, so OK carries no consent in this
                    // mode.
                    form.btnCancel.Visible = false;
                }
                return form.ShowDialog(owner);
            }
        }

        /// <summary>
        /// The buttons flow right to left, so Cancel is at the right edge with OK to its left. The
        /// grid is added first so it fills the space between the message and the buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblMessage = new Label();
            this.ugDependedData = new UltraGrid();
            this.pnlButtons = new FlowLayoutPanel();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.lblMessage.Dock = DockStyle.Top;
            this.lblMessage.Height = 32;
            this.ugDependedData.Dock = DockStyle.Fill;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "Отмена";
            this.pnlButtons.Dock = DockStyle.Bottom;
            this.pnlButtons.FlowDirection = FlowDirection.RightToLeft;
            this.pnlButtons.Height = 36;
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Controls.Add(this.btnOK);
            this.Controls.Add(this.ugDependedData);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.pnlButtons);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(600, 320);
            this.StartPosition = FormStartPosition.CenterParent;
        }
    }
}
