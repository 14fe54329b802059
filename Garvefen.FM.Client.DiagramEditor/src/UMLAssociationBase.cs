/*
 * Shared behaviour of lines between two diagram elements: drawing, hit testing and handle editing
 * over a list of points in diagram coordinates. BeforeDraw snaps the first and last points onto
 * the element borders, and Draw then paints the segments. Handles are numbered from 1, and handle
 * n is point n-1. Mouse points are passed through ScaleTransform with the site's zoom factor
 * before they are compared or stored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Garvefen.FM.Client.DiagramEditor
{
    /// <summary>
    /// Линия между двумя элементами диаграммы по точкам ListOfPoints (координаты диаграммы);
    /// концы линии лежат на границах элементов. Ручки - точки линии.
    /// </summary>
    public abstract class UMLAssociationBase : DiagramEntity
    {
        /// <summary>
        /// Holds the list the caller passed in, not a copy, so an edit made through either
        /// reference changes the same points.
        /// </summary>
        private List<Point> listOfPoints;

        protected UMLAssociationBase(string key, Guid id, AbstractDiagram diagram,
                                     DiagramEntity parent, DiagramEntity child, List<Point> listOfPoints)
            : base(key, id, diagram)
        {
            ParentDiagramEntity = parent;
            ChildDiagramEntity = child;
            this.listOfPoints = listOfPoints;
        }

        /// <summary>Начальный элемент.</summary>
        public DiagramEntity ParentDiagramEntity { get; set; }

        /// <summary>Конечный элемент.</summary>
        public DiagramEntity ChildDiagramEntity { get; set; }

        public List<Point> ListOfPoints
        {
            get { return listOfPoints; }
            set { listOfPoints = value; }
        }

        public override int HandleCount
        {
            get { return listOfPoints.Count; }
        }

        /// <summary>Концы линии - на границах элементов, по направлению к соседней точке.</summary>
        public override void BeforeDraw()
        {
            // Needs at least two points. With exactly two, each end aims at the other element's
            // Coordinate(). With more, each end aims at its neighbouring inner point, so the end
            // segment leaves the element in the segment's own direction.
            int last = listOfPoints.Count - 1;
            listOfPoints[0] = Border(ParentDiagramEntity.EntityRectangle,
                last == 1 ? ChildDiagramEntity.Coordinate() : listOfPoints[1]);
            listOfPoints[last] = Border(ChildDiagramEntity.EntityRectangle,
                last == 1 ? ParentDiagramEntity.Coordinate() : listOfPoints[last - 1]);
        }

        public override void Draw(Graphics g, Size scrollOffset)
        {
            Pen.Width = LineWidth;
            // Segment i joins points i-1 and i, and only the final segment asks for
            // SegmentPen(true). Every point is shifted by the scroll offset.
            for (int i = 1; i < listOfPoints.Count; i++)
                g.DrawLine(SegmentPen(i == listOfPoints.Count - 1), Offset(listOfPoints[i - 1], scrollOffset), Offset(listOfPoints[i], scrollOffset));
        }

        /// <summary>Перо отрезка; last - последний отрезок.</summary>
        protected virtual Pen SegmentPen(bool last)
        {
            return Pen;
        }

        /// <summary>Точка лежит не дальше 4 точек от какого-нибудь отрезка.</summary>
        public override bool Hit(Point p)
        {
            for (int i = 1; i < listOfPoints.Count; i++)
            {
                // The tolerance grows with the line width: at LineWidth 2, a point within 6 units
                // of any segment counts as a hit.
                if (Distance(p, listOfPoints[i - 1], listOfPoints[i]) <= 4 + LineWidth)
                    return true;
            }
            return false;
        }

        public override void Invalidate()
        {
            Diagram.Site.Invalidate();
        }

        /// <summary>
        /// Intentionally empty. A line's position comes from its points and its ends, so dragging
        /// the line as a whole does nothing.
        /// </summary>
        public override void Move(Point p)
        {
        }

        public override Point GetHandle(int handleNumber)
        {
            return listOfPoints[handleNumber - 1];
        }

        public override int HitTest(Point p)
        {
            // Handles are tried before the line body, and only while the line is selected. A point
            // on a handle returns that handle's number, a point on the line returns 0, and a miss
            // returns -1.
            Point point = ScaleTransform.TransformPoint(p, Diagram.Site.ZoomFactor);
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

        public override System.Windows.Forms.Cursor GetHandleCursor(int handleNumber)
        {
            return handleNumber > 0 ? System.Windows.Forms.Cursors.SizeAll : System.Windows.Forms.Cursors.Default;
        }

        /// <summary>Переносит точку линии (в координатах редактора с учетом масштаба).</summary>
        public override void MoveHandleTo(Point point, int handleNumber)
        {
            if (handleNumber < 1 || handleNumber > listOfPoints.Count)
                return;
            // Handle numbers outside 1..Count are ignored. The point is stored in diagram
            // coordinates, and the next BeforeDraw overwrites the first and last points again.
            listOfPoints[handleNumber - 1] = ScaleTransform.TransformPoint(point, Diagram.Site.ZoomFactor);
        }

        public override void DrawTracker(Graphics g, Size scrollOffset)
        {
            for (int i = 1; i <= HandleCount; i++)
            {
                Rectangle r = GetHandleRectangle(i);
                r.Offset(scrollOffset.Width, scrollOffset.Height);
                g.FillRectangle(SelectDotBrush, r);
            }
        }

        /// <summary>
        /// После перетаскивания точки: точка, брошенная внутрь элемента-конца, убирается (кроме
        /// самих концов), изменение отмечается.
        /// </summary>
        public void AfterMouseUp(Point p, int handleNumber)
        {
            // Only inner points can be removed; with 4 points, handles 2 and 3 qualify. A point
            // dropped onto either end element is removed, which straightens the line there.
            if (handleNumber > 1 && handleNumber < listOfPoints.Count)
            {
                Point point = listOfPoints[handleNumber - 1];
                if (ParentDiagramEntity.Hit(point) || ChildDiagramEntity.Hit(point))
                    listOfPoints.RemoveAt(handleNumber - 1);
            }
            // Any handle number above zero marks the diagram changed, even if the point ended
            // where it started.
            if (handleNumber > 0)
                Diagram.IsChanged = true;
        }

        public override void RemoveEntity()
        {
            // Takes the line off Diagram.Entities before the base removal runs. RestoreEntity adds
            // it back in the mirror order.
            Diagram.Entities.Remove(this);
            base.RemoveEntity();
        }

        public override void RestoreEntity()
        {
            Diagram.Entities.Add(this);
            base.RestoreEntity();
        }

        private static Point Offset(Point p, Size offset)
        {
            return new Point(p.X + offset.Width, p.Y + offset.Height);
        }

        /// <summary>Точка границы прямоугольника на луче из его центра к точке target.</summary>
        private static Point Border(Rectangle r, Point target)
        {
            // The centre uses integer halves. The ray is scaled to reach the nearer edge and
            // capped at 1. For rectangle (0,0,100,50) and target (250,25), dx is 200 and dy is 0,
            // so the scale is 50/200 = 0.25 and the result is (100,25). A target inside the
            // rectangle is returned unchanged.
            Point c = new Point(r.Left + r.Width / 2, r.Top + r.Height / 2);
            double dx = target.X - c.X, dy = target.Y - c.Y;
            if (dx == 0 && dy == 0)
                return c;
            double scale = Math.Min(dx == 0 ? double.MaxValue : r.Width / 2.0 / Math.Abs(dx),
                                    dy == 0 ? double.MaxValue : r.Height / 2.0 / Math.Abs(dy));
            scale = Math.Min(scale, 1);
            return new Point(c.X + (int)(dx * scale), c.Y + (int)(dy * scale));
        }

        private static double Distance(Point p, Point a, Point b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y;
            double length = dx * dx + dy * dy;
            // t is the projection of p onto the segment, clamped to 0..1, so beyond an end the
            // distance is measured to that end point. For a (0,0), b (10,0) and p (15,3), t is 1
            // and the distance is sqrt(34) ≈ 5.83. A zero-length segment measures the distance to
            // a.
            double t = length == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / length));
            double x = a.X + t * dx - p.X, y = a.Y + t * dy - p.Y;
            return Math.Sqrt(x * x + y * y);
        }
    }
}
