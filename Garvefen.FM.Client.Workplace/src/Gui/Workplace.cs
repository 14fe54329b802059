/*
 * Builds and runs the main window. Modules register through AddNavigation and get a switch button
 * on the left, and SwitchTo shows one navigation control there at a time. When a navigation
 * reports an active item, its view object gets a tab in tcViews, and tcViews_SelectedIndexChanged
 * keeps activeView in step with the selected tab through Activate(false) and Activate(true).
 * CloseView finalizes a view, removes its tab and raises ViewClosed; closing the form closes every
 * tab this way. The window also hands out shared services: the scheme, the operation and progress
 * indicators, and the classifier picker.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;
using Infragistics.Win.UltraWinStatusBar;
using Garvefen.FM.Client.Workplace.Services;

namespace Garvefen.FM.Client.Workplace.Gui
{
    /// <summary>
    /// Главное окно: панели навигации модулей слева, открытые объекты просмотра вкладками справа,
    /// строка состояния внизу.
    /// </summary>
    public class Workplace : Form, IWorkplace, IWorkplaceLayout
    {
        private const string ApplicationCaption = "Garvefen FM";

        private readonly IScheme activeScheme;
        private readonly bool isDeveloperMode;
        /// <summary>
        /// Registered panels in order of AddNavigation; searched by caption in SwitchTo and by
        /// interface for administration and protocol views.
        /// </summary>
        private readonly List<BaseNavigationCtrl> navigations = new List<BaseNavigationCtrl>();
        private readonly SplitContainer scMain = new SplitContainer();
        private readonly Panel pnlNavigation = new Panel();
        private readonly FlowLayoutPanel pnlNavigationButtons = new FlowLayoutPanel();
        private readonly TabControl tcViews = new TabControl();
        private readonly ContextMenuStrip tabMenu = new ContextMenuStrip();
        private readonly UltraStatusBar ssMain = new UltraStatusBar();
        private readonly ToolStripStatusLabel sslOperation = new ToolStripStatusLabel();
        private readonly ToolStripStatusLabel sslUser = new ToolStripStatusLabel();
        private readonly ToolStripProgressBar spbProgress = new ToolStripProgressBar();
        private readonly Operation operation;
        private readonly Progress progress;
        /// <summary>
        /// The view last activated; compared with the selected tab so Activate is called once per
        /// change.
        /// </summary>
        private BaseViewObj activeView;
        private string viewObjectCaption;

        public event ViewContentEventHandler ViewClosed;

        public event EventHandler ActiveWorkplaceWindowChanged;

        public Workplace(IScheme scheme, bool developerMode)
        {
            activeScheme = scheme;
            isDeveloperMode = developerMode;
            operation = new Operation(sslOperation);
            progress = new Progress(spbProgress);
            // Stores the current user from the scheme in ClientAuthentication and publishes this
            // window through WorkplaceSingleton before any navigation is added.
            ClientAuthentication.UserID = scheme.UsersManager.GetCurrentUserID();
            ClientAuthentication.UserName = scheme.UsersManager.GetCurrentUserName();
            WorkplaceSingleton.Workplace = this;

            Text = ApplicationCaption;
            Size = new Size(1024, 700);
            pnlNavigation.Dock = DockStyle.Fill;
            pnlNavigationButtons.Dock = DockStyle.Bottom;
            pnlNavigationButtons.FlowDirection = FlowDirection.TopDown;
            pnlNavigationButtons.AutoSize = true;
            scMain.Dock = DockStyle.Fill;
            // The navigation side keeps its width when the window is resized.
            scMain.FixedPanel = FixedPanel.Panel1;
            scMain.Panel1.Controls.Add(pnlNavigation);
            scMain.Panel1.Controls.Add(pnlNavigationButtons);
            tcViews.Dock = DockStyle.Fill;
            tcViews.SelectedIndexChanged += tcViews_SelectedIndexChanged;
            // Меню только у заголовков вкладок: правый щелчок по содержимому вкладки открывает его собственные меню.
            BaseViewObj menuView = null;
            // menuView is set by the right-click handler below just before the menu opens, so the
            // item closes the view of the tab that was clicked.
            tabMenu.Items.Add("Закрыть вкладку", null, delegate { CloseView(menuView); });
            tcViews.MouseUp += delegate(object sender, MouseEventArgs e)
            {
                // Only a right-button release over a tab's header rectangle opens the menu; the
                // tab page's Tag holds its BaseViewObj.
                for (int i = 0; i < tcViews.TabCount; i++)
                    if (e.Button == MouseButtons.Right && tcViews.GetTabRect(i).Contains(e.Location))
                    {
                        menuView = (BaseViewObj)tcViews.TabPages[i].Tag;
                        tabMenu.Show(tcViews, e.Location);
                    }
            };
            scMain.Panel2.Controls.Add(tcViews);
            sslOperation.Spring = true;
            sslOperation.TextAlign = ContentAlignment.MiddleLeft;
            sslUser.Text = ClientAuthentication.UserName;
            spbProgress.Visible = false;
            ssMain.Items.AddRange(new ToolStripItem[] { sslOperation, spbProgress, sslUser });
            Controls.Add(scMain);
            Controls.Add(ssMain);
        }

        /// <summary>
        /// Добавляет панель навигации модуля: задает Workplace, вызывает Initialize и Customize.
        /// </summary>
        public void AddNavigation(BaseNavigationCtrl navigation)
        {
            // Workplace is assigned before Initialize, which TemplatesNavigation relies on to
            // subscribe to ViewClosed.
            navigation.Workplace = this;
            navigation.Initialize();
            navigation.Customize();
            navigation.ActiveItemChanged += navigation_ActiveItemChanged;
            navigations.Add(navigation);

            Button button = new Button();
            button.Text = ResourceService.Parse(navigation.Caption);
            button.Image = navigation.TypeImage16;
            button.ImageAlign = ContentAlignment.MiddleLeft;
            button.TextImageRelation = TextImageRelation.ImageBeforeText;
            button.Size = new Size(210, 28);
            // The button switches by caption; if two modules share a caption, SwitchTo ends up
            // showing the later one.
            button.Click += delegate { SwitchTo(navigation.Caption); };
            pnlNavigationButtons.Controls.Add(button);
            // The first registered panel is shown at once; later ones wait for their button.
            if (navigations.Count == 1)
                SwitchTo(navigation.Caption);
        }

        public IScheme ActiveScheme
        {
            get { return activeScheme; }
        }

        public IOperation OperationObj
        {
            get { return operation; }
        }

        public IProgress ProgressObj
        {
            get { return progress; }
        }

        public UltraStatusBar MainStatusBar
        {
            get { return ssMain; }
        }

        public IWin32Window WindowHandle
        {
            get { return this; }
        }

        public IViewContent ActiveContent
        {
            get { return activeView; }
        }

        public IWorkplaceLayout WorkplaceLayout
        {
            get { return this; }
        }

        public string ViewObjectCaption
        {
            get { return viewObjectCaption; }
            set
            {
                viewObjectCaption = value;
                Text = string.IsNullOrEmpty(value) ? ApplicationCaption : ApplicationCaption + " - " + value;
            }
        }

        public bool IsDeveloperMode
        {
            get { return isDeveloperMode; }
        }

        public IClsManager ClsManager
        {
            // Created on first use and reused afterwards.
            get { return clsManager ?? (clsManager = new ClsManager(this)); }
        }

        private ClsManager clsManager;

        public void SwitchTo(string caption, params object[] args)
        {
            foreach (BaseNavigationCtrl navigation in navigations)
            {
                // A panel already shown is left alone; otherwise the left panel is emptied and the
                // matching one put in.
                if (navigation.Caption == caption && !pnlNavigation.Controls.Contains(navigation))
                {
                    pnlNavigation.Controls.Clear();
                    pnlNavigation.Controls.Add(navigation);
                }
            }
        }

        public IViewContent GetOpenedContent(string key)
        {
            foreach (TabPage page in tcViews.TabPages)
            {
                // Returns the first tab whose view object has the given key, or null when none is
                // open.
                if (((BaseViewObj)page.Tag).Key == key)
                    return (BaseViewObj)page.Tag;
            }
            return null;
        }

        public IInplaceTasksPermissionsView GetTasksPermissions()
        {
            foreach (BaseNavigationCtrl navigation in navigations)
            {
                // The first navigation implementing the interface answers; null if no module
                // provides it.
                IAdministrationNavigation administration = navigation as IAdministrationNavigation;
                if (administration != null)
                    return administration.GetTasksPermissions();
            }
            return null;
        }

        public IInplaceProtocolView ProtocolsInplacer
        {
            get
            {
                foreach (BaseNavigationCtrl navigation in navigations)
                {
                    IProtocolNavigation protocols = navigation as IProtocolNavigation;
                    if (protocols != null)
                        return protocols.ProtocolsInplacer();
                }
                return null;
            }
        }

        /// <summary>
        /// Показывает объект просмотра, выбранный в панели: открывает вкладку или делает активной уже открытую.
        /// </summary>
        private void navigation_ActiveItemChanged(object sender, BaseViewObj item)
        {
            foreach (TabPage page in tcViews.TabPages)
            {
                // A view object already in a tab is only reselected; tabs are matched by
                // reference, not by key.
                if (page.Tag == item)
                {
                    tcViews.SelectedTab = page;
                    return;
                }
            }
            // The tab text prefers the view control's own Text (for templates pages, SetViewCtrl
            // sets it to Caption) and falls back to the object's Caption.
            TabPage newPage = new TabPage(string.IsNullOrEmpty(item.ViewCtrl.Text) ? item.Caption : item.ViewCtrl.Text);
            newPage.Tag = item;
            // WorkplaceWindow ties the view object to its tab page and to tcViews.
            item.WorkplaceWindow = new WorkplaceWindow(tcViews, newPage);
            item.Control.Dock = DockStyle.Fill;
            newPage.Controls.Add(item.Control);
            tcViews.TabPages.Add(newPage);
            tcViews.SelectedTab = newPage;
            // Первая вкладка выбирается без SelectedIndexChanged.
            tcViews_SelectedIndexChanged(tcViews, EventArgs.Empty);
        }

        private void tcViews_SelectedIndexChanged(object sender, EventArgs e)
        {
            BaseViewObj selected = tcViews.SelectedTab == null ? null : (BaseViewObj)tcViews.SelectedTab.Tag;
            // This handler also runs by direct call after tabs are opened and closed; the guard
            // keeps a view from being activated twice for the same selection.
            if (selected == activeView)
                return;
            if (activeView != null)
                activeView.Activate(false);
            activeView = selected;
            if (activeView != null)
                activeView.Activate(true);
            // Raised on every change of active view, including a change to none.
            if (ActiveWorkplaceWindowChanged != null)
                ActiveWorkplaceWindowChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Закрывает вкладку объекта: InternalFinalize, затем ViewClosed.
        /// </summary>
        public void CloseView(BaseViewObj view)
        {
            foreach (TabPage page in tcViews.TabPages)
            {
                if (page.Tag != view)
                    continue;
                // The view is finalized while its tab still exists.
                view.InternalFinalize();
                // Mono's TabControl keeps the index of a removed selected page: the tab before it (or none) is selected first.
                if (tcViews.SelectedTab == page)
                    tcViews.SelectedIndex = tcViews.SelectedIndex - 1;
                tcViews.TabPages.Remove(page);
                // If nothing is selected but tabs remain, the first one is chosen.
                if (tcViews.SelectedIndex < 0 && tcViews.TabCount > 0)
                    tcViews.SelectedIndex = 0;
                // ViewClosed fires before the page is disposed, so handlers can still compare
                // against the view object, as TemplatesNavigation does to forget its page.
                if (ViewClosed != null)
                    ViewClosed(this, new ViewContentEventArgs(view));
                page.Dispose();
                // Brings activeView in line with the new selection, or null when no tabs remain.
                tcViews_SelectedIndexChanged(tcViews, EventArgs.Empty);
                return;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Set after load, when the docked split container has the window's width; 220 may not
            // fit the smaller size it has before layout.
            scMain.SplitterDistance = 220;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closes the first tab until none remain, so each view is finalized and ViewClosed
            // fires before the form closes.
            while (tcViews.TabCount > 0)
                CloseView((BaseViewObj)tcViews.TabPages[0].Tag);
            base.OnFormClosing(e);
        }
    }
}
