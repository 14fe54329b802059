/*
 * Holds a variant choice (variant id, source id, caption) in an immutable event-args class, and
 * lays out a WinForms view for budget project assessment. The view docks a 100-pixel top panel
 * with three read-only text editors, each labelled and fitted with a bold "..." button, above a
 * horizontal split with the indicators grid on top and a read-only multiline info box below. The
 * editors, grid and info box are public fields, and this class attaches no handlers to them.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Infragistics.Win.UltraWinEditors;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    /// <summary>
    /// Обработчик события выбора варианта для какой-либо роли
    /// </summary>
    public class VariantChangeEventHandler : EventArgs
    {        
        /// <summary>
        /// Stored as given with no range check, so zero or negative ids pass through unchanged.
        /// </summary>
        private int variantId;
        private string variantCaption;
        private int sourceId;

        /// <summary>
        /// Argument order is variant, source, caption, which differs from the field order, so
        /// callers must pass the source id second.
        /// </summary>
        public VariantChangeEventHandler(
            int variantId, 
            int sourceId,
            string variantCaption
            )
        {
            this.variantId = variantId;
            this.variantCaption = variantCaption;
            this.sourceId = sourceId;
        }

        /// <summary>
        /// All three values are fixed at construction and have no setters.
        /// </summary>
        public int VariantID
        {
            get { return variantId; }
        }

        public string VariantCaption
        {
            get { return variantCaption; }
        }

        public int SourceID
        {
            get { return sourceId; }
        }        
    }

    public class BKKUIndicatorsView : BaseView
    {
        private IContainer components;
        private Panel pnChooseVariant;
        private SplitContainer scIndicatorsResults;
        /// <summary>
        /// The split sits at 424 of 561 pixels, so with the splitter in between this box gets the
        /// remaining 133 pixels.
        /// </summary>
        public TextBox tbIndicatorInfo;
        public UltraGridEx ugeIndicators;
        private Label lbVariantOutcome;
        private Label lbVariantIncome;
        private Label lbVAriandIF;
        /// <summary>
        /// ReadOnly blocks typing, so the text changes only when code assigns it.
        /// </summary>
        public UltraTextEditor uteVariantIf;
        public UltraTextEditor uteVariantIncome;
        public UltraTextEditor uteVariantOutcome;

        public BKKUIndicatorsView()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because ugeIndicators is created there.
            Common.InfragisticComponentsCustomize.CustomizeUltraGridParams(ugeIndicators._ugData);
        }

        /// <summary>
        /// Заголовок грида
        /// </summary>
        public override string Text
        {
            // Only the getter is overridden, so assigning Text does not change this caption.
            get
            {
                return @"Оценка проекта бюджета";
            }
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so this check is what keeps Dispose
            // from hitting a null reference.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Runs on both paths, so BaseView's cleanup happens whether or not components existed.
            base.Dispose(disposing);
        }

        /// <summary>
        /// scIndicatorsResults is added before pnChooseVariant so the Fill dock takes only the
        /// space below the Top-docked panel.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearanceVariantIf = new Infragistics.Win.Appearance();
            EditorButton editorButtonVariantIf = new EditorButton();
            Infragistics.Win.Appearance appearanceButtonVariantIf = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearanceVariantIncome = new Infragistics.Win.Appearance();
            EditorButton editorButtonVariantIncome = new EditorButton();
            Infragistics.Win.Appearance appearanceButtonVariantIncome = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearanceVariantOutcome = new Infragistics.Win.Appearance();
            EditorButton editorButtonVariantOutcome = new EditorButton();
            Infragistics.Win.Appearance appearanceButtonVariantOutcome = new Infragistics.Win.Appearance();
            this.pnChooseVariant = new Panel();
            this.lbVariantOutcome = new Label();
            this.lbVariantIncome = new Label();
            this.lbVAriandIF = new Label();
            this.scIndicatorsResults = new SplitContainer();
            this.ugeIndicators = new UltraGridEx();
            this.tbIndicatorInfo = new TextBox();
            this.uteVariantIf = new UltraTextEditor();
            this.uteVariantIncome = new UltraTextEditor();
            this.uteVariantOutcome = new UltraTextEditor();
            this.pnChooseVariant.SuspendLayout();
            this.scIndicatorsResults.Panel1.SuspendLayout();
            this.scIndicatorsResults.Panel2.SuspendLayout();
            this.scIndicatorsResults.SuspendLayout();
            ((ISupportInitialize)(this.uteVariantIf)).BeginInit();
            ((ISupportInitialize)(this.uteVariantIncome)).BeginInit();
            ((ISupportInitialize)(this.uteVariantOutcome)).BeginInit();
            this.SuspendLayout();
            // 
            // pnChooseVariant
            // 
            this.pnChooseVariant.Controls.Add(this.uteVariantOutcome);
            this.pnChooseVariant.Controls.Add(this.uteVariantIncome);
            this.pnChooseVariant.Controls.Add(this.uteVariantIf);
            this.pnChooseVariant.Controls.Add(this.lbVariantOutcome);
            this.pnChooseVariant.Controls.Add(this.lbVariantIncome);
            this.pnChooseVariant.Controls.Add(this.lbVAriandIF);
            this.pnChooseVariant.Dock = DockStyle.Top;
            this.pnChooseVariant.Location = new System.Drawing.Point(0, 0);
            this.pnChooseVariant.Name = "pnChooseVariant";
            this.pnChooseVariant.Size = new System.Drawing.Size(895, 100);
            this.pnChooseVariant.TabIndex = 0;
            // 
            // lbVariantOutcome
            // 
            this.lbVariantOutcome.AutoSize = true;
            this.lbVariantOutcome.Location = new System.Drawing.Point(22, 66);
            this.lbVariantOutcome.Name = "lbVariantOutcome";
            this.lbVariantOutcome.Size = new System.Drawing.Size(102, 13);
            this.lbVariantOutcome.TabIndex = 2;
            this.lbVariantOutcome.Text = "Вариант расходов:";
            // 
            // lbVariantIncome
            // 
            this.lbVariantIncome.AutoSize = true;
            this.lbVariantIncome.Location = new System.Drawing.Point(22, 41);
            this.lbVariantIncome.Name = "lbVariantIncome";
            this.lbVariantIncome.Size = new System.Drawing.Size(96, 13);
            this.lbVariantIncome.TabIndex = 1;
            this.lbVariantIncome.Text = "Вариант доходов:";
            // 
            // lbVAriandIF
            // 
            this.lbVAriandIF.AutoSize = true;
            this.lbVAriandIF.Location = new System.Drawing.Point(22, 16);
            this.lbVAriandIF.Name = "lbVAriandIF";
            this.lbVAriandIF.Size = new System.Drawing.Size(74, 13);
            this.lbVAriandIF.TabIndex = 0;
            this.lbVAriandIF.Text = "Вариант ИФ:";
            // 
            // scIndicatorsResults
            // 
            this.scIndicatorsResults.Dock = DockStyle.Fill;
            this.scIndicatorsResults.Location = new System.Drawing.Point(0, 100);
            this.scIndicatorsResults.Name = "scIndicatorsResults";
            this.scIndicatorsResults.Orientation = Orientation.Horizontal;
            this.scIndicatorsResults.Panel1.Controls.Add(this.ugeIndicators);
            this.scIndicatorsResults.Panel2.Controls.Add(this.tbIndicatorInfo);
            this.scIndicatorsResults.Size = new System.Drawing.Size(895, 561);
            this.scIndicatorsResults.SplitterDistance = 424;
            this.scIndicatorsResults.TabIndex = 1;
            // 
            // ugeIndicators
            // 
            this.ugeIndicators.AllowAddNewRecords = true;
            this.ugeIndicators.AllowClearTable = true;
            this.ugeIndicators.Dock = DockStyle.Fill;
            this.ugeIndicators.InDebugMode = false;
            this.ugeIndicators.LoadMenuVisible = false;
            this.ugeIndicators.Location = new System.Drawing.Point(0, 0);
            this.ugeIndicators.MaxCalendarDate = new DateTime(((long)(0)));
            this.ugeIndicators.MinCalendarDate = new DateTime(((long)(0)));
            this.ugeIndicators.Name = "ugeIndicators";
            this.ugeIndicators.SaveLoadFileName = "";
            this.ugeIndicators.SaveMenuVisible = false;
            this.ugeIndicators.ServerFilterEnabled = false;
            this.ugeIndicators.SingleBandLevelName = "Добавить запись...";
            this.ugeIndicators.Size = new System.Drawing.Size(895, 424);
            this.ugeIndicators.sortColumnName = "";
            this.ugeIndicators.StateRowEnable = false;
            this.ugeIndicators.TabIndex = 0;
            // 
            // tbIndicatorInfo
            // 
            this.tbIndicatorInfo.BackColor = System.Drawing.SystemColors.Control;
            this.tbIndicatorInfo.BorderStyle = BorderStyle.None;
            this.tbIndicatorInfo.Dock = DockStyle.Fill;
            this.tbIndicatorInfo.Location = new System.Drawing.Point(0, 0);
            this.tbIndicatorInfo.Multiline = true;
            this.tbIndicatorInfo.Name = "tbIndicatorInfo";
            this.tbIndicatorInfo.ReadOnly = true;
            this.tbIndicatorInfo.Size = new System.Drawing.Size(895, 133);
            this.tbIndicatorInfo.TabIndex = 0;
            // 
            // uteVariantIf
            // 
            appearanceVariantIf.BackColor = System.Drawing.SystemColors.Window;
            this.uteVariantIf.Appearance = appearanceVariantIf;
            this.uteVariantIf.BackColor = System.Drawing.SystemColors.Window;
            appearanceButtonVariantIf.FontData.BoldAsString = "True";
            editorButtonVariantIf.Appearance = appearanceButtonVariantIf;
            editorButtonVariantIf.Text = "...";
            this.uteVariantIf.ButtonsRight.Add(editorButtonVariantIf);
            this.uteVariantIf.Location = new System.Drawing.Point(152, 12);
            this.uteVariantIf.Name = "uteVariantIf";
            this.uteVariantIf.ReadOnly = true;
            this.uteVariantIf.Size = new System.Drawing.Size(362, 21);
            this.uteVariantIf.TabIndex = 3;
            // 
            // uteVariantIncome
            // 
            appearanceVariantIncome.BackColor = System.Drawing.SystemColors.Window;
            this.uteVariantIncome.Appearance = appearanceVariantIncome;
            appearanceButtonVariantIncome.FontData.BoldAsString = "True";
            editorButtonVariantIncome.Appearance = appearanceButtonVariantIncome;
            editorButtonVariantIncome.Text = "...";
            this.uteVariantIncome.ButtonsRight.Add(editorButtonVariantIncome);
            this.uteVariantIncome.Location = new System.Drawing.Point(152, 38);
            this.uteVariantIncome.Name = "uteVariantIncome";
            this.uteVariantIncome.ReadOnly = true;
            this.uteVariantIncome.Size = new System.Drawing.Size(362, 21);
            this.uteVariantIncome.TabIndex = 4;
            // 
            // uteVariantOutcome
            // 
            appearanceVariantOutcome.BackColor = System.Drawing.SystemColors.Window;
            this.uteVariantOutcome.Appearance = appearanceVariantOutcome;
            appearanceButtonVariantOutcome.FontData.BoldAsString = "True";
            editorButtonVariantOutcome.Appearance = appearanceButtonVariantOutcome;
            editorButtonVariantOutcome.Text = "...";
            this.uteVariantOutcome.ButtonsRight.Add(editorButtonVariantOutcome);
            this.uteVariantOutcome.Location = new System.Drawing.Point(152, 63);
            this.uteVariantOutcome.Name = "uteVariantOutcome";
            this.uteVariantOutcome.ReadOnly = true;
            this.uteVariantOutcome.Size = new System.Drawing.Size(362, 21);
            this.uteVariantOutcome.TabIndex = 5;
            // 
            // BKKUIndicatorsView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.scIndicatorsResults);
            this.Controls.Add(this.pnChooseVariant);
            this.DoubleBuffered = true;
            this.Name = "BKKUIndicatorsView";
            this.Size = new System.Drawing.Size(895, 661);
            this.pnChooseVariant.ResumeLayout(false);
            this.pnChooseVariant.PerformLayout();
            this.scIndicatorsResults.Panel1.ResumeLayout(false);
            this.scIndicatorsResults.Panel2.ResumeLayout(false);
            this.scIndicatorsResults.Panel2.PerformLayout();
            this.scIndicatorsResults.ResumeLayout(false);
            ((ISupportInitialize)(this.uteVariantIf)).EndInit();
            ((ISupportInitialize)(this.uteVariantIncome)).EndInit();
            ((ISupportInitialize)(this.uteVariantOutcome)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
