/*
 * Draws a dashed line that ties a comment to a diagram element. It reuses the base line behaviour
 * with an empty key and changes only the pen style.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Garvefen.FM.Client.DiagramEditor
{
    /// <summary>
    /// Пунктирная линия, привязывающая комментарий к элементу.
    /// </summary>
    public class UMLAnchorEntityToNote : UMLAssociationBase
    {
        public UMLAnchorEntityToNote(Guid id, AbstractDiagram diagram,
                                     DiagramEntity parent, DiagramEntity child, List<Point> listOfPoints)
            : base(String.Empty, id, diagram, parent, child, listOfPoints)
        {
            Pen.DashStyle = DashStyle.Dash;
            // The starting bounds are the box around the given points.
            EntityRectangle = UMLAssociation.Bounds(listOfPoints);
        }
    }
}
