/*
 * Moves the active guarantee contract between variants once the user confirms. The current
 * RefVariant value picks the wording of both the prompt and the result message. An entity is then
 * looked up by name in the active scheme's root package, and Server.Utils.SetNewVariant receives
 * the row, that entity and the scheme.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Guarantee;
using Garvefen.FM.Client.Workplace.Gui;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    /// <summary>
    /// Команда по переводу договора из одного варианта в другой
    /// </summary>
    public class GuaranteeVariantTransferCommand : AbstractCommand
    {
        public GuaranteeVariantTransferCommand()
        {
            key = "VariantTransfer";
            caption = @"Перевод договора из одного варианта в другой";
        }
        /// <summary>
        /// Выполняет перевод договора из одного варианта в другой
        /// </summary>
        public override void Run()
        {
            FinSourcePlanningUI ui = (FinSourcePlanningUI)WorkplaceSingleton.Workplace.ActiveContent;
            DataRow row = ui.GetActiveDataRow();
            if (row != null)
            {
                int refVariant = Convert.ToInt32(row["RefVariant"]);
                string message = "действующие договора", confirm = "Договор будет перенесен в действующие договора. Подолжить?";
                // Only RefVariant 0 selects the archive wording; every other value, for example 3,
                // keeps the active-contracts wording. A DBNull RefVariant makes Convert.ToInt32
                // throw.
                if (refVariant == 0)
                {
                     message = "архив";
                     confirm = "Договор будет перенесен в архив. Подолжить?";
                }
                // Only a No answer cancels; Yes goes on to the transfer.
                if (MessageBox.Show(WorkplaceSingleton.Workplace.WindowHandle, confirm, "Гарантии",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;
                IEntity objVariant = WorkplaceSingleton.Workplace.ActiveScheme.RootPackage.FindEntityByName("042556fd-89a9-4b44-bc3e-2e645560a6bf");
                // There is no exception handling here. If SetNewVariant throws, the success box is
                // not shown and the exception reaches the caller.
                Server.Utils.SetNewVariant(row, objVariant, WorkplaceSingleton.Workplace.ActiveScheme);
                // The message text was fixed from the RefVariant value read before the transfer,
                // not reread afterwards.
                MessageBox.Show(WorkplaceSingleton.Workplace.WindowHandle, string.Format("Договор переведен в {0}", message), "Гарантии",
                   MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
