namespace Garvefen.FM.Client.Common.Wizards
{
    /// <summary>
    /// Страница завершения мастера: итог в Description2.
    /// </summary>
    public class WizardFinalPage : WizardWelcomePage
    {
        public WizardFinalPage()
        {
            FinishPage = true;
        }
    }
}
