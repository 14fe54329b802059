/*
 * Dialog that asks for a new calculation version's name and forming date. GetCaclculationParams
 * shows it owned by the workplace window. On OK it replaces both ref values with the trimmed name
 * and the date without time; on cancel both stay unchanged.
 */
using System;
using System.Windows.Forms;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Forms
{
    /// <summary>
    /// Параметры новой версии расчета: название и дата формирования.
    /// </summary>
    public class frmNewCalculate : CreditParamsForm
    {
        private readonly TextBox comment;
        private readonly DateTimePicker date;

        private frmNewCalculate(string name, DateTime formDate)
            : base("Новый расчет")
        {
            comment = AddText("CalcComment", "Название расчета", name);
            date = AddDate("EstimtDate", "Дата формирования", formDate);
        }

        protected override void Accept()
        {
            // Blank or whitespace-only names are rejected, and the dialog stays open.
            if (comment.Text.Trim().Length == 0)
                throw new FormatException("Укажите название расчета.");
        }

        public static bool GetCaclculationParams(ref string name, ref DateTime formDate)
        {
            using (frmNewCalculate form = new frmNewCalculate(name, formDate))
            {
                if (form.ShowDialog(FinSourcePlanningNavigation.Instance.Workplace.WindowHandle) != DialogResult.OK)
                    return false;
                name = form.comment.Text.Trim();
                formDate = form.date.Value.Date;
                return true;
            }
        }
    }
}
