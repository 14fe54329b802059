using System.Windows.Forms;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations.DataWarning
{
    /// <summary>
    /// Предупреждение о неверных данных: значок рядом с полем, подсказка на нем - текст
    /// предупреждения. Показывается при создании, убирается методом Hide.
    /// </summary>
    public class DataWarningNotifier
    {
        private readonly Control control;
        private readonly ErrorProvider provider;

        public DataWarningNotifier(Control control, string message)
        {
            this.control = control;
            provider = new ErrorProvider();
            provider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            provider.SetError(control, message);
        }

        /// <summary>
        /// Убирает предупреждение.
        /// </summary>
        public void Hide()
        {
            provider.SetError(control, string.Empty);
            provider.Dispose();
        }
    }
}
