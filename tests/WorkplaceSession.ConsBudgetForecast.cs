using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI;
using Infragistics.Win.UltraWinGrid;

namespace GarvefenFM.Tests
{
    /// <summary>The "Прогноз консолидированного бюджета" panel, its views' parameters, buttons and grid.</summary>
    public sealed partial class WorkplaceSession
    {
        private ConsBudgetForecastNavigation forecastNavigation;

        /// <summary>Checks the panel's item, as a click on it does (the panel is added at first use).</summary>
        public void OpenForecast(string itemKey)
        {
            if (forecastNavigation == null)
                Workplace.AddNavigation(forecastNavigation = new ConsBudgetForecastNavigation());
            ((Button)forecastNavigation.Controls.Find(itemKey, true)[0]).PerformClick();
            Application.DoEvents();
        }

        /// <summary>Sets a parameter of the active view: a number, the text of a choice or a flag.</summary>
        public void SetParam(string name, object value)
        {
            Control control = ActiveView.ViewCtrl.Controls.Find(name, true)[0];
            if (control is NumericUpDown)
                ((NumericUpDown)control).Value = Convert.ToDecimal(value);
            else if (control is ComboBox)
                ((ComboBox)control).SelectedIndex = ((ComboBox)control).FindStringExact((string)value);
            else
                ((CheckBox)control).Checked = (bool)value;
        }

        public decimal Param(string name)
        {
            return ((NumericUpDown)ActiveView.ViewCtrl.Controls.Find(name, true)[0]).Value;
        }

        /// <summary>Presses a button of the active view; dialogs that open get the answers in order.</summary>
        public void Press(string name, params Action<Form>[] answers)
        {
            Run(((Button)ActiveView.ViewCtrl.Controls.Find(name, true)[0]).PerformClick, answers);
        }

        /// <summary>The table the active view shows.</summary>
        public DataTable ForecastData
        {
            get { return (DataTable)((UltraGrid)ActiveView.ViewCtrl.Controls.Find("_ugData", true)[0]).DataSource; }
        }

        /// <summary>The cell in this column of the active view's grid row whose key column shows the key.</summary>
        public UltraGridCell ForecastCell(string keyColumn, string key, string column)
        {
            UltraGrid grid = (UltraGrid)ActiveView.ViewCtrl.Controls.Find("_ugData", true)[0];
            return grid.Rows.Single(r => Convert.ToString(r.Cells[keyColumn].Value) == key).Cells[column];
        }

        /// <summary>Answers a classifier dialog: makes the row with this value of the column active and selects it.</summary>
        public static Action<Form> Choose(string column, object value)
        {
            return dialog =>
            {
                UltraGrid grid = AllControls(dialog).OfType<UltraGrid>().First();
                grid.ActiveRow = grid.Rows.First(r => Convert.ToString(r.Cells[column].Value) == Convert.ToString(value));
                Press("Выбрать")(dialog);
            };
        }
    }
}
