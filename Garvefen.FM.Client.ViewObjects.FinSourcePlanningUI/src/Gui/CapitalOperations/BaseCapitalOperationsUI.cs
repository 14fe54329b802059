/*
 * Flags numeric editors and grid cells whose values go past an allowed maximum, and shows it with
 * an orange background and a shared tooltip. Initialize creates the server helper, the warning
 * dictionary and the invalid-editor list, so it must run before any check or handler uses them.
 * SetEditorCheck wires an editor to handlers that read its limit from Tag, or use 999999999999
 * when Tag is null. Editors over their limit are kept by name in InvalidDataEditors, and
 * CheckMaxEditorValue and CleanWarnings manage notifiers in WarningList keyed by editor name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations.DataWarning;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations
{
    public class BaseCapitalOperationsUI : BaseViewObj
    {
        #region Constructor

        public BaseCapitalOperationsUI(string key)
            : base(key)
        {
        }
        #endregion

        protected override void SetViewCtrl()
        {
        }

        #region Fields

        /// <summary>
        /// Null until Initialize builds it from Workplace.ActiveScheme.
        /// </summary>
        protected CapitalOperationsServer CapitalOperationsServer { get; set; }

        protected string CurrentCalculationCaption { get; set; }

        /// <summary>
        /// Список предупреждений для текущего вида отчета
        /// </summary>
        protected Dictionary<string, DataWarningNotifier> WarningList { get; set; }

        /// <summary>
        /// Список незалидных полей
        /// </summary>
        protected List<string> InvalidDataEditors { get; set; }

        /// <summary>
        /// Backing field for the lazily built ToolTip property; stays null until the first read.
        /// </summary>
        private Infragistics.Win.ToolTip toolTipValue;
        #endregion

        #region IViewObj

        public override void Initialize()
        {
            base.Initialize();

            CapitalOperationsServer = new CapitalOperationsServer(Workplace.ActiveScheme);

            WarningList = new Dictionary<string, DataWarningNotifier>();

            InvalidDataEditors = new List<string>();
        }
        #endregion

        #region Service

        /// <summary>
        /// Returns true if the user holds either permission; the second object is checked only when
        /// the first one is denied.
        /// </summary>
        public bool CheckCalculatePermission()
        {
            var allowed = FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme.UsersManager.CheckPermissionForSystemObject("FinSourcePlaning", 27007, false);
            if (!allowed)
            {
                allowed = Workplace.ActiveScheme.UsersManager.CheckPermissionForSystemObject("CapitalOperations", 29002, false);
            }
            return allowed;
        }

        /// <summary>
        /// Получение уникального имени для расчета
        /// </summary>
        protected void GetCalculationUniqueParams(string dateName, ref DateTime date, ref string name)
        {
            // The last underscore-separated part is taken as the date text; with no underscore the
            // whole string is that part and name ends up empty.
            var uniqueParts = dateName.Split('_').Length;
            var datePart = dateName.Split('_')[uniqueParts - 1];

            // Replace removes every occurrence of the date text, then trailing underscores go. For
            // a name like Plan_A followed by _ and a date text, name becomes Plan_A and date is
            // parsed from the last part with the current culture.
            name = dateName.Replace(datePart, string.Empty).TrimEnd('_');
            date = Convert.ToDateTime(datePart);
        }

        protected void CheckMaxEditorValue(UltraNumericEditor numericEditor)
        {
            // Applies the default limit of 999999999999, the same fallback the event handlers use
            // when Tag is null.
            CheckMaxEditorValue(numericEditor, Convert.ToDecimal(999999999999));
        }

        /// <summary>
        /// Опдают цветом редакторы когда значение не валидно
        /// </summary>
        /// <param name="numericEditor"></param>
        /// <param name="maxValue"></param>
        protected void CheckMaxEditorValue(UltraNumericEditor numericEditor, decimal maxValue)
        {
            // At most one notifier per editor name: an existing warning stops the check, so the
            // Add below never meets a duplicate key.
            if (WarningList.ContainsKey(numericEditor.Name))
            {
                return;
            }

            // Read-only editors are never warned about.
            if (numericEditor.ReadOnly)
            {
                return;
            }

            //Если большое значение в редакторе то красить надо
            if (numericEditor.Value != null)
            {
                var editorValue = Convert.ToDecimal(numericEditor.Value);
                // Compares the signed value, so a large negative value is not flagged here, unlike
                // the handlers below that use Math.Abs.
                if (editorValue > Convert.ToDecimal(maxValue))
                {
                    WarningList.Add(numericEditor.Name, new DataWarningNotifier(numericEditor, "Исходные параметры введены некорректно. " +
                                                                                                "Рассчитанные на их основе показатели выходят за рамки допустимых значений"));
                }
            }
        }

        /// <summary>
        /// Убирает предупреждения
        /// </summary>
        protected void CleanWarnings()
        {
            // Each notifier is hidden before the dictionary is emptied, so no warning stays on
            // screen after it is no longer tracked.
            foreach (var warning in WarningList.Values)
            {
                warning.Hide();
            }

            WarningList.Clear();
        }

        #endregion

        

        public Infragistics.Win.ToolTip ToolTip
        {
            get
            {
                // Built once and reused by all handlers; fViewCtrl must exist by the first read,
                // as the tooltip is bound to it.
                if (toolTipValue == null)
                {
                    toolTipValue = new Infragistics.Win.ToolTip(fViewCtrl);
                    toolTipValue.DisplayShadow = true;
                    toolTipValue.AutoPopDelay = 0;
                    toolTipValue.InitialDelay = 0;
                }
                return toolTipValue;
            }
        }

        #region События

        /// <summary>
        /// Hides the shared tooltip whatever showed it.
        /// </summary>
        protected void Grid_MouseLeave(object sender, EventArgs e)
        {
            ToolTip.Hide();
        }

        /// <summary>
        /// Shows the warning tooltip only for UltraNumericEditor senders; other senders are
        /// ignored.
        /// </summary>
        protected void Grid_MouseEnterElement(object sender, UIElementEventArgs e)
        {
            var editor = sender as UltraNumericEditor;
            if (editor == null)
            {
                return;
            }

            //Получаем допустимое значение
            var maxValue = editor.Tag != null ? Convert.ToDecimal(editor.Tag) : Convert.ToDecimal(999999999999);

            //Если большое значение в редакторе то красить надо
            if (editor.Value != null)
            {
                var editorValue = Math.Abs(Convert.ToDecimal(editor.Value));
                if (editorValue <= maxValue)
                {
                    return;
                }
            }

            ToolTip.ToolTipText = "Исходные параметры введены некорректно. Рассчитанные на их основе показатели выходят за рамки допустимых значений";
            // Anchors the tooltip at the editor's bottom-left corner, converted to screen
            // coordinates.
            var pos = new System.Drawing.Point(editor.UIElement.Rect.Left, editor.UIElement.Rect.Bottom);
            ToolTip.Show(editor.PointToScreen(pos));
        }

        protected void Editor_MouseLeave(object sender, EventArgs e)
        {
            ToolTip.Hide();
        }

        /// <summary>
        /// Same check as Grid_MouseEnterElement; this is the handler SetEditorCheck attaches.
        /// </summary>
        protected void Editor_MouseEnterElement(object sender, UIElementEventArgs e)
        {
            var editor = sender as UltraNumericEditor;
            if (editor == null)
            {
                return;
            }

            //Получаем допустимое значение
            var maxValue = editor.Tag != null ? Convert.ToDecimal(editor.Tag) : Convert.ToDecimal(999999999999);

            //Если большое значение в редакторе то красить надо
            if (editor.Value != null)
            {
                var editorValue = Math.Abs(Convert.ToDecimal(editor.Value));
                if (editorValue <= maxValue)
                {
                    return;
                }
            }

            ToolTip.ToolTipText = "Исходные параметры введены некорректно. Рассчитанные на их основе показатели выходят за рамки допустимых значений";
            var pos = new System.Drawing.Point(editor.UIElement.Rect.Left, editor.UIElement.Rect.Bottom);
            ToolTip.Show(editor.PointToScreen(pos));
        }

        /// <summary>
        /// Событи при изменении значения ячейки
        /// </summary>
        protected void Editor_ValueChanged(object sender, EventArgs e)
        {
            var editor = sender as UltraNumericEditor;

            if (editor == null)
            {
                return;
            }

            // An empty value is replaced by 0, so the comparison below works on a number and an
            // empty editor counts as valid.
            if (editor.Value == null || editor.Value == DBNull.Value)
            {
                editor.Value = 0;
            }

            //Получаем допустимое значение
            var maxValue = editor.Tag != null ? Convert.ToDecimal(editor.Tag) : Convert.ToDecimal(999999999999);

            //Если большое значение в редакторе то красить надо
            if (editor.Value != null)
            {
                var editorValue = Math.Abs(Convert.ToDecimal(editor.Value));
                // Within the limit: the colour is cleared and the name leaves the invalid list.
                if (editorValue <= maxValue)
                {
                    BurnEditor(false, editor);
                    if (InvalidDataEditors.Contains(editor.Name))
                    {
                        InvalidDataEditors.Remove(editor.Name);
                    }
                    return;
                }

                // The Contains guard keeps each name in the list only once.
                if (!InvalidDataEditors.Contains(editor.Name))
                {
                    InvalidDataEditors.Add(editor.Name);
                }
                BurnEditor(true, editor);
            }
        }

        /// <summary>
        /// With burn false the back colours and gradient go back to the appearance defaults; with
        /// true a diagonal gradient from Control to Orange is applied.
        /// </summary>
        protected void BurnEditor(bool burn, UltraNumericEditor editor)
        {
            if (!burn)
            {
                editor.Appearance.ResetBackColor();
                editor.Appearance.ResetBackColor2();
                editor.Appearance.BackGradientStyle = GradientStyle.None;
                return;
            }

            editor.Appearance.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
            editor.Appearance.BackColor2 = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Orange);
            editor.Appearance.BackGradientStyle = GradientStyle.ForwardDiagonal;
        }

        /// <summary>
        /// Подсвечиваем грид редактируемых ячеек
        /// </summary>
        /// <param name="burn">Признак подсвечивания</param>
        /// <param name="cell">Ячейка для подсвечивания</param>
        protected void BurnGridCellWarning(bool burn, Infragistics.Win.UltraWinGrid.UltraGridCell cell)
        {
            if (!burn)
            {
                cell.Appearance.ResetBackColor();
                cell.Appearance.ResetBackColor2();
                cell.Appearance.BackGradientStyle = GradientStyle.None;
                return;
            }

            cell.Appearance.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
            cell.Appearance.BackColor2 = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Orange);
            cell.Appearance.BackGradientStyle = GradientStyle.ForwardDiagonal;
        }

        /// <summary>
        /// Each call adds another subscription, so calling it twice for one editor makes every
        /// handler run twice.
        /// </summary>
        protected void SetEditorCheck(UltraNumericEditor editor)
        {
            editor.ValueChanged += Editor_ValueChanged;
            editor.MouseEnterElement += Editor_MouseEnterElement;
            editor.MouseLeave += Editor_MouseLeave;
        }

        /// <summary>
        /// Количество дней "вмести взятых" указанных лет
        /// </summary>
        /// <param name="year">Годы</param>
        /// <returns>Дни</returns>
        protected int DaysInAYear(int year)
        {
            var result = 0;
            for (var i = 1; i <= 12; i++)
            {
                result += DateTime.DaysInMonth(year, i);
            }

            return result;
        }

        #endregion
    }
}
