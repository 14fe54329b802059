using System.Windows.Forms;

namespace Garvefen.FM.Client.Common.Wizards
{
    /// <summary>
    /// Страница мастера.
    /// </summary>
    public class WizardPageBase : UserControl
    {
        private WizardForm wizardPageParent;

        /// <summary>
        /// Мастер, которому принадлежит страница; задается при добавлении страницы в мастер.
        /// </summary>
        public WizardForm WizardPageParent
        {
            get { return wizardPageParent; }
            internal set { wizardPageParent = value; }
        }
    }
}
