/*
 * Confirmation page of the data source wizard: the summary text the wizard assigns through
 * Description is shown in a label that grows to fit it.
 */
namespace Garvefen.FM.Client.ViewObjects.DataSourcesUI.DataSourceWizard
{
    using Garvefen.FM.Client.Common.Wizards;

    using Infragistics.Win.Misc;

    /// <summary>
    /// Последняя страница мастера: описание источника, который будет создан по кнопке "Готово".
    /// </summary>
    public class DataSourcesFinalPage : WizardPageBase
    {
        private UltraLabel lblDescription;

        public DataSourcesFinalPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Описание создаваемого источника.
        /// </summary>
        internal string Description
        {
            get { return lblDescription.Text; }
            set { lblDescription.Text = value; }
        }

        private void InitializeComponent()
        {
            this.lblDescription = new UltraLabel();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.Location = new System.Drawing.Point(50, 10);
            // 
            // DataSourcesFinalPage
            // 
            this.Controls.Add(this.lblDescription);
            this.Name = "DataSourcesFinalPage";
            this.ResumeLayout(false);
        }
    }
}
