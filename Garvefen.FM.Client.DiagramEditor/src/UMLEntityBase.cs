/*
 * Renders a scheme entity as a two-part box on a diagram: a header with an optional stereotype,
 * optional export text and the caption, and below it a list of attribute rows. A context menu
 * shows or hides attributes by kind and toggles the SQL-expression caption. RefreshAttrCollection
 * rebuilds the attribute wrappers from the server entity and keeps only those whose kind flag is
 * on. Any change to that list, the stereotype or the SQL flag goes through AutoSizeRec, which
 * sizes the box via SetMinSize and GetHeight and invalidates the site. Draw splits EntityRectangle
 * at the GetHeight header height, and CreateHeaderTextBox uses the same row step (font height plus
 * 5) to map a click to an attribute or to the header. A second class holds default print page
 * settings and raises a change event when they are replaced.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;

using Infragistics.Win.UltraWinTree;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.Client.Design;
using Garvefen.FM.Client.DiagramEditor.Commands;

namespace Garvefen.FM.Client.DiagramEditor
{
    /// <summary>
    /// Класс, который выполняет рендеринг для сущности
    /// </summary>
    public class UMLEntityBase: DiagramRectangleEntity
    {
        /// <summary>
        /// Команды для скрытия/показа атрибутов
        /// </summary>
        private Command cmdAttrHide;
        /// <summary>
        /// cmdAttrShow and cmdAttrHide are both created in InitializeCommand, with the show flag
        /// true and false respectively; ContextMenuInitialize reads their Image, so they must exist
        /// before the menu is built.
        /// </summary>
        private Command cmdAttrShow;
        /// <summary>
        /// Command placed in the Tag of the SQL-expression menu item.
        /// </summary>
        private CommandWithPrm cmdSQLExpression;
        /// <summary>
        /// Пункты для меню
        /// </summary>
        private ToolStripMenuItem visibleAttributes = new ToolStripMenuItem();
        /// <summary>
        /// Sub-items of visibleAttributes; each carries its command in Tag, so the
        /// DropDownItemClicked handler hooked in the constructor can reach it.
        /// </summary>
        private ToolStripMenuItem showAttr = new ToolStripMenuItem();
        private ToolStripMenuItem notShowAttr = new ToolStripMenuItem();
        /// <summary>
        /// Parent of the three per-kind check items regular, servised and sys; Attr_Click tells
        /// these apart by their Name values.
        /// </summary>
        private ToolStripMenuItem allAttributes = new ToolStripMenuItem();
        private ToolStripMenuItem regular = new ToolStripMenuItem();
        private ToolStripMenuItem servised = new ToolStripMenuItem();
        private ToolStripMenuItem sys = new ToolStripMenuItem();
        /// <summary>
        /// Its check state is taken from sqlExpression at the moment the menu is built.
        /// </summary>
        private ToolStripMenuItem sqlExpresiionMenuItem = new ToolStripMenuItem();
        /// <summary>
        /// Видимость атрибутов
        /// </summary>
        private List<UMLAttribute> attributes = new List<UMLAttribute>();
        /// <summary>
        /// Passed to UMLAttribute.DrawAttribute through IsAttrVisible on every draw.
        /// </summary>
        private bool isAttrIconsVisible = true;
        /// <summary>
        /// Per-kind visibility flags; RefreshAttrCollection keeps only attributes whose kind flag
        /// is true, so by default only regular attributes are listed.
        /// </summary>
        private bool regularAttrVisible = true;
        private bool servisedAttrVisible = false;
        private bool sysAttrVisible = false;
        /// <summary>
        /// экспорт
        /// </summary>
        private string export = string.Empty;
        /// <summary>
        /// SQL-выражение
        /// </summary>
        private bool sqlExpression = true;
        /// <summary>
        /// Скрыть атрибуты
        /// </summary>
        private bool isSuppressAttribute = false;

        /// <summary>
        /// Инициализация доп. полей конкретного элемента контекстного меню
        /// </summary>
        public override void ContextMenuInitialize()
        {
            base.ContextMenuInitialize();

            //Видимость атрибутов
            visibleAttributes.Name = "VisibleAttributes";
            visibleAttributes.Size = new Size(194, 22);
            visibleAttributes.Text = "Видимость атрибутов";
            visibleAttributes.Image = (Image)Diagram.Site.ImageList[Images.imgAttrVisible];
            visibleAttributes.ImageTransparentColor = System.Drawing.Color.FromArgb(BaseCommand.transparentColor);

            //Показать/Скрыть все атрибуты
            allAttributes.Name = "AllAttributes";
            allAttributes.Size = new Size(194, 22);
            allAttributes.Text = "&Атрибуты";
            allAttributes.ShowShortcutKeys = true;
            allAttributes.Image = (Image)Diagram.Site.ImageList[Images.imgAttributes];
            allAttributes.ImageTransparentColor = System.Drawing.Color.FromArgb(BaseCommand.transparentColor);

            //Показать атрибуты
            showAttr.Name = "ShowAttr";
            showAttr.Size = new Size(194, 22);
            showAttr.Text = "Показать";
            showAttr.ToolTipText = "Показывает атрибуты у всех выдленных объектов";
            // The Tag carries the show command; if InitializeCommand has not run yet, cmdAttrShow
            // is null and the Image read on the next line throws.
            showAttr.Tag = cmdAttrShow;
            showAttr.Image = cmdAttrShow.Image;
            
            //Скрыть атрибуты
            notShowAttr.Name = "NotShowAttr";
            notShowAttr.Size = new Size(194, 22);
            notShowAttr.Text = "Скрыть";
            notShowAttr.ToolTipText = "Скрывает атрибуты у всех выдленных объектов";
            notShowAttr.Tag = cmdAttrHide;
            notShowAttr.Image = cmdAttrHide.Image;

            //Обычные атрибуты
            regular.Checked = true;
            regular.CheckState = CheckState.Checked;
            regular.Name = "Regular";
            regular.Size = new Size(144, 22);
            regular.Text = "О&бычные";
            regular.Checked = regularAttrVisible;
            regular.ShowShortcutKeys = true;

            //Служебные атрибуты
            servised.Name = "Servised";
            servised.Size = new Size(144, 22);
            servised.Text = "Слу&жебные";
            servised.Checked = servisedAttrVisible;
            servised.ShowShortcutKeys = true;

            //Системные атрибуты
            sys.Name = "Sys";
            sys.Size = new Size(144, 22);
            sys.Text = "Сист&емные";
            sys.Checked = sysAttrVisible;
            sys.ShowShortcutKeys = true;

            //SQL-выражение
            sqlExpresiionMenuItem.AutoToolTip = true;
            sqlExpresiionMenuItem.Name = "SQLExpresiionMenuItem";
            sqlExpresiionMenuItem.Size = new Size(194, 22);
            sqlExpresiionMenuItem.Text = "&SQL-выражение";
            sqlExpresiionMenuItem.ShowShortcutKeys = true;
            // Reflects sqlExpression as it is when the menu is built.
            sqlExpresiionMenuItem.CheckState = (sqlExpression) ? CheckState.Checked : CheckState.Unchecked;
            sqlExpresiionMenuItem.Tag = cmdSQLExpression;

            // Builds the hierarchy: Options holds visibleAttributes (Show/Hide) and allAttributes
            // (the three kinds), while the SQL item goes directly onto the context menu.
            allAttributes.DropDownItems.AddRange(new ToolStripItem[] { regular, servised, sys });
            Options.DropDownItems.AddRange(new ToolStripItem[] { visibleAttributes, allAttributes });
            visibleAttributes.DropDownItems.AddRange(new ToolStripItem[] { showAttr, notShowAttr });
            ContextMenu.Items.AddRange(new ToolStripItem[] { sqlExpresiionMenuItem });
        }

        private static bool AttrCheckedUnchecked(ref ToolStripMenuItem item)
        {
            bool check;
            // Flips the item's check mark and returns the new state; for example, a checked item
            // becomes unchecked and false is returned, which Attr_Click then stores as that kind's
            // visibility flag.
            if (item.Checked)
            {
                item.Checked = false;
                check = false;
            }
            else
            {
                item.Checked = true;
                check = true;
            }
            return check;
        }

        /// <summary>
        /// Инициализация стереотипа
        /// </summary>
        private void Initialization()
        {
            // Looks the entity up in the scheme by Key; if the key does not resolve to an IEntity,
            // Stereotype is left unchanged.
            IEntity entity = this.Diagram.Site.SchemeEditor.Scheme.GetObjectByKey(Key) as IEntity;
            if (entity != null)
            {
                Stereotype = this.GetStereotypeByClass(entity);
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="key"></param>
        /// <param name="id"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public UMLEntityBase(string key, Guid id, int x, int y)
            : this(key, id, null, x, y, Color.LightYellow)
        {
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="key"></param>
        /// <param name="id"></param>
        /// <param name="diagram"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public UMLEntityBase(string key, Guid id, AbstractDiagram diagram, int x, int y)
            : this(key, id, diagram, x, y, Color.LightYellow)
        {
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="key"></param>
        /// <param name="id"></param>
        /// <param name="diagram"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="color"></param>
        public UMLEntityBase(string key, Guid id, AbstractDiagram diagram, int x, int y, Color color)
            : 
            base(key, id, diagram, x, y, color)
        {
            // Class diagrams start with the SQL expression shown; any other diagram, including the
            // null one passed by the four-argument constructor, starts with the flag false. The
            // field is set directly rather than through the property, so ChangeNames does not run
            // here.
            this.sqlExpression = diagram is Diagrams.ClassDiagram;

            // Stereotype is set before the attribute list is built; RefreshAttrCollection resizes
            // the box only when the new list differs from the current one, which starts empty.
            this.Initialization();
            this.RefreshAttrCollection();
            // All three kind items share Attr_Click, which distinguishes them by Name.
            regular.Click += new EventHandler(Attr_Click);
            servised.Click += new EventHandler(Attr_Click);
            sys.Click += new EventHandler(Attr_Click);
            // Show/Hide clicks go to ContextMenu_ItemClicked, which receives the clicked item with
            // its command in Tag.
            visibleAttributes.DropDownItemClicked += new ToolStripItemClickedEventHandler(ContextMenu_ItemClicked);
        }

        #region Свойства

        /// <summary>
        /// Свойство, отвечающее за видимость атрибутов
        /// </summary>
        public bool IsAttrVisible
        {
            // Only drawing reads this flag, passing it down to each attribute; setting it neither
            // redraws nor resizes.
            get { return isAttrIconsVisible; }
            set { isAttrIconsVisible = value; }
        }

        /// <summary>
        /// Свойство, отвечающее за видимость атрибутов
        /// </summary>
        public bool IsSuppressAttribute
        {
            // When true, Draw gives the whole rectangle to the header, DrawAttrRect paints
            // nothing, and sizing and hit tests ignore attributes. Setting it alone does not
            // resize; AutoSizeRec must be called for the height to follow.
            get { return isSuppressAttribute; }
            set { isSuppressAttribute = value; }
        }

        /// <summary>
        /// Атрибуты сущности
        /// </summary>
        public List<UMLAttribute> Attributes
        {
            // The setter replaces the list without filtering or resizing; the next
            // RefreshAttrCollection replaces it again from the entity, and then resizes only if
            // the lists differ.
            get { return attributes; }
            set { attributes = value; }
        }

        /// <summary>
        /// SQL-выражение
        /// </summary>
        public bool SqlExpression
        {
            get { return sqlExpression; }
            set 
            { 
                // Setting the property goes through ChangeNames, so the entity and every wrapper
                // in the current list are switched; DisplaySQLExpression adds the resize.
                sqlExpression = value;
                ChangeNames(value);
            }
        }

        /// <summary>
        /// Экспорт сущности
        /// </summary>
        public string Export
        {
            // Read by GetHeight, SetMinSize and DrawHeaderRect; a null or empty value means no
            // export line and no space reserved for one. The setter does not resize.
            get { return export; }
            set { export = value; }
        }

        #endregion

        /// <summary>
        /// Инициализация команд
        /// </summary>
        protected override void InitializeCommand()
        {
            // The base commands are created first; the flag passed to CommandAttributesManager
            // selects show (true) or hide (false), and all three commands are bound to this
            // diagram.
            base.InitializeCommand();
            this.cmdAttrHide = new Commands.CommandAttributesManager(this.Diagram, false);
            this.cmdAttrShow = new Commands.CommandAttributesManager(this.Diagram, true);
            this.cmdSQLExpression = new Commands.CommandSQLExpressionManager(this.Diagram);
        }

        /// <summary>
        /// Смена стереотипа сущности
        /// </summary>
        /// <param name="entity">Сущность</param>
        /// <returns></returns>
        private string GetStereotypeByClass(IEntity entity)
        {
            // Maps the class type to the stereotype text shown in angle brackets; any other type
            // gives an empty string, which still draws as "<<>>" while the stereotype is visible.
            switch (entity.ClassType)
            {
                case ClassTypes.ctCompatibility: return "Сопоставимый";
                case ClassTypes.ctDataClassifier: return "КлассификаторДанных";
                case ClassTypes.ctFixed: return "Фиксированный";
                case ClassTypes.ctFact: return "Факты";
                case ClassTypes.ctTable: return "Таблица";
                case ClassTypes.ctDocumentTable: return "Табличный документ";
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Смена цвета сущности в зависимости от ее типа
        /// </summary>
        /// <param name="classType">Тип класа</param>
        /// <returns>Цвет</returns>
        internal static Color GetColorByClassType(ClassTypes classType)
        {
            // InitializeDefault uses this to pick FillColor; unlisted types fall back to the same
            // color as ctCompatibility.
            switch (classType)
            {
                case ClassTypes.ctDataClassifier: return Color.LightYellow; //#FFFFE1
                case ClassTypes.ctCompatibility: return Color.FromArgb(235, 253, 193); //#EBFDC1
                case ClassTypes.ctFixed: return Color.FromArgb(252, 204, 188); //#FCCCBC
                case ClassTypes.ctFact: return Color.FromArgb(206, 241, 253); //#CEF1FD
                case ClassTypes.ctTable: return Color.FromArgb(240, 240, 240); //#F0F0F0
                case ClassTypes.ctDocumentTable: return Color.FromArgb(206, 206, 206); //#CECECE 
                default: return Color.FromArgb(235, 253, 193); //#EBFDC1
            }
        }

        /// <summary>
        /// Отрисовывает элемент на диаграмме
        /// </summary>
        /// <param name="bottom">Координаты элемента</param>
        /// <param name="g">Экземпляр,  на котором будем рисовать</param>
        private void DrawAttrRect(Rectangle bottom, Graphics g)
        {
            // The brush is created before the early return, so the finally block disposes it on
            // every path.
            SolidBrush fillBrush = new SolidBrush(FillColor);
            try
            {
                // When attributes are suppressed, Draw passes an empty default rectangle and
                // nothing is painted.
                if (isSuppressAttribute)
                {
                    return;
                }

                // Рисуем прямоугольник атрибутов
                g.FillRectangle(fillBrush, bottom);
                g.DrawRectangle(Pen, bottom);

                // Рисуем атрибуты
                int y = bottom.Top + 3;
                // Rows start 3 px below the top edge and advance only for visible attributes, by
                // font height plus 5, the same step AutoSizeRec and ReturnNumberOfAttribute use;
                // with a 13 px font, rows start at Top+3, Top+21 and Top+39.
                foreach (UMLAttribute attr in attributes)
                {
                    if (attr.IsAttrVisible)
                    {
                        // The index passed is the attribute's position in the whole list as found
                        // by IndexOf under UMLAttribute.Equals, not a count of the rows drawn so
                        // far.
                        attr.DrawAttribute(g, y, bottom, this, IsAttrVisible, attr, attributes.IndexOf(attr));

                        // Font.GetHeight() is truncated to an int, so a height of 13.8 gives a row
                        // step of 13 + 5 = 18.
                        y += (int)Font.GetHeight() + 5;
                    }
                }
            }
            finally
            {
                fillBrush.Dispose();
            }
        }

        /// <summary>
        /// Отрисовывает надписи
        /// </summary>
        /// <param name="top">Координаты элемента</param>
        /// <param name="g">Экземпляр,  на котором будем рисовать</param>
        private void DrawHeaderRect(Rectangle top, Graphics g)
        {
            // Three GDI objects are held in nested using blocks; the font one point smaller is
            // used only for the export line.
            using (SolidBrush fillBrush = new SolidBrush(FillColor))
            {
                using (SolidBrush textBrush = new SolidBrush(TextColor))
                {
                    using (Font font = new Font(Font.Name, Font.Size - 1, Font.Style))
                    {
                        // Рисуем прямоугольник
                        g.FillRectangle(fillBrush, top);
                        g.DrawRectangle(Pen, top);

                        // Рисуем верхний текст
                        top = new Rectangle(top.X + IndendLeft, top.Y + IndentTop, top.Width - (IndentRight + IndendLeft), top.Height - (IndentBottom + IndentTop));
                        // top is now the inner text area after the indents; form starts as a copy
                        // and is narrowed to the space left for the name, while top keeps the
                        // frame used to place the export line at its bottom.
                        Rectangle form = new Rectangle(top.X, top.Y, top.Width, top.Height);
                        if (StereotypeVisible)
                        {
                            // The stereotype occupies the first line, Font.Height + 4 high, at the
                            // top of the inner area.
                            g.DrawString(string.Format("<<{0}>>", Stereotype), Font, textBrush, new Rectangle(top.X, top.Y, top.Width, Font.Height + 4), Format);
                            top = new Rectangle(top.X, top.Y + 4, top.Width, top.Height - 4);
                            // The name area moves down by the stereotype line plus IndentBetween;
                            // with Font.Height 13 and IndentBetween 2, it moves down 19 and loses
                            // 19 in height.
                            form = new Rectangle(form.X, form.Y + Font.Height + 4 + IndentBetween, form.Width, form.Height - Font.Height - 4 - IndentBetween);
                        }

                        // Рисуем экспорт
                        if (!string.IsNullOrEmpty(export))
                        {
                            // The export text goes on the last line of the top area; it is drawn
                            // in the smaller font but with a line height taken from the regular
                            // font.
                            g.DrawString(export, font, textBrush, new Rectangle(top.Left, top.Bottom - Font.Height - 4, top.Width, Font.Height + 4), Format);
                            top = new Rectangle(top.X, top.Y, top.Width, top.Height - 4);
                            // The name area loses the same amount from its bottom, so the name is
                            // drawn between the stereotype and export lines.
                            form = new Rectangle(form.X, form.Y, form.Width, form.Height - Font.Height - 4 - IndentBetween);
                        }

                        // Рисуем имя
                        g.DrawString(Text, Font, textBrush, form, Format);
                    }
                }
            }
        }

        /// <summary>
        /// Рисует элемент
        /// </summary>
        /// <param name="g">Канва, на которой отрисовываем</param>
        /// <param name="scrollOffset">Смещение окна до изменения масштаба</param>
        public override void Draw(Graphics g, Size scrollOffset)
        {
            // The shared Pen is reconfigured on every draw so outlines follow the current line
            // color and width.
            Pen.Color = LineColor;
            Pen.Width = LineWidth;

            Rectangle top, bottom;
            top = default(Rectangle);
            bottom = default(Rectangle);

            // Получаем высоту прямоугольника с именем, стереотипом и экспортом
            int height = GetHeight(EntityRectangle.Width - (IndendLeft + IndentRight));

            // Rectangle is a struct, so this is a copy; the height clamp is written back at the
            // end through the EntityRectangle setter.
            Rectangle entityRectangle = EntityRectangle;

            // Enforces the minimum height computed by SetMinSize before the box is split.
            if (entityRectangle.Height < MinHeight)
            {
                entityRectangle.Height = MinHeight;
            }

            // With attributes suppressed, the header fills the box and bottom stays empty;
            // otherwise a 120-high box with a 44 px header gets a 76-high attribute part starting
            // at Y+44.
            if (isSuppressAttribute)
            {
                top = entityRectangle;
            }
            else
            {
                top = new Rectangle(entityRectangle.X, entityRectangle.Y, entityRectangle.Width, height);
                bottom = new Rectangle(entityRectangle.X, entityRectangle.Y + top.Height, entityRectangle.Width, entityRectangle.Height - top.Height);
            }
            // The scroll offsets apply only to these local copies used for painting; the stored
            // rectangle keeps unscrolled coordinates.
            top.Offset(scrollOffset.Width, scrollOffset.Height);
            bottom.Offset(scrollOffset.Width, scrollOffset.Height);
            EntityRectangle = entityRectangle;

            // Рисуем верхний прямоугольник
            DrawHeaderRect(top, g);

            // Рисуем нижний прямоугольник
            DrawAttrRect(bottom, g);

            // The base drawing runs after both parts have been painted.
            base.Draw(g, scrollOffset);
        }

        /// <summary>
        /// Установка nullable SQL-выражения
        /// </summary>
        /// <param name="value">Значение</param>
        protected override void ChangeNames(bool value)
        {
            // The base switch runs first, then each attribute wrapper in the current list is
            // switched.
            base.ChangeNames(value);

            foreach (var attribute in attributes)
            {
                attribute.ChangeName(value);
            }
        }

        /// <summary>
        /// Проверка, какие атрибуты надо отображать 
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        private bool CheckAttrVisible(UMLAttribute a)
        {
            // Assigns the kind's flag to the attribute and returns it, so the caller marks and
            // filters in one call; a kind outside the three listed returns false and leaves
            // IsAttrVisible untouched.
            switch (a.Kind)
            {
                case DataAttributeKindTypes.akDefault: return a.IsAttrVisible = regularAttrVisible;
                case DataAttributeKindTypes.akService: return a.IsAttrVisible = servisedAttrVisible;
                case DataAttributeKindTypes.akSys: return a.IsAttrVisible = sysAttrVisible;
                default: return false;
            }
        }

        //Обновляет коллекцию атрибутов класса
        public void RefreshAttrCollection()
        {
            // Fresh wrappers are built on every call; with no Site, or no IEntity behind
            // CommonObject, the list stays empty.
            List<UMLAttribute> list = new List<UMLAttribute>();
            if (Diagram.Site != null)
            {
                IEntity entity = CommonObject as IEntity;
                if (entity != null)
                {
                    foreach (IDataAttribute value in entity.Attributes.Values)
                    {
                        UMLAttribute a = new UMLAttribute(value, this, Diagram);
                        // Only attributes of a currently visible kind enter the list, so hidden
                        // kinds are absent from attributes rather than merely flagged.
                        if (CheckAttrVisible(a))
                        {
                            list.Add(a);
                        }
                    }
                }
            }
            // The list is replaced and resized only on a change; for example, hiding service
            // attributes on an entity that has none gives an equal list and no resize.
            if (!EqualsCollection(list, attributes))
            {
                attributes = list;
                this.AutoSizeRec();
            }
        }

        /// <summary>
        /// Установка минимального размера для сущности
        /// </summary>
        /// <param name="g">Канва, на которую отрисовывает</param>
        /// <param name="auto">false - необходимо отображать весь текст на диаграмме, перенося его в следующую линию, если нет места для него ширине; true - задействовать то, что этот текст лежит на одной линии</param>
        protected override void SetMinSize(Graphics g, bool auto)
        {
            Font font = new Font(Font.Name, Font.Size - 1, Font.Style);
            try
            {
                // Reset so values from earlier calls do not leak into the Math.Max comparisons
                // below.
                this.MinHeight = 0;
                this.MinWidht = 0;

                // Starts from the measured width, in the regular font, of the string MaxWord
                // returns.
                this.MinWidht = (int)g.MeasureString(MaxWord(), this.Font).Width;

                if (StereotypeVisible)
                {
                    // По ширине центрируем
                    this.MinWidht = Math.Max(MinWidht, (int)g.MeasureString(string.Format("<<{0}>>", Stereotype), this.Font).Width);
                }

                //Ширина экспорта
                if (!string.IsNullOrEmpty(export))
                {
                    // The export text is measured in the smaller font it is drawn with, plus 5.
                    this.MinWidht = Math.Max(MinWidht, (int)g.MeasureString(export, font).Width + 5);
                }

                // For example, MaxWord measuring 60, a stereotype of 90 and no export give 90,
                // which becomes 95 here.
                this.MinWidht += 5;

                // The header height is computed for the inner text width. With auto, the text must
                // fit in MinWidht; otherwise the current inner width is used when it is wider, so
                // wrapping follows the box. The indents are added to MinWidht only after this.
                this.MinHeight = GetHeight(auto ? MinWidht : Math.Max(MinWidht, EntityRectangle.Width - (IndendLeft + IndentRight)));

                this.MinWidht += IndendLeft + IndentRight;

                if (!isSuppressAttribute)
                {
                    // When attributes are shown, 5 px is added below the header.
                    this.MinHeight += 5;
                }

                // Here the box only grows; a rectangle already larger than the minimum keeps its
                // size.
                if (EntityRectangle.Width < MinWidht)
                {
                    Rectangle entityRectangle = EntityRectangle;
                    entityRectangle.Width = MinWidht;
                    EntityRectangle = entityRectangle;
                }

                if (EntityRectangle.Height < MinHeight)
                {
                    Rectangle entityRectangle = EntityRectangle;
                    entityRectangle.Height = MinHeight;
                    EntityRectangle = entityRectangle;
                }
            }
            finally
            {
                font.Dispose();
            }
        }

        /// <summary>
        /// Возвращает текст для объекта дерева с учетом свойства SqlExpression
        /// </summary>
        /// <param name="obj">Объект с сервера</param>
        /// <returns>Текст объекта дерева</returns>
        protected override string GetServerObjectCaption(ICommonObject obj)
        {
            // Document entities show only their caption.
            if (obj is IDocumentEntity)
            {
                return obj.Caption;
            }
            else
            {
                // Any other object must be an IEntity for the cast to succeed. With sqlExpression
                // on, the full name is appended in parentheses: SemanticCaption "A", Caption "B"
                // and FullName "c" give "A.B (c)", otherwise "A.B".
                return sqlExpression ?
                    string.Format("{0}.{1} ({2})", ((IEntity)obj).SemanticCaption, obj.Caption, obj.FullName) :
                    string.Format("{0}.{1}", ((IEntity)obj).SemanticCaption, obj.Caption);
            }
        }

        /// <summary>
        /// Сравнивает порядок атрибутов
        /// </summary>
        /// <param name="l1">Результирующий список атрибутов</param>
        /// <param name="l2">Изначальный список атрибутов</param>
        /// <returns></returns>
        private bool EqualsCollection(List<UMLAttribute> l1, List<UMLAttribute> l2)
        {
            // Different counts mean the lists differ at once, which also keeps the index into l2
            // below in range.
            if (l1.Count != l2.Count)
            {
                return false;
            }
            // The lists are equal only when every element matches the element at the same index
            // under UMLAttribute.Equals; the same items in another order count as different.
            return !l1.Where((t, i) => !t.Equals(l2[i])).Any();
        }

        /// <summary>
        /// Получаем высоту для определённой ширины
        /// </summary>
        /// <param name="widht">Ширина</param>
        /// <returns>Высота</returns>
        private int GetHeight(int widht)
        {
            // A temporary Graphics from the site is used only to measure text and is disposed in
            // finally.
            Graphics g = this.Diagram.Site.CreateGraphics();
            try
            {
                int stHeight = 0;//Высота верхней части класса, от 0
                if (this.StereotypeVisible)
                {
                    // A visible stereotype reserves font height plus 5 plus IndentBetween.
                    stHeight += (this.Font.Height + 5 + IndentBetween);
                }

                if (!string.IsNullOrEmpty(export))
                {
                    // Export text reserves font height plus IndentBetween.
                    stHeight += Font.Height + IndentBetween;
                }

                // Получаем высоту класса
                stHeight += (int)g.MeasureString(this.Text, this.Font, widht, Format).Height + 5;

                //Добавляем отступы
                stHeight += IndentTop + IndentBottom;
                // For example, Font.Height 13, IndentBetween 2, IndentTop and IndentBottom 3, the
                // stereotype shown, no export and the name measured 13 high give 20 + 18 + 6 = 44.
                return stHeight;
            }
            finally
            {
                g.Dispose();
            }
        }

        /// <summary>
        /// Скрыть отобразить порядок атрибутов с учетом типов
        /// </summary>
        /// <param name="sender">Параметр, содержащий информацию о событии</param>
        /// <param name="e">Параметр, содержащий информацию о событии</param>
        private void Attr_Click(object sender, EventArgs e)
        {
            // A sender that is not a menu item skips the switch but still triggers the refresh
            // below.
            ToolStripMenuItem toolStripMenuItem = sender as ToolStripMenuItem;
            if (toolStripMenuItem != null)
            {
                bool check;
                switch (toolStripMenuItem.Name)
                {
                    case "Regular":
                        // The item's new check state becomes both the kind's flag and the
                        // visibility of the existing wrappers of that kind.
                        check = AttrCheckedUnchecked(ref regular);

                        foreach (UMLAttribute attribute in attributes)
                        {
                            if (attribute.Kind == DataAttributeKindTypes.akDefault)
                            {
                                attribute.IsAttrVisible = check;
                            }
                        }
                        // The flag is stored so that RefreshAttrCollection, called at the end,
                        // filters the rebuilt list with it; turning a kind back on brings its
                        // attributes back because the list is rebuilt from the entity.
                        regularAttrVisible = check;
                        break;
                    case "Servised":
                        check = AttrCheckedUnchecked(ref servised);

                        foreach (UMLAttribute attribute in attributes)
                        {
                            if (attribute.Kind == DataAttributeKindTypes.akService)
                            {
                                attribute.IsAttrVisible = check;
                            }
                        }
                        servisedAttrVisible = check;
                        break;
                    case "Sys":
                        check = AttrCheckedUnchecked(ref sys);

                        foreach (UMLAttribute attribute in attributes)
                        {
                            if (attribute.Kind == DataAttributeKindTypes.akSys)
                            {
                                attribute.IsAttrVisible = check;
                            }
                        }
                        sysAttrVisible = check;
                        break;
                }
            }

            // Rebuilds the list and, if it changed, resizes the box.
            RefreshAttrCollection();
        }

        /// <summary>
        /// Создает TextBox для редактирования
        /// </summary>
        /// <param name="point">Координаты курсора мыши</param>
        public override void CreateHeaderTextBox(Point point)
        {
            // The scroll position is scaled by the zoom factor so the text box lines up with the
            // zoomed drawing.
            Size scrollPoint = ScaleTransform.TransformSize(new Size(Diagram.Site.AutoScrollPosition), Diagram.Site.ZoomFactor);
            // The base creates HeaderText; its background is then matched to the fill color.
            base.CreateHeaderTextBox(point);
            HeaderText.BackColor = FillColor;
            Rectangle rect;
            rect = default(Rectangle);

            // With attributes suppressed, a click always edits the header.
            if (IsSuppressAttribute)
            {
                this.Number = -1;
            }
            else
            {
                // Number becomes an attribute row index, or -1 when the click is not on a row or
                // the zoom is not 100.
                this.Number = ReturnNumberOfAttribute(point, ref rect);
            }

            // For an attribute, the edit box covers the row that was hit.
            if (this.Number != -1)//Если дошли до атрибута, то ставим ему текст
            {
                HeaderText.Location = new Point(rect.X + scrollPoint.Width, rect.Y + scrollPoint.Height);
                HeaderText.Width = rect.Width;
                HeaderText.Height = rect.Height;

                // Only visible attributes are counted to find the Number-th one, so Number 1 picks
                // the second visible attribute.
                int n = 0;
                foreach (UMLAttribute attribute in attributes)
                {
                    if (attribute.IsAttrVisible)
                    {
                        if (n == Number)
                        {
                            HeaderText.Text = attribute.Name;
                            break;
                        }
                        n++;
                    }
                }
            }
            else
            {
                // For the header, the box starts 2 px inside the corner and is 4 px narrower than
                // the element, with both scaled by the zoom.
                int headerHeight = this.GetHeight(EntityRectangle.Width);

                HeaderText.Text = Text;
                HeaderText.Location = ScaleTransform.SimpleTransformPoint(new Point(X + 2 + scrollPoint.Width, Y + 2 + scrollPoint.Height), Diagram.Site.ZoomFactor);
                HeaderText.Width = ScaleTransform.TransformInt(EntityRectangle.Width - 4, Diagram.Site.ZoomFactor);
                
                // With attributes suppressed, the box covers nearly the full height; otherwise it
                // is the header height plus 4.
                if (this.IsSuppressAttribute)
                {
                    HeaderText.Height = ScaleTransform.TransformInt(EntityRectangle.Height - 5, Diagram.Site.ZoomFactor);
                    
                    Rectangle entityRectangle = EntityRectangle;

                    rect = ScaleTransform.TransformRectangle(
                        new Rectangle(entityRectangle.X, EntityRectangle.Y, EntityRectangle.Width, EntityRectangle.Height),
                        Diagram.Site.ZoomFactor);
                }
                else
                {
                    HeaderText.Height = ScaleTransform.TransformInt(headerHeight + 4, Diagram.Site.ZoomFactor);

                    Rectangle entityRectangle = EntityRectangle;

                    rect = ScaleTransform.TransformRectangle(
                        new Rectangle(entityRectangle.X, EntityRectangle.Y, EntityRectangle.Width, HeaderText.Height),
                        Diagram.Site.ZoomFactor);
                }

                // A click outside the header area cancels editing: the text box is disposed and
                // never shown.
                if (!rect.Contains(point))
                {
                    DisposeHeaderTextBox();
                    return;
                }
            }

            // Reached after an attribute hit or a header hit; the box is enabled, shown, and
            // focused if it can take focus.
            HeaderText.Enabled = true;
            HeaderText.Visible = true;
            if (HeaderText.CanFocus)
            {
                HeaderText.Focus();
            }
        }

        /// <summary>
        /// Возвращает положение атрибута, если на определённой точке формы находится атрибут 
        /// </summary>
        /// <param name="point">Указанная точка</param>
        /// <param name="rect">Прямоугольник атрибута</param>
        /// <returns>Номер атрибута; -1, если точка не попала на атрибут</returns>
        private int ReturnNumberOfAttribute(Point point, ref Rectangle rect)
        {
            // Attribute hit testing runs only at zoom 100; at any other zoom, -1 is returned and
            // the header is edited instead.
            if (Diagram.Site.ZoomFactor != 100)
            {
                return -1;
            }

            // Rows begin MinHeight below the top, which is the header height from SetMinSize; each
            // row is indented 20 px and is 25 px narrower than the box.
            int height = MinHeight + EntityRectangle.Y;
            Rectangle entityRectangle = EntityRectangle;
            int x = entityRectangle.X;

            for (int i = 0; i < attributes.Count; i++)
            {
                rect = ScaleTransform.TransformRectangle(
                    new Rectangle(x + 20, height, EntityRectangle.Width - 25, (int)Font.GetHeight() + 5),
                    Diagram.Site.ZoomFactor);
                // This is the same step drawing uses; with MinHeight 44, Y 100 and a 13 px font,
                // row 0 covers y 144 to 161 and row 1 starts at 162.
                height += (int)Font.GetHeight() + 5;

                if (rect.Contains(point))
                {
                    // The first row containing the point wins, and rect is left holding that row's
                    // rectangle for the caller.
                    return i;
                }
            }

            // On a miss, rect holds the last row tried, or the default rectangle when there are no
            // attributes.
            return -1;
        }

        /// <summary>
        /// Процедура отвечает за скрытие и показ стереотипа сущности
        /// </summary>
        /// <param name="offon">Фолс - скрывает, Тру - показывает </param>
        public override void DisplayStereotype(bool offon)
        {
            // The box is resized only when the visibility actually changes.
            if (this.StereotypeVisible != offon)
            {
                this.StereotypeVisible = offon;
                this.AutoSizeRec();
            }
        }

        /// <summary>
        /// Процедура отвечает за скрытие и показ SQL-выражения сущности
        /// </summary>
        /// <param name="visible">Фолс - скрывает, Тру - показывает</param>
        public override void DisplaySQLExpression(bool visible)
        {
            // Goes through the SqlExpression property so names are switched, then resizes for the
            // new caption.
            if (this.SqlExpression != visible)
            {
                this.SqlExpression = visible;
                this.AutoSizeRec();
            }
        }

        /// <summary>
        /// Auto изменение размера прямоугольника
        /// </summary>
        public override void AutoSizeRec()
        {
            Graphics g = this.Diagram.Site.CreateGraphics();
            try
            {
                int height = 0;
                int maxWidth = 0;

                //Получаем высоту атрибутов
                if (!isSuppressAttribute)
                {
                    // Each visible attribute adds a row of font height plus 5, and the width of
                    // the widest name is tracked.
                    foreach (UMLAttribute attr in attributes)
                    {
                        if (attr.IsAttrVisible)
                        {
                            height += (int)Font.GetHeight() + 5;
                            maxWidth = Math.Max(maxWidth, (int)g.MeasureString(attr.Name, Font).Width);
                        }
                    }
                }
                
                // Получаем высоту класса
                this.SetMinSize(g, true);

                // Attribute names need the 20 px row indent plus the right indent, so a widest
                // name of 80 requires at least 100 + IndentRight.
                MinWidht = Math.Max(MinWidht, maxWidth + 20 + IndentRight);

                // The width is set to the minimum, so AutoSizeRec shrinks the box as well as
                // growing it, unlike SetMinSize.
                Rectangle entityRectangle = EntityRectangle;
                entityRectangle.Width = MinWidht;
                // With attributes, the height is the header height for the final width plus the
                // rows plus 5: a 44 px header and three 18 px rows give 44 + 54 + 5 = 103. When
                // suppressed, it is MinHeight from SetMinSize.
                entityRectangle.Height = this.isSuppressAttribute ? MinHeight : GetHeight(MinWidht) + height + 5; //5pt отступ
                EntityRectangle = entityRectangle;

                // Флаг того, что в схему внесли изменения
                this.Diagram.IsChanged = true;

                // Invalidates the whole site so the new size gets painted.
                this.Diagram.Site.Invalidate();
            }
            finally
            {
                g.Dispose();
            }
        }

        /// <summary>
        /// Меняет состояние сущности на 'не выдана для удаления'
        /// </summary> 
        public override void RestoreEntity()
        {
            // Key is mapped to a path name and resolved through the scheme editor; only an IEntity
            // result re-adds this element to the diagram and passes it to the drag-drop command's
            // AssociationRestore before the base restore.
            ICommonDBObject entity = this.Diagram.Site.SchemeEditor.GetObjectByPathName(
                this.Diagram.Site.SchemeEditor.GetNameByServerName(Key)) as ICommonDBObject;

            if (entity is IEntity)
            {
                Diagram.Entities.Add(this);
                ((CommandDragDrop)this.Diagram.Site.CmdDragDrop).AssociationRestore(entity, this);
            }
            base.RestoreEntity();
        }

        /// <summary>
        /// Удалить сущность с диаграммы
        /// </summary>
        public override void RemoveEntity()
        {
            // Associations are collected first and removed in a second loop, so the scan of
            // Diagram.Entities finishes before any association is removed.
            List<DiagramEntity> list = new List<DiagramEntity>();
            Diagram.Entities.Remove(this);

            foreach (DiagramEntity entity in base.Diagram.Entities)
            {
                if (entity is UMLAssociationBase)
                {
                    // An association goes with this element if either of its ends matches by ID.
                    if (((UMLAssociationBase)entity).ParentDiagramEntity.ID == this.ID || ((UMLAssociationBase)entity).ChildDiagramEntity.ID == this.ID)
                    {
                        list.Add(entity);
                    }
                }
            }

            foreach (DiagramEntity e in list)
            {
                e.RemoveEntity();
            }
            base.RemoveEntity();
        }

        /// <summary>
        /// Подсветка, когда элемент перетаскивается на диаграмме
        /// </summary>
        /// <param name="sender">Параметр, содержащий информацию о событии</param>
        /// <param name="e">Параметр, содержащий информацию о событии</param>
        public override void OnDragOver(object sender, DragEventArgs e)
        {
            // Any dragged tree node whose Tag is not an IDataAttribute rejects the whole drop.
            foreach (UltraTreeNode node in (SelectedNodesCollection)e.Data.GetData(typeof (SelectedNodesCollection)))
            {
                if (!(node.Tag is IDataAttribute))
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }
            }

            // A move is allowed only onto document-table entities; for other entities, Effect is
            // left as it was.
            if (this.CommonObject is IEntity && ((IEntity)this.CommonObject).ClassType == ClassTypes.ctDocumentTable)
            {
                e.Effect = DragDropEffects.Move;
            }
        }

        /// <summary>
        /// Инициализация параметров сущности
        /// </summary>
        public override void InitializeDefault()
        {
            // The fill color is set from the class type only when Key resolves to an IEntity;
            // otherwise it stays unchanged.
            IEntity entity = this.Diagram.Site.SchemeEditor.Scheme.GetObjectByKey(Key) as IEntity;
            if (entity != null)
            {
                //Меняем цвета для сущностей
                FillColor = GetColorByClassType(entity.ClassType);
            }
            IsShadow = false;

            base.InitializeDefault();

            // The box is sized after the base defaults have been applied.
            this.AutoSizeRec();
        }

        /// <summary>
        /// Обновление ключа для сущности
        /// </summary>
        public override void RefreshKey()
        {
            base.RefreshKey();
            // The caption is rebuilt with the current sqlExpression, and Text is assigned only
            // when it differs.
            if (this.CommonObject != null)
            {
                string objCaption = this.GetServerObjectCaption(CommonObject);
                if (Text != objCaption)
                {
                    Text = objCaption;
                }
            }
        }
    }

    /// <summary>
    /// Класс, хранящий информацию о настройках печати
    /// </summary>
    public class DefaultSettings
    {
        /// <summary>
        /// Свойство, хранящие информацию о возможных параметрах [размер бумаги, отступы]
        /// </summary>
        private System.Drawing.Printing.PageSettings pageSettings;
        /// <summary>
        /// Событие изменения настроект печати
        /// </summary>
        private System.EventHandler pageSettingsChange;

        /// <summary>
        /// Конструктор
        /// </summary>
        public DefaultSettings()
        {
            // Starts from fresh page settings; a valid printer gets the entry at index 8 of its
            // paper size list, otherwise PaperSize is cleared.
            pageSettings = new System.Drawing.Printing.PageSettings();
            if (pageSettings.PrinterSettings.IsValid)
            {
                pageSettings.PaperSize = pageSettings.PrinterSettings.PaperSizes[8];
            }
            else
            {
                pageSettings.PaperSize = null;
            }
            // Landscape orientation and zero margins on all four sides.
            pageSettings.Landscape = true;
            pageSettings.Margins.Left = 0;
            pageSettings.Margins.Right = 0;
            pageSettings.Margins.Bottom = 0;
            pageSettings.Margins.Top = 0;

        }

        public event EventHandler PageSettingsChange
        {
            add
            {
                // Lock-free add: combine the new handler with a snapshot and install the result
                // with CompareExchange only if the field still holds that snapshot; otherwise
                // retry with the value found, so concurrent adds or removes are not lost.
                var handler = pageSettingsChange;
                while (true)
                {
                    var compareHandler = handler;
                    var newHandler = (EventHandler)Delegate.Combine(compareHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref pageSettingsChange, newHandler, compareHandler);
                    if (handler == compareHandler) return;
                }
            }
            remove
            {
                // The same loop handles removal; removing a handler that is not subscribed leaves
                // the invocation list unchanged.
                var handler = pageSettingsChange;
                while (true)
                {
                    var compareHandler = handler;
                    var newHandler = (EventHandler)Delegate.Remove(compareHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref pageSettingsChange, newHandler, compareHandler);
                    if (handler == compareHandler) return;
                }
            }
        }

        ///<summary>
        ///Property che mette le impostazioni predefinite
        ///nell'oneggetto pageSettings
        ///</summary>
        ///
        public System.Drawing.Printing.PageSettings DafaultPageSettings
        {
            get { return pageSettings; }
            set
            {
                // Replacing the settings object raises PageSettingsChange with this instance as
                // sender; changing the existing object through the getter does not raise it.
                pageSettings = value;
                ChangePageSettings();
            }
        }

        /// <summary>
        /// Обработчик события изменения настроек печати
        /// </summary>
        /// <param name="args">Параметры события</param>
        private void OnPageSettingsChange(EventArgs args)
        {
            // Nothing happens when no handler is subscribed.
            if (pageSettingsChange != null)
            {
                pageSettingsChange(this, args);
            }
        }

        /// <summary>
        /// Изменение настроек печати
        /// </summary>
        private void ChangePageSettings()
        {
            // The event is raised with a new, empty EventArgs.
            EventArgs e = new EventArgs();
            OnPageSettingsChange(e);

        }


    }
}
