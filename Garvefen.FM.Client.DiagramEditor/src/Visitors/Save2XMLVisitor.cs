/*
 * Serialises diagram entities into XML. Visit picks a writer by the entity's runtime type, and
 * each writer appends one element named after the symbol kind, with an ID child followed by the
 * entity's properties. Elements are appended under the root in the order the entities are visited.
 * Helpers format rectangles, point lists, colours and fonts as strings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using Garvefen.FM.Client.DiagramEditor.Shapes;
using Garvefen.FM.Common.Xml;

namespace Garvefen.FM.Client.DiagramEditor.Visitors
{
    /// <summary>
    /// Записывает элементы диаграммы узлами под RootNode (Symbols) в том виде, в каком их
    /// читает AbstractDiagram.Load.
    /// </summary>
    public class Save2XMLVisitor : IVisitor
    {
        /// <summary>
        /// Must belong to an XmlDocument, because new elements are created through its
        /// OwnerDocument.
        /// </summary>
        private readonly XmlNode rootNode;

        public Save2XMLVisitor(XmlNode rootNode)
        {
            this.rootNode = rootNode;
        }

        public XmlNode RootNode
        {
            get { return rootNode; }
        }

        public void Visit(DiagramEntity diagramEntity)
        {
            // The first matching check wins, and any other entity type writes nothing.
            // UMLAnchorEntityToNote is tested separately because it derives from
            // UMLAssociationBase, not from UMLAssociation. A stereotype label is written through
            // the UMLLabel branch.
            if (diagramEntity is UMLEntityBase)
                VisitEntity((UMLEntityBase)diagramEntity);
            else if (diagramEntity is UMLAssociation)
                VisitLink((UMLAssociation)diagramEntity);
            else if (diagramEntity is UMLLabel)
                VisitLabel((UMLLabel)diagramEntity);
            else if (diagramEntity is UMLAnchorEntityToNote)
                VisitAnchor((UMLAnchorEntityToNote)diagramEntity);
            else if (diagramEntity is UMLPackage)
                VisitPackage((UMLPackage)diagramEntity);
        }

        private void VisitEntity(UMLEntityBase entity)
        {
            XmlNode node = Symbol("EntitySymbol", entity);
            Add(node, "Object", entity.Key);
            Add(node, "Rect", Rect(entity.EntityRectangle));
            Add(node, "LineColor", Color(entity.LineColor));
            Add(node, "LineWidth", entity.LineWidth.ToString());
            Add(node, "FillColor", Color(entity.FillColor));
            // Booleans are written as "True" or "False" by bool.ToString.
            Add(node, "IsShadow", entity.IsShadow.ToString());
            // StereotypeVisible is stored under the name IsStereotype.
            Add(node, "IsStereotype", entity.StereotypeVisible.ToString());
            Add(node, "ShadowColor", Color(entity.ShadowColor));
            Add(node, "FontName", Font(entity.Font));
            Add(node, "SuppressAttributes", entity.IsSuppressAttribute.ToString());
            Add(node, "FontColor", Color(entity.TextColor));
            Add(node, "SQLExpression", entity.SqlExpression.ToString());
        }

        private void VisitLink(UMLAssociation link)
        {
            XmlNode node = Symbol("LinkSymbol", link);
            Add(node, "Object", link.Key);
            // Both ends are stored by their entity ID, not by key.
            Add(node, "SourceSymbol", link.ParentDiagramEntity.ID.ToString());
            Add(node, "DestinationSymbol", link.ChildDiagramEntity.ID.ToString());
            Add(node, "ListOfPoints", Points(link.ListOfPoints));
            Add(node, "Rect", Rect(link.EntityRectangle));
            // The colour is read from the pen rather than from LineColor.
            Add(node, "LineColor", Color(link.Pen.Color));
            Add(node, "LineWidth", link.LineWidth.ToString());
        }

        private void VisitLabel(UMLLabel label)
        {
            XmlNode node = Symbol("TextSymbol", label);
            // Only stereotype labels get AssociateID, which ties them to their line by ID.
            if (label is UMLAssociationStereotype)
                Add(node, "AssociateID", ((UMLAssociationStereotype)label).Association.ID.ToString());
            Add(node, "Rect", Rect(label.EntityRectangle));
            Add(node, "LineColor", Color(label.LineColor));
            Add(node, "FillColor", Color(label.FillColor));
            Add(node, "FontName", Font(label.Font));
            Add(node, "Text", label.Text);
            Add(node, "FontColor", Color(label.TextColor));
            Add(node, "IsFormatted", label.IsFormatted.ToString());
            Add(node, "Visible", label.Visible.ToString());
        }

        private void VisitAnchor(UMLAnchorEntityToNote anchor)
        {
            // There is no Object child, because the anchor is built with an empty key.
            XmlNode node = Symbol("AnchorSymbol", anchor);
            Add(node, "ParentID", anchor.ParentDiagramEntity.ID.ToString());
            Add(node, "ChildID", anchor.ChildDiagramEntity.ID.ToString());
            Add(node, "ListOfPoints", Points(anchor.ListOfPoints));
            Add(node, "Rect", Rect(anchor.EntityRectangle));
            Add(node, "LineColor", Color(anchor.Pen.Color));
            Add(node, "LineWidth", anchor.LineWidth.ToString());
        }

        private void VisitPackage(UMLPackage package)
        {
            XmlNode node = Symbol("PackageSymbol", package);
            Add(node, "Object", package.Key);
            Add(node, "Rect", Rect(package.EntityRectangle));
            Add(node, "LineColor", Color(package.LineColor));
            Add(node, "LineWidth", package.LineWidth.ToString());
            Add(node, "FillColor", Color(package.FillColor));
            Add(node, "FontName", Font(package.Font));
        }

        private XmlNode Symbol(string name, DiagramEntity entity)
        {
            XmlNode node = rootNode.OwnerDocument.CreateElement(name);
            // The element is appended before its children are added, and ID is always its first
            // child.
            rootNode.AppendChild(node);
            Add(node, "ID", entity.ID.ToString());
            return node;
        }

        private static void Add(XmlNode node, string name, string value)
        {
            XmlHelper.AddChildNode(node, name, value, new string[][] { });
        }

        /// <summary>"x,y,ширина,высота".</summary>
        private static string Rect(Rectangle r)
        {
            // Rectangle (10,20,30,40) becomes "10,20,30,40".
            return string.Format("{0},{1},{2},{3}", r.X, r.Y, r.Width, r.Height);
        }

        /// <summary>"x,y;x,y".</summary>
        private static string Points(List<Point> points)
        {
            // Points (1,2) and (3,4) become "1,2;3,4".
            return string.Join(";", points.ConvertAll(p => p.X + "," + p.Y).ToArray());
        }

        /// <summary>Цвет как число ARGB со знаком.</summary>
        private static string Color(Color color)
        {
            // Opaque red gives -65536, because alpha 255 sets the sign bit.
            return color.ToArgb().ToString();
        }

        /// <summary>"имя;размер;стиль", размер - в текущей культуре, как его читает Load.</summary>
        private static string Font(Font font)
        {
            // Font.Size is a float formatted in the current culture. For example, 8.25 pt Arial
            // bold is written as "Arial;8,25;Bold" under a culture that uses a comma as the
            // decimal separator.
            return string.Format("{0};{1};{2}", font.Name, font.Size, font.Style);
        }
    }
}
