/*
 * Hosts one open class diagram in a scrolling, double-buffered control and turns mouse input into
 * selection, dragging, handle resizing, association linking, in-place text editing and context
 * menus. Positions pass through three systems: the mouse point, the scroll-free content point from
 * ContentPoint, and the diagram point from ScaleTransform.TransformPoint with the zoom; entities
 * store diagram points. Open must run first: until then diagram is null and every mouse and paint
 * handler returns at once. Open also rebuilds the toolbar and context menu from the diagram's
 * command keys, and IsChanged keeps the save command and the window title's asterisk in step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Garvefen.FM.Client.Design;
using Garvefen.FM.Client.DiagramEditor.Commands;
using Garvefen.FM.Client.DiagramEditor.Diagrams;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.DiagramEditor
{
    /// <summary>
    /// Редактор диаграммы документа схемы: рисует элементы в масштабе ZoomFactor, выделяет,
    /// перемещает и растягивает их мышью, показывает контекстные меню; панель инструментов и
    /// меню диаграммы строятся по командам диаграммы (AbstractDiagram.DiagramСommands).
    /// </summary>
    public class DiargamEditor : UserControl
    {
        private readonly ISchemeEditor schemeEditor;
        private readonly ImageList imageList = new ImageList();
        /// <summary>
        /// Current multi-selection; each member also has IsSelected set, and Select and Ctrl-click
        /// keep the two in step.
        /// </summary>
        private readonly List<DiagramEntity> selectedEntities = new List<DiagramEntity>();
        /// <summary>
        /// One pointer tool serves the whole editor for handle dragging.
        /// </summary>
        private readonly Tool tool = new ToolPointer();
        private readonly ToolStrip toolBar = new ToolStrip();
        private readonly ContextMenuStrip diagramMenu = new ContextMenuStrip();
        private AbstractDiagram diagram;
        private UndoRedo undoRedo;
        private BaseCommand cmdUndo;
        private BaseCommand cmdRedo;
        private BaseCommand cmdDragDrop;
        private CommandNewAssosiationBase pendingAssociation;
        /// <summary>
        /// Zoom in percent; 100 is actual size, and the drawing scale is zoomFactor / 100f.
        /// </summary>
        private int zoomFactor = 100;
        private bool isChanged;
        private Point lastClickPoint;
        private Point lastMovePoint;
        /// <summary>
        /// True from a left press on an element until the release; while set, mouse moves drag the
        /// whole selection.
        /// </summary>
        private bool moving;
        private DefaultSettings defaultSettings;

        public DiargamEditor(ISchemeEditor schemeEditor)
        {
            this.schemeEditor = schemeEditor;
            AutoScroll = true;
            BackColor = Color.White;
            DoubleBuffered = true;
            SelectedShape = null;
            CmdHelper = new CommandHelper(this);
            NewEntityCommand = new NewEntityCommand(this);
            NewAssociationCommand = new NewAssociationCommand(this);
            NewPackageCommand = new NewPackageCommand(this);
        }

        #region Свойства

        public ISchemeEditor SchemeEditor
        {
            get { return schemeEditor; }
        }

        /// <summary>Открытая диаграмма; null, пока документ не открыт.</summary>
        public AbstractDiagram Diagram
        {
            get { return diagram; }
        }

        /// <summary>Изменена ли диаграмма после открытия или сохранения: включает "Сохранить", заголовку окна - "*".</summary>
        public bool IsChanged
        {
            get { return isChanged; }
            set
            {
                isChanged = value;
                // Before Open there are no commands to update, so only the flag is stored.
                if (diagram == null)
                    return;
                diagram.DiagramСommands[AbstractDiagram.SaveContextMenuItemKey].Enabled = value;
                Form form = FindForm();
                // The title gains one "*" when changed and loses its last character when saved,
                // and nothing happens when it already matches, so repeated sets never stack
                // asterisks: "Diagram" becomes "Diagram*" and back.
                if (form != null && value != form.Text.EndsWith("*"))
                    form.Text = value ? form.Text + "*" : form.Text.Substring(0, form.Text.Length - 1);
            }
        }

        /// <summary>Масштаб в процентах.</summary>
        public int ZoomFactor
        {
            get { return zoomFactor; }
            set
            {
                // The repaint also recomputes the scroll area for the new scale.
                zoomFactor = value;
                Invalidate();
            }
        }

        public ImageList ImageList
        {
            get { return imageList; }
        }

        public List<DiagramEntity> SelectedEntities
        {
            get { return selectedEntities; }
        }

        /// <summary>Элемент, по которому щелкнули последним.</summary>
        public DiagramEntity SelectedShape { get; set; }

        public IUndoRedo UndoredoManager
        {
            get { return undoRedo; }
        }

        /// <summary>Точка последнего щелчка в координатах редактора (с учетом масштаба, без прокрутки).</summary>
        public Point LastClickPoint
        {
            get { return lastClickPoint; }
            set { lastClickPoint = value; }
        }

        public NewEntityCommand NewEntityCommand { get; private set; }

        public NewAssociationCommand NewAssociationCommand { get; private set; }

        public NewPackageCommand NewPackageCommand { get; private set; }

        /// <summary>Параметры страницы; создаются при первой печати (они читают принтер).</summary>
        public DefaultSettings DefaultSettings
        {
            get
            {
                if (defaultSettings == null)
                    defaultSettings = new DefaultSettings();
                return defaultSettings;
            }
        }

        public CommandHelper CmdHelper { get; private set; }

        public BaseCommand CmdUndo
        {
            get { return cmdUndo; }
        }

        public BaseCommand CmdRedo
        {
            get { return cmdRedo; }
        }

        public BaseCommand CmdDragDrop
        {
            get { return cmdDragDrop; }
        }

        /// <summary>Создание ассоциации, ждущее щелчка по второй сущности.</summary>
        public CommandNewAssosiationBase PendingAssociation
        {
            get { return pendingAssociation; }
            set
            {
                pendingAssociation = value;
                // The cross cursor shows that the next left click picks the second entity.
                Cursor = value == null ? Cursors.Default : Cursors.Cross;
            }
        }

        /// <summary>Панель инструментов диаграммы (команды "/ToolBar/...").</summary>
        public ToolStrip ToolBar
        {
            get { return toolBar; }
        }

        /// <summary>Контекстное меню диаграммы (команды "/ContextMenu/...").</summary>
        public ContextMenuStrip DiagramMenu
        {
            get { return diagramMenu; }
        }

        #endregion Свойства

        /// <summary>Открывает диаграмму документа; панель и меню строятся заново.</summary>
        public void Open(IDocument document)
        {
            // Selection and any pending association belong to the previous diagram and are dropped
            // first.
            selectedEntities.Clear();
            SelectedShape = null;
            PendingAssociation = null;
            diagram = new ClassDiagram(this, document);
            // Undo and redo come from the diagram's own command set and are looked up by its fixed
            // keys.
            cmdUndo = diagram.DiagramСommands[AbstractDiagram.UndoContextMenuItemKey];
            cmdRedo = diagram.DiagramСommands[AbstractDiagram.RedoContextMenuItemKey];
            cmdDragDrop = new CommandDragDrop(diagram);
            // Each opened document gets a fresh undo history.
            undoRedo = new UndoRedo();
            undoRedo.Site = this;
            BuildMenus();
            // A freshly opened diagram counts as unchanged, which disables Save and strips a "*"
            // from the title.
            IsChanged = false;
            Invalidate();
        }

        /// <summary>Записывает диаграмму в документ.</summary>
        public void SaveDiagram()
        {
            diagram.Save();
            IsChanged = false;
        }

        /// <summary>Рисует элементы диаграммы со сдвигом offset (в координатах диаграммы).</summary>
        public void DrawEntities(Graphics g, Size offset)
        {
            // Iterates over a copy, so BeforeDraw or Draw changing the list cannot break the loop;
            // list order is paint order, later items on top.
            foreach (DiagramEntity entity in diagram.Entities.ToArray())
            {
                if (!entity.Visible)
                    continue;
                entity.BeforeDraw();
                entity.Draw(g, offset);
            }
        }

        /// <summary>Прямоугольник, в который помещается вся диаграмма в масштабе scale.</summary>
        public Rectangle DiagramBounds(float scale)
        {
            // Starts at 0 and adds a 20 px margin past the furthest edges, so an empty diagram
            // gets 20 × 20 before scaling; right 500 and bottom 300 at 150% give 780 × 480.
            int right = 0, bottom = 0;
            foreach (DiagramEntity entity in diagram.Entities)
            {
                right = Math.Max(right, entity.EntityRectangle.Right);
                bottom = Math.Max(bottom, entity.EntityRectangle.Bottom);
            }
            return new Rectangle(0, 0, (int)((right + 20) * scale), (int)((bottom + 20) * scale));
        }

        /// <summary>Верхний видимый элемент под точкой (координаты диаграммы) или null.</summary>
        public DiagramEntity EntityAt(Point point)
        {
            // Searches from the end so the element painted on top wins; hidden elements are
            // skipped.
            for (int i = diagram.Entities.Count - 1; i >= 0; i--)
            {
                DiagramEntity entity = diagram.Entities[i];
                if (entity.Visible && entity.Hit(point))
                    return entity;
            }
            return null;
        }

        /// <summary>Выделяет только этот элемент (null - снимает выделение).</summary>
        public void Select(DiagramEntity entity)
        {
            // Clears the flag on every old member before emptying the list, so no element stays
            // marked.
            foreach (DiagramEntity selected in selectedEntities)
                selected.IsSelected = false;
            selectedEntities.Clear();
            SelectedShape = entity;
            if (entity != null)
            {
                entity.IsSelected = true;
                selectedEntities.Add(entity);
            }
            Invalidate();
        }

        private void BuildMenus()
        {
            toolBar.Items.Clear();
            diagramMenu.Items.Clear();
            foreach (KeyValuePair<string, BaseCommand> pair in diagram.DiagramСommands)
            {
                // A key such as /ContextMenu/Создать/Пакет: the first part picks the toolbar or
                // the context menu, the middle parts are submenus created on first use and then
                // found again by name, and the last part is the item text.
                string[] parts = pair.Key.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                // Any first part other than ToolBar goes to the context menu.
                bool onToolBar = parts[0] == "ToolBar";
                ToolStripItemCollection items = onToolBar ? toolBar.Items : diagramMenu.Items;
                for (int i = 1; i < parts.Length - 1; i++)
                {
                    ToolStripMenuItem submenu = items[parts[i]] as ToolStripMenuItem;
                    if (submenu == null)
                    {
                        submenu = new ToolStripMenuItem(parts[i]);
                        submenu.Name = parts[i];
                        items.Add(submenu);
                    }
                    items = submenu.DropDownItems;
                }
                BaseCommand command = pair.Value;
                // A null command becomes a separator at that level.
                if (command == null)
                {
                    items.Add(new ToolStripSeparator());
                    continue;
                }
                string text = parts[parts.Length - 1];
                ToolStripItem item = onToolBar ? (ToolStripItem)new ToolStripButton(text, command.Image) : new ToolStripMenuItem(text, command.Image);
                // Items are named by the full key and submenus by their single part, so a lookup
                // by part name finds only submenus.
                item.Name = pair.Key;
                item.Tag = command;
                item.Enabled = command.Enabled;
                // The item follows later changes of the command's Enabled, as when IsChanged turns
                // Save on or off.
                command.EnabledChanged += delegate { item.Enabled = command.Enabled; };
                item.Click += delegate
                {
                    // Hides the context menu first; the cast requires every registered command to
                    // be a Command.
                    diagramMenu.Hide();
                    ((Command)command).Execute();
                };
                items.Add(item);
            }
        }

        /// <summary>Точка мыши в координатах редактора с учетом масштаба, без прокрутки.</summary>
        private Point ContentPoint(Point p)
        {
            // AutoScrollPosition is zero or negative, so subtracting it adds the scrolled
            // distance: a mouse at (50,40) with the view scrolled 100 down gives (50,140).
            return new Point(p.X - AutoScrollPosition.X, p.Y - AutoScrollPosition.Y);
        }

        private Size ScrollSize
        {
            // The scroll position as a size, negative once scrolled, used to offset drawing and
            // passed to the tool.
            get { return new Size(AutoScrollPosition); }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Takes keyboard focus on every press, even before a diagram is open.
            Focus();
            if (diagram == null)
                return;
            lastClickPoint = ContentPoint(e.Location);
            // Hit testing uses the diagram point, while LastClickPoint keeps the scroll-free
            // content point.
            Point point = ScaleTransform.TransformPoint(lastClickPoint, zoomFactor);
            DiagramEntity hit = EntityAt(point);
            // The next left click always uses up a pending association; it connects only when the
            // click lands on an entity shape and is otherwise simply cancelled.
            if (pendingAssociation != null && e.Button == MouseButtons.Left)
            {
                CommandNewAssosiationBase command = pendingAssociation;
                PendingAssociation = null;
                if (hit is UMLEntityBase)
                    command.Connect(hit);
                return;
            }
            // Щелчок по ручке выделенного элемента тянет ее, не меняя выделения.
            if (SelectedShape != null && SelectedShape.HitTest(lastClickPoint) > 0 && e.Button == MouseButtons.Left)
            {
                // The tool gets the raw event and scroll offset; HitTest above took the content
                // point and applies the zoom itself.
                tool.OnMouseDown(this, e, ScrollSize, SelectedShape);
                return;
            }
            if (hit == null)
            {
                // Правый щелчок по пустому месту (меню диаграммы) оставляет выделение: от выделенной сущности создаются ассоциации.
                if (e.Button != MouseButtons.Right)
                    Select(null);
            }
            else if ((ModifierKeys & Keys.Control) != 0 && e.Button == MouseButtons.Left)
            {
                // Ctrl+left click toggles this element without touching the rest of the selection,
                // and it still becomes the last-clicked shape.
                hit.IsSelected = !hit.IsSelected;
                if (hit.IsSelected)
                    selectedEntities.Add(hit);
                else
                    selectedEntities.Remove(hit);
                SelectedShape = hit;
            }
            else if (!hit.IsSelected)
                Select(hit);
            else
                SelectedShape = hit;
            // Any left press on an element starts moving the whole selection from this diagram
            // point, even when a Ctrl-click has just deselected that element.
            if (hit != null && e.Button == MouseButtons.Left)
            {
                moving = true;
                lastMovePoint = point;
            }
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (diagram == null)
                return;
            if (moving)
            {
                Point point = ScaleTransform.TransformPoint(ContentPoint(e.Location), zoomFactor);
                // The shift is in diagram units, so elements follow the mouse at any zoom; a zero
                // shift skips the repaint.
                Point delta = new Point(point.X - lastMovePoint.X, point.Y - lastMovePoint.Y);
                if (delta.IsEmpty)
                    return;
                // The reference point advances each step, so the shifts add up to the whole drag.
                lastMovePoint = point;
                foreach (DiagramEntity entity in selectedEntities)
                    entity.Move(delta);
                Invalidate();
                return;
            }
            // Without an element move, the tool gets the event, for resizing through a handle.
            tool.OnMouseMove(this, e, ScrollSize, SelectedShape);
            if (e.Button == MouseButtons.Left)
                Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (diagram == null)
                return;
            // Any button release ends a move.
            moving = false;
            tool.OnMouseUp(this, e, ScrollSize, SelectedShape);
            if (e.Button == MouseButtons.Right)
            {
                // An element menu is shown only when a last-clicked shape exists and the press
                // point lay on some element; otherwise the diagram menu with its creation commands
                // opens. The element menu is set up again on every show.
                if (SelectedShape != null && EntityAt(ScaleTransform.TransformPoint(lastClickPoint, zoomFactor)) != null)
                {
                    SelectedShape.ContextMenuInitialize();
                    SelectedShape.ContextMenuShow(e.Location);
                }
                else
                    diagramMenu.Show(this, e.Location);
            }
            Invalidate();
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (diagram == null)
                return;
            Point point = ContentPoint(e.Location);
            DiagramEntity hit = EntityAt(ScaleTransform.TransformPoint(point, zoomFactor));
            if (hit == null)
                return;
            // The element handles the double click first, then a rectangular one opens its header
            // edit box at the content point.
            hit.OnMouseDoubleClick(this, e);
            if (hit is DiagramRectangleEntity)
                ((DiagramRectangleEntity)hit).CreateHeaderTextBox(point);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (diagram == null)
                return;
            Size size = DiagramBounds(zoomFactor / 100f).Size;
            // The scroll area follows the zoomed diagram bounds and is set only when it differs.
            if (AutoScrollMinSize != size)
                AutoScrollMinSize = size;
            // From here everything is drawn in diagram units; the pixel scroll offset is converted
            // with the zoom so it can be added to diagram coordinates under this scale.
            e.Graphics.ScaleTransform(zoomFactor / 100f, zoomFactor / 100f);
            Size offset = ScaleTransform.TransformSize(ScrollSize, zoomFactor);
            DrawEntities(e.Graphics, offset);
            // Trackers are painted after all elements, so handles stay visible above overlapping
            // elements.
            foreach (DiagramEntity entity in selectedEntities)
                entity.DrawTracker(e.Graphics, offset);
        }
    }
}
