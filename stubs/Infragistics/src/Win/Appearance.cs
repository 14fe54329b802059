// Stand-in for the Infragistics Appearance object, written for this project.
using System;
using System.Drawing;

namespace Infragistics.Win
{
    /// <summary>Look of an element; the owner listens to Changed and redraws.</summary>
    public class Appearance
    {
        private object image;
        private Image imageBackground;
        private HAlign textHAlign;
        private VAlign textVAlign;
        private System.Drawing.Color backColor;
        private Color foreColor;
        private Color backColor2;
        private GradientStyle backGradientStyle;

        internal event EventHandler Changed;

        public Appearance()
        {
        }

        /// <summary>A named appearance of an owner's Appearances; the number is the designer's and not used.</summary>
        public Appearance(string key, int designerHash)
        {
        }

        /// <summary>An Image, or the key of an image in the owner's image list.</summary>
        public object Image
        {
            get { return image; }
            set { image = value; OnChanged(); }
        }

        public Image ImageBackground
        {
            get { return imageBackground; }
            set { imageBackground = value; OnChanged(); }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; OnChanged(); }
        }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; OnChanged(); }
        }

        /// <summary>The second color of a gradient background.</summary>
        public Color BackColor2
        {
            get { return backColor2; }
            set { backColor2 = value; OnChanged(); }
        }

        public GradientStyle BackGradientStyle
        {
            get { return backGradientStyle; }
            set { backGradientStyle = value; OnChanged(); }
        }

        public void ResetBackColor()
        {
            BackColor = Color.Empty;
        }

        public void ResetBackGradientStyle()
        {
            BackGradientStyle = GradientStyle.Default;
        }

        public void ResetBackColor2()
        {
            BackColor2 = Color.Empty;
        }

        /// <summary>
        /// The one color a plain control shows: BackColor2 under a gradient, else BackColor (Empty - the default).
        /// </summary>
        internal Color EffectiveBackColor
        {
            get { return backGradientStyle != GradientStyle.None && backGradientStyle != GradientStyle.Default && !backColor2.IsEmpty ? backColor2 : backColor; }
        }

        public HAlign TextHAlign
        {
            get { return textHAlign; }
            set { textHAlign = value; OnChanged(); }
        }

        public VAlign TextVAlign
        {
            get { return textVAlign; }
            set { textVAlign = value; OnChanged(); }
        }

        /// <summary>TextHAlign by its name, as the designer writes it.</summary>
        public string TextHAlignAsString
        {
            get { return TextHAlign.ToString(); }
            set { TextHAlign = (HAlign)Enum.Parse(typeof(HAlign), value); }
        }

        public string TextVAlignAsString
        {
            get { return TextVAlign.ToString(); }
            set { TextVAlign = (VAlign)Enum.Parse(typeof(VAlign), value); }
        }

        private void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        /// <summary>Font settings; the stand-in keeps them only.</summary>
        public FontData FontData
        {
            get { return fontData ?? (fontData = new FontData()); }
        }

        private FontData fontData;
    }

    public class FontData
    {
        public string BoldAsString { get; set; }
    }
}
