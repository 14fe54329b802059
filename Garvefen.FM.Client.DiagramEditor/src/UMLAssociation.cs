/*
 * Draws an association line whose last segment ends in an arrowhead, and keeps its optional
 * stereotype label on the diagram together with it. The base class draws the line segment by
 * segment and asks SegmentPen for each pen. Removal and restore go through the overrides here, so
 * the label follows the line.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Garvefen.FM.Client.DiagramEditor
{
    /// <summary>
    /// Ассоциация схемы: линия от сущности данных к справочнику со стрелкой на конце и, для
    /// сопоставлений, надписью-стереотипом.
    /// </summary>
    public class UMLAssociation : UMLAssociationBase
    {
        private Pen penWithCap;

        public UMLAssociation(string key, Guid id, AbstractDiagram diagram,
                              DiagramEntity parent, DiagramEntity child, List<Point> listOfPoints)
            : base(key, id, diagram, parent, child, listOfPoints)
        {
            penWithCap = new Pen(LineColor);
            // The arrow cap is set only on penWithCap, so it appears on the final segment alone.
            penWithCap.CustomEndCap = new AdjustableArrowCap(4, 6, false);
            EntityRectangle = Bounds(listOfPoints);
        }

        /// <summary>Перо последнего отрезка, со стрелкой.</summary>
        public Pen PenWithCap
        {
            get { return penWithCap; }
        }

        /// <summary>Надпись-стереотип ассоциации; null - без надписи.</summary>
        public UMLAssociationStereotype StereotypeEntity { get; set; }

        public UMLAssociationStereotype GetUMLAssociationStereotype()
        {
            return StereotypeEntity;
        }

        protected override Pen SegmentPen(bool last)
        {
            // The width is copied from LineWidth on every call so that the arrow segment matches
            // the width of the other segments.
            penWithCap.Width = LineWidth;
            return last ? penWithCap : Pen;
        }

        /// <summary>Вместе с линией с диаграммы уходит ее надпись.</summary>
        public override void RemoveEntity()
        {
            if (StereotypeEntity != null)
                Diagram.Entities.Remove(StereotypeEntity);
            base.RemoveEntity();
        }

        public override void RestoreEntity()
        {
            base.RestoreEntity();
            // The Contains check keeps the label from being added twice when it is already on the
            // diagram.
            if (StereotypeEntity != null && !Diagram.Entities.Contains(StereotypeEntity))
                Diagram.Entities.Add(StereotypeEntity);
        }

        internal static Rectangle Bounds(List<Point> points)
        {
            // Computes the bounding box of the points. For (10,20) and (40,5) it gives left 10,
            // top 5, right 40 and bottom 20, which is a 30 by 15 rectangle at (10,5).
            int left = int.MaxValue, top = int.MaxValue, right = int.MinValue, bottom = int.MinValue;
            foreach (Point p in points)
            {
                left = Math.Min(left, p.X);
                top = Math.Min(top, p.Y);
                right = Math.Max(right, p.X);
                bottom = Math.Max(bottom, p.Y);
            }
            return Rectangle.FromLTRB(left, top, right, bottom);
        }
    }
}
