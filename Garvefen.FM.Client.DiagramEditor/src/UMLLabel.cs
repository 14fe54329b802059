using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Garvefen.FM.Client.DiagramEditor
{
    /// <summary>
    /// Надпись
    /// </summary>
    public class UMLLabel : DiagramRectangleEntity
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="UMLLabel"/>.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="diagram">The diagram.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        public UMLLabel(Guid id, AbstractDiagram diagram, int x, int y)
            : this(id, diagram, x, y, Color.LightYellow)
        {
        }

        #region Fields
        /// <summary>
        /// Фиксированный ли был размер надписи
        /// </summary>
        private bool isFormatted = true;
        /// <summary>
        /// В контекстном меню
        /// </summary>
        private ToolStripMenuItem defaultLineFillColor = new ToolStripMenuItem();

        #endregion

        #region Constructors

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="UMLLabel"/>.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="diagram">The diagram.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="color">The color.</param>
        public UMLLabel(Guid id, AbstractDiagram diagram, int x, int y, Color color)
            : base(String.Empty, id, diagram, x, y, color)
        {
            // The 75x20 size is only a starting value. AutoSizeRec below replaces the width and
            // height from the text and keeps x and y.
            EntityRectangle = new Rectangle(x, y, 75, 20);
            Text = "Label";
            // This must run after Text is set because it measures Text. It also needs Diagram.Site
            // to exist already during construction.
            AutoSizeRec();
            defaultLineFillColor.Click += DefaultLineFillColor_Click;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether this instance is formatted.
        /// </summary>
        /// <value><c>true</c> if this instance is formatted; otherwise, <c>false</c>.</value>
        public bool IsFormatted
        {
            // True means the label is drawn with no border and no fill: Draw skips both, and the
            // menu item "Не отображать границы и заливку" is shown checked.
            get { return isFormatted; }
            set { isFormatted = value; }
        }
        /// <summary>
        /// Количество ручек у фигуры
        /// </summary>
        [Browsable(false)]
        public override int HandleCount
        {
            // Four corner handles are numbered 1 to 4 clockwise from top-left. GetHandle,
            // GetHandleCursor and MoveHandleTo must all use the same numbering.
            get { return 4; }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Initializes the default.
        /// </summary>
        public override void InitializeDefault()
        {
            base.InitializeDefault();
            // After the base defaults, the label goes back to the borderless mode.
            isFormatted = true;
        }

        /// <summary>
        /// Автоматическая изменение размера невидимого (не нарисованного) прямоугольника,
        /// включающего все атрибуты.
        /// </summary>
        public override void AutoSizeRec()
        {
            // Measuring uses a Graphics from the site control so sizes match what is drawn there.
            // It is disposed in finally even if measuring throws.
            System.Drawing.Graphics g = Diagram.Site.CreateGraphics();
            try
            {
                Rectangle r = EntityRectangle;

                SizeF sizef = (g.MeasureString(Text, Font));
                // The measured size is truncated and then 5 px is added. For example, 42.7 x 15.3
                // gives 47 x 20.
                r.Width = (int)sizef.Width + 5;

                r.Height = (int)g.MeasureString(Text, Font).Height + 5;
                EntityRectangle = r;

                Diagram.Site.Invalidate();
            }
            finally
            {
                g.Dispose();
            }
        }

        /// <summary>
        /// Создает TextBox 
        /// </summary>
        /// <param name="point">Точка документа</param>
        public override void CreateHeaderTextBox(Point point)
        {
            // AutoScrollPosition is negative once scrolled, so adding it moves the editor up and
            // left together with the content.
            Size scrollPosition = ScaleTransform.TransformSize(new Size(Diagram.Site.AutoScrollPosition), Diagram.Site.ZoomFactor);

            base.CreateHeaderTextBox(point);
            HeaderText.Text = Text;
            // The box is inset 2 px from the label's top-left corner, which matches the 4 px taken
            // off the width.
            HeaderText.Location =
                ScaleTransform.SimpleTransformPoint(
                    new Point(X + 2 + scrollPosition.Width, Y + 2 + scrollPosition.Height),
                    Diagram.Site.ZoomFactor);

            HeaderText.Width = ScaleTransform.TransformInt(Width - 4, Diagram.Site.ZoomFactor);
            HeaderText.Height = ScaleTransform.TransformInt(Height, Diagram.Site.ZoomFactor);
            // A borderless label edits on the site background; otherwise the editor takes the
            // label's fill colour.
            HeaderText.BackColor = (isFormatted) ? Diagram.Site.BackColor : FillColor;
            HeaderText.Enabled = true;
            HeaderText.Visible = true;

            // Focus is requested only when the box can take it.
            if (HeaderText.CanFocus)
            {
                HeaderText.Focus();
            }
        }

        /// <summary>
        /// Инициализирует контекстное меню.
        /// </summary>
        public override void ContextMenuInitialize()
        {
            base.ContextMenuInitialize();

            // Options and shadow items are hidden for labels.
            Options.Visible = false;
            ShadowVisible.Visible = false;
            ColorShadow.Visible = false;

            defaultLineFillColor.Name = "DefaultLineFillColor";
            defaultLineFillColor.Text = "Не отображать границы и заливку.";
            // In borderless mode Draw ignores fill colour, line colour and line width, so their
            // menu items are disabled. They are enabled again once border and fill are shown.
            if (isFormatted)
            {
                defaultLineFillColor.Checked = true;
                ColorEntity.Enabled = false;
                LColor.Enabled = false;
                LWidht.Enabled = false;
            }
            else
            {
                defaultLineFillColor.Checked = false;
                LColor.Enabled = true;
                LWidht.Enabled = true;
                ColorEntity.Enabled = true;
            }

            DeleteFromScheme.Visible = false;
            TsmiSelectInBrowser.Visible = false;

            TsmiFormat.DropDownItems.Add(defaultLineFillColor);
        }

        /// <summary>
        /// Удаление простой сущности.
        /// </summary>      
        public override void RemoveEntity()
        {
            // The label is removed first, so the scan below only sees other entities.
            Diagram.Entities.Remove(this);

            //Удаление с диаграммы связи с надписью
            List<DiagramEntity> v = new List<DiagramEntity>();
            // Anchors are collected first and removed afterwards, because removing from
            // Diagram.Entities inside this foreach would break the enumeration.
            foreach (DiagramEntity de in Diagram.Entities)
            {
                if (de is UMLAnchorEntityToNote)
                {
                    // An anchor is removed if the label is at either end of it, matched by ID.
                    if (((UMLAnchorEntityToNote)de).ParentDiagramEntity.ID == ID || ((UMLAnchorEntityToNote)de).ChildDiagramEntity.ID == ID)
                        v.Add(de);
                }
            }
            foreach (DiagramEntity de in v)
            {
                Diagram.Entities.Remove(de);
            }
            base.RemoveEntity();
        }

        /// <summary>
        /// Восстановление простой сущности.
        /// </summary>
        public override void RestoreEntity()
        {
            Diagram.Entities.Add(this);
            base.RestoreEntity();
        }

        /// <summary>
        /// Отрисовка фигуры.
        /// </summary>
        /// <param name="g">Поверхность отображения.</param>
        /// <param name="scrollOffset">Смещение полосы прокрутки.</param>
        public override void Draw(Graphics g, Size scrollOffset)
        {
            // Brushes are created on each draw and disposed in finally.
            SolidBrush sbEntity = new SolidBrush(FillColor);
            SolidBrush sbText = new SolidBrush(TextColor);

            try
            {
                // The shared Pen is set again on every draw so it reflects the current line colour
                // and width.
                Pen.Color = LineColor;
                Pen.Width = LineWidth;

                Rectangle r = new Rectangle(EntityRectangle.X, EntityRectangle.Y, EntityRectangle.Width,
                                        EntityRectangle.Height);
                r.X -= 2;
                r.Y += 2;


                Rectangle newRectangle = new Rectangle(EntityRectangle.X, EntityRectangle.Y, EntityRectangle.Width,
                                        EntityRectangle.Height);

                // Only the drawn copy is shifted by the scroll offset; EntityRectangle stays in
                // diagram coordinates.
                newRectangle.Offset(scrollOffset.Width, scrollOffset.Height);

                // Border and fill are drawn only when not in borderless mode; the text is drawn in
                // both modes.
                if (!isFormatted)
                {
                    g.FillRectangle(sbEntity, newRectangle);
                    g.DrawRectangle(Pen, newRectangle);
                }
                
                
                
                r.Offset(scrollOffset.Width, scrollOffset.Height);
                g.DrawString(Text, Font, sbText, newRectangle, Format);
            }
            finally
            {
                sbEntity.Dispose();
                sbText.Dispose();
            }
        }

        /// <summary>
        /// Метод изменения размера прямоугольника.
        /// Квадратные ручки, на сторонах рамки.
        /// </summary>
        /// <param name="handleNumber">Номер ручки изменения.</param>
        /// <returns>Cursor.</returns>
        public override Cursor GetHandleCursor(int handleNumber)
        {
            // Handles 1 and 3 get the NWSE cursor and handles 2 and 4 get NESW. Any other number
            // gets the default cursor.
            switch (handleNumber)
            {
                case 1:
                    //верхний левый угол
                    return Cursors.SizeNWSE;

                case 2:
                    //верхний правый угол
                    return Cursors.SizeNESW;

                case 3:
                    //нижний правый угол
                    return Cursors.SizeNWSE;

                case 4:
                    //нижний левый угол
                    return Cursors.SizeNESW;

                default:
                    return Cursors.Default;
            }
        }

        /// <summary>
        /// Перемещение из заданной точки.
        /// </summary>
        public override void Move(Point p)
        {
            base.Move(p);
        }

        /// <summary>
        /// Изменение размера элемента.
        /// </summary>
        /// <param name="point">Точка, к которой нужно переместить ручку.</param>
        /// <param name="handleNumber">Номер ручки.</param>
        public override void MoveHandleTo(Point point, int handleNumber)
        {
            //переводим координаты в координаты с учетом масштаба 
            point = ScaleTransform.TransformPoint(point, Diagram.Site.ZoomFactor);

            int entityRectangleX;
            int entityRectangleY;
            int entityRectangleRight;
            int entityRectangleBottom;
            //угловые координаты прямоугольника.
            entityRectangleX = EntityRectangle.Left;
            entityRectangleY = EntityRectangle.Top;
            entityRectangleRight = EntityRectangle.Right;
            entityRectangleBottom = EntityRectangle.Bottom;

            // Handles on the left side keep the width at least MinWidht by pinning the left edge
            // to the right edge. Handles on the top keep the height at least MinHeight the same
            // way. For example, with Right 200 and MinWidht 50, dragging to X 180 sets X to 150.
            switch (handleNumber)
            {
                case 1:
                    //левый-верхний
                    entityRectangleX = point.X;
                    entityRectangleY = point.Y;
                    if (entityRectangleRight - entityRectangleX < MinWidht)
                    {
                        entityRectangleX = entityRectangleRight - MinWidht;
                    }
                    if (entityRectangleBottom - entityRectangleY < MinHeight)
                    {
                        entityRectangleY = entityRectangleBottom - MinHeight;
                    }
                    break;

                case 2:
                    //правый верхний
                    entityRectangleRight = point.X;
                    entityRectangleY = point.Y;
                    if (entityRectangleBottom - entityRectangleY < MinHeight)
                    {
                        entityRectangleY = entityRectangleBottom - MinHeight;
                    }
                    break;

                case 3:
                    //правый нижний
                    entityRectangleRight = point.X;
                    entityRectangleBottom = point.Y;
                    break;

                case 4:
                    //левый нижний
                    entityRectangleX = point.X;
                    entityRectangleBottom = point.Y;
                    if (entityRectangleRight - entityRectangleX < MinWidht)
                    {
                        entityRectangleX = entityRectangleRight - MinWidht;
                    }
                    break;
            }
            // Width and height are derived from the edges, so the edges a handle does not touch
            // stay in place.
            SetRectangle(entityRectangleX, entityRectangleY,
                         entityRectangleRight - entityRectangleX,
                         entityRectangleBottom - entityRectangleY);
        }

        /// <summary>
        /// Возвращает координату ручки изменения.
        /// </summary>
        /// <param name="handleNumber">Номер ручки.</param>
        /// <returns>Ручка.</returns>
        public override Point GetHandle(int handleNumber)
        {
            //координаты любой ручки изменения
            int x, y;

            //координаты углов прямоугольника
            x = EntityRectangle.X;
            // Top-left is the starting value, so an unknown handle number returns the top-left
            // corner.
            y = EntityRectangle.Y;

            switch (handleNumber)
            {
                case 1:
                    //Левый верхний угол
                    x = EntityRectangle.X;
                    y = EntityRectangle.Y;
                    break;
                case 2:
                    //Верхний правый угол
                    x = EntityRectangle.Right;
                    y = EntityRectangle.Y;
                    break;
                case 3:
                    //Правый нижний угол
                    x = EntityRectangle.Right;
                    y = EntityRectangle.Bottom;
                    break;
                case 4:
                    //Нижний левый угол
                    x = EntityRectangle.X;
                    y = EntityRectangle.Bottom;
                    break;
            }

            return new Point(x, y);
        }

        /// <summary>
        /// Метод измнения минимального размера фигуры.
        /// </summary>
        /// <param name="g">Файл.</param>
        /// <param name="auto">Логическая переменная.</param>
        protected override void SetMinSize(Graphics g, bool auto)
        {
        }


        /// <summary>
        /// Обработчик нажатия.
        /// на контекстное меню <c>DefaultLineFillColor</c>.
        /// Не отображать границы и заливку.
        /// </summary>
        /// <param name="sender">ToolStripMenuItem.</param>
        /// <param name="e">Аргументы.</param>
        private void DefaultLineFillColor_Click(object sender, EventArgs e)
        {
            // Every selected label is toggled by its own checked state, not by this item's, so in
            // a mixed selection each label flips separately.
            foreach (DiagramEntity entity in Diagram.Site.SelectedEntities)
            {
                if (entity is UMLLabel)
                {
                    if (((UMLLabel)entity).defaultLineFillColor.Checked)
                    {
                        ((UMLLabel)entity).defaultLineFillColor.Checked = false;
                        ((UMLLabel)entity).isFormatted = false;
                    }
                    else
                    {
                        ((UMLLabel)entity).defaultLineFillColor.Checked = true;
                        ((UMLLabel)entity).isFormatted = true;                        
                    }
                }
            }
            // The site is repainted once, after all labels are toggled.
            Diagram.Site.Invalidate();
        }

        #endregion

    }
}
