using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Garvefen.FM.Client.Common.Wizards
{
    /// <summary>
    /// Мастер: страницы по очереди и кнопки "Назад", "Далее", "Готово", "Отмена". Показывается
    /// окном или, положенный на форму (Dock), служит ее частью; тогда форма ведет его по событиям
    /// Next, Back, Finish, Cancel и WizardClosed.
    /// </summary>
    public class WizardForm : Form
    {
        [Flags]
        public enum TWizardsButtons
        {
            wb_None = 0,
            wb_Back = 1,
            wb_Next = 2,
            wb_Finish = 4,
            wb_Cancel = 8,
            wbNext = wb_Next
        }

        /// <summary>
        /// Переход со страницы: CurrentPage - страница, с которой уходят, Step - на сколько страниц
        /// (0 - остаться на ней).
        /// </summary>
        public class EventNextArgs : EventArgs
        {
            public EventNextArgs(WizardPageBase currentPage, int step)
            {
                CurrentPage = currentPage;
                Step = step;
            }

            public WizardPageBase CurrentPage { get; private set; }

            public int Step { get; set; }
        }

        /// <summary>
        /// Отмена мастера.
        /// </summary>
        public class EventWizardCancelArgs : EventArgs
        {
        }

        public delegate void WizardNextEventHandler(object sender, EventNextArgs e);

        public delegate void WizardCancelEventHandler(object sender, EventWizardCancelArgs e);

        /// <summary>"Далее": обработчик может изменить шаг.</summary>
        public event WizardNextEventHandler Next;

        /// <summary>"Назад": обработчик может изменить шаг.</summary>
        public event WizardNextEventHandler Back;

        /// <summary>"Готово".</summary>
        public event WizardNextEventHandler Finish;

        /// <summary>"Отмена".</summary>
        public event WizardCancelEventHandler Cancel;

        /// <summary>Мастер завершен ("Готово" или "Отмена").</summary>
        public event EventHandler WizardClosed;

        private readonly List<WizardPageBase> pages = new List<WizardPageBase>();
        private readonly Stack<int> shownPages = new Stack<int>();
        private readonly Panel pnlPage = new Panel();
        private readonly Label lblHeader = new Label();
        private readonly Button btnBack = new Button();
        private readonly Button btnNext = new Button();
        private readonly Button btnFinish = new Button();
        private readonly Button btnCancel = new Button();
        private TWizardsButtons wizardButtons;
        private int currentPage = -1;

        public WizardForm()
        {
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 36;
            InitButton(btnCancel, "Отмена", buttons);
            InitButton(btnFinish, "Готово", buttons);
            InitButton(btnNext, "Далее >", buttons);
            InitButton(btnBack, "< Назад", buttons);
            lblHeader.Dock = DockStyle.Top;
            lblHeader.Height = 48;
            lblHeader.Padding = new Padding(8);
            lblHeader.BackColor = SystemColors.Window;
            pnlPage.Dock = DockStyle.Fill;
            Controls.Add(pnlPage);
            Controls.Add(lblHeader);
            Controls.Add(buttons);
            btnBack.Click += delegate
            {
                EventNextArgs e = new EventNextArgs(pages[currentPage], currentPage - shownPages.Peek());
                if (Back != null)
                    Back(this, e);
                if (e.Step == 0)
                    return;
                int index = currentPage - e.Step;
                while (shownPages.Count > 0 && shownPages.Peek() >= index)
                    shownPages.Pop();
                ShowPage(index);
            };
            btnNext.Click += delegate
            {
                if (!OnPageLeave(pages[currentPage]))
                    return;
                EventNextArgs e = new EventNextArgs(pages[currentPage], GetNextPage(currentPage) - currentPage);
                if (Next != null)
                    Next(this, e);
                if (e.Step == 0)
                    return;
                shownPages.Push(currentPage);
                ShowPage(currentPage + e.Step);
            };
            btnFinish.Click += delegate
            {
                if (Finish != null)
                    Finish(this, new EventNextArgs(pages[currentPage], 0));
                if (OnFinish())
                    EndWizard(DialogResult.OK);
            };
            btnCancel.Click += delegate
            {
                if (Cancel != null)
                    Cancel(this, new EventWizardCancelArgs());
                EndWizard(DialogResult.Cancel);
            };
            CancelButton = btnCancel;
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(640, 480);
        }

        private static void InitButton(Button button, string text, Control parent)
        {
            button.Text = text;
            button.Width = 90;
            parent.Controls.Add(button);
        }

        private void EndWizard(DialogResult result)
        {
            if (TopLevel)
            {
                DialogResult = result;
                Close();
            }
            if (WizardClosed != null)
                WizardClosed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Мастер, положенный на форму, - ее часть, а не окно.
        /// </summary>
        public override DockStyle Dock
        {
            get { return base.Dock; }
            set
            {
                if (value != DockStyle.None && TopLevel)
                {
                    TopLevel = false;
                    FormBorderStyle = FormBorderStyle.None;
                    Visible = true;
                }
                base.Dock = value;
            }
        }

        /// <summary>
        /// ShowDialog в Mono выключает все открытые формы, и мастер, положенный на показываемую
        /// форму, тоже; такой мастер остается включенным, пока включена его форма.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            if (!TopLevel && !Enabled && Parent != null && Parent.Enabled)
            {
                Enabled = true;
                return;
            }
            base.OnEnabledChanged(e);
        }

        /// <summary>
        /// Доступные кнопки мастера.
        /// </summary>
        public TWizardsButtons WizardButtons
        {
            get { return wizardButtons; }
            set
            {
                wizardButtons = value;
                btnBack.Enabled = (value & TWizardsButtons.wb_Back) != 0;
                btnNext.Enabled = (value & TWizardsButtons.wb_Next) != 0;
                btnFinish.Enabled = (value & TWizardsButtons.wb_Finish) != 0;
                btnCancel.Enabled = (value & TWizardsButtons.wb_Cancel) != 0;
            }
        }

        /// <summary>
        /// Страницы мастера по порядку.
        /// </summary>
        public List<WizardPageBase> Pages
        {
            get { return pages; }
        }

        /// <summary>
        /// Номер показанной страницы. Мастер начинает с первой страницы; номер, заданный до его
        /// показа, не действует.
        /// </summary>
        public int PageIndex
        {
            get { return currentPage; }
            set
            {
                if (Created)
                    ShowPage(value);
            }
        }

        /// <summary>
        /// Добавляет страницу в конец мастера.
        /// </summary>
        protected void AddPage(WizardPageBase page)
        {
            page.WizardPageParent = this;
            page.Dock = DockStyle.Fill;
            pages.Add(page);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ShowPage(0);
        }

        /// <summary>
        /// Показывает страницу: сначала кнопки по ее месту в мастере, затем OnPageShow, затем сама
        /// страница с заголовком (страницы приветствия и завершения - без него).
        /// </summary>
        private void ShowPage(int index)
        {
            TWizardsButtons buttons = TWizardsButtons.wb_Cancel;
            if (shownPages.Count > 0)
                buttons |= TWizardsButtons.wb_Back;
            buttons |= index < pages.Count - 1 ? TWizardsButtons.wb_Next : TWizardsButtons.wb_Finish;
            WizardButtons = buttons;
            currentPage = index;
            WizardPageBase page = pages[index];
            OnPageShow(page);
            lblHeader.Visible = !page.WelcomePage && !string.IsNullOrEmpty(page.Title + page.Description);
            lblHeader.Text = (page.Title + Environment.NewLine + page.Description).Trim();
            pnlPage.Controls.Clear();
            pnlPage.Controls.Add(page);
        }

        /// <summary>
        /// Номер страницы, которую показывает кнопка "Далее".
        /// </summary>
        protected virtual int GetNextPage(int index)
        {
            return index + 1;
        }

        /// <summary>
        /// Вызывается перед показом страницы.
        /// </summary>
        protected virtual void OnPageShow(WizardPageBase page)
        {
        }

        /// <summary>
        /// Вызывается по кнопке "Далее"; false оставляет мастер на странице.
        /// </summary>
        protected virtual bool OnPageLeave(WizardPageBase page)
        {
            return true;
        }

        /// <summary>
        /// Вызывается по кнопке "Готово"; false оставляет мастер открытым.
        /// </summary>
        protected virtual bool OnFinish()
        {
            return true;
        }
    }
}
