namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    partial class FinSourcePlanningNavigation
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Panel pnlVariant;
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup8 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem34 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup7 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem37 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup2 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem13 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem32 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup3 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem1 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem27 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup23 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem25 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem26 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup24 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem2 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem14 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem10 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup1 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem11 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem12 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem9 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem18 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem45 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem46 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup28 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("utbReports");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool pmReports = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("pmReports");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("pmReports");
            Infragistics.Win.Appearance appearance30 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("btnFactDebts");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("btnExpireDebts");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FinSourcePlanningNavigation));
            this.lblVariantComment = new Infragistics.Win.Misc.UltraLabel();
            this.lblVariantYears = new Infragistics.Win.Misc.UltraLabel();
            this.lblVariantCodeName = new Infragistics.Win.Misc.UltraLabel();
            this.btnSelectVariant = new Infragistics.Win.Misc.UltraButton();
            this.ultraExplorerBar = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar();
            this.BaseNavigationCtrl_Fill_Panel = new System.Windows.Forms.Panel();
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.ultraToolbarsManager = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this.il = new System.Windows.Forms.ImageList(this.components);
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            pnlVariant = new System.Windows.Forms.Panel();

            pnlVariant.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraExplorerBar)).BeginInit();
            this.BaseNavigationCtrl_Fill_Panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlVariant
            // 
            pnlVariant.BackColor = System.Drawing.SystemColors.Window;
            pnlVariant.Controls.Add(this.lblVariantComment);
            pnlVariant.Controls.Add(this.lblVariantYears);
            pnlVariant.Controls.Add(this.lblVariantCodeName);
            pnlVariant.Controls.Add(this.btnSelectVariant);
            pnlVariant.Dock = System.Windows.Forms.DockStyle.Bottom;
            pnlVariant.Location = new System.Drawing.Point(0, 338);
            pnlVariant.Name = "pnlVariant";
            pnlVariant.Size = new System.Drawing.Size(231, 111);
            pnlVariant.TabIndex = 1;
            // 
            // lblVariantComment
            // 
            this.lblVariantComment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblVariantComment.Location = new System.Drawing.Point(3, 68);
            this.lblVariantComment.Name = "lblVariantComment";
            this.lblVariantComment.Size = new System.Drawing.Size(225, 40);
            this.lblVariantComment.TabIndex = 4;
            // 
            // lblVariantYears
            // 
            this.lblVariantYears.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblVariantYears.Location = new System.Drawing.Point(3, 50);
            this.lblVariantYears.Name = "lblVariantYears";
            this.lblVariantYears.Size = new System.Drawing.Size(225, 14);
            this.lblVariantYears.TabIndex = 2;
            // 
            // lblVariantCodeName
            // 
            this.lblVariantCodeName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblVariantCodeName.Location = new System.Drawing.Point(3, 32);
            this.lblVariantCodeName.Name = "lblVariantCodeName";
            this.lblVariantCodeName.Size = new System.Drawing.Size(225, 14);
            this.lblVariantCodeName.TabIndex = 1;
            // 
            // btnSelectVariant
            // 
            this.btnSelectVariant.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            appearance18.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnSelectVariant.Appearance = appearance18;
            this.btnSelectVariant.Location = new System.Drawing.Point(3, 3);
            this.btnSelectVariant.Name = "btnSelectVariant";
            this.btnSelectVariant.Size = new System.Drawing.Size(225, 23);
            this.btnSelectVariant.TabIndex = 0;
            this.btnSelectVariant.Text = "Выбрать вариант";
            // 
            // ultraExplorerBar
            // 
            this.ultraExplorerBar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraExplorerBar.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            ultraExplorerBarItem34.Key = "27a49ecd-e9e7-49bc-bec7-c3fd83a10522_if";
            ultraExplorerBarItem34.Text = "Средства от продажи акций";
            ultraExplorerBarGroup8.Items.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem[] {
            ultraExplorerBarItem34});
            ultraExplorerBarGroup8.Settings.HeaderVisible = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup8.Text = "Средства от продажи акций";
            ultraExplorerBarItem37.Key = "799c95c4-1816-45dc-8faf-1326767c0a98_if";
            ultraExplorerBarItem37.Text = "Ценные бумаги";
            ultraExplorerBarGroup7.Items.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem[] {
            ultraExplorerBarItem37});
            ultraExplorerBarGroup7.Settings.HeaderVisible = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup7.Text = "Ценные бумаги";
            ultraExplorerBarItem13.Key = "042556fd-89a9-4b44-bc3e-2e645560a6bf_if";
            ultraExplorerBarItem13.Text = "Гарантии";
            ultraExplorerBarItem32.Key = "8085e515-d224-4725-ada9-855d9d83bb8c";
            ultraExplorerBarItem32.Text = "Гарантии полученные";
            ultraExplorerBarItem32.Visible = false;
            ultraExplorerBarGroup2.Items.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem[] {
            ultraExplorerBarItem13,
            ultraExplorerBarItem32});
            ultraExplorerBarGroup2.Settings.HeaderVisible = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup2.Text = "Гарантии";
            ultraExplorerBarItem1.Key = "d3a9668b-0a65-4a6a-bca6-090768c822d0_Org_if";
            ultraExplorerBarItem1.Text = "Кредиты от кредитных организаций";
            ultraExplorerBarItem27.Key = "d3a9668b-0a65-4a6a-bca6-090768c822d0_Bud_if";
            ultraExplorerBarItem27.Text = "Бюджетные кредиты";
            ultraExplorerBarGroup3.Items.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem[] {
            ultraExplorerBarItem1,
            ultraExplorerBarItem27});
            ultraExplorerBarGroup3.Text = "Кредиты полученные";
            ultraExplorerBarItem25.Key = "fb029d1d-e648-46b4-8a1f-bff21ea0fbf5_Bud_if";
            ultraExplorerBarItem25.Text = "Бюджетные кредиты другим бюджетам";
            ultraExplorerBarItem26.Key = "fb029d1d-e648-46b4-8a1f-bff21ea0fbf5_Org_if";
            ultraExplorerBarItem26.Text = "Бюджетные кредиты юридическим лицам";
            ultraExplorerBarGroup23.Items.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem[] {
            ultraExplorerBarItem25,
            ultraExplorerBarItem26});
            ultraExplorerBarGroup23.Text = "Кредиты предоставленные";
            ultraExplorerBarItem2.Key = "Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalPlanningOperations.Plann" +
                "ingOperationsUI";
            ultraExplorerBarItem2.Text = "Размещение займа";
            ultraExplorerBarItem14.Key = "Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations.Redemption." +
                "RedemptionUI";
            ultraExplorerBarItem14.Text = "Выкуп облигаций";
            ultraExplorerBarItem10.Key = "Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations.LoanToCredi" +
                "t.LoanToCreditUI";
            ultraExplorerBarItem10.Text = "Замена займа на кредит";
            ultraExplorerBarGroup24.Items.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem[] {
            ultraExplorerBarItem2,
            ultraExplorerBarItem14,
            ultraExplorerBarItem10});
            ultraExplorerBarGroup24.Text = "Планирование операций с ЦБ";
            ultraExplorerBarItem11.Key = "Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.BKKUIndicatorsUI";
            ultraExplorerBarItem11.Text = "Оценка проекта бюджета";
            ultraExplorerBarItem12.Key = "Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.DDEIndicatorsUI";
            ultraExplorerBarItem12.Text = "ДДЕ";
            ultraExplorerBarItem9.Key = "1a8df258-af45-45fd-a3bb-9820d9401f59_if";
            ultraExplorerBarItem9.Text = "Расчет остатков средств бюджета";
            ultraExplorerBarItem18.Key = "47d09e3f-c5b1-4a73-80cc-3a222ab8fe30_if";
            ultraExplorerBarItem18.Text = "Определение объема заимствований";
            ultraExplorerBarItem45.Key = "4c605776-b478-4a18-bc9a-28c82ff34186_if";
            ultraExplorerBarItem45.Text = "Оценка расходов на обслуживание";
            ultraExplorerBarItem46.Key = "d108b2dc-4725-4d98-88f1-2c3db453c6ff_if";
            ultraExplorerBarItem46.Text = "Предельные значения долга";
            ultraExplorerBarGroup1.Items.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem[] {
            ultraExplorerBarItem11,
            ultraExplorerBarItem12,
            ultraExplorerBarItem9,
            ultraExplorerBarItem18,
            ultraExplorerBarItem45,
            ultraExplorerBarItem46});
            ultraExplorerBarGroup1.Key = "MainGroup";
            ultraExplorerBarGroup1.Settings.AllowDrag = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup1.Settings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup1.Settings.AllowItemDrop = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup1.Settings.HeaderVisible = Infragistics.Win.DefaultableBoolean.True;
            ultraExplorerBarGroup1.Text = "Расчеты";
            ultraExplorerBarGroup28.Expanded = false;
            ultraExplorerBarGroup28.Text = "Справочники";
            this.ultraExplorerBar.Groups.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup[] {
            ultraExplorerBarGroup8,
            ultraExplorerBarGroup7,
            ultraExplorerBarGroup2,
            ultraExplorerBarGroup3,
            ultraExplorerBarGroup23,
            ultraExplorerBarGroup24,
            ultraExplorerBarGroup1,
            ultraExplorerBarGroup28});
            this.ultraExplorerBar.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ultraExplorerBar.Location = new System.Drawing.Point(0, 0);
            this.ultraExplorerBar.Name = "ultraExplorerBar";
            this.ultraExplorerBar.ShowDefaultContextMenu = false;
            this.ultraExplorerBar.Size = new System.Drawing.Size(231, 332);
            this.ultraExplorerBar.Style = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarStyle.VisualStudio2005Toolbox;
            this.ultraExplorerBar.TabIndex = 0;
            this.ultraExplorerBar.ViewStyle = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarViewStyle.Office2003;
            // 
            // BaseNavigationCtrl_Fill_Panel
            // 
            this.BaseNavigationCtrl_Fill_Panel.Controls.Add(pnlVariant);
            this.BaseNavigationCtrl_Fill_Panel.Controls.Add(this.ultraExplorerBar);
            this.BaseNavigationCtrl_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
            this.BaseNavigationCtrl_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BaseNavigationCtrl_Fill_Panel.Location = new System.Drawing.Point(0, 23);
            this.BaseNavigationCtrl_Fill_Panel.Name = "BaseNavigationCtrl_Fill_Panel";
            this.BaseNavigationCtrl_Fill_Panel.Size = new System.Drawing.Size(231, 449);
            this.BaseNavigationCtrl_Fill_Panel.TabIndex = 0;
            // 
            // _BaseNavigationCtrl_Toolbars_Dock_Area_Left
            // 
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Left.BackColor = System.Drawing.SystemColors.Control;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 23);
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Left.Name = "_BaseNavigationCtrl_Toolbars_Dock_Area_Left";
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 449);
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager;
            // 
            // ultraToolbarsManager
            // 
            appearance19.BackColor = System.Drawing.SystemColors.Control;
            this.ultraToolbarsManager.Appearance = appearance19;
            this.ultraToolbarsManager.DesignerFlags = 1;
            this.ultraToolbarsManager.DockWithinContainer = this;
            this.ultraToolbarsManager.ImageListSmall = this.il;
            this.ultraToolbarsManager.LockToolbars = true;
            this.ultraToolbarsManager.RightAlignedMenus = Infragistics.Win.DefaultableBoolean.False;
            this.ultraToolbarsManager.RuntimeCustomizationOptions = Infragistics.Win.UltraWinToolbars.RuntimeCustomizationOptions.None;
            this.ultraToolbarsManager.ShowFullMenusDelay = 500;
            this.ultraToolbarsManager.ShowQuickCustomizeButton = false;
            ultraToolbar1.DockedColumn = 0;
            ultraToolbar1.DockedRow = 0;
            ultraToolbar1.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            pmReports});
            ultraToolbar1.Text = "utbReports";
            this.ultraToolbarsManager.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            ultraToolbar1});
            appearance30.Image = "reports.bmp";
            popupMenuTool1.SharedPropsInternal.AppearancesSmall.Appearance = appearance30;
            popupMenuTool1.SharedPropsInternal.Caption = "Отчеты по договорам";
            popupMenuTool1.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageOnlyOnToolbars;
            buttonTool1.SharedPropsInternal.Caption = "Фактическая задолженность по кредитам";
            buttonTool2.SharedPropsInternal.Caption = "Просроченная задолженность по кредитам";
            this.ultraToolbarsManager.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            popupMenuTool1,
            buttonTool1,
            buttonTool2});
            // 
            // il
            // 
            this.il.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("il.ImageStream")));
            this.il.TransparentColor = System.Drawing.Color.Magenta;
            this.il.Images.SetKeyName(0, "reports.bmp");
            // 
            // _BaseNavigationCtrl_Toolbars_Dock_Area_Right
            // 
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Right.BackColor = System.Drawing.SystemColors.Control;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(231, 23);
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Right.Name = "_BaseNavigationCtrl_Toolbars_Dock_Area_Right";
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 449);
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager;
            // 
            // _BaseNavigationCtrl_Toolbars_Dock_Area_Top
            // 
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Top.BackColor = System.Drawing.SystemColors.Control;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Top.Name = "_BaseNavigationCtrl_Toolbars_Dock_Area_Top";
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(231, 23);
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager;
            // 
            // _BaseNavigationCtrl_Toolbars_Dock_Area_Bottom
            // 
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.SystemColors.Control;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 472);
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Bottom.Name = "_BaseNavigationCtrl_Toolbars_Dock_Area_Bottom";
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(231, 0);
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager;
            // 
            // FinSourcePlanningNavigation
            // 
            this.Controls.Add(this.BaseNavigationCtrl_Fill_Panel);
            this.Controls.Add(this._BaseNavigationCtrl_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._BaseNavigationCtrl_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._BaseNavigationCtrl_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._BaseNavigationCtrl_Toolbars_Dock_Area_Bottom);
            this.Name = "FinSourcePlanningNavigation";
            this.Size = new System.Drawing.Size(231, 472);
            pnlVariant.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraExplorerBar)).EndInit();
            this.BaseNavigationCtrl_Fill_Panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraToolbarsManager;
        private System.Windows.Forms.Panel BaseNavigationCtrl_Fill_Panel;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _BaseNavigationCtrl_Toolbars_Dock_Area_Left;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _BaseNavigationCtrl_Toolbars_Dock_Area_Right;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _BaseNavigationCtrl_Toolbars_Dock_Area_Top;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _BaseNavigationCtrl_Toolbars_Dock_Area_Bottom;
        private System.Windows.Forms.ImageList il;
        internal Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar ultraExplorerBar;
        private Infragistics.Win.Misc.UltraButton btnSelectVariant;
        private Infragistics.Win.Misc.UltraLabel lblVariantComment;
        private Infragistics.Win.Misc.UltraLabel lblVariantYears;
        private Infragistics.Win.Misc.UltraLabel lblVariantCodeName;
    }
}
