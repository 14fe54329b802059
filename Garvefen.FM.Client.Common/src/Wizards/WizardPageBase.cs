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
            set { wizardPageParent = value; }
        }

        /// <summary>Заголовок страницы.</summary>
        public virtual string Title { get; set; }

        /// <summary>Пояснение к странице (под заголовком).</summary>
        public virtual string Description { get; set; }

        /// <summary>Номер страницы в мастере.</summary>
        public int Index { get; set; }

        /// <summary>Страница приветствия (оформлена сама, без заголовка мастера).</summary>
        public bool WelcomePage { get; set; }

        /// <summary>Страница завершения.</summary>
        public bool FinishPage { get; set; }
    }
}
