/*
 * Keeps a diagram's entities in a list, builds its context-menu and toolbar commands, and reads
 * and writes the diagram as an XML string stored in the associated document's Configuration. Load
 * parses the optional DiagramOptions section into the editor site and hands each child of Symbols
 * to a loader chosen by element name; each loader builds one entity and appends it to the list.
 * Links, labels and anchors find their endpoints among entities already loaded, so the order of
 * symbols in the XML matters. Save calls ToXml, which writes the zoom and then visits entities by
 * exact runtime type in a fixed order, passes the result to a validator and stores it on the
 * document. The IsChanged flag is kept in step with the site.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using Garvefen.FM.Client.Design;
using Garvefen.FM.Client.DiagramEditor.Commands;
using Garvefen.FM.Client.DiagramEditor.Visitors;
using Garvefen.FM.Client.DiagramEditor.Shapes.Factory;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.Common.Xml;

namespace Garvefen.FM.Client.DiagramEditor
{
    /// <summary>
    /// Класс, содержащий диаграмму
    /// </summary>
    public abstract class AbstractDiagram : IDisposable
    {
        /// <summary>
        /// Ключ пункта контекстного меню, отвечающего за сохранение
        /// </summary>
        public const string SaveContextMenuItemKey = "/ContextMenu/Сохранить";

        /// <summary>
        /// Ключ пункта контекстного меню, отвечающего за отмену
        /// </summary>
        public const string UndoContextMenuItemKey = "/ContextMenu/Отменить";

        /// <summary>
        /// Ключ пункта контекстного меню, отвечающего за возвращение
        /// </summary>
        public const string RedoContextMenuItemKey = "/ContextMenu/Вернуть";

        /// <summary>
        /// Ключ пункта контекстного меню, отвечающего за сохранение как метафайл
        /// </summary>
        public const string SaveMetafileContextMenuItemKey = "/ContextMenu/Сохранить как метафайл";

        #region Private fields
        /// <summary>
        /// Коллекция сущностей, образующих диаграмму
        /// </summary>
        private List<DiagramEntity> entities = new List<DiagramEntity>();

        /// <summary>
        /// Editor host: IsChanged writes through to it, ZoomFactor is read by ToXml and set by
        /// LoadOptions, and LoadLinkSymbol resolves scheme objects through its SchemeEditor. It
        /// must be non-null before IsChanged is set or Load runs.
        /// </summary>
        private DiargamEditor site;

        /// <summary>
        /// Created in the constructor and exposed read-only through Version; nothing else in this
        /// class reads or changes it.
        /// </summary>
        private VersionInfo version;

        /// <summary>
        /// Документ, от которого создается диаграмма
        /// </summary>
        private IDocument document;

        /// <summary>
        /// Были ли изменения
        /// </summary>
        private bool isChanged;
        #endregion Private fields

        /// <summary>
        /// Every concrete diagram must implement this predicate over an arbitrary object; no code
        /// in this class calls it.
        /// </summary>
        internal abstract bool IsAllowedEntity(object obj);

        #region Public properties

        /// <summary>
        /// The setter replaces the whole list. Loaders append to the current list, and visiting and
        /// the Find methods walk it in list order, so the first match wins.
        /// </summary>
        public List<DiagramEntity> Entities
        {
            get
            {
                return entities;
            }
            set
            {
                entities = value;
            }
        }

        public VersionInfo Version
        {
            get { return version; }
        }

        /// <summary>
        /// Документ, на основании которого создается диаграмма
        /// </summary>
        public IDocument Document
        {
            get
            {
                return document;
            }
            set
            {
                document = value;
            }
        }
        /// <summary>
        /// Изменен ли документ диаграммы
        /// </summary>
        public bool IsChanged
        {
            get
            {
                return isChanged;
            }
            set
            {
                isChanged = value;
                // Mirrors the flag onto the site so the editor's state matches; site must be set
                // first or this throws NullReferenceException.
                site.IsChanged = value;
            }
        }

        /// <summary>
        /// Keys are menu paths prefixed "/ContextMenu/" or "/ToolBar/"; a null value marks a
        /// separator rather than a command.
        /// </summary>
        private Dictionary<string, BaseCommand> diagramСommands;

        /// <summary>
        /// The setter replaces the whole map, including the entries InitializeCommands added.
        /// </summary>
        public Dictionary<string, BaseCommand> DiagramСommands
        {
            get { return diagramСommands; }
            set { diagramСommands = value; }
        }

        public DiargamEditor Site
        {
            get { return site; }
            set { site = value; }
        }
        #endregion Public properties

        #region Constructors, Destructors
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="site"></param>
        /// <param name="document"></param>
        public AbstractDiagram(DiargamEditor site, IDocument document)
            : this(site)
        {
            // The document must be assigned before Load, because Load returns at once when
            // document is null.
            this.document = document;
            this.Load();
            // Resets the field directly, not through IsChanged, so the site is not notified of the
            // load.
            isChanged = false;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="site"></param>
        public AbstractDiagram( DiargamEditor site )
        {
            // site is assigned before InitializeCommands because the commands are built with this
            // diagram as their owner.
            this.site = site;
            version = new VersionInfo();
            // The map must exist before InitializeCommands adds to it. Because InitializeCommands
            // is virtual, an override runs before the subclass constructor body has run.
            diagramСommands = new Dictionary<string, BaseCommand>();
            InitializeCommands();
        }

        ~AbstractDiagram()
        {
            // Only Dispose(true) clears entities, so this finalizer call has no effect beyond
            // entering the lock.
            Dispose(false);
        }
        #endregion Constructors, Destructors

        #region IDisposable members

        public void Dispose()
        {
            // Suppresses finalization before the cleanup so the finalizer will not run again for
            // this object.
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            // Locks on the instance so concurrent Dispose calls run one after another; a second
            // call only clears an already empty list.
            lock (this)
            {
                if (disposing)
                {
                    // Goes through the Entities property, so it clears whichever list was last
                    // assigned.
                    Entities.Clear();
                }
            }
        }

        #endregion IDisposable members

        #region Методы работы с диаграммой

        /// <summary>
        /// Инициализация команд диаграммы
        /// </summary>
        public virtual void InitializeCommands()
        {
            // Each command object is created once and registered under both a context-menu key and
            // a toolbar key, so both surfaces share one instance. Dictionary.Add throws
            // ArgumentException on a duplicate key, so an override that calls this method must add
            // only new keys.
            Command commandSaveDiagram = new SaveDiagramCommand(this);

            Command commandSaveMetafile = new CommandSaveMetafile(this);

            Command commandRefresh = new CommandRefresh(this);
            Command commandUndo = new CommandUndo(this);
            Command commandRedo = new CommandRedo(this);
            Command commandPrint = new CommandPrintPreview(this);

            // The comment goes to the click point and can be undone.
            diagramСommands.Add("/ContextMenu/Добавить комментарий", new CreateNewCommentCommand(this));

            // Separators map to null; their keys differ only in the number of dashes ("-", "--",
            // "---") because the dictionary rejects repeated keys.
            diagramСommands.Add("/ContextMenu/-", null);


            diagramСommands.Add(UndoContextMenuItemKey, commandUndo);
            diagramСommands.Add(RedoContextMenuItemKey, commandRedo);

            diagramСommands.Add("/ContextMenu/--", null);

            diagramСommands.Add(SaveContextMenuItemKey, commandSaveDiagram);
            diagramСommands.Add(SaveMetafileContextMenuItemKey, commandSaveMetafile);

            diagramСommands.Add("/ContextMenu/---", null);

            diagramСommands.Add("/ContextMenu/Предварительный просмотр", commandPrint);
            diagramСommands.Add("/ContextMenu/Обновить", commandRefresh);


            diagramСommands.Add("/ToolBar/Сохранить", commandSaveDiagram);
            diagramСommands.Add("/ToolBar/Сохранить как метафайл", commandSaveMetafile);

            diagramСommands.Add("/ToolBar/Обновить", commandRefresh);
            diagramСommands.Add("/ToolBar/Предварительный просмотр", commandPrint);
            diagramСommands.Add("/ToolBar/Печать на одной странице", new CommandPrintOnePage(this));
            diagramСommands.Add("/ToolBar/Параметры страницы", new CommandPageSetup(this));
            


            diagramСommands.Add("/ToolBar/Отменить", commandUndo);
            diagramСommands.Add("/ToolBar/Вернуть", commandRedo);
        }

        public void Visiting(IVisitor visitor)
        {
            // Visits every entity in list order. The visitor must not add or remove entities here,
            // because List enumeration throws InvalidOperationException when the list changes.
            foreach (DiagramEntity diagramEntity in entities)
            {
                visitor.Visit(diagramEntity);
            }
        }

        public void DirectVisiting(Type type, IVisitor visitor)
        {
            foreach (DiagramEntity diagramEntity in entities)
            {
                // Compares the full name of the exact runtime type, so an entity whose type
                // derives from the requested type is not visited.
                if (diagramEntity.GetType().FullName == type.FullName)
                {
                    visitor.Visit(diagramEntity);
                }
            }
        }

        public void Load()
        {
            try
            {
                // A diagram with no document is left empty. A null or empty Configuration also
                // leaves entities unchanged, and loaded symbols are appended to any entities
                // already present.
                if (document == null)
                    return;

                if (!String.IsNullOrEmpty(document.Configuration))
                {
                    XmlDocument xmlConfiguration = new XmlDocument();
                    // With no resolver, external DTDs and entities referenced by the configuration
                    // are not fetched during parsing.
                    xmlConfiguration.XmlResolver = null;
                    xmlConfiguration.LoadXml(document.Configuration);

                    // The options section is optional; when it is absent the site's zoom is left
                    // as it is.
                    XmlNode diagramOptions = xmlConfiguration.SelectSingleNode(@"/DatabaseConfiguration/Document/Diagram/DiagramOptions");
                    if (diagramOptions != null)
                    {
                        foreach (XmlNode xmlNodeInNode in diagramOptions.ChildNodes)
                        {
                            LoadOptions(xmlNodeInNode);
                        }
                    }

                    // This node is not checked for null, so a configuration without a Symbols
                    // section raises NullReferenceException, which becomes the wrapped exception
                    // below.
                    XmlNode xmlNodes = xmlConfiguration.SelectSingleNode(@"/DatabaseConfiguration/Document/Diagram/Symbols");
                    // Symbols are handled in document order. Link, label and anchor loaders look
                    // up endpoints among entities already added, so a referenced symbol must
                    // appear earlier in the XML.
                    foreach (XmlNode xmlNodeInNode in xmlNodes.ChildNodes)
                    {
                        LoadSymbol(xmlNodeInNode);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including format errors from the parse helpers, is rethrown as a
                // plain Exception with the original as InnerException.
                throw new Exception(@"Ошибка открытия диаграммы", e);
            }
        }

        public void Save()
        {
            // document must be non-null, because ToXml reads its Name and Description.
            string configForServer = ToXml();

            // If validation throws, the assignment below is skipped and the document keeps its
            // previous configuration. Save does not reset IsChanged.
            Common.Xml.Validator.LoadDocument(configForServer);

            document.Configuration = configForServer;
        }
        #endregion

        #region Private methods

        #region  XML
        /// <summary>
        /// Поиск элемента диаграммы по полному имени из другой схемы и возвращение его
        /// </summary>
        /// <param name="fullName">Полное имя ссылающегося элемента</param>
        /// <returns></returns>
        internal DiagramEntity FindDiagramEntityByFullName(string fullName)
        {
            // Only the final "::" segment of each key is compared. For example, "A::B::Order"
            // matches an entity keyed "X::Order". A key without "::" is compared whole. The first
            // match in list order is returned, or null if none matches.
            foreach (DiagramEntity diagramEntity in entities)
            {
                string[] parts1 = diagramEntity.Key.Split(new[] { "::" }, StringSplitOptions.None);
                string[] parts2 = fullName.Split(new[] { "::" }, StringSplitOptions.None);
                if (parts1[parts1.Length - 1] == parts2[parts2.Length - 1])
                {
                    return diagramEntity;
                }
            }
            return null;
        }

        /// <summary>
        /// Поиск элемента диаграммы по ID и возвращение его
        /// </summary>
        /// <param name="id">ID элемента</param>
        /// <returns></returns>
        internal DiagramEntity FindDiagramEntityByID(Guid id)
        {
            // Linear search that returns the first entity with this ID, or null when none has it.
            foreach (DiagramEntity diagramEntity in entities)
            {
                if (diagramEntity.ID == id)
                {
                    return diagramEntity;
                }
            }
            return null;
        }

        /// <summary>
        /// Прочитать координаты прямоугольника из строки
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private static Rectangle ParseRectangle(string s)
        {
            // Expects "x,y,width,height"; for example, "10,20,100,50" gives a 100×50 rectangle at
            // (10,20). Fewer than four parts throws IndexOutOfRangeException, and parts after the
            // fourth are ignored.
            string[] parts = s.Split(',');
            return new Rectangle(Int32.Parse(parts[0]),
                                 Int32.Parse(parts[1]),
                                 Int32.Parse(parts[2]),
                                 Int32.Parse(parts[3]));
        }

        /// <summary>
        /// Прочитать набор точек из строки
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private static List<Point> ParsePoints(string s)
        {
            List<Point> result = new List<Point>();
            // Points are separated by ';' and coordinates by ','; for example, "0,0;40,15" gives
            // two points. An empty input or a trailing ';' produces an empty segment, and
            // Int32.Parse then throws FormatException.
            string[] pts = s.Split(';');
            foreach (string pt in pts)
            {
                string[] parts = pt.Split(',');
                result.Add(new Point(Int32.Parse(parts[0]),
                                     Int32.Parse(parts[1])));
            }
            return result;
        }

        private static Font ParseFont(string s)
        {
            // Expects "name;size;style"; for example, "Arial;8.25;Bold" gives Arial 8.25 pt bold.
            // float.Parse uses the current culture, so the decimal separator must match it.
            string[] parts = s.Split(';');
            FontStyle fontStyle = ParseFontStyle(parts[2]);
            return new Font(parts[0], float.Parse(parts[1]), fontStyle);
        }

        private static FontStyle ParseFontStyle(string fontStyle)
        {
            // Upper-casing makes the match case-insensitive, but combined styles must appear
            // exactly as listed, with ", " between names in this order (as in "Bold, Italic"). Any
            // other text falls to the default and throws.
            switch (fontStyle.ToUpper())
            {
                case "BOLD":
                    return FontStyle.Bold;

                case "ITALIC":
                    return FontStyle.Italic;

                case "REGULAR":
                    return FontStyle.Regular;

                case "BOLD, STRIKEOUT":
                    return FontStyle.Bold | FontStyle.Strikeout;

                case "ITALIC, STRIKEOUT":
                    return FontStyle.Italic | FontStyle.Strikeout;

                case "STRIKEOUT":
                    return FontStyle.Strikeout;

                case "BOLD, UNDERLINE":
                    return FontStyle.Bold | FontStyle.Underline;

                case "ITALIC, UNDERLINE":
                    return FontStyle.Italic | FontStyle.Underline;

                case "UNDERLINE":
                    return FontStyle.Underline;

                case "BOLD, ITALIC":
                    return FontStyle.Bold | FontStyle.Italic;

                case "BOLD, ITALIC, UNDERLINE":
                    return FontStyle.Bold | FontStyle.Italic | FontStyle.Underline;

                case "BOLD, ITALIC, STRIKEOUT":
                    return FontStyle.Bold | FontStyle.Italic | FontStyle.Strikeout;

                default:
                    throw new Exception("Несущесвующий стиль");
            }
        }

        /// <summary>
        /// Преобразовать число в цвет
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private static Color ParseColor(string s)
        {
            // The text is a decimal packed ARGB integer; for example, "-16777216" is 0xFF000000,
            // which is opaque black.
            return Color.FromArgb(Int32.Parse(s));
        }

        /// <summary>
        /// Сохранить сериализованную диаграмму в XML
        /// </summary>
        /// <returns>Сериализованный элемент</returns>
        private string ToXml()
        {
            XmlDocument doc = new XmlDocument();
            // Starts from an empty DatabaseConfiguration root that declares windows-1251 encoding;
            // Load later reads paths under this same root.
            doc.InnerXml = @"<?xml version=""1.0"" encoding=""windows-1251""?><DatabaseConfiguration/>";

            XmlNode xmlNodeDocument = doc.CreateElement("Document");
            XmlHelper.SetAttribute(xmlNodeDocument, "type", "Diagram");
            XmlHelper.SetAttribute(xmlNodeDocument, "name", this.document.Name);
            XmlHelper.SetAttribute(xmlNodeDocument, "description", this.document.Description);
            doc.DocumentElement.AppendChild(xmlNodeDocument);

            XmlNode xmlNodeDiagram = doc.CreateElement("Diagram");
            xmlNodeDocument.AppendChild(xmlNodeDiagram);

            XmlNode xmlNodeDiagramOptions = doc.CreateElement("DiagramOptions");
            // LoadOptions reads Zoom back with Int32.Parse, so the value written here must format
            // as a plain integer to round-trip.
            XmlHelper.AddChildNode(xmlNodeDiagramOptions, 					/*родительский узел*/
				"Zoom", 										            /*имя элемента*/
				string.Format(@"{0}", site.ZoomFactor), 			/*значение элемента*/
				new string[][] { });			                    /*набор аттрибутов*/
            xmlNodeDiagram.AppendChild(xmlNodeDiagramOptions);

            XmlNode xmlNodeSymbol = doc.CreateElement("Symbols");

            // The visitor appends one child per visited entity under the Symbols node passed in;
            // its RootNode is attached to the diagram below.
            Save2XMLVisitor diagramSaverVisitor = new Save2XMLVisitor(xmlNodeSymbol);
            
            // The order of these calls is the order of symbols in the saved XML, which Load
            // depends on: entities and packages come before the links, labels and anchors that
            // refer to them. Because matching is by exact type, an entity of any other runtime
            // type is not written.
            DirectVisiting(typeof(UMLEntityBase), diagramSaverVisitor);
            DirectVisiting(typeof(UMLPackage), diagramSaverVisitor);
            DirectVisiting(typeof(UMLAssociation), diagramSaverVisitor);
            DirectVisiting(typeof(Shapes.UMLAssociationItSelf), diagramSaverVisitor);
            DirectVisiting(typeof(UMLAssociationStereotype), diagramSaverVisitor);
            DirectVisiting(typeof(UMLLabel), diagramSaverVisitor);
            DirectVisiting(typeof(UMLAnchorEntityToNote), diagramSaverVisitor);

            xmlNodeDiagram.AppendChild(diagramSaverVisitor.RootNode);

            return doc.InnerXml;
        }

        /// <summary>
        /// Загрузка линии
        /// </summary>
        /// <param name="xmlNode"></param>
        private void LoadLinkSymbol(XmlNode xmlNode)
        {
            // The symbol is skipped without error when the key does not resolve to an
            // IEntityAssociation, or when either role's entity cannot be found in the root
            // package.
            string symbolObjectKey = xmlNode.SelectSingleNode(@"Object").InnerText;
            IEntityAssociation symbolObject = site.SchemeEditor.Scheme.GetObjectByKey(symbolObjectKey) as IEntityAssociation;

            if (symbolObject != null)
            {
                IEntity dataObject = site.SchemeEditor.Scheme.RootPackage.FindEntityByName(symbolObject.RoleData.ObjectKey);
                IEntity bridgeObject = site.SchemeEditor.Scheme.RootPackage.FindEntityByName(symbolObject.RoleBridge.ObjectKey);

                if ((dataObject != null) & (bridgeObject != null))
                {

                    List<Point> listOfPoints = ParsePoints(xmlNode.SelectSingleNode(@"ListOfPoints").InnerText);
                    Guid sourceID = Guid.Empty;
                    Guid destinationID = Guid.Empty;
                    if (xmlNode.SelectSingleNode(@"SourceSymbol") != null)
                        sourceID = new Guid(xmlNode.SelectSingleNode(@"SourceSymbol").InnerText);
                    if (xmlNode.SelectSingleNode(@"DestinationSymbol") != null)
                        destinationID = new Guid(xmlNode.SelectSingleNode(@"DestinationSymbol").InnerText);

                    UMLAssociation umlAssociation;
                    // If either stored endpoint ID is missing, both endpoints are matched by the
                    // last key segment of the role objects; otherwise both are matched by the
                    // stored IDs. A lookup that finds nothing passes null to the factory.
                    if (sourceID.Equals(Guid.Empty) || destinationID.Equals(Guid.Empty))
                    {
                        umlAssociation = UMLAssociationFactory.Create(symbolObject.AssociationClassType,
                                                          symbolObject.Key,
                                                          Guid.NewGuid(),
                                                          this,
                                                          FindDiagramEntityByFullName(dataObject.Key),
                                                          FindDiagramEntityByFullName(bridgeObject.Key),
                                                          listOfPoints
                            );
                    }
                    else
                    {
                       umlAssociation = UMLAssociationFactory.Create(symbolObject.AssociationClassType,
                                                          symbolObject.Key,
                                                          Guid.NewGuid(),
                                                          this,
                                                          FindDiagramEntityByID(sourceID),
                                                          FindDiagramEntityByID(destinationID),
                                                          listOfPoints
                            );
                    }

                    // The fresh Guid passed to the factory is kept only when the XML has no ID.
                    if (xmlNode.SelectSingleNode(@"ID") != null)
                        umlAssociation.ID = new Guid(xmlNode.SelectSingleNode(@"ID").InnerText);

                    umlAssociation.EntityRectangle = ParseRectangle(xmlNode.SelectSingleNode(@"Rect").InnerText);

                    // Both pens take the same stored LineColor.
                    umlAssociation.PenWithCap.Color = ParseColor(xmlNode.SelectSingleNode(@"LineColor").InnerText);
                    umlAssociation.Pen.Color = ParseColor(xmlNode.SelectSingleNode(@"LineColor").InnerText);

                    // Unlike the entity loader, LineWidth is required here; a missing node throws
                    // NullReferenceException.
                    umlAssociation.LineWidth = Int32.Parse(xmlNode.SelectSingleNode(@"LineWidth").InnerText);

                    entities.Add(umlAssociation);
                }
            }
        }

        /// <summary>
        /// Загрузка объекта схемы
        /// </summary>
        /// <param name="xmlNode"></param>
        private void LoadEntitySymbol(XmlNode xmlNode)
        {
            // Object, Rect, LineColor, FillColor and FontName are required. Every other element is
            // optional, and when it is absent the constructor's default stays.
            string symbolObjectKey = xmlNode.SelectSingleNode(@"Object").InnerText;

            UMLEntityBase entity = new UMLEntityBase(
                symbolObjectKey,
                Guid.NewGuid(),
                this,
                0, 0);

            if (xmlNode.SelectSingleNode(@"ID") != null)
                entity.ID = new Guid(xmlNode.SelectSingleNode(@"ID").InnerText);

            entity.EntityRectangle = ParseRectangle(xmlNode.SelectSingleNode(@"Rect").InnerText);

            entity.LineColor = ParseColor(xmlNode.SelectSingleNode(@"LineColor").InnerText);
            if (xmlNode.SelectSingleNode(@"LineWidth") != null)
                entity.LineWidth = Int32.Parse(xmlNode.SelectSingleNode(@"LineWidth").InnerText);
            entity.FillColor = ParseColor(xmlNode.SelectSingleNode(@"FillColor").InnerText);
            if (xmlNode.SelectSingleNode(@"IsShadow") != null)
                entity.IsShadow = Boolean.Parse(xmlNode.SelectSingleNode(@"IsShadow").InnerText);
            if (xmlNode.SelectSingleNode(@"IsStereotype") != null)
                entity.StereotypeVisible = Boolean.Parse(xmlNode.SelectSingleNode(@"IsStereotype").InnerText);
            if (xmlNode.SelectSingleNode(@"ShadowColor") != null)
                entity.ShadowColor = ParseColor(xmlNode.SelectSingleNode(@"ShadowColor").InnerText);

            entity.Font = ParseFont(xmlNode.SelectSingleNode(@"FontName").InnerText);

            if (xmlNode.SelectSingleNode(@"SuppressAttributes") != null)
                entity.IsSuppressAttribute = Boolean.Parse(xmlNode.SelectSingleNode(@"SuppressAttributes").InnerText);
            if (xmlNode.SelectSingleNode(@"FontColor") != null)
                entity.TextColor = ParseColor(xmlNode.SelectSingleNode(@"FontColor").InnerText);
            if (xmlNode.SelectSingleNode(@"SQLExpression") != null)
                entity.SqlExpression = Boolean.Parse(xmlNode.SelectSingleNode(@"SQLExpression").InnerText);

            // Marks entities whose scheme object lives in a package other than the document's. For
            // example, a parent package named "Sales" gives "( from_Sales)".
            if ((this.Document != null) && (entity.CommonObject != null) &&
                (this.Document.ParentPackage != (entity.CommonObject as IEntity).ParentPackage))
                entity.Export = string.Format("( from_{0})", (entity.CommonObject as IEntity).ParentPackage.Name);

            entities.Add(entity);
        }

        /// <summary>
        /// Загрузка комментария
        /// </summary>
        /// <param name="xmlNode"></param>
        private void LoadLabelSymbol(XmlNode xmlNode)
        {
            UMLLabel umlLabel = null;
            UMLAssociation umlAssociation = null;

            // AssociateID takes precedence over AssociateKey; with neither present, the symbol
            // loads as a free-standing label.
            if (xmlNode.SelectSingleNode(@"AssociateID") != null)
            {
                umlAssociation = FindDiagramEntityByID(new Guid(xmlNode.SelectSingleNode(@"AssociateID").InnerText)) as UMLAssociation;
            }
            else
                if (xmlNode.SelectSingleNode(@"AssociateKey") != null)
                {
                    umlAssociation = FindDiagramEntityByFullName(xmlNode.SelectSingleNode(@"AssociateKey").InnerText) as UMLAssociation;
                }

            if (umlAssociation != null)
            {
                // A label tied to an association reuses that association's stereotype object
                // instead of creating a new one; if the association has none, the symbol is
                // dropped.
                umlLabel = umlAssociation.GetUMLAssociationStereotype();
                if (umlLabel == null)
                    return;
            }
            else
            {
                umlLabel = new UMLLabel(Guid.NewGuid(),
                                       this,
                                       0, 0);
            }


            if (xmlNode.SelectSingleNode(@"ID") != null)
                umlLabel.ID = new Guid(xmlNode.SelectSingleNode(@"ID").InnerText);

            umlLabel.EntityRectangle = ParseRectangle(xmlNode.SelectSingleNode(@"Rect").InnerText);

            if (xmlNode.SelectSingleNode(@"LineColor") != null)
                umlLabel.LineColor = ParseColor(xmlNode.SelectSingleNode(@"LineColor").InnerText);
            if (xmlNode.SelectSingleNode(@"FillColor") != null)
                umlLabel.FillColor = ParseColor(xmlNode.SelectSingleNode(@"FillColor").InnerText);



            umlLabel.Font = ParseFont(xmlNode.SelectSingleNode(@"FontName").InnerText);

            // Text is required; a missing Text node throws NullReferenceException.
            umlLabel.Text = xmlNode.SelectSingleNode(@"Text").InnerText;

            if (xmlNode.SelectSingleNode(@"FontColor") != null)
                umlLabel.TextColor = ParseColor(xmlNode.SelectSingleNode(@"FontColor").InnerText);
            if (xmlNode.SelectSingleNode(@"IsFormatted") != null)
                umlLabel.IsFormatted = Boolean.Parse(xmlNode.SelectSingleNode(@"IsFormatted").InnerText);
            if (xmlNode.SelectSingleNode(@"Visible") != null)
                umlLabel.Visible = Boolean.Parse(xmlNode.SelectSingleNode(@"Visible").InnerText);


            entities.Add(umlLabel);

            // Links the configured label back to its association after it joins the list; the cast
            // requires the runtime type to be UMLAssociationStereotype.
            if (umlAssociation != null)
                umlAssociation.StereotypeEntity = (UMLAssociationStereotype)umlLabel;

        }

        /// <summary>
        /// Загрузка якоря
        /// </summary>
        /// <param name="xmlNode"></param>
        private void LoadAnchorSymbol(XmlNode xmlNode)
        {
            // ParentID, ChildID, ListOfPoints, ID, Rect, LineColor and LineWidth are all required.
            // If either referenced entity is not yet loaded, the anchor is skipped.
            DiagramEntity parentEntity = FindDiagramEntityByID(new Guid(xmlNode.SelectSingleNode(@"ParentID").InnerText));
            DiagramEntity childEntity = FindDiagramEntityByID(new Guid(xmlNode.SelectSingleNode(@"ChildID").InnerText));

            if (parentEntity != null && childEntity != null)
            {
                List<Point> listOfPoints = ParsePoints(xmlNode.SelectSingleNode(@"ListOfPoints").InnerText);
                UMLAnchorEntityToNote umlAncEnt = new UMLAnchorEntityToNote(Guid.NewGuid(), this, parentEntity, childEntity, listOfPoints);
                // Overwrites the fresh Guid given to the constructor with the stored ID.
                umlAncEnt.ID = new Guid(xmlNode.SelectSingleNode(@"ID").InnerText);

                umlAncEnt.EntityRectangle = ParseRectangle(xmlNode.SelectSingleNode(@"Rect").InnerText);

                umlAncEnt.Pen.Color = ParseColor(xmlNode.SelectSingleNode(@"LineColor").InnerText);

                umlAncEnt.LineWidth = Int32.Parse(xmlNode.SelectSingleNode(@"LineWidth").InnerText);

                entities.Add(umlAncEnt);
            }
        }

        /// <summary>
        /// Создает новую группу из указанного xml
        /// </summary>
        /// <param name="xmlNode"></param>
        private void LoadPackageSymbol(XmlNode xmlNode)
        {
            // Only ID is optional for a package; each of the other elements must be present.
            string symbolObjectKey = xmlNode.SelectSingleNode(@"Object").InnerText;

            UMLPackage package = new UMLPackage(
                symbolObjectKey
                , Guid.NewGuid(),
                this,
                0, 0
                );

            if (xmlNode.SelectSingleNode(@"ID") != null)
                package.ID = new Guid(xmlNode.SelectSingleNode(@"ID").InnerText);

            package.EntityRectangle = ParseRectangle(xmlNode.SelectSingleNode(@"Rect").InnerText);

            package.LineColor = ParseColor(xmlNode.SelectSingleNode(@"LineColor").InnerText);

            package.LineWidth = Int32.Parse(xmlNode.SelectSingleNode(@"LineWidth").InnerText);
            package.FillColor = ParseColor(xmlNode.SelectSingleNode(@"FillColor").InnerText);
            package.Font = ParseFont(xmlNode.SelectSingleNode(@"FontName").InnerText);
            entities.Add(package);
        }

        /// <summary>
        /// В зависимости от имени символа загрузка из xml
        /// </summary>
        /// <param name="xmlNode"></param>
        private void LoadSymbol(XmlNode xmlNode)
        {
            // Element names not listed here are ignored without error.
            switch (xmlNode.Name)
            {
                case "EntitySymbol":
                    LoadEntitySymbol(xmlNode);
                    break;

                case "LinkSymbol":
                    LoadLinkSymbol(xmlNode);
                    break;

                case "TextSymbol":
                    LoadLabelSymbol(xmlNode);
                    break;

                case "AnchorSymbol":
                    LoadAnchorSymbol(xmlNode);
                    break;

                case "PackageSymbol":
                    LoadPackageSymbol(xmlNode);
                    break;
            }
        }

        /// <summary>
        /// Настройки документа
        /// </summary>
        /// <param name="xmlNode"></param>
        private void LoadOptions(XmlNode xmlNode)
        {
            // Only Zoom is recognised; any other option element is ignored.
            switch (xmlNode.Name)
            {
                case "Zoom":
                    {
                        site.ZoomFactor = Int32.Parse(xmlNode.InnerText);
                        break;
                    }
                default: return;
            }
        }
        #endregion XML

        #endregion Private methods
    }
}
