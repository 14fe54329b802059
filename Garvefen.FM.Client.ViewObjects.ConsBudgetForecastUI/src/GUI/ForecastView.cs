/*
 * Builds a forecast screen as a flow panel of parameter controls docked above a grid that fills
 * the rest of the view. Callers create controls through the Add methods in the order they should
 * appear. Each method puts its control at the end of pnlParams and returns it, so the caller can
 * keep a reference and read the value later.
 */
using System;
using System.Windows.Forms;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;

namespace Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.GUI
{
    /// <summary>
    /// Представление прогноза: параметры и кнопки сверху, таблица данных под ними
    /// </summary>
    public class ForecastView : BaseView
    {
        public FlowLayoutPanel pnlParams;
        public UltraGridEx ugeData;

        public ForecastView()
        {
            // The grid is docked Fill and added before the panel on purpose: WinForms docks the
            // last-added control first, so pnlParams takes the top strip and ugeData fills what
            // remains. Swapping the two Add calls would let the grid cover the panel.
            ugeData = new UltraGridEx();
            ugeData.Name = "ugeData";
            ugeData.Dock = DockStyle.Fill;
            pnlParams = new FlowLayoutPanel();
            pnlParams.Name = "pnlParams";
            pnlParams.Dock = DockStyle.Top;
            pnlParams.AutoSize = true;
            Controls.Add(ugeData);
            Controls.Add(pnlParams);
        }

        /// <summary>
        /// Числовой параметр с подписью
        /// </summary>
        public NumericUpDown AddNumber(string name, string caption, int value, int minimum, int maximum)
        {
            AddLabel(caption);
            NumericUpDown number = new NumericUpDown();
            number.Name = name;
            // Minimum is set before Maximum and Value last. Assigning a Value outside
            // minimum..maximum throws, so callers must pass a starting value inside the range,
            // e.g. the current year within 1990..2100.
            number.Minimum = minimum;
            number.Maximum = maximum;
            number.Value = value;
            number.Width = 70;
            pnlParams.Controls.Add(number);
            return number;
        }

        /// <summary>
        /// Параметр-перечисление с подписью: выбирается одно из значений, показанных текстами
        /// </summary>
        public ComboBox AddChoice(string name, string caption, params object[] items)
        {
            AddLabel(caption);
            ComboBox combo = new ComboBox();
            combo.Name = name;
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.Items.AddRange(items);
            // Preselecting the first item means the choice is never empty. An empty items list
            // makes this assignment throw, so at least one item is required.
            combo.SelectedIndex = 0;
            combo.Width = 200;
            pnlParams.Controls.Add(combo);
            return combo;
        }

        public CheckBox AddCheck(string name, string caption, bool value)
        {
            CheckBox check = new CheckBox();
            check.Name = name;
            check.Text = caption;
            check.Checked = value;
            check.AutoSize = true;
            pnlParams.Controls.Add(check);
            return check;
        }

        public Button AddButton(string name, string text, EventHandler click)
        {
            Button button = new Button();
            button.Name = name;
            button.Text = text;
            button.AutoSize = true;
            button.Click += click;
            pnlParams.Controls.Add(button);
            return button;
        }

        public Label AddLabel(string text)
        {
            Label label = new Label();
            label.Text = text;
            label.AutoSize = true;
            label.Margin = new Padding(3, 7, 0, 0);
            pnlParams.Controls.Add(label);
            return label;
        }
    }
}
