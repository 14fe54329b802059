/*
 * Docked grid of data sources plus a 16x16 image list whose insertion order gives the lock images:
 * index 0 is opened and index 1 is locked.
 */
using Garvefen.FM.Client.ViewObjects.BaseViewObject;

namespace Garvefen.FM.Client.ViewObjects.DataSourcesUI
{
    /// <summary>
    /// Представление списка источников данных: грид и картинки состояния блокировки
    /// (0 - источник открыт, 1 - закрыт).
    /// </summary>
    internal class DataSourcesView : BaseView
    {
        private System.ComponentModel.IContainer components;
        internal Garvefen.FM.Client.Components.UltraGridEx ugeSources;
        internal System.Windows.Forms.ImageList ilImages;

        public DataSourcesView()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // ilImages was created with this container, so disposing the container also releases
            // the image list.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ugeSources = new Garvefen.FM.Client.Components.UltraGridEx();
            this.ilImages = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // ugeSources
            // 
            this.ugeSources.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugeSources.Location = new System.Drawing.Point(0, 0);
            this.ugeSources.Name = "ugeSources";
            this.ugeSources.Size = new System.Drawing.Size(800, 500);
            this.ugeSources.TabIndex = 0;
            // 
            // ilImages
            // 
            this.ilImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.ilImages.ImageSize = new System.Drawing.Size(16, 16);
            this.ilImages.Images.Add(Properties.Resources.SourceOpened);
            this.ilImages.Images.Add(Properties.Resources.SourceLocked);
            // 
            // DataSourcesView
            // 
            this.Controls.Add(this.ugeSources);
            this.Name = "DataSourcesView";
            this.Size = new System.Drawing.Size(800, 500);
            this.ResumeLayout(false);
        }
    }
}
