/*
 * Registers the command keyed FillDDESourceData. Its Run body is empty, so invoking it leaves all
 * state unchanged.
 */
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Common.Gui;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Calculations.DDE.Commands
{
    /// <summary>
    /// Доначитка в исходные данные
    /// </summary>
    public class FillSourceDataCommand : AbstractCommand
    {
        public FillSourceDataCommand()
        {
            key = "FillDDESourceData";
            caption = "Получение исходных данных";
        }

        public override void Run()
        {
        }
    }
}
