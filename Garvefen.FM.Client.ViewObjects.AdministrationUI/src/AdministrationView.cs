/*
 * A Windows Forms view, built on BaseView, that lays out an administration screen without loading
 * any data itself. A horizontal split container places the ugeAllList grid in its upper panel and
 * a four-tab control in its lower panel, and each tab holds one more grid. The grids and the tab
 * control are public fields, so code outside this class is what fills and drives them. The image
 * lists are filled from the class's resource file.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.DirectoryServices;

using Garvefen.FM;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.Common;

using Garvefen.FM.Client.ViewObjects.BaseViewObject;

using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Workplace;
using Garvefen.FM.Client.Components;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win;
using Infragistics.Win.UltraWinExplorerBar;

namespace Garvefen.FM.Client.ViewObjects.AdministrationUI
{
    /// <summary>
    /// Представление
    /// </summary>
    public class AdministrationView : BaseView
    {
        #region Поля и свойства

        #region Свойства
        /// <summary>
        /// Заголовок объекта
        /// </summary>
        public override string Caption
        {
            get
            {
                // The caption is the control's Text, so setting Text also changes the caption this
                // view reports.
                return this.Text;
            }
        }

        #endregion

        #endregion

        #region Конструктор
		
        /// <summary>
        /// Конструктор
        /// </summary>
        public AdministrationView()
        {   
            // The child controls exist only after this call, so any code that touches the grid
            // fields must run after construction.
            InitializeComponent();
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Используемые ресурсы
        /// </summary>
        /// <param name="disposing">освобождать managed-ресурсы</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit dispose. It owns the two
            // image lists, which were created with it.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Методы
        #region Методы компонента
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinTabControl.UltraTab tbMembership = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab tbAssignedPermissions = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab tbGroupsPermissions = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab tbUsersPermissions = new Infragistics.Win.UltraWinTabControl.UltraTab();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdministrationView));
            this.ultraTabPageControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ugeMembership = new Garvefen.FM.Client.Components.UltraGridEx();
            this.ultraTabPageControl2 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ugeAssignedPermissions = new Garvefen.FM.Client.Components.UltraGridEx();
            this.ultraTabPageControl4 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ugeGroupsPermissions = new Garvefen.FM.Client.Components.UltraGridEx();
            this.ultraTabPageControl3 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ugeUsersPermissions = new Garvefen.FM.Client.Components.UltraGridEx();
            this.spcTemplate = new System.Windows.Forms.SplitContainer();
            this.ugeAllList = new Garvefen.FM.Client.Components.UltraGridEx();
            this.utcPages = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.ultraTabSharedControlsPage2 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.il = new System.Windows.Forms.ImageList(this.components);
            this.ilLittle = new System.Windows.Forms.ImageList(this.components);
            this.ultraTabPageControl1.SuspendLayout();
            this.ultraTabPageControl2.SuspendLayout();
            this.ultraTabPageControl4.SuspendLayout();
            this.ultraTabPageControl3.SuspendLayout();
            this.spcTemplate.Panel1.SuspendLayout();
            this.spcTemplate.Panel2.SuspendLayout();
            this.spcTemplate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.utcPages)).BeginInit();
            this.utcPages.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraTabPageControl1
            // 
            this.ultraTabPageControl1.Controls.Add(this.ugeMembership);
            this.ultraTabPageControl1.Location = new System.Drawing.Point(1, 20);
            this.ultraTabPageControl1.Name = "ultraTabPageControl1";
            this.ultraTabPageControl1.Size = new System.Drawing.Size(645, 246);
            // 
            // ugeMembership
            // 
            this.ugeMembership.AllowAddNewRecords = true;
            this.ugeMembership.AllowClearTable = true;
            this.ugeMembership.Cursor = System.Windows.Forms.Cursors.Default;
            this.ugeMembership.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugeMembership.ExportImportToolbarVisible = false;
            this.ugeMembership.InDebugMode = false;
            this.ugeMembership.Location = new System.Drawing.Point(0, 0);
            this.ugeMembership.MaxCalendarDate = new System.DateTime(((long)(0)));
            this.ugeMembership.MinCalendarDate = new System.DateTime(((long)(0)));
            this.ugeMembership.Name = "ugeMembership";
            this.ugeMembership.SaveLoadFileName = "";
            this.ugeMembership.ServerFilterEnabled = false;
            this.ugeMembership.SingleBandLevelName = "";
            this.ugeMembership.Size = new System.Drawing.Size(645, 246);
            this.ugeMembership.sortColumnName = "";
            this.ugeMembership.StateRowEnable = false;
            this.ugeMembership.TabIndex = 1;
            // 
            // ultraTabPageControl2
            // 
            this.ultraTabPageControl2.Controls.Add(this.ugeAssignedPermissions);
            this.ultraTabPageControl2.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl2.Name = "ultraTabPageControl2";
            this.ultraTabPageControl2.Size = new System.Drawing.Size(645, 246);
            // 
            // ugeAssignedPermissions
            // 
            this.ugeAssignedPermissions.AllowAddNewRecords = true;
            this.ugeAssignedPermissions.AllowClearTable = true;
            this.ugeAssignedPermissions.Cursor = System.Windows.Forms.Cursors.Default;
            this.ugeAssignedPermissions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugeAssignedPermissions.ExportImportToolbarVisible = false;
            this.ugeAssignedPermissions.InDebugMode = false;
            this.ugeAssignedPermissions.Location = new System.Drawing.Point(0, 0);
            this.ugeAssignedPermissions.MaxCalendarDate = new System.DateTime(((long)(0)));
            this.ugeAssignedPermissions.MinCalendarDate = new System.DateTime(((long)(0)));
            this.ugeAssignedPermissions.Name = "ugeAssignedPermissions";
            this.ugeAssignedPermissions.SaveLoadFileName = "";
            this.ugeAssignedPermissions.ServerFilterEnabled = false;
            this.ugeAssignedPermissions.SingleBandLevelName = "";
            this.ugeAssignedPermissions.Size = new System.Drawing.Size(645, 246);
            this.ugeAssignedPermissions.sortColumnName = "";
            this.ugeAssignedPermissions.StateRowEnable = false;
            this.ugeAssignedPermissions.TabIndex = 1;
            // 
            // ultraTabPageControl4
            // 
            this.ultraTabPageControl4.Controls.Add(this.ugeGroupsPermissions);
            this.ultraTabPageControl4.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl4.Name = "ultraTabPageControl4";
            this.ultraTabPageControl4.Size = new System.Drawing.Size(645, 246);
            // 
            // ugeGroupsPermissions
            // 
            this.ugeGroupsPermissions.AllowAddNewRecords = true;
            this.ugeGroupsPermissions.AllowClearTable = true;
            this.ugeGroupsPermissions.Cursor = System.Windows.Forms.Cursors.Default;
            this.ugeGroupsPermissions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugeGroupsPermissions.ExportImportToolbarVisible = false;
            this.ugeGroupsPermissions.InDebugMode = false;
            this.ugeGroupsPermissions.Location = new System.Drawing.Point(0, 0);
            this.ugeGroupsPermissions.MaxCalendarDate = new System.DateTime(((long)(0)));
            this.ugeGroupsPermissions.MinCalendarDate = new System.DateTime(((long)(0)));
            this.ugeGroupsPermissions.Name = "ugeGroupsPermissions";
            this.ugeGroupsPermissions.SaveLoadFileName = "";
            this.ugeGroupsPermissions.ServerFilterEnabled = false;
            this.ugeGroupsPermissions.SingleBandLevelName = "Добавить запись...";
            this.ugeGroupsPermissions.Size = new System.Drawing.Size(645, 246);
            this.ugeGroupsPermissions.sortColumnName = "";
            this.ugeGroupsPermissions.StateRowEnable = false;
            this.ugeGroupsPermissions.TabIndex = 1;
            // 
            // ultraTabPageControl3
            // 
            this.ultraTabPageControl3.Controls.Add(this.ugeUsersPermissions);
            this.ultraTabPageControl3.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl3.Name = "ultraTabPageControl3";
            this.ultraTabPageControl3.Size = new System.Drawing.Size(645, 246);
            // 
            // ugeUsersPermissions
            // 
            this.ugeUsersPermissions.AllowAddNewRecords = true;
            this.ugeUsersPermissions.AllowClearTable = true;
            this.ugeUsersPermissions.Cursor = System.Windows.Forms.Cursors.Default;
            this.ugeUsersPermissions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugeUsersPermissions.ExportImportToolbarVisible = false;
            this.ugeUsersPermissions.InDebugMode = false;
            this.ugeUsersPermissions.Location = new System.Drawing.Point(0, 0);
            this.ugeUsersPermissions.MaxCalendarDate = new System.DateTime(((long)(0)));
            this.ugeUsersPermissions.MinCalendarDate = new System.DateTime(((long)(0)));
            this.ugeUsersPermissions.Name = "ugeUsersPermissions";
            this.ugeUsersPermissions.SaveLoadFileName = "";
            this.ugeUsersPermissions.ServerFilterEnabled = false;
            this.ugeUsersPermissions.SingleBandLevelName = "Добавить запись...";
            this.ugeUsersPermissions.Size = new System.Drawing.Size(645, 246);
            this.ugeUsersPermissions.sortColumnName = "";
            this.ugeUsersPermissions.StateRowEnable = false;
            this.ugeUsersPermissions.TabIndex = 1;
            // 
            // spcTemplate
            // 
            this.spcTemplate.BackColor = System.Drawing.SystemColors.Control;
            this.spcTemplate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spcTemplate.Location = new System.Drawing.Point(0, 0);
            this.spcTemplate.Name = "spcTemplate";
            this.spcTemplate.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // spcTemplate.Panel1
            // 
            this.spcTemplate.Panel1.Controls.Add(this.ugeAllList);
            // 
            // spcTemplate.Panel2
            // 
            this.spcTemplate.Panel2.Controls.Add(this.utcPages);
            this.spcTemplate.Size = new System.Drawing.Size(647, 514);
            this.spcTemplate.SplitterDistance = 243;
            this.spcTemplate.TabIndex = 0;
            // 
            // ugeAllList
            // 
            this.ugeAllList.AllowAddNewRecords = true;
            this.ugeAllList.AllowClearTable = true;
            this.ugeAllList.BackColor = System.Drawing.SystemColors.Control;
            this.ugeAllList.Cursor = System.Windows.Forms.Cursors.Default;
            this.ugeAllList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugeAllList.ExportImportToolbarVisible = false;
            this.ugeAllList.InDebugMode = false;
            this.ugeAllList.Location = new System.Drawing.Point(0, 0);
            this.ugeAllList.MaxCalendarDate = new System.DateTime(((long)(0)));
            this.ugeAllList.MinCalendarDate = new System.DateTime(((long)(0)));
            this.ugeAllList.Name = "ugeAllList";
            this.ugeAllList.SaveLoadFileName = "";
            this.ugeAllList.ServerFilterEnabled = false;
            this.ugeAllList.SingleBandLevelName = "";
            this.ugeAllList.Size = new System.Drawing.Size(647, 243);
            this.ugeAllList.sortColumnName = "";
            this.ugeAllList.StateRowEnable = false;
            this.ugeAllList.TabIndex = 0;
            // 
            // utcPages
            // 
            this.utcPages.BackColor = System.Drawing.SystemColors.Control;
            this.utcPages.Controls.Add(this.ultraTabSharedControlsPage1);
            this.utcPages.Controls.Add(this.ultraTabSharedControlsPage2);
            this.utcPages.Controls.Add(this.ultraTabPageControl1);
            this.utcPages.Controls.Add(this.ultraTabPageControl2);
            this.utcPages.Controls.Add(this.ultraTabPageControl3);
            this.utcPages.Controls.Add(this.ultraTabPageControl4);
            this.utcPages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.utcPages.Location = new System.Drawing.Point(0, 0);
            this.utcPages.Name = "utcPages";
            this.utcPages.SharedControlsPage = this.ultraTabSharedControlsPage1;
            this.utcPages.Size = new System.Drawing.Size(647, 267);
            this.utcPages.Style = Infragistics.Win.UltraWinTabControl.UltraTabControlStyle.Excel;
            this.utcPages.TabIndex = 1;
            tbMembership.Key = "tbMembership";
            tbMembership.TabPage = this.ultraTabPageControl1;
            tbAssignedPermissions.Key = "tbAssignedPermissions";
            tbAssignedPermissions.TabPage = this.ultraTabPageControl2;
            tbGroupsPermissions.Key = "tbGroupsPermissions";
            tbGroupsPermissions.TabPage = this.ultraTabPageControl4;
            tbUsersPermissions.Key = "tbUsersPermissions";
            tbUsersPermissions.TabPage = this.ultraTabPageControl3;
            this.utcPages.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            tbMembership,
            tbAssignedPermissions,
            tbGroupsPermissions,
            tbUsersPermissions});
            // 
            // ultraTabSharedControlsPage1
            // 
            this.ultraTabSharedControlsPage1.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            this.ultraTabSharedControlsPage1.Size = new System.Drawing.Size(645, 246);
            // 
            // ultraTabSharedControlsPage2
            // 
            this.ultraTabSharedControlsPage2.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabSharedControlsPage2.Name = "ultraTabSharedControlsPage2";
            this.ultraTabSharedControlsPage2.Size = new System.Drawing.Size(584, 239);
            // 
            // il
            // 
            this.il.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("il.ImageStream")));
            this.il.TransparentColor = System.Drawing.Color.Magenta;
            this.il.Images.SetKeyName(0, "AddUser.bmp");
            this.il.Images.SetKeyName(1, "ChangePassword.bmp");
            this.il.Images.SetKeyName(2, "Block session.bmp");
            this.il.Images.SetKeyName(3, "Check.bmp");
            this.il.Images.SetKeyName(4, "RedCross.bmp");
            // 
            // ilLittle
            // 
            this.ilLittle.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilLittle.ImageStream")));
            this.ilLittle.TransparentColor = System.Drawing.Color.Magenta;
            this.ilLittle.Images.SetKeyName(0, "ChangePassword2.bmp");
            this.ilLittle.Images.SetKeyName(1, "3points.bmp");
            // 
            // AdministrationView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.spcTemplate);
            this.Name = "AdministrationView";
            this.Size = new System.Drawing.Size(647, 514);
            this.ultraTabPageControl1.ResumeLayout(false);
            this.ultraTabPageControl2.ResumeLayout(false);
            this.ultraTabPageControl4.ResumeLayout(false);
            this.ultraTabPageControl3.ResumeLayout(false);
            this.spcTemplate.Panel1.ResumeLayout(false);
            this.spcTemplate.Panel2.ResumeLayout(false);
            this.spcTemplate.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.utcPages)).EndInit();
            this.utcPages.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
        #endregion
        #endregion

        #region Объявления

        private System.ComponentModel.IContainer components;
        public Infragistics.Win.UltraWinTabControl.UltraTabControl utcPages;
        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage2;
        /// <summary>
        /// Tab order does not follow these numbers: page 4 holds the groups grid and is the third
        /// tab, while page 3 holds the users grid and is the fourth.
        /// </summary>
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl1;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl2;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl3;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl4;
        /// <summary>
        /// ugeAllList sits in the upper split panel. The other four grids sit one to a tab.
        /// </summary>
        public Garvefen.FM.Client.Components.UltraGridEx ugeAllList;
        public Garvefen.FM.Client.Components.UltraGridEx ugeMembership;
        public Garvefen.FM.Client.Components.UltraGridEx ugeAssignedPermissions;
        public Garvefen.FM.Client.Components.UltraGridEx ugeUsersPermissions;
        public Garvefen.FM.Client.Components.UltraGridEx ugeGroupsPermissions;
        internal System.Windows.Forms.SplitContainer spcTemplate;
        /// <summary>
        /// il holds five images keyed by bitmap file name, and ilLittle holds two.
        /// </summary>
        internal System.Windows.Forms.ImageList il;
        internal System.Windows.Forms.ImageList ilLittle;
        #endregion
    }
}
