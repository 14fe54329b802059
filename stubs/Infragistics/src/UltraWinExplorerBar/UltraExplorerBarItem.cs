// Stand-in for the Infragistics UltraExplorerBarItem, written for this project.
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinExplorerBar
{
    public class UltraExplorerBarItem
    {
        private bool isChecked;
        private string text;
        private Button button;

        public UltraExplorerBarItem()
        {
            Settings = new UltraExplorerBarItemSettings();
        }

        internal UltraExplorerBarGroup Group { get; set; }

        private UltraExplorerBar Bar
        {
            get { return Group == null ? null : Group.Bar; }
        }

        public string Key { get; set; }

        public string Text
        {
            get { return text; }
            set { text = value; UpdateButton(); }
        }

        public UltraExplorerBarItemSettings Settings { get; private set; }

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (Bar != null)
                    Bar.Rebuild();
            }
        }

        private bool visible = true;

        /// <summary>Checking an item unchecks the bar's checked item; each change raises ItemCheckStateChanged.</summary>
        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                    return;
                UltraExplorerBar bar = Bar;
                if (bar != null && !bar.OnItemCheckStateChanging(this))
                    return;
                if (value && bar != null && bar.CheckedItem != null)
                    bar.CheckedItem.Checked = false;
                isChecked = value;
                if (bar != null)
                    bar.OnItemCheckStateChanged(this);
            }
        }

        public bool Active
        {
            get { return Bar != null && Bar.ActiveItem == this; }
            set
            {
                if (Bar != null && (value || Active))
                    Bar.ActiveItem = value ? this : null;
            }
        }

        internal Button CreateButton(Color transparentColor)
        {
            button = new Button { Name = Key, Tag = this, Height = 24, FlatStyle = FlatStyle.Flat, TextAlign = ContentAlignment.MiddleLeft, ImageAlign = ContentAlignment.MiddleLeft, TextImageRelation = TextImageRelation.ImageBeforeText };
            button.FlatAppearance.BorderSize = 0;
            object key = Settings.AppearancesSmall.Appearance.Image;
            // In this stub only a string key looked up in ImageListSmall, or a Bitmap, gives an
            // image. An integer image index, which Infragistics resolves through the image list,
            // shows no image here.
            Bitmap image = key is string && Bar.ImageListSmall != null ? Bar.ImageListSmall.Images[(string)key] as Bitmap : key as Bitmap;
            if (image != null && !transparentColor.IsEmpty)
            {
                image = new Bitmap(image);
                image.MakeTransparent(transparentColor);
            }
            button.Image = image;
            button.Click += delegate { Active = true; Checked = true; Bar.OnItemClick(this); };
            UpdateButton();
            return button;
        }

        internal void UpdateButton()
        {
            if (button == null || button.IsDisposed)
                return;
            button.Text = text;
            button.BackColor = isChecked ? SystemColors.GradientInactiveCaption : SystemColors.Window;
        }
    }
}
