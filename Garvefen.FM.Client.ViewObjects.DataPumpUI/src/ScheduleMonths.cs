/*
 * Modal dialog with one check box per calendar month and an all-months box that sets or clears all
 * twelve. The check boxes are internal fields for the caller to read after OK or Cancel closes the
 * dialog with the matching DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;

namespace Garvefen.FM.Client.ViewObjects.DataPumpUI
{
    /// <summary>
    /// Выбор месяцев ежемесячного расписания: флажок на каждый месяц и "Все месяцы".
    /// </summary>
    internal class ScheduleMonths : Form
    {
        internal UltraCheckEditor uceAllMonths;
        internal UltraCheckEditor uceJanuary, uceFebruary, uceMarch, uceApril, uceMay, uceJune,
            uceJuly, uceAugust, uceSeptember, uceOctober, uceNovember, uceDecember;
        private Button btnOK, btnCancel;

        public ScheduleMonths()
        {
            InitializeComponent();
        }

        /// <summary>Отмечает все месяцы (true) или снимает все отметки.</summary>
        public void SetMonths(bool check)
        {
            foreach (UltraCheckEditor month in Months)
                month.Checked = check;
        }

        /// <summary>
        /// Built fresh on each read, in calendar order from January to December.
        /// </summary>
        private UltraCheckEditor[] Months
        {
            get
            {
                return new[] { uceJanuary, uceFebruary, uceMarch, uceApril, uceMay, uceJune,
                    uceJuly, uceAugust, uceSeptember, uceOctober, uceNovember, uceDecember };
            }
        }

        /// <summary>
        /// Lays the months out in two columns of six, with x = 12 + i / 6 * 130 and y = 40 + i % 6
        /// * 24. July (i = 6) therefore lands at (142, 40), beside January at (12, 40). The named
        /// fields are then bound to the array by index.
        /// </summary>
        private void InitializeComponent()
        {
            string[] names = { "Январь", "Февраль", "Март", "Апрель", "Май", "Июнь", "Июль", "Август", "Сентябрь", "Октябрь", "Ноябрь", "Декабрь" };
            UltraCheckEditor[] months = new UltraCheckEditor[12];
            for (int i = 0; i < 12; i++)
            {
                months[i] = new UltraCheckEditor { Text = names[i], Name = "uce" + i, Location = new Point(12 + i / 6 * 130, 40 + i % 6 * 24), Width = 120 };
                Controls.Add(months[i]);
            }
            uceJanuary = months[0]; uceFebruary = months[1]; uceMarch = months[2]; uceApril = months[3];
            uceMay = months[4]; uceJune = months[5]; uceJuly = months[6]; uceAugust = months[7];
            uceSeptember = months[8]; uceOctober = months[9]; uceNovember = months[10]; uceDecember = months[11];
            uceAllMonths = new UltraCheckEditor { Text = "Все месяцы", Name = "uceAllMonths", Location = new Point(12, 10), Width = 200 };
            uceAllMonths.Click += delegate { SetMonths(uceAllMonths.Checked); };
            btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(90, 192) };
            btnCancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Location = new Point(175, 192) };
            Controls.AddRange(new Control[] { uceAllMonths, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Text = "Месяцы запуска";
            ClientSize = new Size(270, 225);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
        }
    }
}
