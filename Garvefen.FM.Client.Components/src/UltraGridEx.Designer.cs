namespace Garvefen.FM.Client.Components
{
    partial class UltraGridEx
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
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                _utmMain.Dispose();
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
            this._ugData = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this._utmMain = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager();
            this.SuspendLayout();
            // 
            // _ugData
            // 
            this._ugData.Dock = System.Windows.Forms.DockStyle.Fill;
            this._ugData.Location = new System.Drawing.Point(0, 0);
            this._ugData.Name = "_ugData";
            this._ugData.TabIndex = 0;
            // 
            // UltraGridEx
            // 
            // The grid lies two panels deep (as in its toolbars' docking container): handlers of
            // the grid's events find the tab page that holds the control four parents up.
            System.Windows.Forms.Panel gridArea = new System.Windows.Forms.Panel { Dock = System.Windows.Forms.DockStyle.Fill };
            System.Windows.Forms.Panel gridClient = new System.Windows.Forms.Panel { Dock = System.Windows.Forms.DockStyle.Fill };
            gridClient.Controls.Add(this._ugData);
            gridArea.Controls.Add(gridClient);
            this.Controls.Add(gridArea);
            this.Name = "UltraGridEx";
            this.Size = new System.Drawing.Size(600, 400);
            // 
            // _utmMain
            // 
            this._utmMain.DockWithinContainer = this;
            this.ResumeLayout(false);
        }

        #endregion

        public Infragistics.Win.UltraWinToolbars.UltraToolbarsManager _utmMain;
        public Infragistics.Win.UltraWinGrid.UltraGrid _ugData;
    }
}
