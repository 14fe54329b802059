/*
 * Runs a bulk operation that writes reference links into contract plans, based on the constants
 * directory, for the current data source. The operation is wrapped in the workplace's operation
 * indicator. Afterwards the command refreshes the directory view and reports how many links were
 * set. The active content must be a ReferenceUI; otherwise the cast throws.
 */
using System.Windows.Forms;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;
using Garvefen.FM.Client.Workplace.Gui;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    /// <summary>
    /// Команда справочника констант для ИФ: проставить ссылки на КИФ во всех планах договоров по
    /// константам справочника.
    /// </summary>
    public class SetAllReferencesCommand : AbstractCommand
    {
        public SetAllReferencesCommand()
        {
            key = "SetAllReferences";
            caption = "Проставить ссылки по константам";
        }

        public override void Run()
        {
            ReferenceUI ui = (ReferenceUI)WorkplaceSingleton.Workplace.ActiveContent;
            WorkplaceSingleton.Workplace.OperationObj.Text = "Простановка ссылок";
            WorkplaceSingleton.Workplace.OperationObj.StartOperation();
            // count is assigned only inside try: if SetAllReferences throws, the exception
            // propagates after StopOperation and the message is never reached, so an unassigned
            // count is never shown.
            int count;
            try
            {
                // Константы читаются заново: их могли изменить и сохранить после открытия справочника.
                ui.finSourcesRererencesUtils = new FinSourcesRererencesUtils(WorkplaceSingleton.Workplace.ActiveScheme);
                count = ui.finSourcesRererencesUtils.SetAllReferences(FinSourcePlanningNavigation.Instance.CurrentSourceID);
            }
            finally
            {
                // StopOperation is in finally so the operation indicator is closed even when the
                // operation fails.
                WorkplaceSingleton.Workplace.OperationObj.StopOperation();
            }
            // The view is refreshed before the message so that the new links are already visible
            // while the count is shown.
            ui.Refresh();
            MessageBox.Show(WorkplaceSingleton.Workplace.WindowHandle, string.Format("Проставлено ссылок: {0}", count),
                "Константы для ИФ", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
