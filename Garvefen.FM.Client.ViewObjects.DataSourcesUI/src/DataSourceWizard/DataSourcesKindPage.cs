/*
 * First wizard page: lists the server's data kinds in a drop-down, exposes the selected one, and
 * enables the wizard's Next button only while a kind is chosen. Items are added in the array's
 * order, so the combo index maps straight onto dataKinds.
 */
namespace Garvefen.FM.Client.ViewObjects.DataSourcesUI.DataSourceWizard
{
    using System;
    using Garvefen.FM.Client.Common.Wizards;
    using Garvefen.FM.ServerLibrary;

    using Infragistics.Win.Misc;
    using Infragistics.Win.UltraWinEditors;

    /// <summary>
    /// Первая страница мастера: выбор вида поступающей информации.
    /// </summary>
    public class DataSourcesKindPage : WizardPageBase
    {
        private readonly IDataKind[] dataKinds;
        private UltraLabel lblDataKind;
        private UltraComboEditor uceDataKind;

        public DataSourcesKindPage(IDataKind[] dataKinds)
        {
            this.dataKinds = dataKinds;
            InitializeComponent();
            foreach (IDataKind dataKind in dataKinds)
            {
                uceDataKind.Items.Add(string.Format("{0} {1} - {2}", dataKind.SupplierCode, dataKind.Code, dataKind.Name));
            }
            // Preselects the first kind so that Next can be used at once. With an empty list
            // nothing is selected and SelectedDataKind stays null.
            if (dataKinds.Length > 0)
                uceDataKind.SelectedIndex = 0;
        }

        /// <summary>
        /// Выбранный вид информации или null.
        /// </summary>
        public IDataKind SelectedDataKind
        {
            // Relies on item i matching dataKinds[i]; an index of -1 means nothing is selected.
            get { return uceDataKind.SelectedIndex < 0 ? null : dataKinds[uceDataKind.SelectedIndex]; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Sets the Next button for the initial selection when the page loads, since the
            // constructor only fills the list.
            ValidatePage();
        }

        private void uceDataKind_TextChanged(object sender, EventArgs e)
        {
            ValidatePage();
        }

        /// <summary>
        /// "Далее" доступна, только если вид информации выбран.
        /// </summary>
        private void ValidatePage()
        {
            // Only the wb_Next flag is set or cleared; the other wizard buttons keep their state.
            if (SelectedDataKind != null)
                WizardPageParent.WizardButtons |= WizardForm.TWizardsButtons.wb_Next;
            else
                WizardPageParent.WizardButtons &= ~WizardForm.TWizardsButtons.wb_Next;
        }

        private void InitializeComponent()
        {
            this.lblDataKind = new UltraLabel();
            this.uceDataKind = new UltraComboEditor();
            this.SuspendLayout();
            // 
            // lblDataKind
            // 
            this.lblDataKind.AutoSize = true;
            this.lblDataKind.Location = new System.Drawing.Point(50, 10);
            this.lblDataKind.Text = "Вид поступающей информации";
            // 
            // uceDataKind
            // 
            this.uceDataKind.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.uceDataKind.Location = new System.Drawing.Point(50, 30);
            this.uceDataKind.Size = new System.Drawing.Size(400, 21);
            this.uceDataKind.TextChanged += new EventHandler(this.uceDataKind_TextChanged);
            // 
            // DataSourcesKindPage
            // 
            this.Controls.Add(this.lblDataKind);
            this.Controls.Add(this.uceDataKind);
            this.Name = "DataSourcesKindPage";
            this.ResumeLayout(false);
        }
    }
}
