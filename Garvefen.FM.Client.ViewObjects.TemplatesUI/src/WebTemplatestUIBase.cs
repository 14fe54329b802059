/*
 * Base for template subfolders that hold web documents, built on TemplatestUIBase. Initialize runs
 * the base setup, then attaches a flag-icon draw filter and mouse handlers to the grid and
 * registers four template commands. The column-state override shows the flag, code and file-name
 * columns and hides the type column, and new templates default to the web document kind.
 * OnGridMouseMove shows a tooltip that describes the flag icon under the cursor.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Garvefen.FM.Common;
using Garvefen.FM.Client.Common.Forms;
using Infragistics.Win.UltraWinGrid;

namespace Garvefen.FM.Client.ViewObjects.TemplatesUI.Gui
{
    using Garvefen.FM.Common.Templates;
        using Garvefen.FM.Client.Components;
    using Garvefen.FM.ServerLibrary.TemplatesService;
    using ViewObjects.TemplatesUI.Commands;
    
    /// <summary>
    /// Базовый класс для подкаталогов с шаблонами WEB-документов
    /// </summary>
    abstract partial class WebTemplatestUIBase : TemplatestUIBase
    {
        #region Конструкторы

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="key">Ключ подкаталога, соответствующий типу шаблона</param>
        /// <param name="templateType">Тип шаблона данных</param>
        protected WebTemplatestUIBase(string key, TemplateTypes templateType)
            : base(key, templateType)
        { }

        #endregion

        #region Протекцтированные методы

        /// <summary>Инициализация класса</summary>
        public override void Initialize()
        {
            // The base setup runs first, and the lines below then use Grid, ViewObject and
            // CommandList.
            base.Initialize();

            Grid.DrawFilter = new UltraGridCellFlagsDrawFilter();
            Grid.MouseClick += new MouseEventHandler(OnGridMouseClick);
            ViewObject.ugeTemplates.OnMouseEnterGridElement += new Garvefen.FM.Client.Components.MouseEnterElement(OnMouseEnterGridElement);
            ViewObject.ugeTemplates.OnMouseLeaveGridElement += new Garvefen.FM.Client.Components.MouseLeaveElement(OnMouseLeaveGridElement);


            // Each command is keyed by its own class name, for example "OpenTemplateCommand".
            CommandList.Add(typeof(OpenTemplateCommand).Name, new OpenTemplateCommand());
            CommandList.Add(typeof(EditTemplateCommand).Name, new EditTemplateCommand());
            CommandList.Add(typeof(AddDocumentTemplateCommand).Name, new AddDocumentTemplateCommand());
            CommandList.Add(typeof(SaveTemplateCommand).Name, new SaveTemplateCommand());
        }

        /// <summary>
        /// Обработчик получения состояний столбцов грида
        /// </summary>
        /// <param name="sender">Инициатор события</param>
        /// <returns>состояния столбцов грида</returns>
        protected override GridColumnsStates OnGetGridColumnsState(object sender)
        {
            // Starts from the base states and changes only the visibility of four columns.
            GridColumnsStates gcs = base.OnGetGridColumnsState(sender);

            gcs["Flags"].IsHiden = false;
            gcs["Code"].IsHiden = false;
            gcs["DocumentFileName"].IsHiden = false;
            gcs["Type"].IsHiden = true;

            return gcs;
        }

        #endregion

        #region Реализация абстрактных свойств и методов
        /// <summary>
        /// Вид документа шаблонов по умолчанию
        /// </summary>
        internal override TemplateDocumentTypes DefaultDocumentTypes
        {
            get { return TemplateDocumentTypes.WebDocument; }
        }

        #endregion

        private void OnGridMouseMove(object sender, MouseEventArgs e)
        {
            // The position comes from the cursor, converted to grid client coordinates, not from
            // e.Location.
            Point p = Grid.PointToClient(Cursor.Position);
            Infragistics.Win.UIElement uiEl = Grid.DisplayLayout.UIElement.ElementFromPoint(p);
            
            if (uiEl is Infragistics.Win.ImageUIElement)
            {
                
                // The offset inside the image element decides which flag icon is under the cursor.
                Point relPoint = p - new Size(uiEl.Rect.Location);

                // Icons are treated as 16 pixels wide, so X 0–15 gives 1, X 16–31 gives 2, X 32–47
                // gives 4 and X 48–63 gives 8. For X of 128 or more the shifted value exceeds 255,
                // and Convert.ToByte throws an OverflowException.
                byte val = Convert.ToByte(1 << (relPoint.X >> 4));
                Point pTT;
                string tooltext;

                // Only the top 17 pixels and the flag values 1, 2 and 4 get a tooltip. A value of
                // 8 falls through to the hide branch.
                if (relPoint.Y < 17 && val <= 4)
                {

                    pTT = p + new Size(6, 6);
                    // The tooltip text is the description of the TemplateFlags item that has this
                    // value.
                    tooltext = EnumHelper.GetEnumItemDescription(typeof(TemplateFlags), val);

                    // The tooltip is re-shown only when its text changes, so it stays put while
                    // the cursor moves over the same icon.
                    if (ViewObject.ugeTemplates.ToolTip.IsVisible && tooltext != ViewObject.ugeTemplates.ToolTip.ToolTipText)
                    {
                        ViewObject.ugeTemplates.ToolTip.Hide();
                        ViewObject.ugeTemplates.ToolTip.ToolTipText = tooltext;
                        ViewObject.ugeTemplates.ToolTip.Show(Grid.PointToScreen(pTT));
                    }
                    else if (!ViewObject.ugeTemplates.ToolTip.IsVisible)
                    {
                        ViewObject.ugeTemplates.ToolTip.ToolTipText = tooltext;
                        ViewObject.ugeTemplates.ToolTip.Show(Grid.PointToScreen(pTT));                    
                    }
                }
                else if (ViewObject.ugeTemplates.ToolTip.IsVisible)
                {
                    // Leaving the icon area hides any visible tooltip.
                    ViewObject.ugeTemplates.ToolTip.Hide();
                }
            }
        }
    }
}
