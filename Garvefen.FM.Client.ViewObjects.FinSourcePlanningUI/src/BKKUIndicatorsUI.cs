/*
 * Shows budget indicators in a read-only grid and recalculates them on request. The constructor
 * creates the view and configures the grid. It adds a calculate button, visible only with one of
 * two permissions, and wires the handlers before fetching the indicators service. Three text
 * editors each pick a classifier variant through a modal dialog. Their texts, with the base year
 * and current variant ID, go to CalculateAndAssessIndicators, whose result becomes the grid's
 * DataSource. The layout, row-initialization and row-activation handlers all expect per-year
 * columns Value{i}, Assess{i} and FormulaValue{i}, with i running up to the service's YearsCount.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Infragistics.Win.UltraWinEditors;
using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.DataCls;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.ServerLibrary.FinSourcePlanning;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;
using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.BaseCls;
using Garvefen.FM.Common;


namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
#region BKKU Indicator
    internal class BKKUIndicatorsUI : BaseViewObj
    {
        /// <summary>
        /// Source of YearsCount and of the calculation. It is assigned at the end of the
        /// constructor, and every grid handler reads YearsCount from it.
        /// </summary>
        private IIndicatorsService BKKUIndicatorsService;
        
        internal BKKUIndicatorsUI()
            : base(typeof(BKKUIndicatorsUI).FullName)
        {
            Caption = EnumHelper.GetEnumItemDescription(typeof (FinSourcePlanningServiceTypes), FinSourcePlanningServiceTypes.BKIndicators);
            // The view must exist before the next call, because SetupUgeIndicators casts fViewCtrl
            // to BKKUIndicatorsView.
            fViewCtrl = new BKKUIndicatorsView();
            SetupUgeIndicators();

            BKKUIndicatorsService = FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme.FinSourcePlanningFace.BKKUIndicators;
        }

        public override Control Control
        {
            get { return fViewCtrl; }
        }

        public override string FullCaption
        {
            get { return EnumHelper.GetEnumItemDescription(typeof(FinSourcePlanningServiceTypes), FinSourcePlanningServiceTypes.BKIndicators); }
        }

        /// <summary>
        /// Left empty because the view is already created in the constructor.
        /// </summary>
        protected override void SetViewCtrl()
        {
        }

        private void SetupUgeIndicators()
        {
            // Direct cast, so fViewCtrl must be a BKKUIndicatorsView or this throws
            // InvalidCastException; every handler below casts it the same way.
            BKKUIndicatorsView view = (BKKUIndicatorsView)fViewCtrl;
            view.ugeIndicators.IsReadOnly = true;
            view.ugeIndicators.AllowClearTable = true;            
            view.ugeIndicators.AllowDeleteRows = false;
            view.ugeIndicators.AllowImportFromXML = false;
            view.ugeIndicators.ExportImportToolbarVisible = false;
            view.ugeIndicators.SaveMenuVisible = true;
            view.ugeIndicators.LoadMenuVisible = false;
            view.ugeIndicators.AllowAddNewRecords = false;
            // Built-in grid tools are looked up by key in the toolbar manager and hidden, leaving
            // only clear-table and save among these visible.
            view.ugeIndicators._utmMain.Tools["Refresh"].SharedProps.Visible = false;
            view.ugeIndicators._utmMain.Tools["ShowGroupBy"].SharedProps.Visible = false;
            view.ugeIndicators._utmMain.Tools["SaveChange"].SharedProps.Visible = false;
            view.ugeIndicators._utmMain.Tools["CancelChange"].SharedProps.Visible = false;
            view.ugeIndicators._utmMain.Tools["ShowHierarchy"].SharedProps.Visible = false;
            view.ugeIndicators._utmMain.Tools["ColumnsVisible"].SharedProps.Visible = false;
            view.ugeIndicators._utmMain.Tools["ClearCurrentTable"].SharedProps.Visible = true;
            view.ugeIndicators._utmMain.Tools["DeleteSelectedRows"].SharedProps.Visible = false;
            view.ugeIndicators.ugData.DisplayLayout.GroupByBox.Hidden = true;
            
            // The new calculate button is placed on the existing "utbColumns" toolbar.
            UltraToolbar utb = view.ugeIndicators.utmMain.Toolbars["utbColumns"];
            ImageList toolbarImages = new ImageList();
            toolbarImages.TransparentColor = System.Drawing.Color.Magenta;
            // The list holds a single image, which is why index 0 is used for the button below.
            toolbarImages.Images.Add(Resources.ru.calculator);

            // Guards against registering a second tool with the same key in the toolbar manager.
            if (!view.ugeIndicators.utmMain.Tools.Exists("btnCalculate"))
            {
                ButtonTool btnCalculate = new ButtonTool("btnCalculate");
                btnCalculate.SharedProps.ToolTipText = "Рассчитать идикаторы";
                btnCalculate.SharedProps.AppearancesSmall.Appearance.Image = toolbarImages.Images[0];
                view.ugeIndicators.utmMain.Tools.Add(btnCalculate);
                utb.Tools.AddTool("btnCalculate");

                // Two permission checks, on different system objects. The button is shown if
                // either grants access; the second is asked only when the first is denied.
                bool calculateEnabled = FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme.UsersManager.CheckPermissionForSystemObject("FinSourcePlaning", 27007, false);
                if (!calculateEnabled)
                    calculateEnabled = FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme.UsersManager.CheckPermissionForSystemObject("BBK", 29002, false);
                btnCalculate.SharedProps.Visible = calculateEnabled;
            }

            // From here on the grid and editor events route to this class's handlers.
            view.ugeIndicators.ToolClick += new ToolBarToolsClick(ugeIndicators_ToolClick);
            view.ugeIndicators.OnGridInitializeLayout += new GridInitializeLayout(ugeIndicators_OnGridInitializeLayout);
            view.ugeIndicators.OnInitializeRow += new InitializeRow(ugeIndicators_OnInitializeRow);
            view.ugeIndicators.ugData.BeforeRowActivate += new RowEventHandler(ugData_BeforeRowActivate);
            view.uteVariantIf.EditorButtonClick += new EditorButtonEventHandler(uteVariantIf_EditorButtonClick);
            view.uteVariantIncome.EditorButtonClick += new EditorButtonEventHandler(uteVariantIncome_EditorButtonClick);
            view.uteVariantOutcome.EditorButtonClick += new EditorButtonEventHandler(uteVariantOutcome_EditorButtonClick);
        }

        #region События торлбара
        /// <summary>
        /// Each editor's button opens the chooser for a fixed classifier key. The text becomes
        /// "OlapName.NAME", or empty when the dialog is cancelled.
        /// </summary>
        private void uteVariantOutcome_EditorButtonClick(object sender, EditorButtonEventArgs e)
        {
            ((BKKUIndicatorsView)fViewCtrl).uteVariantOutcome.Text =
                ChooseVariant("e8cb8e78-f486-46c1-800f-284eb791d95a");
        }

        private void uteVariantIncome_EditorButtonClick(object sender, EditorButtonEventArgs e)
        {
            ((BKKUIndicatorsView)fViewCtrl).uteVariantIncome.Text =
                ChooseVariant("1525f07f-8a60-47af-9b80-7200e74956bc", true);
        }

        private void uteVariantIf_EditorButtonClick(object sender, EditorButtonEventArgs e)
        {
            ((BKKUIndicatorsView)fViewCtrl).uteVariantIf.Text = ChooseVariant("94a75cd5-351c-41dc-8962-a9ffc80c4419");
        }
        #endregion

        /// <summary>
        /// Appends a newline after every entry, so the info box always ends with a line break.
        /// </summary>
        private void AddInformationString(string informationString)
        {
            ((BKKUIndicatorsView)fViewCtrl).tbIndicatorInfo.Text += String.Format("{0}{1}", informationString, Environment.NewLine );
        }

        /// <summary>
        /// Rebuilds the info box on each row activation: it is cleared first, then filled according
        /// to the row's assessment type.
        /// </summary>
        private void ugData_BeforeRowActivate(object sender, RowEventArgs e)
        {
            ((BKKUIndicatorsView)fViewCtrl).tbIndicatorInfo.Text = String.Empty;
            // Assessed rows show the formula, one line per year from FormulaValue{i}, then the
            // criterion and comment. With YearsCount 3 that gives 1 + 3 + 2 = 6 lines.
            if ((AssessionType)e.Row.Cells["AssessionType"].Value != AssessionType.NotAssessed)
            {
                AddInformationString(String.Format("Формула: {0}", e.Row.Cells["Formula"].Value));
                for (int i = 0; i < BKKUIndicatorsService.YearsCount; i++)
                {
                    AddInformationString(e.Row.Cells[String.Format("FormulaValue{0}", i)].Value.ToString());
                }
                
                AddInformationString(String.Format("Критерий оценки: {0}", e.Row.Cells["AssessCrit"].Value));
                AddInformationString(String.Format("Комментарий: {0}", e.Row.Cells["Comment"].Value));
            }
            else
            {
                // For not-assessed rows the cell must hold a List<string>; each message becomes
                // one line under a fixed header.
                List<String> NonAssessReason = (List<string>)e.Row.Cells["NonAssessReason"].Value;
                AddInformationString("Ошибки при вычислении индикатора:");

                foreach (string message in NonAssessReason)
                {
                    AddInformationString(message);
                }
            }
        }

        /// <summary>
        /// Colours each year's Value{i} cell by that year's Assess{i} number, using the rule for
        /// the row's assessment type; not-assessed rows are painted red throughout.
        /// </summary>
        private void ugeIndicators_OnInitializeRow(object sender, InitializeRowEventArgs e)
        {
            switch ((AssessionType)e.Row.Cells["AssessionType"].Value)
            {
                case AssessionType.LogicalAssessed:
                    {
                        for (int i = 0; i < BKKUIndicatorsService.YearsCount; i++)
                        {
                            double Assess = Convert.ToDouble(e.Row.Cells[String.Format("Assess{0}", i)].Value);
                            e.Row.Cells[String.Format("Value{0}", i)].Appearance.BackColor = GetLogicalAssessColor(Assess);
                        }
                        break;
                    }
                case AssessionType.IntervalAssessed:
                    {
                        for (int i = 0; i < BKKUIndicatorsService.YearsCount; i++)
                        {
                            double Assess = Convert.ToDouble(e.Row.Cells[String.Format("Assess{0}", i)].Value);
                            e.Row.Cells[String.Format("Value{0}", i)].Appearance.BackColor = GetIntervalAssessColor(Assess);
                        }                        
                        break;
                    }
                case AssessionType.NotAssessed:
                    {
                        for (int i = 0; i < BKKUIndicatorsService.YearsCount; i++)
                        {
                            e.Row.Cells[String.Format("Value{0}", i)].Appearance.BackColor = Color.Red;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Pass/fail rule: exactly 0 gives green (0,172,77), and any other value gives red.
        /// </summary>
        private Color GetLogicalAssessColor(double assess)
        {
            if (assess == 0)
                return Color.FromArgb(0, 172, 77);
            else 
                return Color.Red;
        }

        /// <summary>
        /// Three-way rule: 0 gives green, 1 gives red, and anything else (for example 2 or 0.5)
        /// gives yellow.
        /// </summary>
        private Color GetIntervalAssessColor(double assess)
        {
            if (assess == 0)
                return Color.FromArgb(0, 172, 77);
            else if (assess == 1)
                return Color.Red;
            else
                return Color.Yellow;
        }

        /// <summary>
        /// Sets column order with a running counter pos. The six fixed columns take positions 0–5,
        /// then each year adds a triplet. With YearsCount 2 and base year B, Value0 sits at 6 with
        /// caption B, Assess0 at 7, FormulaValue0 at 8, and Value1 at 9 with caption B+1.
        /// </summary>
        private void ugeIndicators_OnGridInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            UltraGridBand ugb = e.Layout.Bands[0];
            int pos = 0;
            UltraGridColumn col = ugb.Columns["IndicatorName"];
            col.Header.VisiblePosition = pos++;
            col.Header.Caption = "Индикатор";
            col.Width = 100;
            col = ugb.Columns["Caption"];
            col.Header.VisiblePosition = pos++;
            col.Header.Caption = "Наименование индикатора";
            col.Width = 200;
            col = ugb.Columns["Formula"];
            col.Header.VisiblePosition = pos++;
            col.Header.Caption = String.Empty;
            col.Hidden = true;
            col = ugb.Columns["Comment"];
            col.Header.VisiblePosition = pos++;
            col.Header.Caption = String.Empty;
            col.Hidden = true;
            col = ugb.Columns["AssessCrit"];
            col.Header.VisiblePosition = pos++;
            col.Header.Caption = String.Empty;
            col.Hidden = true;
            col = ugb.Columns["AssessionType"];
            col.Header.VisiblePosition = pos++;
            col.Header.Caption = String.Empty;
            col.Hidden = true;
            // Year headers come from FinSourcePlanningFace.BaseYear, while the calculation call
            // passes FinSourcePlanningNavigation.BaseYear.
            int BaseYear = FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme.FinSourcePlanningFace.BaseYear;

            for (int i = 0; i < BKKUIndicatorsService.YearsCount; i++)
            {
                col = ugb.Columns[String.Format("Value{0}", i)];
                col.Header.VisiblePosition = pos++;
                // Post-increment: the first year column is captioned with BaseYear itself, and
                // each following column with the next year.
                col.Header.Caption = String.Format("{0}", BaseYear++);
                col.Width = 100;
                col = ugb.Columns[String.Format("Assess{0}", i)];
                col.Header.VisiblePosition = pos++;
                col.Header.Caption = String.Empty;
                col.Hidden = true;
                col = ugb.Columns[String.Format("FormulaValue{0}", i)];
                col.Header.VisiblePosition = pos++;
                col.Header.Caption = String.Empty;
                col.Hidden = true;
            }
            // The second band is hidden, so any child rows in the data source are not shown.
            ugb = e.Layout.Bands[1];
            
            ugb.Hidden = true;
        }

        private void ugeIndicators_ToolClick(object sender, ToolClickEventArgs e)
        {
            // Only the calculate button is handled here; other tool keys fall through with no
            // action.
            switch (e.Tool.Key)
            {
                case "btnCalculate":
                    {
                        BKKUIndicatorsView view = (BKKUIndicatorsView)fViewCtrl;
                        FinSourcePlanningNavigation.Instance.Workplace.OperationObj.Text =
                            "Расчет индикаторов...";
                        // The progress operation is stopped in finally, so it ends even when the
                        // calculation throws.
                        FinSourcePlanningNavigation.Instance.Workplace.OperationObj.StartOperation();
                        try
                        {
                            // The editor texts are passed exactly as chosen. An editor whose
                            // dialog was cancelled passes an empty string.
                            view.ugeIndicators.DataSource = BKKUIndicatorsService.CalculateAndAssessIndicators(view.uteVariantIf.Text, view.uteVariantIncome.Text, FinSourcePlanningNavigation.BaseYear.ToString(), view.uteVariantOutcome.Text, FinSourcePlanningNavigation.Instance.CurrentVariantID);
                        }
                        finally
                        {
                            FinSourcePlanningNavigation.Instance.Workplace.OperationObj.StopOperation();
                        }
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Convenience overload that passes false for the income flag.
        /// </summary>
        private string ChooseVariant(string clsKey)
        {
            return ChooseVariant(clsKey, false);
        }

        /// <summary>
        /// Builds a classifier UI for the key, initializes it and loads its data before attaching
        /// it to a modal form. On OK it returns the classifier's OlapName joined by a dot to the
        /// NAME cell of the grid's active row; for OlapName "X" and NAME "Y" that is "X.Y".
        /// Otherwise it returns an empty string.
        /// </summary>
        private string ChooseVariant(string clsKey, bool IsVariantIncome)
        {
            frmModalTemplate frmModal = new frmModalTemplate();
            IClassifier plCls = FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme.Classifiers[clsKey];
            string clsName = plCls.OlapName;
            BaseClsUI uiCls = new DataClsUI(plCls);
            uiCls.Workplace = FinSourcePlanningNavigation.Instance.Workplace;
            uiCls.Initialize();
            uiCls.RefreshAttachedData();
            // Layout stays suspended while the classifier is attached and the controls are
            // customized, and is resumed in finally even if either step throws.
            frmModal.SuspendLayout();
            try
            {
                frmModal.AttachCls(uiCls);
                ComponentCustomizer.CustomizeInfragisticsControls(frmModal);
            }
            finally
            {
                frmModal.ResumeLayout();
            }
            // The workplace window is passed as the dialog owner, so the dialog is modal to it.
            if (frmModal.ShowDialog(uiCls.Workplace.WindowHandle) == DialogResult.OK)
            {
                clsName +=
                    String.Format(".{0}", uiCls.UltraGridExComponent.ugData.ActiveRow.Cells["NAME"].Value);
                return clsName;
            }
            else
                return String.Empty;
            
        }
    }
#endregion
}
