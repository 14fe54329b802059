using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace Garvefen.FM.Client.DiagramEditor
{
    /// <summary>
    /// Общие действия команд редактора: картинка диаграммы и выбор цвета.
    /// </summary>
    public class CommandHelper
    {
        private readonly DiargamEditor site;

        public CommandHelper(DiargamEditor site)
        {
            this.site = site;
        }

        /// <summary>
        /// Метафайл с диаграммой в масштабе scale со сдвигом прокрутки scroll (в точках редактора).
        /// </summary>
        public Metafile GetMetafile(Size scroll, float scale)
        {
            Metafile metafile;
            using (Graphics screen = site.CreateGraphics())
            {
                IntPtr hdc = screen.GetHdc();
                try
                {
                    metafile = new Metafile(new MemoryStream(), hdc, site.DiagramBounds(scale), MetafileFrameUnit.Pixel);
                }
                finally
                {
                    screen.ReleaseHdc(hdc);
                }
            }
            using (Graphics g = Graphics.FromImage(metafile))
            {
                g.ScaleTransform(scale, scale);
                site.DrawEntities(g, ScaleTransform.TransformSize(scroll, (int)(scale * 100)));
            }
            return metafile;
        }

        /// <summary>Цвет из диалога; Color.Empty, если выбор отменен.</summary>
        public Color ColorDialog()
        {
            using (ColorDialog dialog = new ColorDialog())
            {
                return dialog.ShowDialog(site) == DialogResult.OK ? dialog.Color : Color.Empty;
            }
        }
    }
}
