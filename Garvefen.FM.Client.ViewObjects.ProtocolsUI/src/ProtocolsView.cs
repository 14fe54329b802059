/*
 * Control layout for the protocols view: a top strip with the period and event-type filters, and a
 * tab control with a "Протокол" grid and an "Аудит" grid. It only builds and positions the
 * controls. The date editors and the event combo start disabled and the event picture starts
 * hidden, so whoever uses the view must enable them from the check boxes. The image lists are
 * pre-filled with blank images to the counts noted on their fields.
 */
using System.Drawing;
using System.Windows.Forms;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;

namespace Garvefen.FM.Client.ViewObjects.ProtocolsUI
{
    /// <summary>
    /// Представление протоколов: фильтр по периоду и виду события сверху, ниже вкладки
    /// "Протокол" (грид событий) и "Аудит" (грид аудита с серверным фильтром).
    /// </summary>
    public class ProtocolsView : BaseView
    {
        internal Panel pnControls;
        internal CheckBox cbUsePeriod;
        internal UltraDateTimeEditor udteBeginPeriod;
        internal UltraDateTimeEditor udteEndPeriod;
        internal CheckBox cbUseEventType;
        internal UltraCombo ucEvents;
        internal PictureBox pbEventImage;
        internal Infragistics.Win.ToolTip pToolTip;
        internal UltraTabControl utcProtocols;
        internal UltraGridEx ugex1;
        internal UltraGridEx ugeAudit;
        /// <summary>Картинки видов событий (индексы 0..21).</summary>
        internal ImageList ilColumns;
        /// <summary>Картинки фильтра (индексы 0..2).</summary>
        internal ImageList ilFilter;
        /// <summary>Картинки типов объектов БД (индексы 0..4).</summary>
        internal ImageList ilObjectType;

        public ProtocolsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// pnControls is added after utcProtocols, so it docks first and takes the top 36 pixels,
        /// and the Fill tab control takes the rest.
        /// </summary>
        private void InitializeComponent()
        {
            pnControls = new Panel();
            cbUsePeriod = new CheckBox();
            udteBeginPeriod = new UltraDateTimeEditor();
            udteEndPeriod = new UltraDateTimeEditor();
            cbUseEventType = new CheckBox();
            ucEvents = new UltraCombo();
            pbEventImage = new PictureBox();
            utcProtocols = new UltraTabControl();
            ugex1 = new UltraGridEx();
            ugeAudit = new UltraGridEx();
            ilColumns = BlankImages(22);
            ilFilter = BlankImages(3);
            ilObjectType = BlankImages(5);
            SuspendLayout();

            cbUsePeriod.Text = "Период с";
            cbUsePeriod.Name = "cbUsePeriod";
            cbUsePeriod.Location = new Point(8, 8);
            cbUsePeriod.Size = new Size(80, 21);
            udteBeginPeriod.Name = "udteBeginPeriod";
            udteBeginPeriod.Location = new Point(90, 8);
            udteBeginPeriod.Size = new Size(100, 21);
            udteBeginPeriod.Enabled = false;
            udteEndPeriod.Name = "udteEndPeriod";
            udteEndPeriod.Location = new Point(200, 8);
            udteEndPeriod.Size = new Size(100, 21);
            udteEndPeriod.Enabled = false;
            cbUseEventType.Text = "Тип события";
            cbUseEventType.Name = "cbUseEventType";
            cbUseEventType.Location = new Point(320, 8);
            cbUseEventType.Size = new Size(100, 21);
            ucEvents.Name = "ucEvents";
            ucEvents.Location = new Point(450, 8);
            ucEvents.Size = new Size(300, 21);
            ucEvents.Enabled = false;
            pbEventImage.Name = "pbEventImage";
            pbEventImage.Location = new Point(428, 10);
            pbEventImage.Size = new Size(16, 16);
            pbEventImage.Visible = false;
            pnControls.Name = "pnControls";
            pnControls.Dock = DockStyle.Top;
            pnControls.Height = 36;
            pnControls.Controls.AddRange(new Control[] { cbUsePeriod, udteBeginPeriod, udteEndPeriod, cbUseEventType, pbEventImage, ucEvents });
            pToolTip = new Infragistics.Win.ToolTip(pnControls);

            ugex1.Name = "ugex1";
            ugex1.Dock = DockStyle.Fill;
            ugeAudit.Name = "ugeAudit";
            ugeAudit.Dock = DockStyle.Fill;
            UltraTabPageControl logPage = new UltraTabPageControl();
            logPage.Controls.Add(ugex1);
            UltraTabPageControl auditPage = new UltraTabPageControl();
            auditPage.Controls.Add(ugeAudit);
            UltraTab logTab = new UltraTab();
            logTab.Key = "Protocol";
            logTab.Text = "Протокол";
            logTab.TabPage = logPage;
            UltraTab auditTab = new UltraTab();
            auditTab.Key = "Audit";
            auditTab.Text = "Аудит";
            auditTab.TabPage = auditPage;
            utcProtocols.Name = "utcProtocols";
            utcProtocols.Dock = DockStyle.Fill;
            utcProtocols.Tabs.AddRange(new UltraTab[] { logTab, auditTab });

            Controls.Add(utcProtocols);
            Controls.Add(pnControls);
            Name = "ProtocolsView";
            Size = new Size(800, 500);
            ResumeLayout(false);
        }

        /// <summary>
        /// Fills a list with count blank 16x16 bitmaps, so indexes from 0 to count − 1 exist before
        /// any real images are set.
        /// </summary>
        private static ImageList BlankImages(int count)
        {
            ImageList images = new ImageList();
            for (int i = 0; i < count; i++)
                images.Images.Add(new Bitmap(16, 16));
            return images;
        }
    }
}
