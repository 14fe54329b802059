/*
 * Runs a five-page wizard that collects the parameters for a debt-servicing (interest payment)
 * plan: start and end dates, payment periodicity, period end day, payment day, day correction,
 * rounding and, for the Other periodicity, a grid of hand-entered periods. The constructor loads
 * named percent schemes from a compressed XML reference template of the active scheme into a
 * dictionary and a combo. When the user leaves the version page, the chosen scheme, or the
 * defaults, is handed to the virtual InitializWizardData overloads. Date and periodicity edits
 * recount periods through Utils.GetPeriodCount, and the Next and Back handlers skip the
 * custom-periods page unless the periodicity is Other. The virtual CalculateAcquittanceMainPlan
 * fills the final page summary, and GetCalculationParams and SetCalculationParams move values
 * between the controls and a PercentCalculationParams.
 */
namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Linq;

    using Infragistics.Win;
    using Infragistics.Win.UltraWinGrid;
    using Infragistics.Win.UltraWinToolTip;
    using Garvefen.FM.Client.Common.Wizards;
    using Garvefen.FM.Client.Components;
    using Garvefen.FM.Client.Workplace.Gui;
    using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;

    /// <summary>
    /// Класс реализует мастер для плана погашения долга в любом формате
    /// </summary>
    public class AcquittancePercentsWizard : Form
    {        
        /// <summary>
        /// Набор полей для почетного периода
        /// </summary>
        private DataSet dsCustomPeriod;

        /// <summary>
        /// Starts as the constructor argument and is overwritten from the combo on each period
        /// recount. SetCalculationParams uses it to select the combo item, while
        /// GetCalculationParams reads the combo, not this field.
        /// </summary>
        internal Server.PayPeriodicity payPeriodicity;

        /// <summary>
        /// Scheme name to parameters, filled once by GetPercentSchemes and looked up by wizard_Next
        /// with the selected scheme item's data value as the key.
        /// </summary>
        private Dictionary<string, PercentCalculationParams> percentSchemes;

        /// <summary>
        /// Owns the tooltip manager, so Dispose releases it through this container.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Its ValueChanged recounts periods. GetCalculationParams keeps only the date part.
        /// </summary>
        internal Infragistics.Win.UltraWinEditors.UltraDateTimeEditor ccStartDate;
        
        internal Infragistics.Win.Misc.UltraLabel ultraLabel4;
        internal Infragistics.Win.Misc.UltraLabel ultraLabel5;
        internal Infragistics.Win.UltraWinEditors.UltraDateTimeEditor ccEndDate;
        internal Infragistics.Win.Misc.UltraLabel ultraLabel1;
        /// <summary>
        /// Holds the table passed to Utils.GetPeriodCount. It is a different table from
        /// dsCustomPeriod, which the grid edits, and its columns are named DateStart and DateEnd
        /// rather than StartDate and EndDate.
        /// </summary>
        internal System.Data.DataSet dataSet;
        internal System.Data.DataTable CustomPeriods;
        internal System.Data.DataColumn dataColumnID;
        internal System.Data.DataColumn dataColumnDateStart;
        internal System.Data.DataColumn dataColumnDateEnd;
        /// <summary>
        /// Bound to dsCustomPeriod in the constructor. Its save, cancel and clear events act on
        /// that dataset's first table.
        /// </summary>
        internal Garvefen.FM.Client.Components.UltraGridEx ugeCustomPeriods;
        /// <summary>
        /// Items are added at run time. Each DataValue is the enum member's raw constant, which the
        /// code unboxes back to PayPeriodicity, so a selected item is assumed wherever SelectedItem
        /// is read.
        /// </summary>
        internal EnumComboEditor cePayPeriodicity;
        internal Infragistics.Win.Misc.UltraLabel ultraLabel8;
        internal System.Windows.Forms.CheckBox cbFirstDayPayment;
        /// <summary>
        /// Items 1 to 31, plus a last-day item with the same value 31. All values are decimals.
        /// </summary>
        internal Infragistics.Win.UltraWinEditors.UltraComboEditor cbPaymentDate;
        /// <summary>
        /// Same list and value types as the payment-day combo. Its value is converted to int for
        /// the period count and for EndPeriodDay.
        /// </summary>
        internal Infragistics.Win.UltraWinEditors.UltraComboEditor uceEndPeriodDay;
        internal Infragistics.Win.UltraWinEditors.UltraComboEditor cbPayDayCorrection;
        internal Infragistics.Win.Misc.UltraLabel ulEndPeriodDay;
        internal Infragistics.Win.Misc.UltraLabel ulPayDayCorrection;
        internal System.Windows.Forms.CheckBox cbEndDayShift;
        internal System.Windows.Forms.CheckBox cbPretermDischarge;
        internal Infragistics.Win.UltraWinToolTip.UltraToolTipManager ToolTipManager;
        /// <summary>
        /// Shows the period count text built by ParametersPage_ValueChanged, or the fixed text set
        /// in the constructor for Single.
        /// </summary>
        internal Infragistics.Win.Misc.UltraLabel lPeriodsCount;
        /// <summary>
        /// Starts with one default item, and GetPercentSchemes appends one item per name attribute
        /// found.
        /// </summary>
        internal Infragistics.Win.UltraWinEditors.UltraComboEditor cePercentSchemes;
        internal Infragistics.Win.Misc.UltraLabel lPercentSchemes;
        private Label lComment;
        private Label lFormDate;
        internal Infragistics.Win.UltraWinEditors.UltraDateTimeEditor dteFormDate;
        /// <summary>
        /// Version page at wizard index 1. Leaving it validates the version name and applies the
        /// selected scheme.
        /// </summary>
        private WizardPageBase wizardPageBase1;
        private WizardForm wizard;
        private WizardWelcomePage wizardWelcomePage1;
        private WizardPageBase wizardParametersPage;
        private WizardPageBase wizardCustomPeriodsPage;
        private WizardFinalPage wizardFinalPage;
        /// <summary>
        /// Its checked state is copied into UseAllPercents and is checked by default.
        /// </summary>
        protected CheckBox cbUseAllPercents;
        /// <summary>
        /// Its checked state is copied into SplitPercentPeriods and is checked by default.
        /// </summary>
        protected CheckBox cbSplitPercentPeriods;
        internal Infragistics.Win.Misc.UltraLabel lRound;
        internal Infragistics.Win.UltraWinEditors.UltraComboEditor uceRoundResultParam;
        /// <summary>
        /// Editable combo, so the user may type a name not in the list. Its Text becomes
        /// CalculationComment.
        /// </summary>
        internal Infragistics.Win.UltraWinEditors.UltraComboEditor uceVersionName;
        internal Infragistics.Win.Misc.UltraLabel ultraLabel2;
        /// <summary>
        /// No items are added in this class. GetCalculationParams takes the selected item's
        /// DataValue only if it is a VersionParams.
        /// </summary>
        internal Infragistics.Win.UltraWinEditors.UltraComboEditor MainDebtVersions;

        public AcquittancePercentsWizard(Server.PayPeriodicity payPeriodicity)
        {
            // Must run first, because every later step uses controls created there.
            InitializeComponent();

            this.payPeriodicity = payPeriodicity;
            // Created before GetPercentSchemes, which adds to it, so moving the call above this
            // line would fail with a null reference.
            percentSchemes = new Dictionary<string, PercentCalculationParams>();

            // Loaded schemes are appended after the designer's default item, so the default stays
            // first in the list.
            GetPercentSchemes(WorkplaceSingleton.Workplace.ActiveScheme);

            // Создаем таблицу для почетных периодов
            dsCustomPeriod = new DataSet();

            // The grid column states, the row-insert numbering and the completeness check in
            // wizard_Next refer to these names, ID, StartDate and EndDate, so renaming a column
            // here means changing those places too.
            DataTable customPeriodTable = new DataTable();
            customPeriodTable.Columns.Add("ID", typeof(int));
            customPeriodTable.Columns.Add("StartDate", typeof(DateTime));
            customPeriodTable.Columns.Add("EndDate", typeof(DateTime));
            dsCustomPeriod.Tables.Add(customPeriodTable);

            // This array fixes the combo order that ParametersPage_ValueChanged depends on. The
            // generic overload appends without clearing, so the combo must start empty, and it
            // leaves Month selected.
            AddEnumItemsToCombo<PayPeriodicity>(new PayPeriodicity[]
                {
                    PayPeriodicity.Month,
                    PayPeriodicity.Quarter,
                    PayPeriodicity.HalfYear,
                    PayPeriodicity.Year,
                    PayPeriodicity.Single,
                    PayPeriodicity.Other
                });

            // Hides grouping and gives the grid a sunken border.
            ugeCustomPeriods.ugData.DisplayLayout.GroupByBox.Hidden = true;
            ugeCustomPeriods.BorderStyle = BorderStyle.Fixed3D;
            // Save accepts the table's changes and cancel rejects them, so a cancel undoes only
            // the edits made since the last save or clear.
            ugeCustomPeriods.OnSaveChanges += new SaveChanges(ugeCustomPeriods_OnSaveChanges);
            ugeCustomPeriods.OnCancelChanges += new DataWorking(ugeCustomPeriods_OnCancelChanges);
            ugeCustomPeriods.OnClearCurrentTable += new DataWorking(ugeCustomPeriods_OnClearCurrentTable);
            ugeCustomPeriods.OnGetGridColumnsState += new GetGridColumnsState(ugeCustomPeriods_OnGetGridColumnsState);

            ugeCustomPeriods.OnAfterRowInsert += new AfterRowInsert(ugeCustomPeriods_OnAfterRowInsert);
            // Bound to the whole dataset. The handlers always address its first and only table.
            ugeCustomPeriods.DataSource = dsCustomPeriod;

            // вставляем начальные значения в пол мастера
            InitializWizardData();

            // Starts with the first version name, so the required-name check in wizard_Next passes
            // unless the user clears the text.
            uceVersionName.SelectedIndex = 0;

            // The handlers are attached after the initial values are set, so those assignments do
            // not trigger a period count. Changing this order would run the calculation against a
            // partly built form.
            cePayPeriodicity.ValueChanged += ParametersPage_ValueChanged;
            ccEndDate.ValueChanged += ParametersPage_ValueChanged;
            ccStartDate.ValueChanged += ParametersPage_ValueChanged;

            // если при платеже нужно направить одну сумму, то
            // выбираем для нее в выпадающем списке "Последний день месяца"
            if (payPeriodicity == PayPeriodicity.Single)
            {
                // Set directly because the count handler does not run until a value changes.
                lPeriodsCount.Text = "Количество периодов - 1";
                // Index 31 is the 32nd item, "Последний день месяца". Its data value is 31, the
                // same as the "31" item, so it must be selected by index; selecting by value could
                // land on the "31" item instead.
                cbPaymentDate.SelectedIndex = 31;
            }

            // Uses the standard tooltip look for the hover hints shown by Control_MouseEnter.
            ToolTipManager.DisplayStyle = ToolTipDisplayStyle.Standard;

            // Only the controls hooked here show hover hints. Each hint's text comes from
            // GetControlComment by control name.
            ccStartDate.MouseEnter += new EventHandler(Control_MouseEnter);
            ccEndDate.MouseEnter += new EventHandler(Control_MouseEnter);
            cePayPeriodicity.MouseEnter += new EventHandler(Control_MouseEnter);
            uceEndPeriodDay.MouseEnter += new EventHandler(Control_MouseEnter);
            cbPayDayCorrection.MouseEnter += new EventHandler(Control_MouseEnter);
            cbEndDayShift.MouseEnter += new EventHandler(Control_MouseEnter);
            cbPaymentDate.MouseEnter += new EventHandler(Control_MouseEnter);
            cbFirstDayPayment.MouseEnter += new EventHandler(Control_MouseEnter);
            cbPretermDischarge.MouseEnter += new EventHandler(Control_MouseEnter);
            uceRoundResultParam.MouseEnter += new EventHandler(Control_MouseEnter);

            // Attached after InitializWizardData has run, so a checked state set there does not
            // disable the payment-day combo. Later changes, including those from
            // SetCalculationParams, do.
            this.cbEndDayShift.CheckedChanged += new System.EventHandler(this.cbEndDayShift_CheckedChanged);
            // GetCalculationParams copies the date part of this value into FormDate.
            this.dteFormDate.Value = System.DateTime.Today;
        }

        private void cbEndDayShift_CheckedChanged(object sender, EventArgs e)
        {
            // While the end-day shift is on, the payment day cannot be chosen.
            cbPaymentDate.Enabled = !cbEndDayShift.Checked;
        }

        /// <summary>
        /// Если мышь зашла на контрол вывод ToolTip
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Control_MouseEnter(object sender, EventArgs e)
        {
            // A sender that is not a Control is ignored.
            Control control = sender as Control;
            if (control != null)
            {
                // The tooltip is set again on every entry, so text that depends on the current
                // selection stays current. When GetControlComment finds no text, the tooltip is
                // empty.
                ToolTipManager.SetUltraToolTip(control, new UltraToolTipInfo(GetControlComment(control),
                    ToolTipImage.Info, string.Empty, DefaultableBoolean.True));

               // Left and Bottom are relative to the control's parent. They are converted through
               // the parameters page, so this placement is correct only for controls placed
               // directly on that page, which all hooked controls are.
               ToolTipManager.ShowToolTip(control, wizardParametersPage.PointToScreen(new Point(control.Left, control.Bottom)));

            }
        }

        /// <summary>
        /// Прочитать енум и забить его содержимое в
        /// комбобокс периодичности.
        /// Порядок элементов будет таким же как в енуме.
        /// </summary>
        /// <param name="enumType"></param>
        private void AddEnumItemsToCombo(Type enumType)
        {
            // Clearing first means repeated calls replace the list rather than extend it.
            cePayPeriodicity.Items.Clear();
            foreach (System.Reflection.FieldInfo fi in enumType.GetFields())
            {
                // The enum's instance field value__ is not a literal and is skipped; only named
                // members become items.
                if (fi.IsLiteral)
                {
                    // Returns null for a member without DescriptionAttribute, and the next lines
                    // then fall back to the field name.
                    Attribute a = Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));
                    DescriptionAttribute da = (DescriptionAttribute)a;
                    ValueListItem valueListItem = new ValueListItem();
                    // The raw constant is the underlying integer value, boxed, not a boxed enum.
                    valueListItem.DataValue = fi.GetRawConstantValue();
                    valueListItem.DisplayText = da != null ? da.Description : fi.Name;
                    cePayPeriodicity.Items.Add(valueListItem);
                }
            }
            // Leaves the first item selected.
            cePayPeriodicity.SelectedIndex = 0;
        }

        /// <summary>
        /// Запонилить комбобокс на основе значений из Enum<T> (з описанием из атрибутов)
        /// </summary>
        /// <typeparam name="T">енум</typeparam>
        /// <param name="enumItems">Набор элементов енума который будет отображаться в комбобоксе</param>
        private void AddEnumItemsToCombo<T>(IEnumerable<T> enumItems)
        {
            // Unlike the overload above, this one appends without clearing and keeps the caller's
            // item order.
            Type enumType = typeof(T);
            // A non-enum type leaves the combo unchanged.
            if (!enumType.IsEnum)
            {
                return;
            }

            foreach (T item in enumItems)
            {
                // The lookup is by member name. A value with no named member, such as a
                // combination of flags, gives a null field and fails on the next line.
                System.Reflection.FieldInfo fi = enumType.GetField(item.ToString());
                DescriptionAttribute da = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));
                // A member without a description is shown by its field name.
                string description = da != null ? da.Description : fi.Name;
                // Stores the raw constant as DataValue and the description as display text.
                cePayPeriodicity.Items.Add(fi.GetRawConstantValue(), description);
            }
            // Selects the first item, which is the first element of enumItems.
            cePayPeriodicity.SelectedIndex = 0;
        }

        #region Обработчики грида почетных периодов
        private void ugeCustomPeriods_OnAfterRowInsert(object sender, UltraGridRow row)
        {
            // The ID column is read-only in the grid, so this is the only place it gets its value:
            // the row count plus one.
            row.Cells["ID"].Value = this.dsCustomPeriod.Tables[0].Rows.Count + 1;
        }

        /// <summary>
        /// Описать столбы в гриде почетных периодов
        /// </summary>
        /// <param name="sender"></param>
        /// <returns>Состояние полей в гриде</returns>
        private GridColumnsStates ugeCustomPeriods_OnGetGridColumnsState(object sender)
        {
            // The keys and ColumnName values must match the dsCustomPeriod column names for the
            // grid to apply these captions, widths and the read-only flag.
            GridColumnsStates gridColumnsStates = new GridColumnsStates();
            GridColumnState gridColumnState;

            gridColumnState = new GridColumnState();
            gridColumnState.ColumnName = "ID";
            gridColumnState.ColumnCaption = "Номер периода";
            gridColumnState.ColumnWidth = 100;
            gridColumnState.IsReadOnly = true;
            gridColumnsStates.Add("ID", gridColumnState);

            gridColumnState = new GridColumnState();
            gridColumnState.ColumnName = "StartDate";
            gridColumnState.ColumnCaption = "Начало периода";
            gridColumnState.ColumnWidth = 120;
            gridColumnsStates.Add("StartDate", gridColumnState);

            gridColumnState = new GridColumnState();
            gridColumnState.ColumnName = "EndDate";
            gridColumnState.ColumnCaption = "Конец периода";
            gridColumnState.ColumnWidth = 120;
            gridColumnsStates.Add("EndDate", gridColumnState);

            return gridColumnsStates;
        }

        private void ugeCustomPeriods_OnClearCurrentTable(object sender)
        {
            // Removes the rows from every table in dsCustomPeriod.
            dsCustomPeriod.Clear();
            // Rows removed by Clear are not kept as deleted rows. AcceptChanges resets the table
            // state, so a later cancel cannot bring them back.
            dsCustomPeriod.AcceptChanges();
        }

        private void ugeCustomPeriods_OnCancelChanges(object sender)
        {
            // Discards rows added and edits made since the last save or clear.
            dsCustomPeriod.Tables[0].RejectChanges();
        }

        /// <summary>
        /// Always reports success. The only work is committing the current rows as the new
        /// baseline.
        /// </summary>
        private bool ugeCustomPeriods_OnSaveChanges(object sender)
        {
            dsCustomPeriod.Tables[0].AcceptChanges();
            return true;
        }
        #endregion

        /// <summary>
        /// Установить значения по умолчанию.
        /// </summary>
        internal virtual void InitializWizardData()
        {
        }
        /// <summary>
        /// Receives the scheme looked up by name in wizard_Next. The base versions of both
        /// overloads do nothing.
        /// </summary>
        internal virtual void InitializWizardData(PercentCalculationParams percentScheme)
        {
        }

        /// <summary>
        /// Обработчик изменения некоторых параметров.
        /// Метод считает количество периодов.
        /// </summary>
        private void ParametersPage_ValueChanged(object sender, EventArgs e)
        {
            // Each date is read by converting the editor value to a string and parsing it. A null
            // value becomes an empty string, the parse fails, and the handler returns without
            // touching the label.
            DateTime startDate;
            DateTime endDate;

            // при внезапной ошибки данные не корректны, ничего не делаем
            if (!DateTime.TryParse(Convert.ToString(ccStartDate.Value), out startDate) ||
                !DateTime.TryParse(Convert.ToString(ccEndDate.Value), out endDate))
            {
                return;
            }

            // Stays 0 for Other, so the count label is not rewritten in that case.
            int periodCount = 0;
            // DataValue holds the raw constant stored by AddEnumItemsToCombo, so the cast unboxes
            // it straight to the enum.
            payPeriodicity = (PayPeriodicity)cePayPeriodicity.Value;
            switch (payPeriodicity)
            {
                case PayPeriodicity.Other:
                    lPeriodsCount.Text = string.Empty;
                    // GetIndex selects the matching item itself. This assignment only repeats that
                    // selection.
                    cePayPeriodicity.SelectedIndex = this.GetIndex(PayPeriodicity.Other);
                    break;
                case PayPeriodicity.Single:
                    periodCount = 1;
                    cePayPeriodicity.SelectedIndex = this.GetIndex(PayPeriodicity.Single);
                    break;
                default:
                    // This relies on the combo item at position (value - 1) being the same
                    // periodicity. The item order comes from the array passed to
                    // AddEnumItemsToCombo in the constructor, so reordering that array or the enum
                    // values breaks this lookup.
                    cePayPeriodicity.SelectedIndex = (int)payPeriodicity - 1;
                    // The periodicity is parsed again from the selected item's DataValue.
                    // Enum.Parse accepts the numeric text of the raw constant, so this yields the
                    // value just selected. The end-period day is converted from its decimal
                    // DataValue, and the designer table is passed along.
                    periodCount = Utils.GetPeriodCount(
                         startDate,
                         endDate,
                         (PayPeriodicity)Enum.Parse(typeof(PayPeriodicity), Convert.ToString(cePayPeriodicity.SelectedItem.DataValue)),
                         Convert.ToInt32(uceEndPeriodDay.Value), 
                         dataSet.Tables[0],
                         true);
                    break;
            }

            // A count of 0 leaves the label as it was. For Other it has just been cleared; for
            // other periodicities it keeps the previous text.
            if (periodCount > 0)
            {
                // For example, a count of 12 shows "Количество периодов - 12".
                lPeriodsCount.Text = string.Format("Количество периодов - {0}", periodCount);
            }
        }

        #region Обработчики событий wizarda
        /// <summary>
        /// Step is the number of pages to move forward, and 0 keeps the current page. The branches
        /// are tested in sequence against the page being left.
        /// </summary>
        internal virtual void wizard_Next(object sender, WizardForm.EventNextArgs e)
        {
            // This branch runs only when the page at index 1 is the parameters page. With the
            // pages added in InitializeComponent, index 1 holds wizardPageBase1, so the scheme is
            // applied by the next branch when the user leaves that page.
            if (e.CurrentPage == wizardWelcomePage1 && wizard.Pages[1] == wizardParametersPage)
            {
                // Loaded schemes are added with the name as their data value, so this is the
                // dictionary key. The designer's default item has data value "ValueListItem0",
                // which matches no key, so it falls back to the parameterless defaults.
                string schemeName = Convert.ToString(cePercentSchemes.SelectedItem.DataValue);

                // Avoids a lookup failure for the default item, whose data value is never a key.
                if (percentSchemes.ContainsKey(schemeName))
                {
                    InitializWizardData(percentSchemes[schemeName]);
                }
                else
                {
                    InitializWizardData();
                }
            }
            if (e.CurrentPage == wizardPageBase1)
            {
                // The version name is required only while the field is enabled.
                if (uceVersionName.Enabled && string.IsNullOrEmpty(uceVersionName.Text))
                {
                    MessageBox.Show("Необходимо указать наименование версии расчета плана обслуживания", "План обслуживания долга",
                             MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    // Step 0 keeps the wizard on the current page.
                    e.Step = 0;
                    return;
                }

                // передаем имя выбранного метода
                string schemeName = Convert.ToString(cePercentSchemes.SelectedItem.DataValue);

                // Runs on every Next from the version page, so going back and pressing Next again
                // applies the selected scheme again.
                if (percentSchemes.ContainsKey(schemeName))
                {
                    InitializWizardData(percentSchemes[schemeName]);
                }
                else
                {
                    InitializWizardData();
                }
            }

            // если шаг от вводных параметров
            if (e.CurrentPage == wizardParametersPage)
            {
                // Relies on the combo always having a selected item, which the constructor ensures
                // by selecting index 0.
                PayPeriodicity payType = (PayPeriodicity)cePayPeriodicity.SelectedItem.DataValue;

                // если погашение не неуникальная периодичность
                // тогда пропускаем страницу почетных периодов
                if (payType != PayPeriodicity.Other)
                {
                    // Whatever the virtual calculation returns is shown as the final page's second
                    // description. The base version returns an empty string.
                    wizardFinalPage.Description2 = CalculateAcquittanceMainPlan();
                    // Step 2 moves from the parameters page (index 2) straight to the final page
                    // (index 4), skipping the custom periods page. Description2 is filled before
                    // the move so the final page shows the result.
                    e.Step = 2;
                    wizard.WizardButtons = WizardForm.TWizardsButtons.wbNext;
                }
                // если почетный период - выводим главное окно с вводом пользовательских периодов
                else
                {
                    // Step 1 goes to the custom periods page (index 3).
                    e.Step = 1;
                }
            }

            // если шаг от просмотра введенных почетынх периодов
            if (e.CurrentPage == wizardCustomPeriodsPage)
            {
                // The period rows are validated only for Other. For any other periodicity the
                // summary is simply recalculated.
                if ((PayPeriodicity)cePayPeriodicity.SelectedItem.DataValue == PayPeriodicity.Other)
                {
                    // если при почетной периодизации не введено ни одного периода выводим уведомление
                    if (dsCustomPeriod.Tables[0].Rows.Count == 0)
                    {
                        MessageBox.Show("Добавте хотя бы один период",
                                        "План обслуживания долга", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        // шаг назад
                        e.Step = 0;
                        return;
                    }

                    // ищем строку без данных, если таковая естьт, выводим уведомление
                    foreach (DataRow dr in dsCustomPeriod.Tables[0].Rows)
                    {
                        // A row counts as incomplete if either date is empty, and one such row
                        // blocks moving on.
                        if (dr.IsNull("StartDate") || dr.IsNull("EndDate"))
                        {
                            MessageBox.Show("В периодах не все данные заполнены", 
                                            "План погашения основного долга", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            e.Step = 0;
                            return;
                        }
                    }
                }

                // Recalculated on every pass so the summary reflects the latest periods.
                wizardFinalPage.Description2 = CalculateAcquittanceMainPlan();
                wizard.WizardButtons = WizardForm.TWizardsButtons.wbNext;
            }
        }

        /// <summary>
        /// Шаг назад от страници заключения.
        /// На странице почетных периодом следует пропустить.
        /// </summary>
        private void wizard_Back(object sender, WizardForm.EventNextArgs e)
        {
            // In InitializeComponent only the final page has FinishPage set, so Back from any
            // other page moves one page as usual.
            if (e.CurrentPage.FinishPage)
            {
                PayPeriodicity payType = (PayPeriodicity)cePayPeriodicity.SelectedItem.DataValue;
                // This mirrors wizard_Next. Step 1 returns to the custom periods page, and Step 2
                // skips it and returns to the parameters page.
                e.Step = payType == PayPeriodicity.Other ? 1 : 2;
            }
        }

        /// <summary>
        /// Called when leaving the parameters page, or the custom periods page, just before the
        /// final page is shown.
        /// </summary>
        internal virtual string CalculateAcquittanceMainPlan()
        {
            return string.Empty;
        }

        /// <summary>
        /// Показывает параметры расчета в полях мастера; день, которого нет в списке (0), оставляет
        /// выбранный.
        /// </summary>
        internal void SetCalculationParams(PercentCalculationParams calculationParams)
        {
            // The values are written straight into the editors. Because the ValueChanged handlers
            // are attached, changing the dates also recounts periods.
            ccStartDate.Value = calculationParams.StartDate;
            ccEndDate.Value = calculationParams.EndDate;
            // Called only to select the combo item matching the payPeriodicity field. The returned
            // index is not used.
            GetIndex(payPeriodicity);
            // The day combos hold decimal DataValues, so the int is cast to decimal to match an
            // item's value.
            uceEndPeriodDay.Value = (decimal)calculationParams.EndPeriodDay;
            cbPaymentDate.Value = (decimal)calculationParams.PaymentDay;
            cbPayDayCorrection.Value = (decimal)(int)calculationParams.PaymentDayCorrection;
            cbEndDayShift.Checked = calculationParams.EndPeriodDayShift;
            cbFirstDayPayment.Checked = calculationParams.FirstDayPayment;
            // The rounding combo's DataValues are ints 0, 1 and 2, unlike the decimal day combos.
            uceRoundResultParam.Value = (int)calculationParams.RestRound;
        }

        /// <summary>
        /// Параметры расчета, введенные в мастере.
        /// </summary>
        internal PercentCalculationParams GetCalculationParams()
        {
            // Builds a new object from the current control state on each call. Nothing is cached.
            PercentCalculationParams calculationParams = new PercentCalculationParams();
            // Time parts are dropped, so 10:30 on a given day is stored as midnight of that day.
            calculationParams.StartDate = ccStartDate.DateTime.Date;
            calculationParams.EndDate = ccEndDate.DateTime.Date;
            calculationParams.PaymentsPeriodicity = (PayPeriodicity)cePayPeriodicity.SelectedItem.DataValue;
            // The decimal DataValue is converted to int. "31" and "Последний день месяца" both
            // hold 31, so both give EndPeriodDay 31; the same holds for PaymentDay below.
            calculationParams.EndPeriodDay = Convert.ToInt32(uceEndPeriodDay.Value);
            calculationParams.PaymentDay = Convert.ToInt32(cbPaymentDate.Value);
            // The decimal DataValue is converted to int and cast to DayCorrection without a range
            // check.
            calculationParams.PaymentDayCorrection = (DayCorrection)Convert.ToInt32(cbPayDayCorrection.Value);
            calculationParams.EndPeriodDayShift = cbEndDayShift.Checked;
            calculationParams.FirstDayPayment = cbFirstDayPayment.Checked;
            // The rounding combo's 0, 1 or 2 is cast to PercentRestRound.
            calculationParams.RestRound = (PercentRestRound)Convert.ToInt32(uceRoundResultParam.Value);
            calculationParams.SplitPercentPeriods = cbSplitPercentPeriods.Checked;
            calculationParams.UseAllPercents = cbUseAllPercents.Checked;
            // Hands over the same table object the grid edits, not a copy, so later grid edits
            // show up in the returned parameters.
            calculationParams.CustomPeriods = dsCustomPeriod.Tables[0];
            // Null when nothing is selected or when the DataValue is not a VersionParams.
            calculationParams.MainDebtVersion = MainDebtVersions.SelectedItem == null ? null : MainDebtVersions.SelectedItem.DataValue as VersionParams;
            calculationParams.FormDate = dteFormDate.DateTime.Date;
            calculationParams.CalculationComment = uceVersionName.Text;
            return calculationParams;
        }

        private void wizard_Cancel(object sender, WizardForm.EventWizardCancelArgs e)
        {
            // Setting DialogResult on a modal form also closes it.
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Finishing and closing the wizard control both just close the form. Neither sets
        /// DialogResult here.
        /// </summary>
        private void wizard_Finish(object sender, WizardForm.EventNextArgs e)
        {
            this.Close();
        }

        private void wizard_WizardClosed(object sender, EventArgs e)
        {
            this.Close();
        }

        private void AcquittanceMainPlanWizard_Load(object sender, EventArgs e)
        {
        }

        private void AcquittanceMainPlanWizard_FormClosed(object sender, FormClosedEventArgs e)
        {
        }
        #endregion

        #region Утилиты

        /// <summary>
        /// Besides returning the index, this changes the combo's selection as a side effect. It
        /// returns -1 and leaves the selection unchanged when no item matches.
        /// </summary>
        internal int GetIndex(Server.PayPeriodicity period)
        {
            foreach (ValueListItem item in cePayPeriodicity.Items)
            {
                // Each DataValue is converted to text and parsed. Numeric text such as a raw
                // constant parses to the enum value with that number.
                Server.PayPeriodicity current = (Server.PayPeriodicity)Enum.Parse(typeof(Server.PayPeriodicity), Convert.ToString(item.DataValue));
                if (current == period)
                {
                    // Selecting by item reference makes SelectedIndex report this item's position,
                    // which is then returned.
                    cePayPeriodicity.SelectedItem = item;
                    return cePayPeriodicity.SelectedIndex;
                }
            }
            return -1;
        }
        #endregion

        #region Вспомогательные методы
        /// <summary>
        /// Matches on the control's Name string, so renaming a control in InitializeComponent
        /// removes its hint without any compile error.
        /// </summary>
        private string GetControlComment(Control control)
        {
            switch (control.Name)
            {
                case "ccStartDate":
                    return "Дата возникновения долгового обязательства";
                case "ccEndDate":
                    return "Дата окончательного погашения основного долга по договору";
                case "cePayPeriodicity":
                    return "Периодичность погашения процентов";
                case "uceEndPeriodDay":
                    return "День, до которого осуществляется начисление процентов в каждом периоде";
                case "cbPayDayCorrection":
                    // The text follows the current selection. With nothing selected (index -1), it
                    // falls through to break and the tooltip is empty.
                    switch (cbPayDayCorrection.SelectedIndex)
                    {
                        case 0:
                            return "При попадании на выходной или праздничный день дата выплаты не переносится";
                        case 1:
                            return "При попадании на выходной или праздничный день дата выплаты переносится на первый рабочий день," + Environment.NewLine + "следующий за нерабочим днем (днями)";
                        case 2:
                            return "При попадании на выходной или праздничный день дата выплаты переносится на рабочий день," + Environment.NewLine + "предшествующий нерабочему дню (дням)";
                    }
                    // Reached only for a selection outside 0 to 2, and then falls to the
                    // empty-string return.
                    break;
                case "cbEndDayShift":
                    return "День окончания периода смещается с учетом корректировки на праздничные и выходные дни";
                case "cbPaymentDate":
                    return "День, до которого осуществляется выплата процентов в каждом периоде";
                case "cbFirstDayPayment":
                    return "Начисление процентов с 1-го дня возникновения долгового обязательства";
                case "cbPretermDischarge":
                    return "Возможность досрочного погашения по договору";
                case "uceRoundResultParam":
                    return "Расчет процентов с учетом остатков округлений (банковский расчет)";
                    
            }

            // Controls without a case get an empty tooltip.
            return string.Empty;
        }

        /// <summary>
        /// Получить схемы начисления процентов.
        /// Улож в структурцу для дальнейшего использования.
        /// </summary>
        /// <param name="scheme"></param>
        private void GetPercentSchemes(Garvefen.FM.ServerLibrary.IScheme scheme)
        {
            #region Схемы уплаты
            // Only the first template with code PercentSchemes is read. If none exists, only the
            // designer's default scheme item remains.
            DataRow[] percentsSchemes = scheme.TemplatesService.Repository.GetTemplatesInfo(Garvefen.FM.ServerLibrary.TemplatesService.TemplateTypes.ttReference)
                                                                   .Select(string.Format("Code = '{0}'", "PercentSchemes"));

            if (percentsSchemes != null &&
                percentsSchemes.Length > 0)
            {
                // Reads the template's ID as an int and fetches that document's stored bytes.
                byte[] contentPercentSchemes = scheme.TemplatesService.Repository.GetDocument(Convert.ToInt32(percentsSchemes[0]["ID"]));
                // The stored document is compressed and must be decompressed before it can be
                // parsed as XML.
                contentPercentSchemes = Garvefen.FM.Common.DocumentsHelper.DecompressFile(contentPercentSchemes);

                using (MemoryStream stream = new MemoryStream(contentPercentSchemes))
                {
                    // The parse fails with an exception if the decompressed bytes are not
                    // well-formed XML, and that exception leaves the constructor.
                    XDocument documentPercentSchemes = XDocument.Load(XmlReader.Create(stream));

                    // Descendants visits every element at any depth, and each one yields a scheme
                    // entry. Attribute names compare case-insensitively, and any other attribute
                    // is ignored.
                    foreach (XElement root in documentPercentSchemes.Descendants())
                    {
                        // A new parameters object is made for each element. Attributes the element
                        // lacks keep this object's default values.
                        PercentCalculationParams calcRule = new PercentCalculationParams();

                        // An element with no name attribute keeps this empty name and is still
                        // stored under it if no earlier element claimed that key. No combo item is
                        // added for it.
                        string name = string.Empty;
                        foreach (XAttribute attribut in root.Attributes())
                        {
                            // The compare ignores case, so "Name" or "NAME" also match.
                            if (string.Compare(attribut.Name.ToString(), "name", true) == 0)
                            {
                                // A combo item is added for every name attribute, even a repeated
                                // one. The dictionary keeps only the first scheme with that name.
                                cePercentSchemes.Items.Add(attribut.Value);
                                // If one element carries several name attributes, each adds a
                                // combo item and the last one becomes the dictionary key.
                                name = attribut.Value;
                            }
                            // Enum.Parse here is case-sensitive, and accepts a member name or its
                            // numeric text.
                            if (string.Compare(attribut.Name.ToString(), "payDayCorrection", true) == 0)
                            {
                                // Enum.Parse, Convert.ToBoolean and Convert.ToInt32 throw on
                                // malformed attribute text. Such an error propagates out of the
                                // constructor and the wizard is not created.
                                calcRule.PaymentDayCorrection = (DayCorrection)Enum.Parse(typeof(DayCorrection), attribut.Value);
                            }
                            if (string.Compare(attribut.Name.ToString(), "endPeriodShift", true) == 0)
                            {
                                // Accepts "true" or "false" in any letter case.
                                calcRule.EndPeriodDayShift = Convert.ToBoolean(attribut.Value);
                            }
                            if (string.Compare(attribut.Name.ToString(), "endPeriodDay", true) == 0)
                            {
                                // Must be integer text. This day goes into EndPeriodDay.
                                calcRule.EndPeriodDay = Convert.ToInt32(attribut.Value);
                            }
                            if (string.Compare(attribut.Name.ToString(), "payDay", true) == 0)
                            {
                                // Must be integer text. This day goes into PaymentDay.
                                calcRule.PaymentDay = Convert.ToInt32(attribut.Value);
                            }
                            if (string.Compare(attribut.Name.ToString(), "allowRound", true) == 0)
                            {
                                // The integer is cast without a range check. A value outside the
                                // enum still produces a PercentRestRound, but not a named member.
                                calcRule.RestRound = (PercentRestRound)Convert.ToInt32(attribut.Value);
                            }
                        }

                        // The first element with a given name wins. Later duplicates still appear
                        // in the combo but resolve to that first scheme.
                        if (!percentSchemes.ContainsKey(name))
                        {
                            percentSchemes.Add(name, calcRule);
                        }
                    }
                }
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Attached in InitializeComponent. The checkbox state itself is read only by
        /// GetCalculationParams.
        /// </summary>
        private void cbSplitPercentPeriods_CheckedChanged(object sender, EventArgs e)
        {

        }

        #region Свойства
        /// <summary>
        /// Дата формирования вида
        /// </summary>
        public DateTime FormDate
        {
            // A plain auto-property. In this class it is separate from dteFormDate and from the
            // FormDate that GetCalculationParams fills.
            get;
            set;
        }

        /// <summary>
        /// Комментарий к виду
        /// </summary>
        public string FormComment
        {
            // A plain auto-property. In this class it is separate from the version name text that
            // GetCalculationParams copies into CalculationComment.
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Releases the components container, which holds the tooltip manager. Child controls are
        /// disposed by the base Form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the pages in the order welcome (0), version (1), parameters (2), custom periods
        /// (3) and final (4), and the Next and Back step counts depend on that order. It also fills
        /// the day combos with decimal values and the rounding combo with int values, adds the
        /// default scheme and version-name items, defines the separate dataSet table used for
        /// period counting, and wires the wizard's Next, Back, Finish, Cancel and close events to
        /// this form's handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance("LabelsApp", 72651641);
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem5 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance("LabelsApp", 72651641);
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance("LabelsApp", 72651641);
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance("LabelsApp", 72651641);
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance("LabelsApp", 72793219);
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance("LabelsApp", 72651641);
            Infragistics.Win.ValueListItem valueListItem6 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem7 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem8 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem9 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem10 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem11 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem12 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem13 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem14 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem15 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem16 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem17 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem18 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem19 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem20 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem21 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem22 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem23 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem24 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem25 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem26 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem27 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem28 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem29 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem30 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem31 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem32 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem33 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem34 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem35 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem36 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem37 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance("LabelsApp", 72651641);
            Infragistics.Win.ValueListItem valueListItem38 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem39 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem40 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem41 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem42 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem43 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem44 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem45 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem46 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem47 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem48 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem49 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem50 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem51 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem52 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem53 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem54 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem55 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem56 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem57 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem58 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem59 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem60 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem61 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem62 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem63 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem64 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem65 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem66 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem67 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem68 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem69 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance("LabelsApp", 72651641);
            Infragistics.Win.ValueListItem valueListItem70 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem71 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem72 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance("LabelsApp", 72651641);
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance("LabelsApp", 72651641);
            Infragistics.Win.ValueListItem valueListItem73 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem74 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem75 = new Infragistics.Win.ValueListItem();
            this.wizard = new Garvefen.FM.Client.Common.Wizards.WizardForm();
            this.wizardWelcomePage1 = new Garvefen.FM.Client.Common.Wizards.WizardWelcomePage();
            this.wizardPageBase1 = new Garvefen.FM.Client.Common.Wizards.WizardPageBase();
            this.lFormDate = new System.Windows.Forms.Label();
            this.lComment = new System.Windows.Forms.Label();
            this.dteFormDate = new Infragistics.Win.UltraWinEditors.UltraDateTimeEditor();
            this.lPercentSchemes = new Infragistics.Win.Misc.UltraLabel();
            this.cePercentSchemes = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.cbUseAllPercents = new System.Windows.Forms.CheckBox();
            this.cbSplitPercentPeriods = new System.Windows.Forms.CheckBox();
            this.uceVersionName = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.ultraLabel2 = new Infragistics.Win.Misc.UltraLabel();
            this.MainDebtVersions = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.wizardParametersPage = new Garvefen.FM.Client.Common.Wizards.WizardPageBase();
            this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
            this.cePayPeriodicity = new Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.EnumComboEditor();
            this.ccEndDate = new Infragistics.Win.UltraWinEditors.UltraDateTimeEditor();
            this.ccStartDate = new Infragistics.Win.UltraWinEditors.UltraDateTimeEditor();
            this.ultraLabel4 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabel5 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabel8 = new Infragistics.Win.Misc.UltraLabel();
            this.cbFirstDayPayment = new System.Windows.Forms.CheckBox();
            this.cbPaymentDate = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.ulEndPeriodDay = new Infragistics.Win.Misc.UltraLabel();
            this.uceEndPeriodDay = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.ulPayDayCorrection = new Infragistics.Win.Misc.UltraLabel();
            this.cbPayDayCorrection = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.cbEndDayShift = new System.Windows.Forms.CheckBox();
            this.cbPretermDischarge = new System.Windows.Forms.CheckBox();
            this.lPeriodsCount = new Infragistics.Win.Misc.UltraLabel();
            this.lRound = new Infragistics.Win.Misc.UltraLabel();
            this.uceRoundResultParam = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.wizardCustomPeriodsPage = new Garvefen.FM.Client.Common.Wizards.WizardPageBase();
            this.ugeCustomPeriods = new Garvefen.FM.Client.Components.UltraGridEx();
            this.wizardFinalPage = new Garvefen.FM.Client.Common.Wizards.WizardFinalPage();
            this.dataSet = new System.Data.DataSet();
            this.CustomPeriods = new System.Data.DataTable();
            this.dataColumnID = new System.Data.DataColumn();
            this.dataColumnDateStart = new System.Data.DataColumn();
            this.dataColumnDateEnd = new System.Data.DataColumn();
            this.ToolTipManager = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.wizardPageBase1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dteFormDate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cePercentSchemes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceVersionName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MainDebtVersions)).BeginInit();
            this.wizardParametersPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cePayPeriodicity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ccEndDate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ccStartDate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbPaymentDate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceEndPeriodDay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbPayDayCorrection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceRoundResultParam)).BeginInit();
            this.wizardCustomPeriodsPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CustomPeriods)).BeginInit();
            this.SuspendLayout();
            // 
            // wizard
            // 
            this.wizard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizard.Location = new System.Drawing.Point(0, 0);
            this.wizard.Name = "wizard";
            this.wizard.PageIndex = 2;
            this.wizard.Pages.AddRange(new Garvefen.FM.Client.Common.Wizards.WizardPageBase[] {
            this.wizardWelcomePage1,
            this.wizardPageBase1,
            this.wizardParametersPage,
            this.wizardCustomPeriodsPage,
            this.wizardFinalPage});
            this.wizard.Size = new System.Drawing.Size(678, 426);
            this.wizard.TabIndex = 1;
            this.wizard.Next += new Garvefen.FM.Client.Common.Wizards.WizardForm.WizardNextEventHandler(this.wizard_Next);
            this.wizard.Finish += new Garvefen.FM.Client.Common.Wizards.WizardForm.WizardNextEventHandler(this.wizard_Finish);
            this.wizard.Back += new Garvefen.FM.Client.Common.Wizards.WizardForm.WizardNextEventHandler(this.wizard_Back);
            this.wizard.Cancel += new Garvefen.FM.Client.Common.Wizards.WizardForm.WizardCancelEventHandler(this.wizard_Cancel);
            this.wizard.WizardClosed += new System.EventHandler(this.wizard_WizardClosed);
            // 
            // wizardWelcomePage1
            // 
            this.wizardWelcomePage1.BackColor = System.Drawing.Color.White;
            this.wizardWelcomePage1.Description = "Добро пожаловать в мастер формирования плана обслуживания долга";
            this.wizardWelcomePage1.Description2 = "План обслуживания долга будет сформирован для текущего кредитного договора согласн" +
                "о методу начисления процентов, указанному в таблице фактов.";
            this.wizardWelcomePage1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardWelcomePage1.Index = 0;
            this.wizardWelcomePage1.Location = new System.Drawing.Point(0, 0);
            this.wizardWelcomePage1.Name = "wizardWelcomePage1";
            this.wizardWelcomePage1.Size = new System.Drawing.Size(678, 379);
            this.wizardWelcomePage1.TabIndex = 0;
            this.wizardWelcomePage1.Title = "План обслуживания долга";
            this.wizardWelcomePage1.WelcomePage = true;
            this.wizardWelcomePage1.WizardPageParent = this.wizard;
            // 
            // wizardPageBase1
            // 
            this.wizardPageBase1.Controls.Add(this.lFormDate);
            this.wizardPageBase1.Controls.Add(this.lComment);
            this.wizardPageBase1.Controls.Add(this.dteFormDate);
            this.wizardPageBase1.Controls.Add(this.lPercentSchemes);
            this.wizardPageBase1.Controls.Add(this.cePercentSchemes);
            this.wizardPageBase1.Controls.Add(this.cbUseAllPercents);
            this.wizardPageBase1.Controls.Add(this.cbSplitPercentPeriods);
            this.wizardPageBase1.Controls.Add(this.uceVersionName);
            this.wizardPageBase1.Controls.Add(this.ultraLabel2);
            this.wizardPageBase1.Controls.Add(this.MainDebtVersions);
            this.wizardPageBase1.Description = "Формирование версии плана обслуживания";
            this.wizardPageBase1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardPageBase1.Index = 1;
            this.wizardPageBase1.Location = new System.Drawing.Point(0, 0);
            this.wizardPageBase1.Name = "WizardPage";
            this.wizardPageBase1.Size = new System.Drawing.Size(662, 315);
            this.wizardPageBase1.TabIndex = 0;
            this.wizardPageBase1.Title = null;
            this.wizardPageBase1.WizardPageParent = this.wizard;
            // 
            // lFormDate
            // 
            this.lFormDate.AutoSize = true;
            this.lFormDate.Location = new System.Drawing.Point(56, 19);
            this.lFormDate.Name = "lFormDate";
            this.lFormDate.Size = new System.Drawing.Size(112, 13);
            this.lFormDate.TabIndex = 24;
            this.lFormDate.Text = "Дата формирования";
            // 
            // lComment
            // 
            this.lComment.Location = new System.Drawing.Point(56, 119);
            this.lComment.Name = "lComment";
            this.lComment.Size = new System.Drawing.Size(140, 34);
            this.lComment.TabIndex = 25;
            this.lComment.Text = "Наименование версии плана обслуживания";
            // 
            // dteFormDate
            // 
            this.dteFormDate.Location = new System.Drawing.Point(209, 13);
            this.dteFormDate.Name = "dteFormDate";
            this.dteFormDate.Size = new System.Drawing.Size(144, 21);
            this.dteFormDate.TabIndex = 22;
            // 
            // lPercentSchemes
            // 
            appearance1.BackColor = System.Drawing.Color.Transparent;
            appearance1.TextHAlignAsString = "Left";
            appearance1.TextVAlignAsString = "Bottom";
            this.lPercentSchemes.Appearance = appearance1;
            appearance2.TextHAlignAsString = "Left";
            appearance2.TextVAlignAsString = "Middle";
            this.lPercentSchemes.Appearances.Add(appearance2);
            this.lPercentSchemes.AutoSize = true;
            this.lPercentSchemes.ImageTransparentColor = System.Drawing.SystemColors.ButtonFace;
            this.lPercentSchemes.Location = new System.Drawing.Point(56, 175);
            this.lPercentSchemes.Name = "lPercentSchemes";
            this.lPercentSchemes.Size = new System.Drawing.Size(140, 14);
            this.lPercentSchemes.TabIndex = 21;
            this.lPercentSchemes.Text = "Схемы уплаты процентов";
            // 
            // cePercentSchemes
            // 
            this.cePercentSchemes.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            valueListItem1.DataValue = "ValueListItem0";
            valueListItem1.DisplayText = " Стандартная схема уплаты";
            this.cePercentSchemes.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1});
            this.cePercentSchemes.Location = new System.Drawing.Point(209, 168);
            this.cePercentSchemes.Name = "cePercentSchemes";
            this.cePercentSchemes.Size = new System.Drawing.Size(410, 21);
            this.cePercentSchemes.TabIndex = 18;
            // 
            // cbUseAllPercents
            // 
            this.cbUseAllPercents.AutoSize = true;
            this.cbUseAllPercents.Checked = true;
            this.cbUseAllPercents.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbUseAllPercents.Location = new System.Drawing.Point(210, 53);
            this.cbUseAllPercents.Name = "cbUseAllPercents";
            this.cbUseAllPercents.Size = new System.Drawing.Size(257, 17);
            this.cbUseAllPercents.TabIndex = 1;
            this.cbUseAllPercents.Text = "Учитывать все ставки из журнала процентов";
            this.cbUseAllPercents.UseVisualStyleBackColor = true;
            // 
            // cbSplitPercentPeriods
            // 
            this.cbSplitPercentPeriods.AutoSize = true;
            this.cbSplitPercentPeriods.Checked = true;
            this.cbSplitPercentPeriods.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbSplitPercentPeriods.Location = new System.Drawing.Point(211, 83);
            this.cbSplitPercentPeriods.Name = "cbSplitPercentPeriods";
            this.cbSplitPercentPeriods.Size = new System.Drawing.Size(374, 17);
            this.cbSplitPercentPeriods.TabIndex = 2;
            this.cbSplitPercentPeriods.Text = "Разбивать периоды при изменении ставки процента и суммы долга";
            this.cbSplitPercentPeriods.UseVisualStyleBackColor = true;
            this.cbSplitPercentPeriods.CheckedChanged += new System.EventHandler(this.cbSplitPercentPeriods_CheckedChanged);
            // 
            // uceVersionName
            // 
            valueListItem2.DataValue = "ValueListItem0";
            valueListItem2.DisplayText = "Первоначальный план обслуживания";
            valueListItem3.DataValue = "ValueListItem1";
            valueListItem3.DisplayText = "С учетом изменения процентной ставки";
            valueListItem4.DataValue = "ValueListItem2";
            valueListItem4.DisplayText = "С учетом погашения части основного долга";
            valueListItem5.DataValue = "ValueListItem3";
            valueListItem5.DisplayText = "С учетом досрочного погашения";
            this.uceVersionName.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem2,
            valueListItem3,
            valueListItem4,
            valueListItem5});
            this.uceVersionName.Location = new System.Drawing.Point(209, 121);
            this.uceVersionName.Name = "uceVersionName";
            this.uceVersionName.Size = new System.Drawing.Size(325, 21);
            this.uceVersionName.TabIndex = 19;
            // 
            // ultraLabel2
            // 
            appearance3.BackColor = System.Drawing.Color.Transparent;
            appearance3.TextHAlignAsString = "Left";
            appearance3.TextVAlignAsString = "Bottom";
            this.ultraLabel2.Appearance = appearance3;
            appearance4.TextHAlignAsString = "Left";
            appearance4.TextVAlignAsString = "Middle";
            this.ultraLabel2.Appearances.Add(appearance4);
            this.ultraLabel2.ImageTransparentColor = System.Drawing.SystemColors.ButtonFace;
            this.ultraLabel2.Location = new System.Drawing.Point(56, 207);
            this.ultraLabel2.Name = "ultraLabel2";
            this.ultraLabel2.Size = new System.Drawing.Size(146, 31);
            this.ultraLabel2.TabIndex = 23;
            this.ultraLabel2.Text = "Версия плана погашения основного долга";
            // 
            // MainDebtVersions
            // 
            this.MainDebtVersions.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.MainDebtVersions.Location = new System.Drawing.Point(209, 216);
            this.MainDebtVersions.Name = "MainDebtVersions";
            this.MainDebtVersions.Size = new System.Drawing.Size(410, 21);
            this.MainDebtVersions.TabIndex = 22;
            // 
            // wizardParametersPage
            // 
            this.wizardParametersPage.Controls.Add(this.ultraLabel1);
            this.wizardParametersPage.Controls.Add(this.cePayPeriodicity);
            this.wizardParametersPage.Controls.Add(this.ccEndDate);
            this.wizardParametersPage.Controls.Add(this.ccStartDate);
            this.wizardParametersPage.Controls.Add(this.ultraLabel4);
            this.wizardParametersPage.Controls.Add(this.ultraLabel5);
            this.wizardParametersPage.Controls.Add(this.ultraLabel8);
            this.wizardParametersPage.Controls.Add(this.cbFirstDayPayment);
            this.wizardParametersPage.Controls.Add(this.cbPaymentDate);
            this.wizardParametersPage.Controls.Add(this.ulEndPeriodDay);
            this.wizardParametersPage.Controls.Add(this.uceEndPeriodDay);
            this.wizardParametersPage.Controls.Add(this.ulPayDayCorrection);
            this.wizardParametersPage.Controls.Add(this.cbPayDayCorrection);
            this.wizardParametersPage.Controls.Add(this.cbEndDayShift);
            this.wizardParametersPage.Controls.Add(this.cbPretermDischarge);
            this.wizardParametersPage.Controls.Add(this.lPeriodsCount);
            this.wizardParametersPage.Controls.Add(this.lRound);
            this.wizardParametersPage.Controls.Add(this.uceRoundResultParam);
            this.wizardParametersPage.Description = "Дата начала и окончания погашения суммы начисленных процентов на обслуживание дол" +
                "га по умолчанию проставляется из таблицы текущего кредитного договора.";
            this.wizardParametersPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardParametersPage.Index = 2;
            this.wizardParametersPage.Location = new System.Drawing.Point(0, 0);
            this.wizardParametersPage.Name = "wizardParametersPage";
            this.wizardParametersPage.Size = new System.Drawing.Size(662, 315);
            this.wizardParametersPage.TabIndex = 0;
            this.wizardParametersPage.Title = "Параметры";
            this.wizardParametersPage.WizardPageParent = this.wizard;
            // 
            // ultraLabel1
            // 
            appearance5.TextHAlignAsString = "Left";
            appearance5.TextVAlignAsString = "Middle";
            this.ultraLabel1.Appearance = appearance5;
            appearance6.TextHAlignAsString = "Left";
            appearance6.TextVAlignAsString = "Middle";
            this.ultraLabel1.Appearances.Add(appearance6);
            this.ultraLabel1.Location = new System.Drawing.Point(56, 72);
            this.ultraLabel1.Name = "ultraLabel1";
            this.ultraLabel1.Size = new System.Drawing.Size(89, 21);
            this.ultraLabel1.TabIndex = 13;
            this.ultraLabel1.Text = "Период:";
            // 
            // cePayPeriodicity
            // 
            this.cePayPeriodicity.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.cePayPeriodicity.EnumType = null;
            this.cePayPeriodicity.Location = new System.Drawing.Point(183, 70);
            this.cePayPeriodicity.Name = "cePayPeriodicity";
            this.cePayPeriodicity.Size = new System.Drawing.Size(171, 21);
            this.cePayPeriodicity.TabIndex = 9;
            // 
            // ccEndDate
            // 
            this.ccEndDate.Location = new System.Drawing.Point(183, 37);
            this.ccEndDate.MaxDate = new System.DateTime(2100, 12, 31, 23, 59, 0, 0);
            this.ccEndDate.Name = "ccEndDate";
            this.ccEndDate.Size = new System.Drawing.Size(171, 21);
            this.ccEndDate.TabIndex = 3;
            // 
            // ccStartDate
            // 
            this.ccStartDate.Location = new System.Drawing.Point(183, 4);
            this.ccStartDate.MaxDate = new System.DateTime(2100, 12, 31, 23, 59, 0, 0);
            this.ccStartDate.Name = "ccStartDate";
            this.ccStartDate.Size = new System.Drawing.Size(171, 21);
            this.ccStartDate.TabIndex = 2;
            // 
            // ultraLabel4
            // 
            appearance7.TextHAlignAsString = "Left";
            appearance7.TextVAlignAsString = "Middle";
            this.ultraLabel4.Appearance = appearance7;
            appearance8.TextHAlignAsString = "Left";
            appearance8.TextVAlignAsString = "Middle";
            this.ultraLabel4.Appearances.Add(appearance8);
            this.ultraLabel4.Location = new System.Drawing.Point(56, 36);
            this.ultraLabel4.Name = "ultraLabel4";
            this.ultraLabel4.Size = new System.Drawing.Size(89, 21);
            this.ultraLabel4.TabIndex = 1;
            this.ultraLabel4.Text = "Дата окончания:";
            // 
            // ultraLabel5
            // 
            appearance9.TextVAlignAsString = "Middle";
            this.ultraLabel5.Appearance = appearance9;
            appearance10.TextVAlignAsString = "Middle";
            this.ultraLabel5.Appearances.Add(appearance10);
            this.ultraLabel5.Location = new System.Drawing.Point(56, 4);
            this.ultraLabel5.Name = "ultraLabel5";
            this.ultraLabel5.Size = new System.Drawing.Size(89, 21);
            this.ultraLabel5.TabIndex = 1;
            this.ultraLabel5.Text = "Дата начала:";
            // 
            // ultraLabel8
            // 
            appearance11.TextHAlignAsString = "Left";
            appearance11.TextVAlignAsString = "Middle";
            this.ultraLabel8.Appearance = appearance11;
            appearance12.TextHAlignAsString = "Left";
            appearance12.TextVAlignAsString = "Middle";
            this.ultraLabel8.Appearances.Add(appearance12);
            this.ultraLabel8.Location = new System.Drawing.Point(56, 196);
            this.ultraLabel8.Name = "ultraLabel8";
            this.ultraLabel8.Size = new System.Drawing.Size(89, 21);
            this.ultraLabel8.TabIndex = 17;
            this.ultraLabel8.Text = "День выплаты:";
            // 
            // cbFirstDayPayment
            // 
            this.cbFirstDayPayment.Location = new System.Drawing.Point(56, 229);
            this.cbFirstDayPayment.Name = "cbFirstDayPayment";
            this.cbFirstDayPayment.Size = new System.Drawing.Size(298, 17);
            this.cbFirstDayPayment.TabIndex = 1;
            this.cbFirstDayPayment.Text = "Начисление процентов с 1 дня";
            this.cbFirstDayPayment.UseVisualStyleBackColor = true;
            // 
            // cbPaymentDate
            // 
            this.cbPaymentDate.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            valueListItem6.DataValue = new decimal(new int[] { 1, 0, 0, 0 });
            valueListItem6.DisplayText = "1";
            valueListItem7.DataValue = new decimal(new int[] { 2, 0, 0, 0 });
            valueListItem7.DisplayText = "2";
            valueListItem8.DataValue = new decimal(new int[] { 3, 0, 0, 0 });
            valueListItem8.DisplayText = "3";
            valueListItem9.DataValue = new decimal(new int[] { 4, 0, 0, 0 });
            valueListItem9.DisplayText = "4";
            valueListItem10.DataValue = new decimal(new int[] { 5, 0, 0, 0 });
            valueListItem10.DisplayText = "5";
            valueListItem11.DataValue = new decimal(new int[] { 6, 0, 0, 0 });
            valueListItem11.DisplayText = "6";
            valueListItem12.DataValue = new decimal(new int[] { 7, 0, 0, 0 });
            valueListItem12.DisplayText = "7";
            valueListItem13.DataValue = new decimal(new int[] { 8, 0, 0, 0 });
            valueListItem13.DisplayText = "8";
            valueListItem14.DataValue = new decimal(new int[] { 9, 0, 0, 0 });
            valueListItem14.DisplayText = "9";
            valueListItem15.DataValue = new decimal(new int[] { 10, 0, 0, 0 });
            valueListItem15.DisplayText = "10";
            valueListItem16.DataValue = new decimal(new int[] { 11, 0, 0, 0 });
            valueListItem16.DisplayText = "11";
            valueListItem17.DataValue = new decimal(new int[] { 12, 0, 0, 0 });
            valueListItem17.DisplayText = "12";
            valueListItem18.DataValue = new decimal(new int[] { 13, 0, 0, 0 });
            valueListItem18.DisplayText = "13";
            valueListItem19.DataValue = new decimal(new int[] { 14, 0, 0, 0 });
            valueListItem19.DisplayText = "14";
            valueListItem20.DataValue = new decimal(new int[] { 15, 0, 0, 0 });
            valueListItem20.DisplayText = "15";
            valueListItem21.DataValue = new decimal(new int[] { 16, 0, 0, 0 });
            valueListItem21.DisplayText = "16";
            valueListItem22.DataValue = new decimal(new int[] { 17, 0, 0, 0 });
            valueListItem22.DisplayText = "17";
            valueListItem23.DataValue = new decimal(new int[] { 18, 0, 0, 0 });
            valueListItem23.DisplayText = "18";
            valueListItem24.DataValue = new decimal(new int[] { 19, 0, 0, 0 });
            valueListItem24.DisplayText = "19";
            valueListItem25.DataValue = new decimal(new int[] { 20, 0, 0, 0 });
            valueListItem25.DisplayText = "20";
            valueListItem26.DataValue = new decimal(new int[] { 21, 0, 0, 0 });
            valueListItem26.DisplayText = "21";
            valueListItem27.DataValue = new decimal(new int[] { 22, 0, 0, 0 });
            valueListItem27.DisplayText = "22";
            valueListItem28.DataValue = new decimal(new int[] { 23, 0, 0, 0 });
            valueListItem28.DisplayText = "23";
            valueListItem29.DataValue = new decimal(new int[] { 24, 0, 0, 0 });
            valueListItem29.DisplayText = "24";
            valueListItem30.DataValue = new decimal(new int[] { 25, 0, 0, 0 });
            valueListItem30.DisplayText = "25";
            valueListItem31.DataValue = new decimal(new int[] { 26, 0, 0, 0 });
            valueListItem31.DisplayText = "26";
            valueListItem32.DataValue = new decimal(new int[] { 27, 0, 0, 0 });
            valueListItem32.DisplayText = "27";
            valueListItem33.DataValue = new decimal(new int[] { 28, 0, 0, 0 });
            valueListItem33.DisplayText = "28";
            valueListItem34.DataValue = new decimal(new int[] { 29, 0, 0, 0 });
            valueListItem34.DisplayText = "29";
            valueListItem35.DataValue = new decimal(new int[] { 30, 0, 0, 0 });
            valueListItem35.DisplayText = "30";
            valueListItem36.DataValue = new decimal(new int[] { 31, 0, 0, 0 });
            valueListItem36.DisplayText = "31";
            valueListItem37.DataValue = new decimal(new int[] { 31, 0, 0, 0 });
            valueListItem37.DisplayText = "Последний день месяца";
            this.cbPaymentDate.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem6,
            valueListItem7,
            valueListItem8,
            valueListItem9,
            valueListItem10,
            valueListItem11,
            valueListItem12,
            valueListItem13,
            valueListItem14,
            valueListItem15,
            valueListItem16,
            valueListItem17,
            valueListItem18,
            valueListItem19,
            valueListItem20,
            valueListItem21,
            valueListItem22,
            valueListItem23,
            valueListItem24,
            valueListItem25,
            valueListItem26,
            valueListItem27,
            valueListItem28,
            valueListItem29,
            valueListItem30,
            valueListItem31,
            valueListItem32,
            valueListItem33,
            valueListItem34,
            valueListItem35,
            valueListItem36,
            valueListItem37});
            this.cbPaymentDate.Location = new System.Drawing.Point(183, 195);
            this.cbPaymentDate.Name = "cbPaymentDate";
            this.cbPaymentDate.Size = new System.Drawing.Size(171, 21);
            this.cbPaymentDate.TabIndex = 19;
            // 
            // ulEndPeriodDay
            // 
            appearance13.TextHAlignAsString = "Left";
            appearance13.TextVAlignAsString = "Middle";
            this.ulEndPeriodDay.Appearance = appearance13;
            appearance14.TextHAlignAsString = "Left";
            appearance14.TextVAlignAsString = "Middle";
            this.ulEndPeriodDay.Appearances.Add(appearance14);
            this.ulEndPeriodDay.Location = new System.Drawing.Point(56, 103);
            this.ulEndPeriodDay.Name = "ulEndPeriodDay";
            this.ulEndPeriodDay.Size = new System.Drawing.Size(96, 30);
            this.ulEndPeriodDay.TabIndex = 19;
            this.ulEndPeriodDay.Text = "День окончания периода";
            // 
            // uceEndPeriodDay
            // 
            this.uceEndPeriodDay.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            valueListItem38.DataValue = new decimal(new int[] { 1, 0, 0, 0 });
            valueListItem38.DisplayText = "1";
            valueListItem39.DataValue = new decimal(new int[] { 2, 0, 0, 0 });
            valueListItem39.DisplayText = "2";
            valueListItem40.DataValue = new decimal(new int[] { 3, 0, 0, 0 });
            valueListItem40.DisplayText = "3";
            valueListItem41.DataValue = new decimal(new int[] { 4, 0, 0, 0 });
            valueListItem41.DisplayText = "4";
            valueListItem42.DataValue = new decimal(new int[] { 5, 0, 0, 0 });
            valueListItem42.DisplayText = "5";
            valueListItem43.DataValue = new decimal(new int[] { 6, 0, 0, 0 });
            valueListItem43.DisplayText = "6";
            valueListItem44.DataValue = new decimal(new int[] { 7, 0, 0, 0 });
            valueListItem44.DisplayText = "7";
            valueListItem45.DataValue = new decimal(new int[] { 8, 0, 0, 0 });
            valueListItem45.DisplayText = "8";
            valueListItem46.DataValue = new decimal(new int[] { 9, 0, 0, 0 });
            valueListItem46.DisplayText = "9";
            valueListItem47.DataValue = new decimal(new int[] { 10, 0, 0, 0 });
            valueListItem47.DisplayText = "10";
            valueListItem48.DataValue = new decimal(new int[] { 11, 0, 0, 0 });
            valueListItem48.DisplayText = "11";
            valueListItem49.DataValue = new decimal(new int[] { 12, 0, 0, 0 });
            valueListItem49.DisplayText = "12";
            valueListItem50.DataValue = new decimal(new int[] { 13, 0, 0, 0 });
            valueListItem50.DisplayText = "13";
            valueListItem51.DataValue = new decimal(new int[] { 14, 0, 0, 0 });
            valueListItem51.DisplayText = "14";
            valueListItem52.DataValue = new decimal(new int[] { 15, 0, 0, 0 });
            valueListItem52.DisplayText = "15";
            valueListItem53.DataValue = new decimal(new int[] { 16, 0, 0, 0 });
            valueListItem53.DisplayText = "16";
            valueListItem54.DataValue = new decimal(new int[] { 17, 0, 0, 0 });
            valueListItem54.DisplayText = "17";
            valueListItem55.DataValue = new decimal(new int[] { 18, 0, 0, 0 });
            valueListItem55.DisplayText = "18";
            valueListItem56.DataValue = new decimal(new int[] { 19, 0, 0, 0 });
            valueListItem56.DisplayText = "19";
            valueListItem57.DataValue = new decimal(new int[] { 20, 0, 0, 0 });
            valueListItem57.DisplayText = "20";
            valueListItem58.DataValue = new decimal(new int[] { 21, 0, 0, 0 });
            valueListItem58.DisplayText = "21";
            valueListItem59.DataValue = new decimal(new int[] { 22, 0, 0, 0 });
            valueListItem59.DisplayText = "22";
            valueListItem60.DataValue = new decimal(new int[] { 23, 0, 0, 0 });
            valueListItem60.DisplayText = "23";
            valueListItem61.DataValue = new decimal(new int[] { 24, 0, 0, 0 });
            valueListItem61.DisplayText = "24";
            valueListItem62.DataValue = new decimal(new int[] { 25, 0, 0, 0 });
            valueListItem62.DisplayText = "25";
            valueListItem63.DataValue = new decimal(new int[] { 26, 0, 0, 0 });
            valueListItem63.DisplayText = "26";
            valueListItem64.DataValue = new decimal(new int[] { 27, 0, 0, 0 });
            valueListItem64.DisplayText = "27";
            valueListItem65.DataValue = new decimal(new int[] { 28, 0, 0, 0 });
            valueListItem65.DisplayText = "28";
            valueListItem66.DataValue = new decimal(new int[] { 29, 0, 0, 0 });
            valueListItem66.DisplayText = "29";
            valueListItem67.DataValue = new decimal(new int[] { 30, 0, 0, 0 });
            valueListItem67.DisplayText = "30";
            valueListItem68.DataValue = new decimal(new int[] { 31, 0, 0, 0 });
            valueListItem68.DisplayText = "31";
            valueListItem69.DataValue = new decimal(new int[] { 31, 0, 0, 0 });
            valueListItem69.DisplayText = "Последний день месяца";
            this.uceEndPeriodDay.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem38,
            valueListItem39,
            valueListItem40,
            valueListItem41,
            valueListItem42,
            valueListItem43,
            valueListItem44,
            valueListItem45,
            valueListItem46,
            valueListItem47,
            valueListItem48,
            valueListItem49,
            valueListItem50,
            valueListItem51,
            valueListItem52,
            valueListItem53,
            valueListItem54,
            valueListItem55,
            valueListItem56,
            valueListItem57,
            valueListItem58,
            valueListItem59,
            valueListItem60,
            valueListItem61,
            valueListItem62,
            valueListItem63,
            valueListItem64,
            valueListItem65,
            valueListItem66,
            valueListItem67,
            valueListItem68,
            valueListItem69});
            this.uceEndPeriodDay.Location = new System.Drawing.Point(183, 103);
            this.uceEndPeriodDay.Name = "uceEndPeriodDay";
            this.uceEndPeriodDay.Size = new System.Drawing.Size(171, 21);
            this.uceEndPeriodDay.TabIndex = 17;
            // 
            // ulPayDayCorrection
            // 
            appearance15.TextHAlignAsString = "Left";
            appearance15.TextVAlignAsString = "Middle";
            this.ulPayDayCorrection.Appearance = appearance15;
            appearance16.TextHAlignAsString = "Left";
            appearance16.TextVAlignAsString = "Middle";
            this.ulPayDayCorrection.Appearances.Add(appearance16);
            this.ulPayDayCorrection.Location = new System.Drawing.Point(56, 136);
            this.ulPayDayCorrection.Name = "ulPayDayCorrection";
            this.ulPayDayCorrection.Size = new System.Drawing.Size(96, 30);
            this.ulPayDayCorrection.TabIndex = 20;
            this.ulPayDayCorrection.Text = "Корректировка дня выплаты ";
            // 
            // cbPayDayCorrection
            // 
            this.cbPayDayCorrection.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            valueListItem70.DataValue = new decimal(new int[] { 0, 0, 0, 0 });
            valueListItem70.DisplayText = "Нет";
            valueListItem71.DataValue = new decimal(new int[] { 1, 0, 0, 0 });
            valueListItem71.DisplayText = "Первый рабочий день, следующий за нерабочим днем";
            valueListItem72.DataValue = new decimal(new int[] { 1, 0, 0, -2147483648 });
            valueListItem72.DisplayText = "Последний рабочий день перед нерабочим днем";
            this.cbPayDayCorrection.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem70,
            valueListItem71,
            valueListItem72});
            this.cbPayDayCorrection.Location = new System.Drawing.Point(183, 136);
            this.cbPayDayCorrection.Name = "cbPayDayCorrection";
            this.cbPayDayCorrection.Size = new System.Drawing.Size(300, 21);
            this.cbPayDayCorrection.TabIndex = 18;
            // 
            // cbEndDayShift
            // 
            this.cbEndDayShift.Location = new System.Drawing.Point(56, 169);
            this.cbEndDayShift.Name = "cbEndDayShift";
            this.cbEndDayShift.Size = new System.Drawing.Size(298, 17);
            this.cbEndDayShift.TabIndex = 21;
            this.cbEndDayShift.Text = "Смещение дня окончания периода";
            this.cbEndDayShift.UseVisualStyleBackColor = true;
            // 
            // cbPretermDischarge
            // 
            this.cbPretermDischarge.Location = new System.Drawing.Point(56, 262);
            this.cbPretermDischarge.Name = "cbPretermDischarge";
            this.cbPretermDischarge.Size = new System.Drawing.Size(298, 17);
            this.cbPretermDischarge.TabIndex = 22;
            this.cbPretermDischarge.Text = "Досрочное погашение";
            this.cbPretermDischarge.UseVisualStyleBackColor = true;
            // 
            // lPeriodsCount
            // 
            appearance17.TextHAlignAsString = "Left";
            appearance17.TextVAlignAsString = "Middle";
            this.lPeriodsCount.Appearance = appearance17;
            appearance18.TextHAlignAsString = "Left";
            appearance18.TextVAlignAsString = "Middle";
            this.lPeriodsCount.Appearances.Add(appearance18);
            this.lPeriodsCount.AutoSize = true;
            this.lPeriodsCount.Location = new System.Drawing.Point(370, 73);
            this.lPeriodsCount.Name = "lPeriodsCount";
            this.lPeriodsCount.Size = new System.Drawing.Size(123, 14);
            this.lPeriodsCount.TabIndex = 14;
            this.lPeriodsCount.Text = "Количество периодов:";
            // 
            // lRound
            // 
            appearance19.TextHAlignAsString = "Left";
            appearance19.TextVAlignAsString = "Middle";
            this.lRound.Appearance = appearance19;
            appearance20.TextHAlignAsString = "Left";
            appearance20.TextVAlignAsString = "Middle";
            this.lRound.Appearances.Add(appearance20);
            this.lRound.Location = new System.Drawing.Point(56, 284);
            this.lRound.Name = "lRound";
            this.lRound.Size = new System.Drawing.Size(96, 30);
            this.lRound.TabIndex = 21;
            this.lRound.Text = "Учет остатков округления";
            // 
            // uceRoundResultParam
            // 
            this.uceRoundResultParam.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            valueListItem73.DataValue = 0;
            valueListItem73.DisplayText = "Нет";
            valueListItem74.DataValue = 1;
            valueListItem74.DisplayText = "Учитывать по мере накопления";
            valueListItem75.DataValue = 2;
            valueListItem75.DisplayText = "Учитывать в последнем платеже";
            this.uceRoundResultParam.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem73,
            valueListItem74,
            valueListItem75});
            this.uceRoundResultParam.Location = new System.Drawing.Point(183, 290);
            this.uceRoundResultParam.Name = "uceRoundResultParam";
            this.uceRoundResultParam.Size = new System.Drawing.Size(171, 21);
            this.uceRoundResultParam.TabIndex = 19;
            // 
            // wizardCustomPeriodsPage
            // 
            this.wizardCustomPeriodsPage.Controls.Add(this.ugeCustomPeriods);
            this.wizardCustomPeriodsPage.Description = "Введите вручную значения начала и конца периода в поле «Начало периода» и «Конец " +
                "периода» соответственно";
            this.wizardCustomPeriodsPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardCustomPeriodsPage.Index = 3;
            this.wizardCustomPeriodsPage.Location = new System.Drawing.Point(0, 0);
            this.wizardCustomPeriodsPage.Name = "wizardCustomPeriodsPage";
            this.wizardCustomPeriodsPage.Size = new System.Drawing.Size(662, 315);
            this.wizardCustomPeriodsPage.TabIndex = 0;
            this.wizardCustomPeriodsPage.Title = "Другая периодичность";
            this.wizardCustomPeriodsPage.WizardPageParent = this.wizard;
            // 
            // ugeCustomPeriods
            // 
            this.ugeCustomPeriods.AllowAddNewRecords = true;
            this.ugeCustomPeriods.AllowClearTable = true;
            this.ugeCustomPeriods.AllowImportFromXML = false;
            this.ugeCustomPeriods.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.ugeCustomPeriods.Caption = "";
            this.ugeCustomPeriods.ColumnsToolbarVisible = false;
            this.ugeCustomPeriods.EnableGroups = false;
            this.ugeCustomPeriods.ExportImportToolbarVisible = false;
            this.ugeCustomPeriods.InDebugMode = false;
            this.ugeCustomPeriods.LoadMenuVisible = false;
            this.ugeCustomPeriods.Location = new System.Drawing.Point(24, 3);
            this.ugeCustomPeriods.MaxCalendarDate = new System.DateTime(0L);
            this.ugeCustomPeriods.MinCalendarDate = new System.DateTime(0L);
            this.ugeCustomPeriods.Name = "ugeCustomPeriods";
            this.ugeCustomPeriods.SaveLoadFileName = "";
            this.ugeCustomPeriods.SaveMenuVisible = false;
            this.ugeCustomPeriods.ServerFilterEnabled = false;
            this.ugeCustomPeriods.SingleBandLevelName = "Добавить период...";
            this.ugeCustomPeriods.Size = new System.Drawing.Size(609, 309);
            this.ugeCustomPeriods.sortColumnName = "ID";
            this.ugeCustomPeriods.StateRowEnable = false;
            this.ugeCustomPeriods.TabIndex = 0;
            // 
            // wizardFinalPage
            // 
            this.wizardFinalPage.BackColor = System.Drawing.Color.White;
            this.wizardFinalPage.Description = "";
            this.wizardFinalPage.Description2 = "";
            this.wizardFinalPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardFinalPage.FinishPage = true;
            this.wizardFinalPage.Index = 4;
            this.wizardFinalPage.Location = new System.Drawing.Point(0, 0);
            this.wizardFinalPage.Name = "wizardFinalPage";
            this.wizardFinalPage.Size = new System.Drawing.Size(678, 379);
            this.wizardFinalPage.TabIndex = 0;
            this.wizardFinalPage.Title = "";
            this.wizardFinalPage.WelcomePage = true;
            this.wizardFinalPage.WizardPageParent = this.wizard;
            // 
            // dataSet
            // 
            this.dataSet.DataSetName = "DataSet";
            this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
            this.CustomPeriods});
            // 
            // CustomPeriods
            // 
            this.CustomPeriods.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumnID,
            this.dataColumnDateStart,
            this.dataColumnDateEnd});
            this.CustomPeriods.TableName = "CustomPeriods";
            // 
            // dataColumnID
            // 
            this.dataColumnID.AllowDBNull = false;
            this.dataColumnID.AutoIncrement = true;
            this.dataColumnID.AutoIncrementSeed = ((long)(1));
            this.dataColumnID.Caption = "№ периода";
            this.dataColumnID.ColumnName = "ID";
            this.dataColumnID.DataType = typeof(int);
            // 
            // dataColumnDateStart
            // 
            this.dataColumnDateStart.AllowDBNull = false;
            this.dataColumnDateStart.Caption = "Начало периода";
            this.dataColumnDateStart.ColumnName = "DateStart";
            this.dataColumnDateStart.DataType = typeof(System.DateTime);
            // 
            // dataColumnDateEnd
            // 
            this.dataColumnDateEnd.AllowDBNull = false;
            this.dataColumnDateEnd.Caption = "Конец периода";
            this.dataColumnDateEnd.ColumnName = "DateEnd";
            this.dataColumnDateEnd.DataType = typeof(System.DateTime);
            // 
            // ToolTipManager
            // 
            this.ToolTipManager.ContainingControl = this;
            // 
            // AcquittancePercentsWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(678, 426);
            this.Controls.Add(this.wizard);
            this.Name = "AcquittancePercentsWizard";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "План обслуживания долга";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AcquittanceMainPlanWizard_FormClosed);
            this.Load += new System.EventHandler(this.AcquittanceMainPlanWizard_Load);
            this.wizardPageBase1.ResumeLayout(false);
            this.wizardPageBase1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dteFormDate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cePercentSchemes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceVersionName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MainDebtVersions)).EndInit();
            this.wizardParametersPage.ResumeLayout(false);
            this.wizardParametersPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cePayPeriodicity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ccEndDate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ccStartDate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbPaymentDate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceEndPeriodDay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbPayDayCorrection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceRoundResultParam)).EndInit();
            this.wizardCustomPeriodsPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CustomPeriods)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
