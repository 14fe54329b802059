/*
 * A navigation panel lists protocol kinds and opens a ProtocolsViewObject for the checked item.
 * Each view is cached in openedViewObjects under the item key, so the same item reuses its view.
 * Workplace events keep the checked item in step with the active view and drop closed views from
 * the cache. A bottom panel archives protocols for a date range: each module type except
 * PreviewData has its rows written to an XML file in a new timestamped folder, then the same range
 * is deleted from the database and the result is logged. Initialize must run before any handler,
 * because it builds the controls and the cache they use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Infragistics.Win.UltraWinExplorerBar;
using Garvefen.FM.Client.Common.Forms;
using Garvefen.FM.ServerLibrary;
using System.IO;

namespace Garvefen.FM.Client.ViewObjects.ProtocolsUI
{
    public class ProtocolsNavigation : BaseNavigationCtrl, IProtocolNavigation
    {
        /// <summary>
        /// Shared panel reference, assigned both by the constructor and by the Instance getter.
        /// </summary>
        private static ProtocolsNavigation instance = null;
        /// <summary>
        /// Open views keyed by explorer-bar item key, which is also a ModulesTypes member name. It
        /// is created in Initialize, filled by the check-state handler and emptied by
        /// Workplace_ViewClosed.
        /// </summary>
        private Dictionary<string, ProtocolsViewObject> openedViewObjects;

        /// <summary>
        /// Designer container, released in Dispose and handed to the Infragistics customizer in
        /// Customize.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private Infragistics.Win.UltraWinEditors.UltraDateTimeEditor udteBeginPeriodArch;
        private Infragistics.Win.UltraWinEditors.UltraDateTimeEditor udteEndPeriodArch;
        private System.Windows.Forms.Panel pnlSaveToArch;
        private Infragistics.Win.Misc.UltraLabel label2;
        private Infragistics.Win.Misc.UltraLabel label1;
        /// <summary>
        /// Holds a single group with one item per protocol kind; the code reaches the items through
        /// Groups[0].
        /// </summary>
        private Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar uebNavi;
        private System.Windows.Forms.Button btnSaveToArchive;

        /// <summary>
        /// Список коллекций параметров для протоколов, которые будем сохранять в архив
        /// </summary>
        private IDbDataParameter[] DateTimeFilterParamsSave = null;
        /// <summary>
        /// Список коллекций параметров для протоколов, которые будем удалять из базы
        /// </summary>
        private IDbDataParameter[] DateTimeFilterParamsDel = null;

        #region Члены IProtocolNavigation

        /// <summary>
        /// Returns the panel already stored by the constructor, if there is one, and builds a new
        /// one otherwise.
        /// </summary>
        internal static ProtocolsNavigation Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ProtocolsNavigation();
                }
                return instance;
            }
        }

        #endregion

        /// <summary>
        /// Инициализация
        /// </summary>
        public ProtocolsNavigation()
        {
            // The most recently constructed panel replaces the shared instance. Instance creates
            // one only when none exists yet.
            instance = this;
            // The same string is passed to Workplace.SwitchTo when a cached view becomes active,
            // so the caption and the switch target must stay equal.
            Caption = "Протоколы";
        }

        /// <summary>
        /// Иконка 16
        /// </summary>
        public override Image TypeImage16
        {
            get { return Properties.Resources.log_Main_16; }
        }

        /// <summary>
        /// Иконка 24
        /// </summary>
        public override Image TypeImage24
        {
            get { return Properties.Resources.log_Main_24; }
        }

        /// <summary>
        /// Инициализация
        /// </summary>
        public override void Initialize()
        {
            // Builds uebNavi and both date editors; the handler wiring and date setup below touch
            // them.
            InitializeComponent();
            // Created before the workplace events are subscribed, since both of those handlers
            // read the cache.
            openedViewObjects = new Dictionary<string, ProtocolsViewObject>();
            uebNavi.ItemCheckStateChanged += new ItemCheckStateChangedEventHandler(ProtocolsNavi_ItemCheckStateChanged);
            Workplace.ViewClosed += new ViewContentEventHandler(Workplace_ViewClosed);
            Workplace.ActiveWorkplaceWindowChanged += new System.EventHandler(Workplace_ActiveWorkplaceWindowChanged);
            
            // By default the range runs from the earliest stored protocol date up to today.
            udteEndPeriodArch.Value = System.DateTime.Today;
            // Fills the begin editor with the earliest protocol date reported by the server, which
            // needs Workplace.ActiveScheme to be ready here.
            SetSelectedMinDate();
            //Назначение при первом показе
            base.Initialize();
        }

        /// <summary>
        /// When one of this panel's views becomes active elsewhere, the panel switches to
        /// "Протоколы" and checks the matching item.
        /// </summary>
        private void Workplace_ActiveWorkplaceWindowChanged(object sender, EventArgs e)
        {
            if (Workplace.WorkplaceLayout.ActiveContent != null)
            {
                // Every active content is cast to BaseViewObj to read its Key, which is then
                // matched against the cache keys.
                string key = ((BaseViewObj)Workplace.WorkplaceLayout.ActiveContent).Key;
                // Windows not opened from this panel have no cache entry, so they leave this
                // panel's selection alone.
                if (openedViewObjects.ContainsKey(key))
                {
                    // A cached key was already parsed when its view was opened, so parsing it
                    // again succeeds.
                    ModulesTypes type = (ModulesTypes)Enum.Parse(typeof(ModulesTypes), key);
                    Workplace.SwitchTo("Протоколы");
                    ProtocolsViewObject view = openedViewObjects[key];
                    // With nothing checked, the panel is switched but no item is rechecked.
                    if (uebNavi.CheckedItem == null) return;
                    // The item is rechecked only when it differs from the one already checked and
                    // the group still holds it. Skipping the already checked item avoids raising
                    // the check event again for the view that is already shown.
                    if ((key != uebNavi.CheckedItem.Key)
                        && this.uebNavi.Groups[0].Items.Exists(key))
                    {
                        // Setting Checked raises ItemCheckStateChanged, which finds the cached
                        // view and makes it active.
                        uebNavi.Groups[0].Items[key].Checked = true;
                        // Moves the highlight onto the rechecked item as well.
                        uebNavi.Groups[0].Items[key].Active = true;
                    }
                }
            }
        }

        /// <summary>
        /// The closed view is looked up by reference among the cached ones.
        /// </summary>
        private void Workplace_ViewClosed(object sender, Client.Common.Gui.ViewContentEventArgs e)
        {
            // An empty key means the closed view did not come from this panel.
            string key = string.Empty;
            foreach (KeyValuePair<string, ProtocolsViewObject> kv in openedViewObjects)
            {
                // Compares references: the closed content must be the very object stored in the
                // cache.
                if (kv.Value == e.Content)
                {
                    key = kv.Key;
                    break;
                }
            }
            // Only this panel's own views are disposed and removed here.
            if (!string.IsNullOrEmpty(key))
            {
                try
                {
                    // The entry is removed in finally, so a view that throws on Dispose still
                    // leaves the cache.
                    openedViewObjects[key].Dispose();
                }
                finally
                {
                    openedViewObjects.Remove(key);
                }
            }
            if (uebNavi.CheckedItem == null) return;
            if (key == null) return;
            // Closing a view that belongs to another item leaves the current selection untouched.
            if (key == uebNavi.CheckedItem.Key)
            {
                // The item is unchecked so that checking it again raises the event and opens a new
                // view.
                uebNavi.CheckedItem.Active = false;
                uebNavi.CheckedItem.Checked = false;
            }
        }

        /// <summary>
        /// Only the designer container is released here; cached views are disposed one by one in
        /// Workplace_ViewClosed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) 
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
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem utraxrplrbrtmProtocolsUsersWork = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProtocolsNavigation));
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem utraxrplrbrtmProtocolsDataProcessing = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem utraxrplrbrtmProtocolsDataPump = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance32 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem utraxrplrbrtmBridgeOperationsModule = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance33 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem utraxrplrbrtmProtocolsClassifiersTables = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance34 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem utraxrplrbrtmProtocolsMDProcessing = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance57 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem utraxrplrbrtmProtocolsReviseData = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance58 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem utraxrplrbrtmProtocolsDeleteData = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem utraxrplrbrtmProtocolsSystemEvents = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance59 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem utraxrplrbrtmProtocolsPreviewData = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem utraxrplrbrtmProtocolsAudit = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance82 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem utraxrplrbrtmProtocolsUpdate = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem utraxrplrbrtmProtocolDataSource = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem utraxrplrbrtmProtocolsTransferDBToNewYear = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem utraxrplrbrtmProtocolsMessagesExchange = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            this.pnlSaveToArch = new System.Windows.Forms.Panel();
            this.label2 = new Infragistics.Win.Misc.UltraLabel();
            this.label1 = new Infragistics.Win.Misc.UltraLabel();
            this.btnSaveToArchive = new System.Windows.Forms.Button();
            this.udteEndPeriodArch = new Infragistics.Win.UltraWinEditors.UltraDateTimeEditor();
            this.udteBeginPeriodArch = new Infragistics.Win.UltraWinEditors.UltraDateTimeEditor();
            this.uebNavi = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar();
            this.pnlSaveToArch.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udteEndPeriodArch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udteBeginPeriodArch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uebNavi)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlSaveToArch
            // 
            this.pnlSaveToArch.AutoSize = true;
            this.pnlSaveToArch.BackColor = System.Drawing.SystemColors.MenuBar;
            this.pnlSaveToArch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlSaveToArch.Controls.Add(this.label2);
            this.pnlSaveToArch.Controls.Add(this.label1);
            this.pnlSaveToArch.Controls.Add(this.btnSaveToArchive);
            this.pnlSaveToArch.Controls.Add(this.udteEndPeriodArch);
            this.pnlSaveToArch.Controls.Add(this.udteBeginPeriodArch);
            this.pnlSaveToArch.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlSaveToArch.Location = new System.Drawing.Point(0, 335);
            this.pnlSaveToArch.Name = "pnlSaveToArch";
            this.pnlSaveToArch.Size = new System.Drawing.Size(234, 65);
            this.pnlSaveToArch.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(112, 15);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(17, 14);
            this.label2.TabIndex = 19;
            this.label2.Text = "по";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(10, 14);
            this.label1.TabIndex = 18;
            this.label1.Text = "с";
            // 
            // btnSaveToArchive
            // 
            this.btnSaveToArchive.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnSaveToArchive.Location = new System.Drawing.Point(9, 36);
            this.btnSaveToArchive.Name = "btnSaveToArchive";
            this.btnSaveToArchive.Size = new System.Drawing.Size(212, 24);
            this.btnSaveToArchive.TabIndex = 17;
            this.btnSaveToArchive.Text = "Архивировать протоколы";
            this.btnSaveToArchive.UseVisualStyleBackColor = true;
            this.btnSaveToArchive.Click += new System.EventHandler(this.SaveToArchive_Click);
            // 
            // udteEndPeriodArch
            // 
            this.udteEndPeriodArch.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Standard;
            this.udteEndPeriodArch.Location = new System.Drawing.Point(133, 11);
            this.udteEndPeriodArch.Name = "udteEndPeriodArch";
            this.udteEndPeriodArch.Size = new System.Drawing.Size(88, 21);
            this.udteEndPeriodArch.TabIndex = 16;
            // 
            // udteBeginPeriodArch
            // 
            this.udteBeginPeriodArch.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
            this.udteBeginPeriodArch.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Standard;
            this.udteBeginPeriodArch.Location = new System.Drawing.Point(23, 11);
            this.udteBeginPeriodArch.Name = "udteBeginPeriodArch";
            this.udteBeginPeriodArch.Size = new System.Drawing.Size(88, 21);
            this.udteBeginPeriodArch.TabIndex = 15;
            // 
            // uebNavi
            // 
            this.uebNavi.AcceptsFocus = Infragistics.Win.DefaultableBoolean.True;
            this.uebNavi.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uebNavi.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            utraxrplrbrtmProtocolsUsersWork.Key = "UsersOperationsModule";
            utraxrplrbrtmProtocolsUsersWork.Settings.AllowDragCopy = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.Allow;
            utraxrplrbrtmProtocolsUsersWork.Settings.AllowDragMove = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.Allow;
            appearance1.Image = ((object)(resources.GetObject("appearance1.Image")));
            utraxrplrbrtmProtocolsUsersWork.Settings.AppearancesSmall.Appearance = appearance1;
            utraxrplrbrtmProtocolsUsersWork.Text = "Действия пользователей";
            utraxrplrbrtmProtocolsDataProcessing.Key = "ProcessDataModule";
            utraxrplrbrtmProtocolsDataProcessing.Text = "Обработка данных";
            utraxrplrbrtmProtocolsDataPump.Key = "DataPumpModule";
            utraxrplrbrtmProtocolsDataPump.Settings.AllowDragCopy = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.Allow;
            utraxrplrbrtmProtocolsDataPump.Settings.AllowDragMove = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.Allow;
            appearance32.Image = ((object)(resources.GetObject("appearance2.Image")));
            utraxrplrbrtmProtocolsDataPump.Settings.AppearancesSmall.Appearance = appearance32;
            utraxrplrbrtmProtocolsDataPump.Text = "Закачка данных";
            utraxrplrbrtmBridgeOperationsModule.Key = "BridgeOperationsModule";
            utraxrplrbrtmBridgeOperationsModule.Settings.AllowDragCopy = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.Allow;
            utraxrplrbrtmBridgeOperationsModule.Settings.AllowDragMove = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.Allow;
            appearance33.Image = ((object)(resources.GetObject("appearance3.Image")));
            utraxrplrbrtmBridgeOperationsModule.Settings.AppearancesSmall.Appearance = appearance33;
            utraxrplrbrtmBridgeOperationsModule.Text = "Сопоставление классификаторов";
            utraxrplrbrtmProtocolsClassifiersTables.Key = "ClassifiersModule";
            appearance34.Image = ((object)(resources.GetObject("appearance4.Image")));
            utraxrplrbrtmProtocolsClassifiersTables.Settings.AppearancesSmall.Appearance = appearance34;
            utraxrplrbrtmProtocolsClassifiersTables.Text = "Классификаторы и таблицы";
            utraxrplrbrtmProtocolsMDProcessing.Key = "MDProcessingModule";
            utraxrplrbrtmProtocolsMDProcessing.Settings.AllowDragCopy = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.Allow;
            utraxrplrbrtmProtocolsMDProcessing.Settings.AllowDragMove = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.Allow;
            appearance57.Image = ((object)(resources.GetObject("appearance5.Image")));
            utraxrplrbrtmProtocolsMDProcessing.Settings.AppearancesSmall.Appearance = appearance57;
            utraxrplrbrtmProtocolsMDProcessing.Text = "Расчет многомерной базы";
            utraxrplrbrtmProtocolsReviseData.Key = "ReviseDataModule";
            utraxrplrbrtmProtocolsReviseData.Settings.AllowDragCopy = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.Allow;
            utraxrplrbrtmProtocolsReviseData.Settings.AllowDragMove = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.Allow;
            appearance58.Image = ((object)(resources.GetObject("appearance6.Image")));
            utraxrplrbrtmProtocolsReviseData.Settings.AppearancesSmall.Appearance = appearance58;
            utraxrplrbrtmProtocolsReviseData.Text = "Сверка данных";
            utraxrplrbrtmProtocolsDeleteData.Key = "DeleteDataModule";
            utraxrplrbrtmProtocolsDeleteData.Text = "Удаление данных";
            utraxrplrbrtmProtocolsSystemEvents.Key = "SystemEventsModule";
            utraxrplrbrtmProtocolsSystemEvents.Settings.AllowDragCopy = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.Allow;
            utraxrplrbrtmProtocolsSystemEvents.Settings.AllowDragMove = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.Allow;
            appearance59.Image = ((object)(resources.GetObject("appearance7.Image")));
            utraxrplrbrtmProtocolsSystemEvents.Settings.AppearancesSmall.Appearance = appearance59;
            utraxrplrbrtmProtocolsSystemEvents.Text = "Системные сообщения";
            utraxrplrbrtmProtocolsPreviewData.Key = "PreviewDataModule";
            utraxrplrbrtmProtocolsPreviewData.Text = "Предпросмотр данных";
            utraxrplrbrtmProtocolsAudit.Key = "AuditModule";
            appearance82.Image = ((object)(resources.GetObject("appearance8.Image")));
            utraxrplrbrtmProtocolsAudit.Settings.AppearancesSmall.Appearance = appearance82;
            utraxrplrbrtmProtocolsAudit.Text = "Аудит";
            utraxrplrbrtmProtocolsUpdate.Checked = true;
            utraxrplrbrtmProtocolsUpdate.Key = "UpdateModule";
            utraxrplrbrtmProtocolsUpdate.Text = "Обновление схемы";
            utraxrplrbrtmProtocolDataSource.Key = "DataSourceModule";
            utraxrplrbrtmProtocolDataSource.Text = "Источники данных";
            utraxrplrbrtmProtocolsTransferDBToNewYear.Key = "TransferDBToNewYearModule";
            utraxrplrbrtmProtocolsTransferDBToNewYear.Text = "Перевод базы на новый год";
            utraxrplrbrtmProtocolsMessagesExchange.Key = "MessagesExchangeModule";
            utraxrplrbrtmProtocolsMessagesExchange.Text = "Обмен сообщениями";
            ultraExplorerBarGroup1.Items.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem[] {
            utraxrplrbrtmProtocolsUsersWork,
            utraxrplrbrtmProtocolsDataProcessing,
            utraxrplrbrtmProtocolsDataPump,
            utraxrplrbrtmBridgeOperationsModule,
            utraxrplrbrtmProtocolsClassifiersTables,
            utraxrplrbrtmProtocolsMDProcessing,
            utraxrplrbrtmProtocolsReviseData,
            utraxrplrbrtmProtocolsDeleteData,
            utraxrplrbrtmProtocolsSystemEvents,
            utraxrplrbrtmProtocolsPreviewData,
            utraxrplrbrtmProtocolsAudit,
            utraxrplrbrtmProtocolsUpdate,
            utraxrplrbrtmProtocolDataSource,
            utraxrplrbrtmProtocolsTransferDBToNewYear,
            utraxrplrbrtmProtocolsMessagesExchange});
            ultraExplorerBarGroup1.Text = "New Group";
            this.uebNavi.Groups.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup[] {
            ultraExplorerBarGroup1});
            this.uebNavi.GroupSettings.AllowDrag = Infragistics.Win.DefaultableBoolean.False;
            this.uebNavi.GroupSettings.AllowItemDrop = Infragistics.Win.DefaultableBoolean.False;
            this.uebNavi.GroupSettings.BorderStyleItemArea = Infragistics.Win.UIElementBorderStyle.Solid;
            this.uebNavi.GroupSettings.HeaderVisible = Infragistics.Win.DefaultableBoolean.False;
            this.uebNavi.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.uebNavi.ItemSettings.AllowDragCopy = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.Allow;
            this.uebNavi.ItemSettings.AllowDragMove = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.Allow;
            this.uebNavi.Location = new System.Drawing.Point(0, 0);
            this.uebNavi.Name = "uebNavi";
            this.uebNavi.ShowDefaultContextMenu = false;
            this.uebNavi.Size = new System.Drawing.Size(228, 329);
            this.uebNavi.Style = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarStyle.Office2003;
            this.uebNavi.TabIndex = 0;
            this.uebNavi.ViewStyle = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarViewStyle.Office2003;
            // 
            // ProtocolsNavigation
            // 
            this.Controls.Add(this.pnlSaveToArch);
            this.Controls.Add(this.uebNavi);
            this.Name = "ProtocolsNavigation";
            this.Size = new System.Drawing.Size(234, 400);
            this.pnlSaveToArch.ResumeLayout(false);
            this.pnlSaveToArch.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udteEndPeriodArch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udteBeginPeriodArch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uebNavi)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Обработчики событий навигации


        /// <summary>
        /// Only checking an item acts; unchecking is ignored. Views are cached per item key, so
        /// checking the same item again reuses its open view.
        /// </summary>
        private void ProtocolsNavi_ItemCheckStateChanged(object sender, ItemEventArgs e)
        {
            // Uncheck events, including the one raised from Workplace_ViewClosed, fail this test
            // and do nothing.
            if (e.Item.Checked)
            {
                // Item keys double as ModulesTypes names; a key with no matching member makes
                // Enum.Parse throw before any view exists.
                ModulesTypes type = (ModulesTypes)Enum.Parse(typeof(ModulesTypes), e.Item.Key);
                ProtocolsViewObject viewObject = null;
                if (!(openedViewObjects.ContainsKey(e.Item.Key)))
                {
                    // A new view is initialized and its data loaded before it is shown and cached.
                    viewObject = new ProtocolsViewObject(type);
                    viewObject.Workplace = this.Workplace;
                    viewObject.Initialize();
                    viewObject.LoadData();
                        
                    // The view is shown before it is cached. If Initialize or LoadData throws,
                    // nothing is added, so checking the item again retries from scratch.
                    this.OnActiveItemChanged(this, viewObject);
                    openedViewObjects.Add(e.Item.Key, viewObject);
                    return;
                }
                // A cached view is shown again without another LoadData call, so its data stays as
                // it was loaded.
                viewObject = openedViewObjects[e.Item.Key];
                this.OnActiveItemChanged(this, viewObject);
            }
        }

        /// <summary>
        /// Установка мнимальной даты в периоде 
        /// </summary>
        private void SetSelectedMinDate()
        {
            // The protocol is requested by the executing assembly's module name and disposed by
            // the using block.
            using (IBaseProtocol protocolArch = Workplace.ActiveScheme.GetProtocol(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name))
            {
                // Status text shown while the server is asked for the earliest date.
                Workplace.OperationObj.Text = "Запрос данных";
                Workplace.OperationObj.StartOperation();
                udteBeginPeriodArch.Value = protocolArch.MinProtocolsDate;
                Workplace.OperationObj.StopOperation();
            }
        }

        /// <summary>
        /// Удаление протоколов из базы
        /// </summary>
        /// <param name="RemoveBeginDate"></param>
        /// <param name="RemoveEndDate"></param>
        /// <returns></returns>
        private bool RemoveProtocols(DateTime RemoveBeginDate, DateTime RemoveEndDate)
        {
            // Opens its own protocol object, separate from the one held by SaveToArchive_Click,
            // and releases it in the finally block.
            IBaseProtocol protocolArch = Workplace.ActiveScheme.GetProtocol(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name);
            IDatabase dbDWH = Workplace.ActiveScheme.SchemeDWH.DB;
            Boolean isDelete = true;
            // Starts true and turns false when any class reports a failed delete.
            Boolean result = true;

            try
            {
                Workplace.OperationObj.Text = "Удаление данных";
                Workplace.OperationObj.StartOperation();
                // Deletes one protocol class at a time, by its integer value from 1 to 13.
                // PreviewData is skipped here, as it is in the archive loop, so its rows are
                // neither saved nor deleted.
                for (int i = 1; i <= 13; i++)
                {
                    if (i != (int)ModulesTypes.PreviewData)
                    {
                        // The field gets a fresh three-element array for every class, replacing
                        // the previous one.
                        DateTimeFilterParamsDel = new IDbDataParameter[3];
                        // Positional parameters: p0, p1 and p2 fill the three ? placeholders in
                        // order, namely class, lower bound and upper bound.
                        DateTimeFilterParamsDel[0] = new Garvefen.FM.Common.DbParameterDescriptor("p0", i);
                        DateTimeFilterParamsDel[1] = new Garvefen.FM.Common.DbParameterDescriptor("p1", RemoveBeginDate);  
                        // Same bound as in the archive step, so deletion covers the same window
                        // that was saved: the end date plus one day.
                        DateTimeFilterParamsDel[2] = new Garvefen.FM.Common.DbParameterDescriptor("p2", RemoveEndDate.AddDays(1));

                        // string.Format without arguments returns the text unchanged. BETWEEN
                        // includes both ends, so with an end of day D, rows stamped exactly D+1
                        // 00:00 also match, just as they do in the archive query.
                        string nameSqlAlias = string.Format(@"DELETE FROM HUB_EventProtocol WHERE (ClassOfProtocol = ?) AND (EventDateTime BETWEEN ? AND ?)");
                        isDelete = protocolArch.DeleteProtocolArchive(nameSqlAlias, DateTimeFilterParamsDel);
                        // Once any class fails, the result stays false, but the remaining classes
                        // are still processed.
                        if (!isDelete)
                            result = false;
                    }
                }
                Workplace.OperationObj.StopOperation();
            }
            finally
            {
                // The database object and the protocol are released even if a delete throws.
                dbDWH.Dispose();
                if (protocolArch != null)
                {
                    protocolArch.Dispose();
                    protocolArch = null;
                }
            }
            // False if any class failed; an exception from a delete passes to the caller after the
            // cleanup.
            return result;
        }

        /// <summary>
        /// Сохранение протоколов в файл и удаление из базы
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveToArchive_Click(object sender, EventArgs e)
        {
            // Сетевой путь к архиву протоколов
            string ArchiveFilePath = Workplace.ActiveScheme.ArchiveDirectory;
            // Stops before any server objects are requested when the archive folder cannot be
            // reached.
            if (!Directory.Exists(ArchiveFilePath))
            {
                // Aborts before the confirmation dialog, so no range swap or server call happens.
                MessageBox.Show("Сетевой '" + ArchiveFilePath + "' путь не найден", "Архивирование протоколов", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            
            // Used both to read each module's rows and, at the end, to re-read the stored date
            // range.
            IBaseProtocol protocolArch = Workplace.ActiveScheme.GetProtocol(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name);
            // The user-operations protocol is requested under the name "Workplace.exe", not under
            // this assembly's module name.
            IUsersOperationProtocol protocolUsersOperation = (IUsersOperationProtocol)Workplace.ActiveScheme.GetProtocol("Workplace.exe");
            IDatabase dbDWH = Workplace.ActiveScheme.SchemeDWH.DB;

            // Temporary holder for the begin date while the two editors swap values.
            DateTime EndDate;
            // If the dates are reversed, they are swapped, and the editors are updated too. The
            // confirmation text and both queries then use an ordered range.
            if (udteBeginPeriodArch.DateTime > udteEndPeriodArch.DateTime)
            {
                EndDate = udteBeginPeriodArch.DateTime;
                udteBeginPeriodArch.Value = udteEndPeriodArch.Value;
                udteEndPeriodArch.Value = EndDate;
            }

            DateTime dtBeginPeriodArch;
            DateTime dtEndPeriodArch;
            // Read after the swap, so from here on the begin date is never later than the end
            // date; a begin of D+9 and an end of D become D and D+9.
            dtBeginPeriodArch = udteBeginPeriodArch.DateTime;
            dtEndPeriodArch = udteEndPeriodArch.DateTime;
            string sNewDirectory = string.Empty;
            string sFilePath = string.Empty;
            string sSaveResult = string.Empty;
            // Filter passed to GetProtocolData; its two ? placeholders take p0 and p1 in that
            // order.
            string sWhereEventDateTime = "(dpp.EventDateTime between ? and ?)";
            // A single table is reused across modules through ref and cleared after each file is
            // written.
            DataTable dtProtocol = new DataTable();
            ModulesTypes module;

            // Dates appear in the current culture's short date format.
            string sInfo = string.Format("Протоколы с {0} по {1} будут сохранены в архив и удалены из базы данных. Выполнить данную операцию ? ", dtBeginPeriodArch.ToShortDateString(), dtEndPeriodArch.ToShortDateString());
            // Nothing is written or deleted unless the user confirms.
            if (MessageBox.Show(sInfo, "Архивирование протоколов", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                try
                {
                    Workplace.OperationObj.Text = "Сохранение данных";
                    // From here until StopOperation the workplace shows the saving status.
                    Workplace.OperationObj.StartOperation();

                    // Получим имя нового каталога исходя из пути к архиву
                    sNewDirectory = string.Format(@"{0}\{1} Архив протоколов с {2} по {3} ", 
                        ArchiveFilePath, DateTime.Now.ToString("yyyyMMdd HH-mm-ss"),dtBeginPeriodArch.ToString("yyyyMMdd"), dtEndPeriodArch.ToString("yyyyMMdd"));

                    // Every ModulesTypes value is visited; the name-and-parse round trip turns
                    // each int back into its enum member.
                    foreach (int i in Enum.GetValues(typeof(ModulesTypes)))
                    {
                        string sModule = Enum.GetName(typeof(ModulesTypes), i);
                        module = (ModulesTypes)Enum.Parse(typeof(ModulesTypes), sModule);

                        if (module != ModulesTypes.PreviewData)
                        {
                            // The field is replaced on each pass with new begin and end parameters
                            // built by the database object.
                            DateTimeFilterParamsSave = new IDbDataParameter[2];
                            DateTimeFilterParamsSave[0] = dbDWH.CreateParameter("p0", dtBeginPeriodArch, DbType.DateTime);
                            // One day is added so the whole last day falls inside the range: an
                            // end date of 31.03 becomes an upper bound of 01.04 00:00.
                            DateTimeFilterParamsSave[1] = dbDWH.CreateParameter("p1", dtEndPeriodArch.AddDays(1), DbType.DateTime);

                            // Получим даные протоколов
                            protocolArch.GetProtocolData(module, ref dtProtocol, sWhereEventDateTime, DateTimeFilterParamsSave);

                            // Modules with no rows in the range produce no file, and the folder is
                            // created only when some module has rows, so an empty range creates no
                            // folder.
                            if (dtProtocol.Rows.Count > 0)
                            {
                                // Описание протокола
                                System.Reflection.FieldInfo fieldInfo = typeof(Garvefen.FM.ServerLibrary.ModulesTypes).GetField(sModule);
                                // The Description text becomes part of the file name, so each
                                // archived ModulesTypes member must carry a DescriptionAttribute
                                // or attr.Description throws.
                                DescriptionAttribute attr = (DescriptionAttribute)Attribute.GetCustomAttribute(fieldInfo, typeof(DescriptionAttribute));

                                // DataSet.WriteXml uses the DataSetName as the XML root element,
                                // so each file's root is the module name.
                                System.Data.DataSet dsData = new DataSet(module.ToString());
                                // A DataTable can belong to only one DataSet, so a copy is added.
                                // dtProtocol is reused through ref for the next module and cleared
                                // below.
                                DataTable tbl = dtProtocol.Copy();
                                dsData.Tables.Add(tbl);

                                // Если каталога нет, то он будет создан, а если есть, то нового создано не будет
                                if (!Directory.Exists(sNewDirectory)) { Directory.CreateDirectory(sNewDirectory); }

                                // Полный путь до файла
                                sFilePath = string.Format(@"{0}\{1} {2} {3}.xml", sNewDirectory, dtBeginPeriodArch.ToString("yyyyMMdd"), dtEndPeriodArch.ToString("yyyyMMdd"), attr.Description);
                                // Written as Windows-1251 with tab indentation;
                                // WriteStartDocument(true) marks the document standalone.
                                System.Xml.XmlTextWriter xwr = new System.Xml.XmlTextWriter(sFilePath, System.Text.Encoding.GetEncoding(1251));
                                xwr.Formatting = System.Xml.Formatting.Indented;
                                xwr.IndentChar = '\t';
                                xwr.WriteStartDocument(true);
                                // IgnoreSchema writes only the rows, with no inline XSD, so the
                                // file holds data alone.
                                dsData.WriteXml(xwr, XmlWriteMode.IgnoreSchema); 
                                // Закрыли поток записи в xml
                                xwr.Close();
                                dsData.Dispose();
                                // Clear removes the rows but keeps the columns, so the next module
                                // starts with an empty table.
                                dtProtocol.Clear();
                            }
                        }
                    }
                    // Released once, after every module has been handled.
                    dtProtocol.Dispose();

                    // Если записали удачно в файл протоколы, то теперь удалим их из базы
                    if (RemoveProtocols(dtBeginPeriodArch, dtEndPeriodArch))
                    {
                        sSaveResult = string.Format("Протоколы с {0} по {1} сохранены в каталог '{2}' и успешно удалены из базы.", dtBeginPeriodArch.ToShortDateString(), dtEndPeriodArch.ToShortDateString(), sNewDirectory);
                    }
                    else
                    {
                        sSaveResult = string.Format("Протоколы с {0} по {1} сохранены в каталог '{2}'. Во время удаления из базы произошла ошибка.", dtBeginPeriodArch.ToShortDateString(), dtEndPeriodArch.ToShortDateString(), sNewDirectory);
                    }

                    // Пишем о том, что был совершен перенос протоколов в архив
                    UsersOperationEventKind usersKind = (UsersOperationEventKind)40701;
                    // The computer name goes along as the single extra argument of the logged
                    // event.
                    protocolUsersOperation.WriteEventIntoUsersOperationProtocol(usersKind, sSaveResult, new string[] { SystemInformation.ComputerName });

                    // Обновим даты своих гридов
                    protocolArch.GetProtocolsDate(ref dtBeginPeriodArch, ref dtEndPeriodArch);
                    udteBeginPeriodArch.Value = dtBeginPeriodArch;
                    udteEndPeriodArch.Value = dtEndPeriodArch;

                    Workplace.OperationObj.StopOperation();
                    MessageBox.Show(sSaveResult, "Архивирование протоколов", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                finally
                {
                    // Runs whether archiving finished or threw, releasing both protocol objects
                    // and the database object.
                    if (protocolArch != null)
                    {
                        protocolArch.Dispose();
                        protocolArch = null;
                    }
                    if (protocolUsersOperation != null)
                    {
                        protocolUsersOperation.Dispose();
                    }
                    dbDWH.Dispose();
                }
            }
        }

        #endregion
        
        /// <summary>
        /// Кастомизация
        /// </summary>
        public override void Customize()
        {
            // Hands the designer container to the shared Infragistics customizer before the base
            // customization.
            ComponentCustomizer.CustomizeInfragisticsComponents(this.components);
            base.Customize();
        }

        #region IProtocolNavigation Members


        /// <summary>
        /// Each call returns a new DataPump view in inplace mode. It is not cached, so closing a
        /// workplace view never disposes it here.
        /// </summary>
        public IInplaceProtocolView ProtocolsInplacer()
        {
            // Always a DataPump view, whatever the caller needs it for.
            ProtocolsViewObject viewObject = new ProtocolsViewObject(ModulesTypes.DataPump);
            viewObject.Workplace = this.Workplace;
            // Set before Initialize, so the inplace mode is already in effect while the view
            // initializes.
            viewObject.InInplaceMode = true;
            viewObject.Initialize();
            return viewObject;
        }

        #endregion
    }
}
