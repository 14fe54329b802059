/*
 * Asks for a year and asks the scheme set through Scheme to transfer its database from that year
 * to the next. Scheme must be assigned before the transfer button is clicked. A failure shows the
 * exception's message and leaves the form open. Success reports the next year and closes the form
 * with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Garvefen.FM.ServerLibrary;
using Infragistics.Win.UltraWinEditors;

namespace Garvefen.FM.Client.Components
{
    /// <summary>
    /// Перевод базы на новый год: источники данных выбранного года получают двойников следующего года.
    /// </summary>
    public class TransferDBToNewYearForm : Form
    {
        private IScheme scheme;
        private Label lblYear;
        private UltraNumericEditor uneYear;
        private Button btnTransfer;
        private Button btnClose;

        public TransferDBToNewYearForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Схема, база которой переводится.
        /// </summary>
        public IScheme Scheme
        {
            get { return scheme; }
            set { scheme = value; }
        }

        private void btnTransfer_Click(object sender, EventArgs e)
        {
            // The editor accepts only integers from 1900 to 2100 and starts at the current year.
            int year = Convert.ToInt32(uneYear.Value);
            try
            {
                scheme.TransferDBToNewYear(year);
            }
            catch (Exception ex)
            {
                // After an error the form stays open so the user can change the year and try
                // again.
                MessageBox.Show(this, ex.Message, "Перевод базы на новый год", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The message names year + 1: for a year N entered here it reports N + 1.
            MessageBox.Show(this, string.Format("База переведена на {0} год.", year + 1), "Перевод базы на новый год",
                MessageBoxButtons.OK, MessageBoxIcon.Information);
            // Setting DialogResult closes the modal form and returns OK to its caller.
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.lblYear = new Label();
            this.uneYear = new UltraNumericEditor();
            this.btnTransfer = new Button();
            this.btnClose = new Button();
            this.lblYear.AutoSize = true;
            this.lblYear.Location = new Point(12, 15);
            this.lblYear.Text = "Текущий год";
            this.uneYear.Location = new Point(120, 12);
            this.uneYear.NumericType = NumericType.Integer;
            this.uneYear.MinValue = 1900;
            this.uneYear.MaxValue = 2100;
            this.uneYear.Value = DateTime.Now.Year;
            this.btnTransfer.Location = new Point(12, 50);
            this.btnTransfer.Name = "btnTransfer";
            this.btnTransfer.Size = new Size(150, 25);
            this.btnTransfer.Text = "Перевести на новый год";
            this.btnTransfer.Click += new EventHandler(this.btnTransfer_Click);
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new Point(170, 50);
            this.btnClose.Text = "Закрыть";
            this.Controls.Add(this.lblYear);
            this.Controls.Add(this.uneYear);
            this.Controls.Add(this.btnTransfer);
            this.Controls.Add(this.btnClose);
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(260, 90);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Text = "Перевод базы на новый год";
            this.StartPosition = FormStartPosition.CenterParent;
        }
    }
}
