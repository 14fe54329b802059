using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Forms
{
    /// <summary>
    /// Название, под которым сохраняется расчет: выбор из уже сохраненных (их данные заменяются)
    /// или ввод нового.
    /// </summary>
    public class SelectCommentForm : CreditParamsForm
    {
        private readonly ComboBox comment;

        private SelectCommentForm(List<string> comments, string name)
            : base("Сохранение расчета")
        {
            comment = AddField("CalcComment", "Название расчета", new ComboBox { DropDownStyle = ComboBoxStyle.DropDown });
            foreach (string item in comments)
                comment.Items.Add(item.Trim());
            comment.Text = name;
        }

        protected override void Accept()
        {
            if (comment.Text.Trim().Length == 0)
                throw new FormatException("Укажите название расчета.");
        }

        /// <summary>
        /// Спрашивает название расчета; comments - названия сохраненных расчетов.
        /// False, если пользователь отказался.
        /// </summary>
        public static bool ShowSaveCalcResultsForm(List<string> comments, ref string comment)
        {
            using (SelectCommentForm form = new SelectCommentForm(comments, comment))
            {
                if (form.ShowDialog(FinSourcePlanningNavigation.Instance.Workplace.WindowHandle) != DialogResult.OK)
                    return false;
                comment = form.comment.Text.Trim();
                return true;
            }
        }
    }
}
