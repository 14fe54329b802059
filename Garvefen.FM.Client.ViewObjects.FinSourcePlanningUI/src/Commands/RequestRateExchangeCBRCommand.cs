using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Wizards;
using Garvefen.FM.Client.Workplace.Gui;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    /// <summary>
    /// Команда запроса курсов валют через сервис ЦБ РФ
    /// </summary>
    public class RequestRateExchangeCBRCommand : AbstractCommand
    {
        /// <summary>
        /// Инициализация команды запроса курсов валют через сервис ЦБ РФ
        /// </summary>
        public RequestRateExchangeCBRCommand()
        {
            // Выставляем ключ команд
            key = @"RequestRateExchangeCBR";
            // Выставляем название команды
            caption = "Запросить курс валют от ЦБР (требуется подключение к Интернет)";
            // Выставляем иконку команды
            iconKey = @"ButtonBlue";
        }

        /// <summary>
        /// Метод вызывающий мастер загрузки курсов валют
        /// </summary>
        public override void Run()
        {
            LoadRateExchangeWizard wizard =
                new LoadRateExchangeWizard();

            // ShowDialog blocks until the wizard closes, so the refresh always runs afterwards,
            // whether rates were loaded or not. The active content must be a BaseClsUI, because
            // the as-cast result is used unchecked.
            wizard.ShowDialog();
            (WorkplaceSingleton.Workplace.ActiveContent as Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.BaseCls.BaseClsUI).Refresh();
        }
    }
}
