/*
 * Represents one attribute row inside a UML entity box on a diagram. It builds a display name from
 * the wrapped data attribute, picks an icon by attribute kind and paints the icon and text into
 * the entity's lower area. The constructor must assign the entity and data attribute before
 * naming, because ChangeName reads both. Equality compares name, kind and visibility only.
 */
using System;
using System.Drawing;

using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.DiagramEditor
{
    public class UMLAttribute
    {
        private IDataAttribute controlObject;
        private string name;
        private DataAttributeKindTypes kind;
        public const int IndentForIcon = 20;
        private UMLEntityBase entity;
        private bool visible;
        private Bitmap icon;
        /// <summary>
        /// LineLimit lays out only whole lines, and the constructor adds ellipsis trimming so that
        /// overlong names end in an ellipsis.
        /// </summary>
        private StringFormat format = new StringFormat(StringFormatFlags.LineLimit);

        public UMLAttribute(IDataAttribute controlObject, UMLEntityBase entity, AbstractDiagram diagram)
        {
            this.entity = entity;
            this.controlObject = controlObject;
            // This comes after the field assignments because ChangeName dereferences controlObject
            // and, for document entity attributes, entity.Diagram.
            ChangeName(entity.SqlExpression);
            kind = controlObject.Kind;
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;
            format.Trimming = StringTrimming.EllipsisCharacter;
            // Any kind other than the three mapped in DefineIconByDataAttributeKindTypes throws
            // here, so construction fails for it.
            icon = DefineIconByDataAttributeKindTypes(Kind);
            icon.MakeTransparent(Color.FromArgb(254,0,254));
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public bool IsAttrVisible
        {
            get { return visible; }
            set { visible = value; }
        }

        public DataAttributeKindTypes Kind
        {
            get { return kind; }
        }

        public IDataAttribute ControlObject
        {
            get { return controlObject; }
            set { controlObject = value; }
        }

        /// <summary>
        /// The wrapped data attribute and the owning entity are not compared, so rows from
        /// different entities with the same name, kind and visibility are equal.
        /// </summary>
        public override bool Equals(object obj)
		{
            if (obj == null)
            {
                return false;
            }
            if (GetType() != obj.GetType())
            {
                return false;
            }
            UMLAttribute attr = (UMLAttribute)obj;
            if (Name != attr.Name)
            {
                return false;
            }
            if (Kind != attr.Kind)
            {
                return false;
            }
            if (IsAttrVisible != attr.IsAttrVisible)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public void ChangeName(bool value)
        {
            // With value true, Caption "Code" and SQLDefinition "varchar(10)", the result is "Code
            // (varchar(10))". With value false, it is just "Code".
            name = value ? controlObject.Caption + " (" + controlObject.SQLDefinition + ")" : controlObject.Caption;
            // For document entity attributes, this overrides the name built above, whatever value
            // was passed. The source entity's full caption is used, or the raw SourceEntityKey
            // when the root package lookup returns null.
            if (controlObject is IDocumentEntityAttribute)
            {
                string fullSourceEntityCaption;
                IDocumentEntityAttribute documentEntityAttr = (IDocumentEntityAttribute)controlObject;
                ICommonDBObject ss = entity.Diagram.Site.SchemeEditor.Scheme.RootPackage.FindEntityByName(documentEntityAttr.SourceEntityKey);
                if (ss != null)
                {
                    fullSourceEntityCaption = ((IEntity)ss).FullCaption;
                }
                else
                {
                    fullSourceEntityCaption = documentEntityAttr.SourceEntityKey;
                }
                name = string.Format("{0} ({1})", ((IDataAttribute)documentEntityAttr).Caption, fullSourceEntityCaption);
            }
        }

        /// <summary>
        /// y is the top of the row. The row height comes from association's font, while the text is
        /// drawn with the entity's font. The text drawn is attr.Name, not this instance's name.
        /// </summary>
        public void DrawAttribute(Graphics g, int y, Rectangle bottom, DiagramEntity association, bool isVisible, UMLAttribute attr, int numberOfAttribute)
        {
            SolidBrush brush = new SolidBrush(entity.TextColor);
            try
            {
                // A row whose height would pass bottom.Bottom draws nothing, but the brush is
                // still disposed in the finally block.
                if (y + (association.Font.Height) > bottom.Bottom)
                    return;
                if (isVisible)
                {
                    g.DrawImage(icon, bottom.Left + 2, y );
                    if (numberOfAttribute != entity.Attributes.Count - 1)
                    {
                        // For any row but the last, "..." replaces the name when a following row
                        // would not fit. With a font height of 13, y = 100 and bottom.Bottom =
                        // 128, the check gives 100 + 26 + 4 = 130 > 128, so "..." is drawn.
                        if (y + 2 * association.Font.Height + 4 > bottom.Bottom)
                            g.DrawString("...", entity.Font, brush, new Rectangle(bottom.Left + IndentForIcon, y, bottom.Width - IndentForIcon, association.Font.Height + 2), format);
                        else
                            g.DrawString(attr.Name, entity.Font, brush, new Rectangle(bottom.Left + IndentForIcon, y, bottom.Width - IndentForIcon - entity.IndentRight, association.Font.Height + 2), format);
                    }
                    else
                        g.DrawString(attr.Name, entity.Font, brush, new Rectangle(bottom.Left + IndentForIcon, y, bottom.Width - IndentForIcon - entity.IndentRight, association.Font.Height + 2), format);
                }
            }
            finally
            {
                brush.Dispose();
            }
        }

        private Bitmap DefineIconByDataAttributeKindTypes(DataAttributeKindTypes kind)
        {
            switch (kind)
            {
                case DataAttributeKindTypes.ktComplexKey:
                    return Resource.privateAttribute;
                case DataAttributeKindTypes.ktDataAttribute:
                    return Resource.PRIVATEATTRIBUTE2;
                case DataAttributeKindTypes.ktSystemKey:
                    return Resource.PRIVATEATTRIBUTESYS;
                default:
                    // The message is user-facing text, thrown for attribute kinds that have no
                    // icon.
                    throw new Exception("Обработчик не реализован.");
            }
        }
    }
}
