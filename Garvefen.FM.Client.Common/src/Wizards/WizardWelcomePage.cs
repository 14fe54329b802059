/*
 * Wizard welcome page made of three stacked labels: a large bold title, a bold description, and a
 * second text that fills the rest of the page. Title and Description override the base properties
 * and only read and write their label's text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Garvefen.FM.Client.Common.Wizards
{
    /// <summary>
    /// Страница приветствия мастера: заголовок, пояснение и текст под ними.
    /// </summary>
    public class WizardWelcomePage : WizardPageBase
    {
        private readonly Label lblTitle = new Label();
        private readonly Label lblDescription = new Label();
        private readonly Label lblDescription2 = new Label();

        public WizardWelcomePage()
        {
            // Sets the base class's WelcomePage flag for this page.
            WelcomePage = true;
            Padding = new Padding(24, 16, 24, 16);
            lblDescription2.Dock = DockStyle.Fill;
            lblDescription.Dock = DockStyle.Top;
            lblDescription.Height = 56;
            // The bold font is derived from the page font as it is at construction.
            lblDescription.Font = new Font(Font, FontStyle.Bold);
            lblTitle.Dock = DockStyle.Top;
            lblTitle.Height = 40;
            lblTitle.Font = new Font(Font.FontFamily, 14, FontStyle.Bold);
            // Controls are docked in reverse order of adding. The filling text is added first so
            // it takes the space that is left, and the title is added last so it sits at the very
            // top, above the description.
            Controls.Add(lblDescription2);
            Controls.Add(lblDescription);
            Controls.Add(lblTitle);
        }

        public override string Title
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        public override string Description
        {
            get { return lblDescription.Text; }
            set { lblDescription.Text = value; }
        }

        /// <summary>Текст под пояснением.</summary>
        public string Description2
        {
            get { return lblDescription2.Text; }
            set { lblDescription2.Text = value; }
        }
    }
}
