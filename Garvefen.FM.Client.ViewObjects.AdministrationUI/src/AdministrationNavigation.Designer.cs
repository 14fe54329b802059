namespace Garvefen.FM.Client.ViewObjects.AdministrationUI
{
    partial class AdministrationNavigation
    {
        /// <summary>
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary>
        /// Метод поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdministrationNavigation));
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("UltraToolbar1");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonToolImport = new Infragistics.Win.UltraWinToolbars.ButtonTool("btnImport");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonToolExport = new Infragistics.Win.UltraWinToolbars.ButtonTool("btnExport");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonToolExportXML = new Infragistics.Win.UltraWinToolbars.ButtonTool("btnExport");
            Infragistics.Win.Appearance appearance = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonToolImportXML = new Infragistics.Win.UltraWinToolbars.ButtonTool("btnImport");
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup5 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem adminGroups = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem adminUsers = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem metadataObjAdmin = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem adminSessions = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup3 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem organizationsAdmin = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem departmentsAdmin = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem taskKindsAdmin = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            this.ilNodes = new System.Windows.Forms.ImageList(this.components);
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.utbExportImport = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.adminExplorerBar = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar();
            ((System.ComponentModel.ISupportInitialize)(this.utbExportImport)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.adminExplorerBar)).BeginInit();
            this.SuspendLayout();
            // 
            // ilNodes
            // 
            this.ilNodes.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilNodes.ImageStream")));
            this.ilNodes.TransparentColor = System.Drawing.Color.White;
            this.ilNodes.Images.SetKeyName(0, "users.bmp");
            this.ilNodes.Images.SetKeyName(1, "User.bmp");
            this.ilNodes.Images.SetKeyName(2, "systemObjects.bmp");
            this.ilNodes.Images.SetKeyName(3, "reference.bmp");
            this.ilNodes.Images.SetKeyName(4, "Usir2.bmp");
            // 
            // _BaseNavigationCtrl_Toolbars_Dock_Area_Left
            // 
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Left.BackColor = System.Drawing.SystemColors.Control;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 27);
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Left.Name = "_BaseNavigationCtrl_Toolbars_Dock_Area_Left";
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 414);
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Left.ToolbarsManager = this.utbExportImport;
            // 
            // utbExportImport
            // 
            appearance2.BackColor = System.Drawing.SystemColors.Control;
            this.utbExportImport.Appearance = appearance2;
            this.utbExportImport.DesignerFlags = 0;
            this.utbExportImport.DockWithinContainer = this;
            this.utbExportImport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.utbExportImport.LockToolbars = true;
            this.utbExportImport.RightAlignedMenus = Infragistics.Win.DefaultableBoolean.False;
            this.utbExportImport.RuntimeCustomizationOptions = Infragistics.Win.UltraWinToolbars.RuntimeCustomizationOptions.None;
            this.utbExportImport.ShowFullMenusDelay = 500;
            this.utbExportImport.ShowQuickCustomizeButton = false;
            ultraToolbar1.DockedColumn = 0;
            ultraToolbar1.DockedRow = 0;
            ultraToolbar1.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonToolImport,
            buttonToolExport});
            ultraToolbar1.Settings.AllowCustomize = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowDockBottom = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowDockLeft = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowDockRight = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowDockTop = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowHiding = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.BorderStyleDocked = Infragistics.Win.UIElementBorderStyle.None;
            ultraToolbar1.Settings.FillEntireRow = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.GrabHandleStyle = Infragistics.Win.UltraWinToolbars.GrabHandleStyle.None;
            ultraToolbar1.Text = "UltraToolbar1";
            this.utbExportImport.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            ultraToolbar1});
            // 
            // buttonToolExportXML
            // 
            appearance.Image = ((object)(resources.GetObject("appearance2.Image")));
            buttonToolExportXML.SharedProps.AppearancesSmall.Appearance = appearance;
            buttonToolExportXML.SharedProps.Caption = "Сохранить в XML";
            // 
            // buttonToolImportXML
            // 
            appearance9.Image = ((object)(resources.GetObject("appearance3.Image")));
            buttonToolImportXML.SharedProps.AppearancesSmall.Appearance = appearance9;
            buttonToolImportXML.SharedProps.Caption = "Загрузить из XML";
            this.utbExportImport.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonToolExportXML,
            buttonToolImportXML});
            // 
            // _BaseNavigationCtrl_Toolbars_Dock_Area_Right
            // 
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Right.BackColor = System.Drawing.SystemColors.Control;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(205, 27);
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Right.Name = "_BaseNavigationCtrl_Toolbars_Dock_Area_Right";
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 414);
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Right.ToolbarsManager = this.utbExportImport;
            // 
            // _BaseNavigationCtrl_Toolbars_Dock_Area_Top
            // 
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Top.BackColor = System.Drawing.SystemColors.Control;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Top.Name = "_BaseNavigationCtrl_Toolbars_Dock_Area_Top";
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(205, 27);
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Top.ToolbarsManager = this.utbExportImport;
            // 
            // _BaseNavigationCtrl_Toolbars_Dock_Area_Bottom
            // 
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.SystemColors.Control;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 441);
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Bottom.Name = "_BaseNavigationCtrl_Toolbars_Dock_Area_Bottom";
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(205, 0);
            this._BaseNavigationCtrl_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.utbExportImport;
            // 
            // adminExplorerBar
            // 
            this.adminExplorerBar.Dock = System.Windows.Forms.DockStyle.Fill;
            adminGroups.Key = "FFA006FE-2303-421a-AF50-125030E0B395";
            appearance5.Image = "users.bmp";
            adminGroups.Settings.AppearancesSmall.Appearance = appearance5;
            adminGroups.Text = "Группы";
            adminUsers.Key = "9DB8F522-0800-44db-A686-C93D9054F98C";
            appearance6.Image = "User.bmp";
            adminUsers.Settings.AppearancesSmall.Appearance = appearance6;
            adminUsers.Text = "Пользователи";
            metadataObjAdmin.Key = "92224422-C6C7-4010-90BE-E34D99B0DA8F";
            appearance7.Image = "systemObjects.bmp";
            metadataObjAdmin.Settings.AppearancesSmall.Appearance = appearance7;
            metadataObjAdmin.Text = "Объекты системы";
            adminSessions.Key = "9522B26F-3543-49f8-BF0C-C20C44FF3698";
            appearance8.Image = "users.bmp";
            adminSessions.Settings.AppearancesSmall.Appearance = appearance8;
            adminSessions.Text = "Сессии";
            ultraExplorerBarGroup5.Items.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem[] {
            adminGroups,
            adminUsers,
            metadataObjAdmin,
            adminSessions});
            ultraExplorerBarGroup5.Key = "Handbooks";
            ultraExplorerBarGroup5.Settings.AllowDrag = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup5.Settings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup5.Settings.AllowItemDrop = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup5.Settings.HeaderVisible = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup5.Text = "";
            ultraExplorerBarGroup3.Expanded = false;
            organizationsAdmin.Key = "D88EED65-54B1-4b07-A233-9025EF8B9697";
            appearance10.Image = "reference.bmp";
            organizationsAdmin.Settings.AppearancesSmall.Appearance = appearance10;
            organizationsAdmin.Text = "Организации";
            departmentsAdmin.Key = "7A7EFFBC-F96C-4a93-B2BD-3F95BC79A2AF";
            appearance11.Image = "reference.bmp";
            departmentsAdmin.Settings.AppearancesSmall.Appearance = appearance11;
            departmentsAdmin.Text = "Отделы";
            taskKindsAdmin.Key = "4DB25563-2039-47e3-A132-92DF6BCD7D79";
            appearance12.Image = "reference.bmp";
            taskKindsAdmin.Settings.AppearancesSmall.Appearance = appearance12;
            taskKindsAdmin.Text = "Виды задач";
            ultraExplorerBarGroup3.Items.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem[] {
            organizationsAdmin,
            departmentsAdmin,
            taskKindsAdmin});
            ultraExplorerBarGroup3.Settings.AllowDrag = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup3.Settings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup3.Settings.AllowItemDrop = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup3.Text = "Справочники";
            this.adminExplorerBar.Groups.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup[] {
            ultraExplorerBarGroup5,
            ultraExplorerBarGroup3});
            this.adminExplorerBar.ImageListSmall = this.ilNodes;
            this.adminExplorerBar.Location = new System.Drawing.Point(0, 27);
            this.adminExplorerBar.Name = "adminExplorerBar";
            this.adminExplorerBar.ShowDefaultContextMenu = false;
            this.adminExplorerBar.Size = new System.Drawing.Size(205, 414);
            this.adminExplorerBar.Style = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarStyle.OutlookNavigationPane;
            this.adminExplorerBar.TabIndex = 7;
            this.adminExplorerBar.ViewStyle = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarViewStyle.VisualStudio2005;
            //
            // AdministrationNavigation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.adminExplorerBar);
            this.Controls.Add(this._BaseNavigationCtrl_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._BaseNavigationCtrl_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._BaseNavigationCtrl_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._BaseNavigationCtrl_Toolbars_Dock_Area_Bottom);
            this.Name = "AdministrationNavigation";
            this.Size = new System.Drawing.Size(205, 441);
            ((System.ComponentModel.ISupportInitialize)(this.utbExportImport)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.adminExplorerBar)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        internal Infragistics.Win.UltraWinToolbars.UltraToolbarsManager utbExportImport;
        private System.Windows.Forms.ImageList ilNodes;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _BaseNavigationCtrl_Toolbars_Dock_Area_Left;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _BaseNavigationCtrl_Toolbars_Dock_Area_Right;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _BaseNavigationCtrl_Toolbars_Dock_Area_Top;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _BaseNavigationCtrl_Toolbars_Dock_Area_Bottom;
        internal Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar adminExplorerBar;
    }
}
