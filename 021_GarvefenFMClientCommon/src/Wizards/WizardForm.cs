using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Garvefen.FM.Client.Common.Wizards
{
    /// <summary>
    /// Мастер: страницы по очереди и кнопки "Назад", "Далее", "Готово", "Отмена".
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
            wb_Cancel = 8
        }

        private readonly List<WizardPageBase> pages = new List<WizardPageBase>();
        private readonly Stack<int> shownPages = new Stack<int>();
        private readonly Panel pnlPage = new Panel();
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
            pnlPage.Dock = DockStyle.Fill;
            Controls.Add(pnlPage);
            Controls.Add(buttons);
            btnBack.Click += delegate { ShowPage(shownPages.Pop()); };
            btnNext.Click += delegate
            {
                if (OnPageLeave(pages[currentPage]))
                {
                    shownPages.Push(currentPage);
                    ShowPage(GetNextPage(currentPage));
                }
            };
            btnFinish.Click += delegate
            {
                if (OnFinish())
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            };
            btnCancel.DialogResult = DialogResult.Cancel;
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
        /// Показывает страницу: сначала кнопки по ее месту в мастере, затем OnPageShow, затем сама страница.
        /// </summary>
        private void ShowPage(int index)
        {
            TWizardsButtons buttons = TWizardsButtons.wb_Cancel;
            if (shownPages.Count > 0)
                buttons |= TWizardsButtons.wb_Back;
            buttons |= index < pages.Count - 1 ? TWizardsButtons.wb_Next : TWizardsButtons.wb_Finish;
            WizardButtons = buttons;
            currentPage = index;
            OnPageShow(pages[index]);
            pnlPage.Controls.Clear();
            pnlPage.Controls.Add(pages[index]);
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
