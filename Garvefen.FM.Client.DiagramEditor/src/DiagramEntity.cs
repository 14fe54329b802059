/*
 * Defines the shared base for shapes drawn on a diagram editor canvas: it holds geometry, text and
 * line formatting, selection state and a right-click menu whose items carry command objects. The
 * three-argument constructor binds the entity to its diagram, applies default formatting, creates
 * the commands and resolves the server object named by the key to build the caption.
 * ContextMenuInitialize must run after InitializeCommand, because it copies each command's image
 * into its menu item and stores the command in the item's Tag. ContextMenu_ItemClicked then reads
 * that Tag and runs the command. Format setters and SiteRefresh report edits through
 * Diagram.IsChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Garvefen.FM.Client.DiagramEditor.Commands;
using Garvefen.FM.Client.Design;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.Client.DiagramEditor;

namespace Garvefen.FM.Client.DiagramEditor
{
	/// <summary>
	/// Derived shapes supply drawing, hit testing and moving through the abstract members; the
	/// virtual members give default no-op or "nothing hit" answers that shapes with handles
	/// override.
	/// </summary>
	public abstract class DiagramEntity
	{
        #region Команды

		/// <summary>
		/// Created in InitializeCommand and attached to menu items through their Tag in
		/// ContextMenuInitialize, so they stay null on an entity built with the two-argument
		/// constructor.
		/// </summary>
		private Command cmdDeleteSymbol;
		private Command cmdDeletFromScheme;
		private Command cmdFindInTree;
		private Command cmdBackGround;
		private Command cmdForeGround;
		private Command cmdStereotypeShow;
		private Command cmdSStereotypeHide;
		private Command cmdStabdartFormatting;
		private Command cmdLineWidhtManager;
		private Command cmdLineColorManager;

        /// <summary>
        /// Protected accessors let derived shapes reach the shared menu items, for example to hide
        /// them or add them to their own menus after ContextMenuInitialize.
        /// </summary>
        protected ToolStripMenuItem LColor
        {
            get { return tsmilineColor; }
        }

        protected ToolStripMenuItem LWidht
        {
            get { return tsmiLineWidht; }
        }
        protected ToolStripMenuItem TsmiFormat
        {
            get { return tsmiFormat; }
        }

        protected ToolStripMenuItem CmStereotypeNotDisplay
        {
            get { return cmdStereotypeNotDisplay; }
        }
        protected ToolStripMenuItem CmStereotypeDisplay
        {
            get { return cmdStereotypeDisplay; }
        }
        protected ToolStripMenuItem CmStereotype
        {
            get { return cmdStereotype; }
        }
        protected ToolStripMenuItem Options
        {
            get { return options; }
        }
        protected ToolStripMenuItem TsmiSelectInBrowser
        {
            get { return tsmiSelectInBrowser; }
        }
        protected ToolStripMenuItem TsmiBackGroundObject
        {
            get { return tsmiBackGroundObject; }
        }
        protected ToolStripMenuItem TsmiForeGroundObject
        {
            get { return tsmiForeGroundObject; }
        }
        protected ToolStripMenuItem Properties
        {
            get { return properties; }
        }
        protected ToolStripMenuItem StandartFormat
        {
            get { return standartFormat; }
        }

        protected ToolStripSeparator Separator1
        {
            get { return separator1; }
        }

        protected ToolStripSeparator Separator2
        {
            get { return separator2; }
        }

        protected ToolStripSeparator Separator3
        {
            get { return separator3; }
        }
        #endregion Команды

        protected ToolStripMenuItem DeleteFromScheme
        {
            get { return deleteFromSchemeToolStripMenuItem; }
        }

		/// <summary>
		/// Field initializers run before any constructor body, so these items already exist when
		/// the constructor attaches handlers, although their text, tags and images are filled in
		/// only by ContextMenuInitialize.
		/// </summary>
		private ToolStripMenuItem deleteToolStripMenuItem = new ToolStripMenuItem();
		private ToolStripMenuItem deleteFromSchemeToolStripMenuItem = new ToolStripMenuItem();
		private ToolStripMenuItem options = new ToolStripMenuItem();
		private ToolStripMenuItem cmdStereotype = new ToolStripMenuItem();
		private ToolStripMenuItem cmdStereotypeDisplay = new ToolStripMenuItem();
		private ToolStripMenuItem cmdStereotypeNotDisplay = new ToolStripMenuItem();
		private ToolStripMenuItem tsmiFormat = new ToolStripMenuItem();
        private ToolStripMenuItem tsmilineColor = new ToolStripMenuItem();
		private ToolStripMenuItem tsmiLineWidht = new ToolStripMenuItem();
		private ToolStripMenuItem tsmiSelectInBrowser = new ToolStripMenuItem();
		private ToolStripMenuItem tsmiBackGroundObject = new ToolStripMenuItem();
		private ToolStripMenuItem tsmiForeGroundObject = new ToolStripMenuItem();
		private ToolStripMenuItem properties = new ToolStripMenuItem();
		private ToolStripMenuItem standartFormat = new ToolStripMenuItem();
		private ToolStripSeparator separator1 = new ToolStripSeparator();
		private ToolStripSeparator separator2 = new ToolStripSeparator();
		private ToolStripSeparator separator3 = new ToolStripSeparator();

        // параметры пера и шрифта, используемые по умолчанию
        public readonly int ConstLineWidth  = 1;
        /// <summary>
        /// These defaults are readonly instance fields, so every entity allocates its own Font and
        /// Pen for them instead of sharing one copy.
        /// </summary>
        public readonly Color ConstLineColor = Color.Black;
        public readonly Font ConstFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        public readonly Color ConstFontColor = Color.Black;
        public readonly Pen ConstPen = new Pen(Color.Black);

		/// <summary>
		/// Stays -1 only until the constructor assigns a process-wide sequence number; it is read
		/// only by ToString.
		/// </summary>
		private int identifier = -1;
		private string key;
        private SolidBrush selectDotBrush = new SolidBrush(Color.Black);
        private Rectangle entityRectangle;
        private Font font;
        private Color textColor;
        private Color lineColor;
        private int lineWidth;
        private ICommonObject commonObject;
		private bool visible = true;
		private string text = String.Empty;

		private bool hovered;
        private AbstractDiagram diagram;

		private string stereotype = String.Empty;
		private bool stereotypeVisible = true;

		private bool isSelected;
		private int countOfPoint;

		private GraphicsPath graphicsPath = new GraphicsPath();
		private ContextMenuStrip contextMenu = new ContextMenuStrip();

		/// <summary>
		/// Sets identity only: diagram, formatting, commands and Pen stay unset, so the format
		/// setters would dereference a null Diagram if called before Diagram is assigned.
		/// </summary>
		public DiagramEntity( string key, Guid id)
		{
			this.key = key;
			ID = id;
			identifier = GetNewIdentifier();
		}

		public DiagramEntity( string key, Guid id, AbstractDiagram diagram)
			: this( key, id)
		{
			// Must come before InitializeDefault, because every format setter writes
			// Diagram.IsChanged.
			this.diagram = diagram;
		    // On a new entity the fields still hold zero, null or Color.Empty, so each default
		    // differs and the diagram is always marked changed here.
		    InitializeDefault();
			// A derived override of this virtual method runs before the derived constructor body,
			// so it can only rely on fields set by initializers or by this base constructor.
			InitializeCommand();            
            // найдем обьект по ключу
            if (!(this is UMLLabel) && !(this is UMLAnchorEntityToNote))
            {
                // Labels and note anchors skip the lookup, so their CommonObject stays null and
                // their text falls back to the key.
                commonObject = diagram.Site.SchemeEditor.Scheme.GetObjectByKey( key);
            }
            if (CommonObject != null)
			{				
                // Caption format comes from GetServerObjectCaption, for example "Orders
                // (dbo.Orders)" for a plain object.
                text = GetServerObjectCaption( CommonObject);
			}
			else
			{
                text = key;
			}
            // Replaces the ConstPen set by InitializeDefault with a new pen in the current line
            // color.
            Pen = new Pen( LineColor);

			// события
			properties.Click += new EventHandler( Properties_Click);
			// ContextMenuStrip.ItemClicked fires only for top-level items; clicks inside a submenu
			// fire DropDownItemClicked on its parent item, so the same dispatcher is also attached
			// to the Format, Stereotype and Options items.
			contextMenu.ItemClicked += new ToolStripItemClickedEventHandler( ContextMenu_ItemClicked);
            tsmiFormat.DropDownItemClicked += new ToolStripItemClickedEventHandler(ContextMenu_ItemClicked);
            cmdStereotype.DropDownItemClicked += new ToolStripItemClickedEventHandler(ContextMenu_ItemClicked);
            options.DropDownItemClicked += new ToolStripItemClickedEventHandler(ContextMenu_ItemClicked);
		}

		public DiagramEntity( string key, Guid id, AbstractDiagram diagram, Color color)
			: this( key, id, diagram)
		{
		}

		public Command CmdDeletFromScheme
		{
			get { return cmdDeletFromScheme; }
		}

		public Command CmdDeleteSymbol
		{
			get { return cmdDeleteSymbol; }
		}

		/// <summary>
		/// Browsable(false) keeps this and the other marked members out of the PropertyGrid opened
		/// by Properties_Click.
		/// </summary>
		[Browsable( false)]
		public Guid ID { get; set; }

		/// <summary>
		/// Null until InitializeDefault or the three-argument constructor assigns it.
		/// </summary>
		public Pen Pen { get; set; }

		public Color ShadowColor { get; set; }

		public ICommonObject CommonObject
		{
			get { return commonObject; }
		}

		/// <summary>
		/// Marks the diagram changed only when the rectangle actually differs, so assigning the
		/// same bounds again keeps it clean.
		/// </summary>
		public virtual Rectangle EntityRectangle
		{
			get { return entityRectangle; }
			set
			{
				if ( entityRectangle != value)
				{
					entityRectangle = value;
					Diagram.IsChanged = true;
				}
			}
		}

		public String Stereotype
		{
			get { return stereotype; }
			protected set { stereotype = value; }
		}

		[Browsable( false)]
		public bool IsSelected
		{
			get { return isSelected; }
			set { isSelected = value; }
		}

		[Browsable( false)]
		public AbstractDiagram Diagram
		{
			get { return diagram; }
			set { diagram = value; }
		}

		[Browsable( false)]
		public string Key
		{
			get { return key; }
			set { key = value; }
		}

		/// <summary>
		/// Repaints the site but does not set Diagram.IsChanged, unlike the format setters.
		/// </summary>
		public virtual string Text
		{
			get { return text; }
			set
			{
				text = value;
				Diagram.Site.Invalidate();
			}
		}

		[Browsable( false)]
		public Font Font
		{
            get { return font; }
			set
			{
                if (font != value)
				{
                    font = value;
					Diagram.IsChanged = true;
				}
			}
		}

		public Color LineColor
		{
			get { return lineColor; }
			set
			{
                if (lineColor != value)
				{
                    lineColor = value;
					Diagram.IsChanged = true;
				}
			}
		}

		public int LineWidth
		{
			get { return lineWidth; }
			set
			{
                if (lineWidth != value)
				{
                    lineWidth = value;
					Diagram.IsChanged = true;
				}
			}
		}

		public Color TextColor
		{
			get { return textColor; }
			set
			{
                if (textColor != value)
				{
                    textColor = value;
					Diagram.IsChanged = true;
				}
			}
		}

		public SolidBrush SelectDotBrush
		{
            get { return selectDotBrush; }
            set { selectDotBrush = value; }
		}

		public virtual Color FillColor
		{
			get { return Color.White; }
			set { throw new NotImplementedException(); }
		}

		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}

		/// <summary>
		/// The base getter always returns -1, while the setter writes the same field that
		/// CountOfPoint exposes.
		/// </summary>
		public virtual Int32 HandleCount
		{
			get { return -1; }
			set { countOfPoint = value; }
		}

		public GraphicsPath GraphicsPath
		{
            get { return graphicsPath; }
            set { graphicsPath = value; }
		}

		public Boolean StereotypeVisible
		{
			get { return stereotypeVisible; }
			set { stereotypeVisible = value; }
		}

		protected int CountOfPoint
		{
            get { return countOfPoint; }
			set { countOfPoint = value; }
		}

		protected ContextMenuStrip ContextMenu
		{
			get { return contextMenu; }
			set { contextMenu = value; }
		}

		public abstract void Draw( Graphics g, Size scrollOffset);

		public abstract bool Hit( Point p);

		public abstract void Invalidate();

		public abstract void Move( Point p);

		public override string ToString()
		{
			return string.Format( "Shape identifier - {0} : {1}", identifier, base.ToString());
		}

		public virtual void BeforeDraw()
		{
		}

		public virtual void AfterDraw()
		{
		}

		public virtual void Resize( int height, int width)
		{
		}

		public virtual void OnMouseDoubleClick( object sender, MouseEventArgs e)
		{
		}

		public virtual Cursor GetHandleCursor( int handleNumber)
		{
			return Cursors.Default;
		}

		public virtual Point GetHandle( int handleNumber)
		{
			return new Point( 0, 0);
		}

		public virtual int HitTest( Point p)
		{
			return -1;
		}

		public virtual bool IntersectWith( Rectangle rectangle)
		{
			return false;
		}

		public virtual void MoveHandleTo( Point point, int handleNumber)
		{
		}

		public virtual void Normalize()
		{
		}

		public virtual void DrawTracker( Graphics g, Size scrollOffset)
		{
		}

		/// <summary>
		/// Builds a 6x6 square centered on the handle point: a handle at (50, 40) gives the
		/// rectangle (47, 37, 6, 6).
		/// </summary>
		public virtual Rectangle GetHandleRectangle( int handleNumber)
		{
			Point pDevice = GetHandle( handleNumber);
			return new Rectangle( pDevice.X - 3, pDevice.Y - 3, 6, 6);
		}

		/// <summary>
		/// The point is taken in the site control's client coordinates.
		/// </summary>
		public virtual void ContextMenuShow( Point p)
		{
            contextMenu.Show(diagram.Site, p);
		}

		/// <summary>
		/// The base versions of RemoveEntity and RestoreEntity only mark the diagram changed and
		/// repaint; derived shapes add their own work.
		/// </summary>
		public virtual void RemoveEntity()
		{
			SiteRefresh();
		}

		public virtual void RestoreEntity()
		{
			SiteRefresh();
		}

		public virtual void RefreshKey()
		{
		}

		public virtual void DisplayStereotype( bool onoff)
		{
		}

		public virtual void DisplaySQLExpression( bool visible)
		{
		}

		/// <summary>
		/// By default the shape accepts no drop.
		/// </summary>
		public virtual void OnDragOver( object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.None;
		}

		/// <summary>
		/// Returns the center with integer division: a rectangle at (10, 20) sized 100x50 gives
		/// (60, 45), and an odd width of 5 adds 2.
		/// </summary>
		internal Point Coordinate()
		{
			Rectangle r = EntityRectangle;
			return new Point( r.Width / 2 + EntityRectangle.Left, EntityRectangle.Height / 2 + EntityRectangle.Top);
		}

		internal virtual void CutRect( Size minLocation)
		{ }

		/// <summary>
		/// globalIdentifier holds a boxed int shared by all entities; each call converts it, adds
		/// one and stores the new box, so the first entity gets 1.
		/// </summary>
		protected static Int32 GetNewIdentifier()
		{
			lock ( globalIdentifier)
			{
				Int32 result = Convert.ToInt32( globalIdentifier) + 1;
				globalIdentifier = result;
				return result;
			}
		}

		/// <summary>
		/// Resets line width, color, font, text color and pen to the Const* values; each changed
		/// value marks the diagram changed through its setter.
		/// </summary>
		public virtual void InitializeDefault()
		{
			LineWidth = ConstLineWidth;
			LineColor = ConstLineColor;
			Font = ConstFont;
			TextColor = ConstFontColor;
            Pen = ConstPen;
		}

        /// <summary>
        /// Requires InitializeCommand to have run, because each command's Image is read here and
        /// null commands would throw.
        /// </summary>
        public virtual void ContextMenuInitialize()
        {
            // Формирование контекстного меню
            deleteFromSchemeToolStripMenuItem.Visible = diagram.Site.SelectedEntities.Count > 1 ? false : true;
            // With two or more entities selected these four single-object items are hidden; with
            // zero or one they are shown.
            TsmiSelectInBrowser.Visible = diagram.Site.SelectedEntities.Count > 1 ? false : true;
            TsmiForeGroundObject.Visible = diagram.Site.SelectedEntities.Count > 1 ? false : true;
            TsmiBackGroundObject.Visible = diagram.Site.SelectedEntities.Count > 1 ? false : true;

            //перая команда
            deleteToolStripMenuItem.Name = "Delete";
            deleteToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            deleteToolStripMenuItem.Text = "Удалить объект с диаграммы";
            deleteToolStripMenuItem.Tag = cmdDeleteSymbol;
            deleteToolStripMenuItem.Image = cmdDeleteSymbol.Image;
            // вторая команда
            deleteFromSchemeToolStripMenuItem.Name = "DeleteFromScheme";
            deleteFromSchemeToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            deleteFromSchemeToolStripMenuItem.Text = "Удалить объект из схемы";
            deleteFromSchemeToolStripMenuItem.Tag = cmdDeletFromScheme;
            deleteFromSchemeToolStripMenuItem.Image = cmdDeletFromScheme.Image;
            //опции
            Options.Name = "Options";
            Options.Size = new System.Drawing.Size(192, 22);
            // The ampersand marks the following letter as the keyboard mnemonic.
            Options.Text = "О&пции";
            Options.ShowShortcutKeys = true;
            Options.Image = diagram.Site.ImageList[Images.imgOptions];
            Options.ImageTransparentColor = Color.FromArgb(Garvefen.FM.Client.Design.BaseCommand.transparentColor);
            //стереотип
            cmdStereotype.AutoToolTip = true;
            cmdStereotype.Name = "Display";
            cmdStereotype.Size = new System.Drawing.Size(194, 22);
            cmdStereotype.Text = "&Стереотип";
            cmdStereotype.ShowShortcutKeys = true;
            cmdStereotype.Image = Diagram.Site.ImageList[Images.imgStereotype];
            cmdStereotype.ImageTransparentColor = Color.FromArgb(Garvefen.FM.Client.Design.BaseCommand.transparentColor);
            //отображение стерептипа
            cmdStereotypeDisplay.AutoToolTip = true;
            cmdStereotypeDisplay.Name = "cmStereotypeDisplay";
            cmdStereotypeDisplay.Size = new System.Drawing.Size(194, 22);
            cmdStereotypeDisplay.Text = "Показать";
            cmdStereotypeDisplay.ToolTipText = "Показывает стереотип у всех выделенных объектов";
            cmdStereotypeDisplay.Tag = cmdStereotypeShow;
            cmdStereotypeDisplay.Image = cmdStereotypeShow.Image;
            // скрывает стереотип
            cmdStereotypeNotDisplay.AutoToolTip = true;
            cmdStereotypeNotDisplay.Name = "cmStereotypeNotDisplay";
            cmdStereotypeNotDisplay.Size = new System.Drawing.Size(194, 22);
            cmdStereotypeNotDisplay.Text = "Скрыть";
            cmdStereotypeNotDisplay.ToolTipText = "Скрывает стереотип у всех выделенных объектов";
            cmdStereotypeNotDisplay.Tag = cmdSStereotypeHide;
            cmdStereotypeNotDisplay.Image = cmdSStereotypeHide.Image;
            //форматирование
            TsmiFormat.Name = "Format";
            TsmiFormat.Size = new System.Drawing.Size(192, 22);
            TsmiFormat.Text = "&Формат";
            TsmiFormat.ShowShortcutKeys = true;
            TsmiFormat.Image = diagram.Site.ImageList[Images.imgFormat];
            TsmiFormat.ImageTransparentColor = System.Drawing.Color.FromArgb(Garvefen.FM.Client.Design.BaseCommand.transparentColor);
            // цвет линии
            LColor.Name = "LineColor";
            LColor.Size = new System.Drawing.Size(163, 22);
            LColor.Text = "Цвет &линии...";
            LColor.ShowShortcutKeys = true;
            LColor.Tag = cmdLineColorManager;
            LColor.Image = cmdLineColorManager.Image;
            // толщина линии
            LWidht.Name = "LineWidth";
            LWidht.Size = new System.Drawing.Size(163, 22);
            LWidht.Text = "&Толщина линии...";
            LWidht.ShowShortcutKeys = true;
            LWidht.Tag = cmdLineWidhtManager;
            LWidht.Image = cmdLineWidhtManager.Image;
            // Найти в дереве
            TsmiSelectInBrowser.Name = "SelectInBrowser";
            TsmiSelectInBrowser.Size = new System.Drawing.Size(192, 22);
            TsmiSelectInBrowser.Text = "Найти в дереве объектов";
            TsmiSelectInBrowser.Tag = cmdFindInTree;
            TsmiSelectInBrowser.Image = cmdFindInTree.Image;
            // перенести на задний  план
            TsmiBackGroundObject.Name = "BackGroundObject";
            TsmiBackGroundObject.Size = new System.Drawing.Size(192, 22);
            TsmiBackGroundObject.Text = "Перенести на задний план";
            TsmiBackGroundObject.Tag = cmdBackGround;
            TsmiBackGroundObject.Image = cmdBackGround.Image;
            // перенести на передний план
            TsmiForeGroundObject.Name = "ForeGroundObject";
            TsmiForeGroundObject.Size = new System.Drawing.Size(192, 22);
            TsmiForeGroundObject.Text = "Перенести на передний план";
            TsmiForeGroundObject.Tag = cmdForeGround;
            TsmiForeGroundObject.Image = cmdForeGround.Image;
            // стандартное форматирование
            StandartFormat.Name = "StandartFormat";
            StandartFormat.Text = "Стандартное форматирование";
            StandartFormat.Size = new Size(144, 22);
            StandartFormat.ToolTipText = "Вернуть стандартное форматирование объекта";
            StandartFormat.Tag = cmdStabdartFormatting;
            StandartFormat.Image = cmdStabdartFormatting.Image;
            //свойства
            Properties.Name = "Properties";
            Properties.Size = new System.Drawing.Size(144, 22);
            Properties.Text = "Свойства...";
            // Hidden by default; a derived shape can show it through the Properties accessor to
            // open the property grid.
            Properties.Visible = false;
            // массив подменю в пукте меню Формат
            TsmiFormat.DropDownItems.AddRange(new ToolStripItem[] { StandartFormat, Separator1, LColor, LWidht });
            // массив пунктов меню
            contextMenu.Items.AddRange(new ToolStripItem[] { deleteToolStripMenuItem, deleteFromSchemeToolStripMenuItem, Separator2, Options, TsmiFormat, Separator3, TsmiSelectInBrowser, TsmiBackGroundObject, TsmiForeGroundObject, Properties });
            // массив пунктов опций
            Options.DropDownItems.AddRange(new ToolStripItem[] { cmdStereotype });
            // массив опции стерептип
            cmdStereotype.DropDownItems.AddRange(new ToolStripItem[] { cmdStereotypeDisplay, cmdStereotypeNotDisplay });
        }

        /// <summary>
        /// Commands for deletion, stereotype display and formatting receive the diagram, while
        /// find-in-tree and layer ordering receive this entity.
        /// </summary>
        protected virtual void InitializeCommand()
        {
            cmdDeleteSymbol = new CommandDeleteSymbol(diagram);
            cmdDeletFromScheme = new CommandDeletFromScheme(diagram);
            cmdFindInTree = new CommandFindInTree(this);
            cmdBackGround = new CommandBackGroundPositionManager(this);
            cmdForeGround = new CommandForeGroundPositionManager(this);
            cmdStereotypeShow = new CommandStereotypeManager(diagram, true);
            cmdSStereotypeHide = new CommandStereotypeManager(diagram, false);
            cmdStabdartFormatting = new CommandsStandartFormatting(diagram);
            cmdLineWidhtManager = new CommandLineWidthManager(diagram);
            cmdLineColorManager = new CommandLineColorManager(diagram);
        }

        /// <summary>
        /// Rebuilds the caption from the server object, writing the field directly so no repaint is
        /// requested; with no CommonObject the text is left as is.
        /// </summary>
        protected virtual void ChangeNames( Boolean value)
		{
			if (CommonObject != null)
			{
				text = GetServerObjectCaption( CommonObject);
			}
		}

		/// <summary>
		/// Marks the diagram changed first and then asks the site to repaint.
		/// </summary>
		protected void SiteRefresh()
		{
			Diagram.IsChanged = true;
			Diagram.Site.Invalidate();
		}

		/// <summary>
		/// Entities are shown as "SemanticCaption.Caption (FullName)", other objects as "Caption
		/// (FullName)"; an IEntity that is not also an ICommonDBObject makes the cast throw
		/// InvalidCastException.
		/// </summary>
		protected virtual string GetServerObjectCaption( ICommonObject obj)
		{
			if (obj is IEntity)
			{
				return String.Format( "{0}.{1} ({2})", ( (ICommonDBObject)( IEntity)obj).SemanticCaption, obj.Caption, obj.FullName);
			}

			return string.Format( "{0} ({1})", obj.Caption, obj.FullName);
		}

		/// <summary>
		/// Items without a command in Tag, such as the submenu parents Options and Format, fall
		/// through both checks and do nothing.
		/// </summary>
		protected void ContextMenu_ItemClicked( object sender, ToolStripItemClickedEventArgs e)
		{
			// Closes the menu before the command runs.
			contextMenu.Hide();

			Command cmd = e.ClickedItem.Tag as Command;
			if (cmd != null)
			{
				cmd.Execute();
			}

			// A parameterized command receives the inverse of the item's check state, so an
			// unchecked item passes true.
			CommandWithPrm cmd1 = e.ClickedItem.Tag as CommandWithPrm;
			if (cmd1 != null)
			{
                cmd1.Execute(!((ToolStripMenuItem)(e.ClickedItem)).Checked);
			}
		}

		/// <summary>
		/// Opens a modal property grid bound to this entity; members marked Browsable(false) are
		/// not listed.
		/// </summary>
		private void Properties_Click( object sender, EventArgs e)
		{
			PropertiesForm form = new PropertiesForm();
			form.PropertyGrid.SelectedObject = this;
			form.ShowDialog();
		}

		/// <summary>
		/// Starts at zero, so identifiers run 1, 2, 3 and so on across every entity in the process.
		/// </summary>
		static private object globalIdentifier = 0;
	}
}
