namespace Garvefen.FM.Client.ViewObjects.DataSourcesUI
{
    partial class DataSourcesNavigation
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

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
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup1 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem1 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this.uebDataSources = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar();
            ((System.ComponentModel.ISupportInitialize)(this.uebDataSources)).BeginInit();
            this.SuspendLayout();
            // 
            // uebDataSources
            // 
            this.uebDataSources.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.uebDataSources.Dock = System.Windows.Forms.DockStyle.Fill;
            ultraExplorerBarItem1.Key = dataSourcesKey;
            ultraExplorerBarItem1.Settings.AllowDragCopy = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.None;
            ultraExplorerBarItem1.Settings.AllowDragMove = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.None;
            appearance2.Image = global::Garvefen.FM.Client.ViewObjects.DataSourcesUI.Properties.Resources.pump_DataSources_16;
            ultraExplorerBarItem1.Settings.AppearancesSmall.Appearance = appearance2;
            ultraExplorerBarItem1.Text = "Все источники данных";
            ultraExplorerBarGroup1.Items.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem[] {
            ultraExplorerBarItem1});
            ultraExplorerBarGroup1.Settings.AllowDrag = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup1.Settings.AllowItemDrop = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup1.Settings.HeaderVisible = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup1.Text = "New Group";
            this.uebDataSources.Groups.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup[] {
            ultraExplorerBarGroup1});
            this.uebDataSources.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.uebDataSources.Location = new System.Drawing.Point(0, 0);
            this.uebDataSources.Name = "uebDataSources";
            this.uebDataSources.ShowDefaultContextMenu = false;
            this.uebDataSources.Size = new System.Drawing.Size(216, 472);
            this.uebDataSources.Style = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarStyle.VisualStudio2005Toolbox;
            this.uebDataSources.TabIndex = 0;
            this.uebDataSources.ViewStyle = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarViewStyle.VisualStudio2005;
            // 
            // DataSourcesNavigation
            // 
            this.Controls.Add(this.uebDataSources);
            this.Name = "DataSourcesNavigation";
            ((System.ComponentModel.ISupportInitialize)(this.uebDataSources)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar uebDataSources;
        
        public override void Customize()
        {
            Garvefen.FM.Client.Common.ComponentCustomizer.CustomizeInfragisticsComponents(components);
            base.Customize();
        }
    }
}
