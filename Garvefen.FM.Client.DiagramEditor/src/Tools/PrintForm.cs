using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using Garvefen.FM.Client.Design;

namespace Garvefen.FM.Client.DiagramEditor.Tools
{
    /// <summary>
    /// Печать диаграммы через окно предварительного просмотра: метафайл диаграммы на одной
    /// странице (вписанным) или на нескольких страницах в натуральную величину.
    /// </summary>
    public class PrintForm
    {
        private readonly DiargamEditor site;
        private PrintPreviewDialog ppd;
        private PrintDocument document;
        private Metafile metafile;
        private int page;

        public PrintForm(DiargamEditor site)
        {
            this.site = site;
        }

        /// <summary>Команда, печатающая через эту форму (печать на одной странице).</summary>
        public BaseCommand Command { get; set; }

        /// <summary>Вписать диаграмму в одну страницу.</summary>
        public bool IsOnePage { get; set; }

        public PrintPreviewDialog Ppd
        {
            get { return ppd; }
        }

        /// <summary>Готовит новое окно просмотра с параметрами страницы редактора.</summary>
        public void Instance()
        {
            document = new PrintDocument();
            document.DefaultPageSettings = site.DefaultSettings.DafaultPageSettings;
            document.BeginPrint += delegate { page = 0; };
            document.PrintPage += Document_PrintPage;
            ppd = new PrintPreviewDialog();
            ppd.Text = Command == null ? "Предварительный просмотр" : "Печать на одной странице";
            ppd.Document = document;
        }

        /// <summary>Задает метафайл, который будет напечатан.</summary>
        public void Print(Metafile mf)
        {
            metafile = mf;
        }

        private void Document_PrintPage(object sender, PrintPageEventArgs e)
        {
            Rectangle bounds = e.MarginBounds;
            Size size = metafile.Size;
            if (IsOnePage)
            {
                float scale = Math.Min(1f, Math.Min(bounds.Width / (float)Math.Max(size.Width, 1), bounds.Height / (float)Math.Max(size.Height, 1)));
                e.Graphics.DrawImage(metafile, bounds.X, bounds.Y, size.Width * scale, size.Height * scale);
                e.HasMorePages = false;
                return;
            }
            // Страницы идут по строкам: сначала вправо, потом вниз.
            int columns = Math.Max(1, (size.Width + bounds.Width - 1) / bounds.Width);
            int rows = Math.Max(1, (size.Height + bounds.Height - 1) / bounds.Height);
            int x = page % columns * bounds.Width, y = page / columns * bounds.Height;
            e.Graphics.DrawImage(metafile, new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height),
                new Rectangle(x, y, bounds.Width, bounds.Height), GraphicsUnit.Pixel);
            page++;
            e.HasMorePages = page < columns * rows;
        }
    }
}
