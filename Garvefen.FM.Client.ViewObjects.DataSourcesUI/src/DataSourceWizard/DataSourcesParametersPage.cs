/*
 * Builds and reads the parameter step of a data source wizard. Given a data kind, it lays out a
 * label and an editor for each parameter that kind needs, and reports the entered values back by
 * parameter. The owner sets SelectedDataKind and then calls CreateControls, which clears the
 * previous editors, creates new ones in a fixed top-to-bottom order, hooks their TextChanged
 * events and validates. Each editor is kept in an ordered list paired with the SourceParams value
 * it supplies. GetSourceParamValue searches that list, and ValidatePage walks it in order to
 * decide whether the parent wizard's Next button is on.
 */
namespace Garvefen.FM.Client.ViewObjects.DataSourcesUI.DataSourceWizard
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using Garvefen.FM.Client.Common.Wizards;
    using Garvefen.FM.Client.Common;
    using Garvefen.FM.ServerLibrary;

    using Infragistics.Win.UltraWinEditors;
    using Infragistics.Win.Misc;
    using Infragistics.Win.UltraWinMaskedEdit;

    /// <summary>
    /// Wizard page whose editors are created at run time rather than in the designer, so their
    /// state lives in the two lists below.
    /// </summary>
    public class DataSourcesParametersPage : WizardPageBase
    {
        /// <summary>
        /// Only written through SelectedDataKind; CreateControls reads its ParamKind and needs it
        /// assigned first.
        /// </summary>
        private IDataKind selectedDataKind;
        /// <summary>
        /// Labels created by CreateControls, kept so ClearComponents can detach and dispose them.
        /// </summary>
        private List<UltraLabel> labels;
        /// <summary>
        /// Editors in the order they were laid out; that order is the order ValidatePage checks
        /// them in.
        /// </summary>
        private List<WizardValueComponents> wizardComponentsList;
        private IContainer components;

        /// <summary>
        /// Write-only; assigning it does not rebuild the page, so CreateControls must be called
        /// afterwards.
        /// </summary>
        public IDataKind SelectedDataKind
        {
            set { this.selectedDataKind = value; }
        }

        /// <summary>
        /// The lists are created right after InitializeComponent so they exist before OnLoad or
        /// CreateControls uses them.
        /// </summary>
        public DataSourcesParametersPage()
        {
            InitializeComponent();
            labels = new List<UltraLabel>();
            wizardComponentsList = new List<WizardValueComponents>();
        }

        /// <summary>
        /// Next is removed first so the page starts with it off, and ValidatePage then turns it
        /// back on only if the current editors pass; with no editors ValidatePage returns early and
        /// Next stays off.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // The check guards the subtraction: subtracting a flag that is not set would change
            // other bits of WizardButtons instead of clearing one.
            if ((this.WizardPageParent.WizardButtons & WizardForm.TWizardsButtons.wb_Next) == WizardForm.TWizardsButtons.wb_Next)
                this.WizardPageParent.WizardButtons -= (WizardForm.TWizardsButtons.wb_Next);
            ValidatePage();
        }

        /// <summary>
        /// Rebuilds the page for selectedDataKind: each case adds a label at x 50 and its editor 20
        /// pixels below it, with the next pair 60 pixels further down. The same struct variable is
        /// reused for every editor; because WizardValueComponents is a struct, each Add stores a
        /// copy, so reassigning control and sourceParam afterwards leaves earlier list entries
        /// unchanged. A ParamKind not listed here creates nothing.
        /// </summary>
        internal void CreateControls()
        {
            ClearComponents();
            WizardValueComponents wizardValueComponents = new WizardValueComponents();

            // Throws a NullReferenceException if SelectedDataKind has not been assigned.
            switch (selectedDataKind.ParamKind)
            {
                case ParamKindTypes.YearAndName:
                    {
                        UltraLabel label;
                        label = CreateLabel(this, 50, 10, "Финансовый орган");
                        labels.Add(label);
                        UltraTextEditor txtBox;  
                        txtBox = CreateTextBox(this, 50, 30);
                        wizardValueComponents.control = txtBox;
                        // Here the text box is the first entry, so an empty budget name keeps Next
                        // off until something is typed.
                        wizardValueComponents.sourceParam = SourceParams.BudgetName;
                        wizardComponentsList.Add(wizardValueComponents);
                        label = CreateLabel(this, 50, 70, "Год");
                        labels.Add(label);
                        UltraNumericEditor numboxBox;

                        // Year editor accepts 1900 to 2100 and starts on the current year, so it
                        // begins filled.
                        numboxBox = CreateNumericUpDown(this, 50, 90, 1900, 2100, DateTime.Now.Year);
                        wizardValueComponents.control = numboxBox;
                        wizardValueComponents.sourceParam = SourceParams.Year;
                        wizardComponentsList.Add(wizardValueComponents);

                    } break;
                case ParamKindTypes.YearOnly:
                    {
                        UltraLabel label;
                        label = CreateLabel(this, 50, 10, "Год");
                        labels.Add(label);

                        UltraNumericEditor numboxBox;
                        numboxBox = CreateNumericUpDown(this, 50, 30, 1900, 2100, DateTime.Now.Year);
                        wizardValueComponents.control = numboxBox;
                        wizardValueComponents.sourceParam = SourceParams.Year;
                        wizardComponentsList.Add(wizardValueComponents);

                    } break;
                case ParamKindTypes.MonthlyYearOnly:
                    {
                        UltraLabel label;
                        label = CreateLabel(this, 50, 10, "Год");
                        labels.Add(label);

                        UltraNumericEditor numboxBox;
                        numboxBox = CreateNumericUpDown(this, 50, 30, 1900, 2100, DateTime.Now.Year);
                        wizardValueComponents.control = numboxBox;
                        wizardValueComponents.sourceParam = SourceParams.Year;
                        wizardComponentsList.Add(wizardValueComponents);

                        label = CreateLabel(this, 50, 70, "Месяц");
                        labels.Add(label);
                        UltraComboEditor UTEMonthOFAYear;
                        // Month is read back through SelectedIndex in GetSourceParamValue, so the
                        // Month entry must be the combo built by CreateCalendarComboBox.
                        UTEMonthOFAYear = CreateCalendarComboBox(this, 50, 90);
                        wizardValueComponents.control = UTEMonthOFAYear;
                        wizardValueComponents.sourceParam = SourceParams.Month;
                        wizardComponentsList.Add(wizardValueComponents);
                    } break;
                case ParamKindTypes.MonthlyYearAndBudget:
                    {
                        UltraLabel label;
                        label = CreateLabel(this, 50, 10, "Год");
                        labels.Add(label);
                        UltraNumericEditor numboxBox;
                        numboxBox = CreateNumericUpDown(this, 50, 30, 1900, 2100, DateTime.Now.Year);
                        wizardValueComponents.control = numboxBox;
                        wizardValueComponents.sourceParam = SourceParams.Year;
                        wizardComponentsList.Add(wizardValueComponents);

                        label = CreateLabel(this, 50, 70, "Месяц");
                        labels.Add(label);
                        UltraComboEditor UTEMonthOFAYear;
                        UTEMonthOFAYear = CreateCalendarComboBox(this, 50, 90);
                        wizardValueComponents.control = UTEMonthOFAYear;
                        wizardValueComponents.sourceParam = SourceParams.Month;
                        wizardComponentsList.Add(wizardValueComponents);

                        label = CreateLabel(this, 50, 130, "Вариант");
                        labels.Add(label);
                        UltraTextEditor txtBox;
                        txtBox = CreateTextBox(this, 50, 150);
                        wizardValueComponents.control = txtBox;
                        wizardValueComponents.sourceParam = SourceParams.Variant;
                        wizardComponentsList.Add(wizardValueComponents);

                    } break;
                case ParamKindTypes.QuarterlyYearOnly:
                    {
                        UltraLabel label;
                        label = CreateLabel(this, 50, 10, "Год");
                        labels.Add(label);

                        UltraNumericEditor numboxBox;
                        numboxBox = CreateNumericUpDown(this, 50, 30, 1900, 2100, DateTime.Now.Year);
                        wizardValueComponents.control = numboxBox;
                        wizardValueComponents.sourceParam = SourceParams.Year;
                        wizardComponentsList.Add(wizardValueComponents);

                        label = CreateLabel(this, 50, 70, "Квартал");
                        labels.Add(label);
                        UltraMaskedEdit UTEQuarter;
                        // Quarter editor with a one-digit mask, maximum 4 and starting value 1;
                        // GetSourceParamValue reads its Value rather than its Text.
                        UTEQuarter = CreateMaskedEditor(this, 50, 90, 4, 1, "9");
                        wizardValueComponents.control = UTEQuarter;
                        wizardValueComponents.sourceParam = SourceParams.Quarter;
                        wizardComponentsList.Add(wizardValueComponents);

                    } break;
                case ParamKindTypes.YearAndTerritory:
                    {
                        UltraLabel label;
                        label = CreateLabel(this, 50, 10, "Год");
                        labels.Add(label);

                        UltraNumericEditor numboxBox;
                        numboxBox = CreateNumericUpDown(this, 50, 30, 1900, 2100, DateTime.Now.Year);
                        wizardValueComponents.control = numboxBox;
                        wizardValueComponents.sourceParam = SourceParams.Year;
                        wizardComponentsList.Add(wizardValueComponents);

                        label = CreateLabel(this, 50, 70, "Территория");
                        labels.Add(label);
                        UltraTextEditor txtBox;
                        txtBox = CreateTextBox(this, 50, 90);
                        wizardValueComponents.control = txtBox;
                        wizardValueComponents.sourceParam = SourceParams.Territory;
                        wizardComponentsList.Add(wizardValueComponents);

                    } break;
                case ParamKindTypes.YearVariant:
                    {
                        UltraLabel label;
                        label = CreateLabel(this, 50, 10, "Год");
                        labels.Add(label);

                        UltraNumericEditor numboxBox;
                        numboxBox = CreateNumericUpDown(this, 50, 30, 1900, 2100, DateTime.Now.Year);
                        wizardValueComponents.control = numboxBox;
                        wizardValueComponents.sourceParam = SourceParams.Year;
                        wizardComponentsList.Add(wizardValueComponents);

                        label = CreateLabel(this, 50, 70, "Вариант");
                        labels.Add(label);
                        UltraTextEditor txtBox;
                        txtBox = CreateTextBox(this, 50, 90);
                        wizardValueComponents.control = txtBox;
                        wizardValueComponents.sourceParam = SourceParams.Variant;
                        wizardComponentsList.Add(wizardValueComponents);

                    } break;
                case ParamKindTypes.QuarterlyMonthlyYearOnly:
                    {
                        UltraLabel label;
                        label = CreateLabel(this, 50, 10, "Год");
                        labels.Add(label);

                        UltraNumericEditor numboxBox;
                        numboxBox = CreateNumericUpDown(this, 50, 30, 1900, 2100, DateTime.Now.Year);
                        wizardValueComponents.control = numboxBox;
                        wizardValueComponents.sourceParam = SourceParams.Year;
                        wizardComponentsList.Add(wizardValueComponents);

                        label = CreateLabel(this, 50, 70, "Квартал");
                        labels.Add(label);

                        UltraMaskedEdit UTEQuarter;
                        UTEQuarter = CreateMaskedEditor(this, 50, 90, 4, 1, "9");
                        wizardValueComponents.control = UTEQuarter;
                        wizardValueComponents.sourceParam = SourceParams.Quarter;
                        wizardComponentsList.Add(wizardValueComponents);

                        // Month is last in this layout, so leaving it on the empty item never
                        // blocks Next, while emptying Quarter with a month still selected does.
                        label = CreateLabel(this, 50, 130, "Месяц");
                        labels.Add(label);
                        UltraComboEditor UTEMonthOFAYear;
                        UTEMonthOFAYear = CreateCalendarComboBox(this, 50, 150);
                        wizardValueComponents.control = UTEMonthOFAYear;
                        wizardValueComponents.sourceParam = SourceParams.Month;
                        wizardComponentsList.Add(wizardValueComponents);

                    } break;
                // Adds only an explanatory label and no editor, so the list stays empty and
                // ValidatePage returns without touching the buttons.
                case ParamKindTypes.Nothing:
                    {
                        UltraLabel label;
                        label = CreateLabel(this, 50, 10, "Источник не имеет параметров");
                        labels.Add(label);
                    } break;
                case ParamKindTypes.MonthlyVariant:
                    {
                        UltraLabel label;
                        label = CreateLabel(this, 50, 10, "Вариант");
                        labels.Add(label);
                        UltraTextEditor txtBox;
                        txtBox = CreateTextBox(this, 50, 30);
                        wizardValueComponents.control = txtBox;
                        wizardValueComponents.sourceParam = SourceParams.Variant;
                        wizardComponentsList.Add(wizardValueComponents);

                    } break;
            }
            
            // Events are hooked once all editors exist, then the page is validated so Next
            // reflects the defaults; for example a prefilled year followed by an empty Variant box
            // passes.
            SetComponentsEvents();
            ValidatePage();
        }

        /// <summary>
        /// Each editor's TextChanged re-runs ValidatePage, so the Next button follows every
        /// keystroke or selection.
        /// </summary>
        private void SetComponentsEvents()
        {
            foreach (WizardValueComponents item in wizardComponentsList)
            {
                item.control.TextChanged += new EventHandler(ctrl_TextChanged);
            }
        }

        /// <summary>
        /// Returns the value of the editor bound to par, or an empty string when none is bound.
        /// Month returns at its first match; for other parameters the loop keeps going, so a later
        /// entry with the same parameter would replace an earlier result.
        /// </summary>
        internal string GetSourceParamValue(SourceParams par)
        {
            Control ctrl;
            string Result = String.Empty;
            int _MonthOfAYear;
            foreach (WizardValueComponents item in wizardComponentsList)
            {
                if (item.sourceParam == par)
                {
                    ctrl = item.control;
                    if (ctrl != null)
                    {
                        if (par == SourceParams.Month)
                        {
                            // SelectedIndex is zero based, so January gives 1. The thirteenth,
                            // empty item gives 13 and is reported as empty; a SelectedIndex of -1
                            // would give "0".
                            _MonthOfAYear = (((UltraComboEditor)ctrl).SelectedIndex) + 1;
                            if (_MonthOfAYear > 12)
                                return string.Empty;
                            else
                                return _MonthOfAYear.ToString();
                        }
                        else if (par == SourceParams.Quarter)
                        {
                            // Convert.ToString turns a null Value into an empty string.
                            Result = Convert.ToString(((UltraMaskedEdit)ctrl).Value);
                        }
                        else
                            Result = ctrl.Text;
                    }
                    else
                        Result = string.Empty;
                }
            }
            return Result;
        }

        private void ctrl_TextChanged(object sender, EventArgs e)
        {
            ValidatePage();
        }

        /// <summary>
        /// Turns Next on only when the first editor is filled and no filled editor follows an empty
        /// one; vis holds whether the previous editor was filled. Example: Year "2024", Month with
        /// empty text, Variant "2": at Variant vis is false and the text is non-empty, so enabled
        /// becomes false and the loop stops. With Variant also empty, every step leaves enabled
        /// true.
        /// </summary>
        private void ValidatePage()
        {
            // With no editors there is nothing to check and the buttons are left as they are.
            if (wizardComponentsList.Count == 0)
            {
                return;
            }

            bool enabled = true;
            bool vis = true;

            WizardValueComponents wizardValueComponents = wizardComponentsList[0];

            // If the first editor is empty, enabled is false and the loop below is skipped.
            enabled = wizardValueComponents.control.Text != string.Empty;

            vis = enabled;

            if (enabled && wizardComponentsList.Count > 1)
            {
                for (int i = 1; i <= wizardComponentsList.Count - 1; i++)
                {
                    if (vis && wizardComponentsList[i].control.Text != string.Empty)
                    {                        
                        enabled = true;
                    }
                    else if (vis && wizardComponentsList[i].control.Text == string.Empty)
                    {
                        enabled = true;
                    }
                    else if (!vis && wizardComponentsList[i].control.Text == string.Empty)
                    {
                        enabled = true;
                    }
                    else if (!vis && wizardComponentsList[i].control.Text != string.Empty)
                    {
                        // The only disabling case: a filled editor after an empty one.
                        enabled = false;
                        break;
                    }
                    
                    // Records this editor's state for the next iteration.
                    vis = wizardComponentsList[i].control.Text != string.Empty;
                }
            }

            if (enabled)
            {
                if ((this.WizardPageParent.WizardButtons & WizardForm.TWizardsButtons.wb_Next) != WizardForm.TWizardsButtons.wb_Finish)
                {
                    // OR-ing the flag leaves other buttons unchanged and has no effect if Next is
                    // already on.
                    this.WizardPageParent.WizardButtons |= WizardForm.TWizardsButtons.wb_Next;
                }
            }
            else
            {
                // As in OnLoad, the flag is subtracted only when present so that other button bits
                // are not disturbed.
                if ((this.WizardPageParent.WizardButtons & WizardForm.TWizardsButtons.wb_Next) == WizardForm.TWizardsButtons.wb_Next)
                {
                    this.WizardPageParent.WizardButtons -= WizardForm.TWizardsButtons.wb_Next;
                }
            }
        }

        /// <summary>
        /// Pairs a created editor with the parameter it supplies; as a value type, copies of it are
        /// what wizardComponentsList stores.
        /// </summary>
        struct WizardValueComponents
        {
            private Control _control;
            private SourceParams _sourceParams;
            public Control control { get { return _control; } set { _control = value; } }
            public SourceParams sourceParam { get { return _sourceParams; } set { _sourceParams = value; } }
        }

        /// <summary>
        /// Parameter identities used both to tag editors and as the lookup key for
        /// GetSourceParamValue.
        /// </summary>
        internal enum SourceParams
        {
            Year,
            BudgetName,
            Variant,
            Quarter,
            Month,
            Territory,
        }

        /// <summary>
        /// Detaches each editor from the page before disposing it, then empties the editor list, so
        /// CreateControls can be run again for another data kind. Labels are then detached and
        /// disposed the same way.
        /// </summary>
        internal void ClearComponents()
        {
            foreach (WizardValueComponents item in wizardComponentsList)
            {
                item.control.Parent = null;
                item.control.Dispose();
            }
            wizardComponentsList.Clear();

            for (int i = 0; i <= labels.Count - 1; i++) 
            {
                ((Control)labels[i]).Parent = null;
                ((Component)labels[i]).Dispose();
            }    
        }

        /// <summary>
        /// Creates an auto-sized label parented to parentControl at the given point.
        /// </summary>
        private static UltraLabel CreateLabel(Control parentControl, int xPos, int yPos, string Text)
        {
            UltraLabel lbl = new UltraLabel();
            lbl.Parent = parentControl;
            lbl.AutoSize = true;
            lbl.Text = Text;
            lbl.Location = new System.Drawing.Point(xPos, yPos);
            lbl.Size = new System.Drawing.Size(100, 20);
            return lbl;
        }
        /// <summary>
        /// Text boxes are 300 pixels wide and start empty, which matters to ValidatePage when one
        /// is the first entry.
        /// </summary>
        private static UltraTextEditor CreateTextBox(Control parentControl, int xPos, int yPos)
        {
            UltraTextEditor tbox = new UltraTextEditor();
            tbox.Parent = parentControl;
            tbox.Location = new System.Drawing.Point(xPos, yPos);
            tbox.Size = new System.Drawing.Size(300, 20);
            return tbox;
        }
        /// <summary>
        /// Integer-only spinner stepping by 1 between minVal and maxVal; the four-digit mask fits
        /// the 1900 to 2100 year range every caller passes.
        /// </summary>
        private static UltraNumericEditor CreateNumericUpDown(Control parentControl, int xPos, int yPos, int minVal, int maxVal, int Val)
        {
            UltraNumericEditor ned = new UltraNumericEditor();
            ned.Parent = parentControl;
            ned.Location = new System.Drawing.Point(xPos, yPos);
            ned.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Integer;
            ned.SpinIncrement = 1;
            ned.MinValue = minVal;
            ned.MaxValue = maxVal;
            ned.MaskInput = "9999";
            ned.Value = Val;
            return ned;
        }

        /// <summary>
        /// Callers pass a one-digit mask "9" with a maximum of 4 for quarters; the value is
        /// right-aligned.
        /// </summary>
        private static UltraMaskedEdit CreateMaskedEditor(Control parentControl, int xPos, int yPos, int maxVal, int Val, string mask)
        {
            UltraMaskedEdit med = new UltraMaskedEdit();
            med.Parent = parentControl;
            med.Location = new System.Drawing.Point(xPos, yPos);
            med.MaxValue = maxVal;
            med.Value = Val;
            med.Appearance.TextHAlign = Infragistics.Win.HAlign.Right;
            med.InputMask = mask;
            return med;
        }

        /// <summary>
        /// DropDown style lets the user type as well as pick. Twelve month names fill indexes 0 to
        /// 11, and an empty item at index 12 lets the month be blanked, which GetSourceParamValue
        /// reports as empty. Index 0 is selected so the month starts filled.
        /// </summary>
        private static UltraComboEditor CreateCalendarComboBox(Control parentControl, int xPos, int yPos)
        {
            UltraComboEditor combo = new UltraComboEditor();
            combo.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            combo.Parent = parentControl;
            combo.Location = new System.Drawing.Point(xPos, yPos);

            combo.Items.Add("Январь");
            combo.Items.Add("Февраль");
            combo.Items.Add("Март");
            combo.Items.Add("Апрель");
            combo.Items.Add("Май");
            combo.Items.Add("Июнь");
            combo.Items.Add("Июль");
            combo.Items.Add("Август");
            combo.Items.Add("Сентябрь");
            combo.Items.Add("Октябрь");
            combo.Items.Add("Ноябрь");
            combo.Items.Add("Декабрь");
            combo.Items.Add("");
            combo.SelectedIndex = 0;
            return combo;
        }

        /// <summary>
        /// Disposes the designer container when called with disposing true, then lets the base
        /// class release the page.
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
        /// Designer setup only names the page and sets its size to 867 by 488; all editors come
        /// from CreateControls.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DataSourcesParametersPage
            // 
            this.Name = "DataSourcesParametersPage";
            this.Size = new System.Drawing.Size(867, 488);
            this.ResumeLayout(false);

        }
    }
}
