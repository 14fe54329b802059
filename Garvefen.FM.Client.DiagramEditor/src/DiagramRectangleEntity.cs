/*
 * Base for rectangular diagram elements: keeps the bounding rectangle, fill colour and shadow
 * flag, and implements hit testing, four corner handles, moving, resizing and normalising, plus
 * in-place editing of the header text. Elements grow to fit their text: SetMinSize measures the
 * longest word and the wrapped text, and AutoSizeRec runs it after editing. Points for handles
 * arrive in zoomed editor coordinates and are converted with the zoom factor before use. Setters
 * that change stored state set Diagram.IsChanged, and the context menu adds fill colour, shadow
 * and shadow colour items to the Format submenu.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Garvefen.FM.Client.DiagramEditor.Commands;
using Garvefen.FM.Client.Design;

namespace Garvefen.FM.Client.DiagramEditor
{
    /// <summary>
    /// Прямоугольный элемент диаграммы (сущность, надпись, пакет): заливка, тень, четыре ручки
    /// по углам и редактирование текста на месте.
    /// </summary>
    public abstract class DiagramRectangleEntity : DiagramEntity
    {
        /// <summary>
        /// Default fill; the constructor overwrites it with the passed colour.
        /// </summary>
        private Color fillColor = Color.White;
        private bool isShadow;
        private TextBox headerText;
        /// <summary>
        /// One StringFormat reused for every measurement; the Format getter resets its alignment on
        /// each read.
        /// </summary>
        private StringFormat format = new StringFormat();
        private ToolStripMenuItem shadowVisible = new ToolStripMenuItem();
        private ToolStripMenuItem colorShadow = new ToolStripMenuItem();
        private ToolStripMenuItem colorEntity = new ToolStripMenuItem();
        private CommandWithPrm cmdShadowVisible;
        private Command cmdShadowColor;

        public DiagramRectangleEntity(string key, Guid id, AbstractDiagram diagram, int x, int y, Color color)
            : base(key, id, diagram, color)
        {
            // Set on the field rather than through FillColor, so building an element does not mark
            // the diagram changed.
            fillColor = color;
            // Размер, посчитанный при инициализации (AutoSizeRec), сохраняется; пустой - по умолчанию.
            SetRectangle(x, y, Width > 0 ? Width : 120, Height > 0 ? Height : 80);
            cmdShadowVisible = new CommandShadowVisibleManager(diagram);
            cmdShadowColor = new CommandShadowManager(diagram);
            // Only the fill colour item gets a click handler; the two shadow items carry their
            // commands in Tag instead.
            colorEntity.Click += ColorEntity_Click;
        }

        #region Свойства

        public override Color FillColor
        {
            get { return fillColor; }
            set
            {
                // Setting the same colour again does not mark the diagram changed.
                if (fillColor != value)
                {
                    fillColor = value;
                    Diagram.IsChanged = true;
                }
            }
        }

        /// <summary>Рисовать ли тень.</summary>
        public bool IsShadow
        {
            get { return isShadow; }
            set
            {
                // An unchanged value neither marks the diagram changed nor repaints.
                if (isShadow != value)
                {
                    isShadow = value;
                    Diagram.IsChanged = true;
                    Diagram.Site.Invalidate();
                }
            }
        }

        /// <summary>
        /// Handles are numbered 1 to 4 clockwise from the top-left: 1 top-left, 2 top-right, 3
        /// bottom-right, 4 bottom-left.
        /// </summary>
        public override int HandleCount
        {
            get { return 4; }
        }

        /// <summary>
        /// X, Y, Width, Height and Location are read-only views of EntityRectangle; changes go
        /// through SetRectangle.
        /// </summary>
        public int X
        {
            get { return EntityRectangle.X; }
        }

        public int Y
        {
            get { return EntityRectangle.Y; }
        }

        public int Width
        {
            get { return EntityRectangle.Width; }
        }

        public int Height
        {
            get { return EntityRectangle.Height; }
        }

        public Point Location
        {
            get { return EntityRectangle.Location; }
        }

        /// <summary>Номер редактируемого атрибута; -1 - редактируется заголовок.</summary>
        public int Number { get; set; }

        /// <summary>
        /// Minimum size computed by SetMinSize; Normalize never shrinks the element below it. Both
        /// stay zero until SetMinSize has run.
        /// </summary>
        protected int MinHeight { get; set; }

        protected int MinWidht { get; set; }

        /// <summary>
        /// Fixed text paddings in pixels: 4 on the left and right, 2 at the top, bottom and between
        /// lines.
        /// </summary>
        internal int IndendLeft
        {
            get { return 4; }
        }

        internal int IndentRight
        {
            get { return 4; }
        }

        internal int IndentTop
        {
            get { return 2; }
        }

        internal int IndentBottom
        {
            get { return 2; }
        }

        internal int IndentBetween
        {
            get { return 2; }
        }

        /// <summary>Выравнивание текста: по центру, с переносом по словам.</summary>
        protected StringFormat Format
        {
            get
            {
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                return format;
            }
        }

        /// <summary>Поле редактирования текста на месте; null, пока не редактируется.</summary>
        protected TextBox HeaderText
        {
            get { return headerText; }
        }

        protected ToolStripMenuItem ShadowVisible
        {
            get { return shadowVisible; }
        }

        protected ToolStripMenuItem ColorShadow
        {
            get { return colorShadow; }
        }

        protected ToolStripMenuItem ColorEntity
        {
            get { return colorEntity; }
        }

        #endregion Свойства

        public void SetRectangle(int x, int y, int width, int height)
        {
            // Replaces the whole rectangle with no minimum applied, so MoveHandleTo may leave a
            // negative width or height here until Normalize runs.
            EntityRectangle = new Rectangle(x, y, width, height);
        }

        /// <summary>Самое длинное слово текста: уже него элемент не сжимается.</summary>
        public string MaxWord()
        {
            // Splits on spaces, tabs and line breaks, dropping empty pieces; null or blank text
            // gives an empty string. Only a strictly longer word replaces the current one, so ties
            // keep the first: "Fact table" gives "table".
            string result = string.Empty;
            foreach (string word in (Text ?? string.Empty).Split(new[] { ' ', '\n', '\r', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (word.Length > result.Length)
                    result = word;
            }
            return result;
        }

        /// <summary>Подгоняет размер под текст.</summary>
        public virtual void AutoSizeRec()
        {
            // A temporary Graphics from the editor is needed to measure text and is disposed right
            // after.
            using (Graphics g = Diagram.Site.CreateGraphics())
            {
                SetMinSize(g, true);
            }
            Diagram.Site.Invalidate();
        }

        /// <summary>Минимальный размер под самое длинное слово и весь текст; увеличивает элемент до него.</summary>
        protected virtual void SetMinSize(Graphics g, bool auto)
        {
            // Width is the longest word plus 8 px of side padding and 5 px of slack; a word
            // measuring 60 px gives MinWidht 73.
            MinWidht = (int)g.MeasureString(MaxWord(), Font).Width + IndendLeft + IndentRight + 5;
            // Height is the whole text wrapped to the wider of MinWidht and the current width,
            // minus side padding, plus 4 px padding and 25 px slack; text 30 px high gives
            // MinHeight 59.
            MinHeight = (int)g.MeasureString(Text, Font, Math.Max(MinWidht, Width) - IndendLeft - IndentRight, Format).Height
                + IndentTop + IndentBottom + 25;
            // Only grows the rectangle and keeps its position; an element already larger keeps its
            // size.
            if (Width < MinWidht || Height < MinHeight)
                SetRectangle(X, Y, Math.Max(Width, MinWidht), Math.Max(Height, MinHeight));
        }

        public override void Draw(Graphics g, Size scrollOffset)
        {
            // This method paints only the shadow, and nothing at all when the shadow is off.
            if (!isShadow)
                return;
            // Тень - полосы справа и снизу, вне прямоугольника, чтобы не закрывать его.
            Rectangle r = EntityRectangle;
            // Entity rectangles are in diagram coordinates; the scroll offset moves them to where
            // they are painted.
            r.Offset(scrollOffset.Width, scrollOffset.Height);
            using (SolidBrush brush = new SolidBrush(ShadowColor.IsEmpty ? Color.Gray : ShadowColor))
            {
                // The right strip is 4 px wide and starts 4 px below the top, the bottom strip
                // starts 4 px from the left, so the shadow looks dropped down and to the right.
                g.FillRectangle(brush, r.Right + 1, r.Top + 4, 4, r.Height);
                g.FillRectangle(brush, r.Left + 4, r.Bottom + 1, r.Width - 3, 4);
            }
        }

        public override bool Hit(Point p)
        {
            // The point must already be in diagram coordinates; HitTest converts before calling
            // this.
            return EntityRectangle.Contains(p);
        }

        public override void Invalidate()
        {
            Diagram.Site.Invalidate();
        }

        /// <summary>Сдвигает элемент на p (в координатах диаграммы).</summary>
        public override void Move(Point p)
        {
            // p is a shift to add, not a target position.
            SetRectangle(X + p.X, Y + p.Y, Width, Height);
        }

        public override Point GetHandle(int handleNumber)
        {
            Rectangle r = EntityRectangle;
            switch (handleNumber)
            {
                case 2: return new Point(r.Right, r.Top);
                case 3: return new Point(r.Right, r.Bottom);
                case 4: return new Point(r.Left, r.Bottom);
                // Handle 1 and any unknown number both give the top-left corner.
                default: return r.Location;
            }
        }

        public override Cursor GetHandleCursor(int handleNumber)
        {
            // Handles 1 and 3 lie on the top-left to bottom-right diagonal, 2 and 4 on the other;
            // any other number gets the default cursor.
            switch (handleNumber)
            {
                case 1:
                case 3:
                    return Cursors.SizeNWSE;
                case 2:
                case 4:
                    return Cursors.SizeNESW;
                default:
                    return Cursors.Default;
            }
        }

        /// <summary>
        /// Номер ручки под точкой (в координатах редактора с учетом масштаба), 0 - точка внутри
        /// элемента, -1 - мимо.
        /// </summary>
        public override int HitTest(Point p)
        {
            Point point = ScaleTransform.TransformPoint(p, Diagram.Site.ZoomFactor);
            // Handles count only while the element is selected and are tested before the body, so
            // a corner is grabbed even where it overlaps the rectangle.
            if (IsSelected)
            {
                for (int i = 1; i <= HandleCount; i++)
                {
                    if (GetHandleRectangle(i).Contains(point))
                        return i;
                }
            }
            return Hit(point) ? 0 : -1;
        }

        /// <summary>Тянет угол (точка в координатах редактора с учетом масштаба).</summary>
        public override void MoveHandleTo(Point point, int handleNumber)
        {
            point = ScaleTransform.TransformPoint(point, Diagram.Site.ZoomFactor);
            // Starts from the current edges and moves only the two that meet at the dragged
            // corner; the opposite corner stays put. Rectangle (10,10,100,50) with handle 3
            // dragged to (150,40) becomes (10,10,140,30).
            int left = X, top = Y, right = EntityRectangle.Right, bottom = EntityRectangle.Bottom;
            switch (handleNumber)
            {
                case 1: left = point.X; top = point.Y; break;
                case 2: right = point.X; top = point.Y; break;
                case 3: right = point.X; bottom = point.Y; break;
                case 4: left = point.X; bottom = point.Y; break;
                // Number 0 (the body) or an unknown number leaves the rectangle alone.
                default: return;
            }
            // Dragging past the opposite edge gives a negative width or height here; Normalize
            // later turns it back into a positive rectangle.
            SetRectangle(left, top, right - left, bottom - top);
        }

        /// <summary>После перетаскивания ручки: стороны по порядку, не меньше минимального размера.</summary>
        public override void Normalize()
        {
            Rectangle r = EntityRectangle;
            // Takes the smaller edge of each pair as the origin and the absolute size, raised to
            // the minimum: left 100 with width -40 gives left 60 and width max(40, MinWidht).
            int left = Math.Min(r.Left, r.Right), top = Math.Min(r.Top, r.Bottom);
            SetRectangle(left, top, Math.Max(Math.Abs(r.Width), MinWidht), Math.Max(Math.Abs(r.Height), MinHeight));
        }

        public override void DrawTracker(Graphics g, Size scrollOffset)
        {
            // Handle rectangles are shifted by the scroll offset the same way Draw shifts the
            // body.
            for (int i = 1; i <= HandleCount; i++)
            {
                Rectangle r = GetHandleRectangle(i);
                r.Offset(scrollOffset.Width, scrollOffset.Height);
                g.FillRectangle(SelectDotBrush, r);
            }
        }

        public override bool IntersectWith(Rectangle rectangle)
        {
            return EntityRectangle.IntersectsWith(rectangle);
        }

        /// <summary>
        /// Создает поле редактирования текста на редакторе; наследники задают его место и
        /// показывают его. Enter или уход фокуса принимают текст, Escape - отменяет.
        /// </summary>
        public virtual void CreateHeaderTextBox(Point point)
        {
            // Any earlier edit box is removed first, so an element has at most one open; Number -1
            // marks the header as the text being edited.
            DisposeHeaderTextBox();
            Number = -1;
            headerText = new TextBox();
            headerText.Multiline = true;
            // Stays hidden until the derived class places and shows it.
            headerText.Visible = false;
            // The font is scaled with the zoom so typed text matches the drawn text size.
            headerText.Font = ScaleTransform.TransformFont(Font, Diagram.Site.ZoomFactor);
            headerText.KeyDown += HeaderText_KeyDown;
            // Losing focus accepts the text, just as Enter does.
            headerText.Leave += delegate { AcceptHeaderText(); };
            // The box is a child of the editor control, so its position is in editor coordinates.
            Diagram.Site.Controls.Add(headerText);
        }

        public void DisposeHeaderTextBox()
        {
            if (headerText == null)
                return;
            // The field is cleared before the control goes away, so a Leave raised during removal
            // finds no box and does nothing.
            TextBox textBox = headerText;
            headerText = null;
            textBox.Parent.Controls.Remove(textBox);
            textBox.Dispose();
        }

        /// <summary>Принимает набранный заголовок (атрибуты здесь не переименовываются).</summary>
        public void AcceptHeaderText()
        {
            if (headerText == null)
                return;
            // Only the header is written back, and only when it actually changed; with Number
            // other than -1 the typed text is dropped here.
            if (Number == -1 && headerText.Text != Text)
            {
                Text = headerText.Text;
                Diagram.IsChanged = true;
            }
            DisposeHeaderTextBox();
            // The size is fitted to the text after every accept, even without a change.
            AutoSizeRec();
        }

        private void HeaderText_KeyDown(object sender, KeyEventArgs e)
        {
            // Shift+Enter is left to the multiline box as a new line; plain Enter accepts and
            // never reaches the box.
            if (e.KeyCode == Keys.Enter && !e.Shift)
            {
                e.SuppressKeyPress = true;
                AcceptHeaderText();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Escape throws the typed text away; because the field is cleared first, the Leave
                // handler cannot accept it.
                DisposeHeaderTextBox();
            }
        }

        /// <summary>Кроме общих пунктов - тень и цвет заливки в меню "Формат".</summary>
        public override void ContextMenuInitialize()
        {
            // Runs the base setup first; the three items are appended to the end of its Format
            // submenu.
            base.ContextMenuInitialize();
            shadowVisible.Name = "ShadowVisible";
            shadowVisible.Text = "Тень";
            // The checkmark mirrors the current shadow flag each time the menu is set up.
            shadowVisible.Checked = isShadow;
            shadowVisible.Tag = cmdShadowVisible;
            colorShadow.Name = "ColorShadow";
            colorShadow.Text = "Цвет &тени...";
            colorShadow.Tag = cmdShadowColor;
            colorShadow.Image = cmdShadowColor.Image;
            colorEntity.Name = "ColorEntity";
            colorEntity.Text = "Цвет &заливки...";
            colorEntity.Image = Diagram.Site.ImageList[Images.imgFillColor];
            TsmiFormat.DropDownItems.AddRange(new ToolStripItem[] { colorEntity, shadowVisible, colorShadow });
        }

        /// <summary>Заливка выделенных прямоугольных элементов выбранным цветом.</summary>
        private void ColorEntity_Click(object sender, EventArgs e)
        {
            // Hides the menu before the modal colour dialog opens.
            ContextMenu.Hide();
            Color color = Diagram.Site.CmdHelper.ColorDialog();
            if (color.IsEmpty)
                return;
            // Applies to every selected rectangular element, not only the one whose menu was used;
            // other kinds are skipped, and FillColor marks the diagram changed where the colour
            // differs.
            foreach (DiagramEntity entity in Diagram.Site.SelectedEntities)
            {
                if (entity is DiagramRectangleEntity)
                    entity.FillColor = color;
            }
            Diagram.Site.Invalidate();
        }
    }
}
