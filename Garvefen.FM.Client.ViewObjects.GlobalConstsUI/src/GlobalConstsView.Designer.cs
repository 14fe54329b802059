namespace Garvefen.FM.Client.ViewObjects.GlobalConstsUI
{
    partial class GlobalConstsView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GlobalConstsView));
            this.uexConsts = new Garvefen.FM.Client.Components.UltraGridEx();
            this.cmsAudit = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.аудитToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsAudit.SuspendLayout();
            this.SuspendLayout();
            // 
            // uexConsts
            // 
            this.uexConsts.AllowAddNewRecords = true;
            this.uexConsts.AllowClearTable = true;
            this.uexConsts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uexConsts.InDebugMode = false;
            this.uexConsts.LoadMenuVisible = false;
            this.uexConsts.Location = new System.Drawing.Point(0, 0);
            this.uexConsts.MaxCalendarDate = new System.DateTime(((long)(0)));
            this.uexConsts.MinCalendarDate = new System.DateTime(((long)(0)));
            this.uexConsts.Name = "uexConsts";
            this.uexConsts.SaveLoadFileName = "";
            this.uexConsts.SaveMenuVisible = true;
            this.uexConsts.ServerFilterEnabled = false;
            this.uexConsts.SingleBandLevelName = "Добавить запись...";
            this.uexConsts.Size = new System.Drawing.Size(588, 536);
            this.uexConsts.sortColumnName = "";
            this.uexConsts.StateRowEnable = false;
            this.uexConsts.TabIndex = 0;
            // 
            // cmsAudit
            // 
            this.cmsAudit.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.аудитToolStripMenuItem});
            this.cmsAudit.Name = "cmsAudit";
            this.cmsAudit.Size = new System.Drawing.Size(184, 26);
            // 
            // аудитToolStripMenuItem
            // 
            this.аудитToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("аудитToolStripMenuItem.Image")));
            this.аудитToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.аудитToolStripMenuItem.Name = "аудитToolStripMenuItem";
            this.аудитToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
            this.аудитToolStripMenuItem.Text = "История изменений";
            // 
            // GlobalConstsView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uexConsts);
            this.Name = "GlobalConstsView";
            this.cmsAudit.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        internal Garvefen.FM.Client.Components.UltraGridEx uexConsts;
        internal System.Windows.Forms.ContextMenuStrip cmsAudit;
        internal System.Windows.Forms.ToolStripMenuItem аудитToolStripMenuItem;
    }
}
