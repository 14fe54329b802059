/*
 * Base dialog for credit calculation parameters. Derived forms add captioned fields through the
 * Add helpers in their constructors and override Accept to read or check them. Pressing "Готово"
 * or Enter calls Accept: if it returns, the dialog closes with OK; if it throws FormatException,
 * the message is shown and the dialog stays open for correction. Number turns any parse failure
 * into such a FormatException that names the field.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    /// <summary>
    /// Окно параметров расчета по кредиту: поля с подписями столбиком, кнопки "Готово" и
    /// "Отмена". Наследники добавляют поля и по "Готово" собирают параметры (Accept).
    /// </summary>
    public class CreditParamsForm : Form
    {
        /// <summary>
        /// Two-column grid: each AddField call adds a caption and its control, which together fill
        /// one row.
        /// </summary>
        private readonly TableLayoutPanel fields = new TableLayoutPanel();

        protected CreditParamsForm(string caption)
        {
            Text = caption;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            fields.Dock = DockStyle.Fill;
            fields.ColumnCount = 2;
            fields.AutoScroll = true;
            Button ok = new Button { Text = "Готово", Name = "btnOK" };
            Button cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel };
            // The OK button has no DialogResult of its own, so the dialog closes only after Accept
            // succeeds. Only FormatException is caught here; any other exception from Accept
            // leaves the handler.
            ok.Click += delegate
            {
                try
                {
                    Accept();
                    DialogResult = DialogResult.OK;
                }
                catch (FormatException e)
                {
                    MessageBox.Show(this, e.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            };
            // The right-to-left flow puts the first added button, cancel, at the right edge and OK
            // to its left.
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            // fields is added before buttons, so the bottom strip docks first and the fill panel
            // takes the remaining space.
            Controls.Add(fields);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            ClientSize = new Size(420, 300);
        }

        /// <summary>Поле с подписью caption; name - имя поля.</summary>
        protected T AddField<T>(string name, string caption, T control) where T : Control
        {
            control.Name = name;
            control.Width = 200;
            fields.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left });
            fields.Controls.Add(control);
            return control;
        }

        protected DateTimePicker AddDate(string name, string caption, DateTime value)
        {
            return AddField(name, caption, new DateTimePicker { Format = DateTimePickerFormat.Short, Value = value });
        }

        protected TextBox AddText(string name, string caption, object value)
        {
            return AddField(name, caption, new TextBox { Text = Convert.ToString(value) });
        }

        protected ComboBox AddChoice(string name, string caption, Array values, object value)
        {
            ComboBox combo = AddField(name, caption, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            foreach (object item in values)
                combo.Items.Add(item);
            // Boxed values match items through Equals, so an enum value selects the equal item. A
            // value not in the list leaves nothing selected.
            combo.SelectedItem = value;
            return combo;
        }

        /// <summary>Число из поля; неверное - FormatException с подписью поля.</summary>
        protected static T Number<T>(TextBox box, string caption)
        {
            try
            {
                // The text is trimmed and converted with the current culture. Format, overflow and
                // cast failures all become the same FormatException, for example "abc" typed into
                // an int field.
                return (T)Convert.ChangeType(box.Text.Trim(), typeof(T));
            }
            catch (Exception)
            {
                throw new FormatException(string.Format("Неверное значение поля \"{0}\".", caption));
            }
        }

        /// <summary>Собирает параметры из полей.</summary>
        protected virtual void Accept()
        {
        }
    }
}
