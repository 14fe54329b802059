using System;
using System.Collections.Generic;
using System.Drawing;
using Garvefen.FM.Client.DiagramEditor.Shapes;

namespace Garvefen.FM.Client.DiagramEditor.Shapes
{
    /// <summary>
    /// Ассоциация, направленная на себя, с квадратными углами.
    /// </summary>
    public class UMLAssociationItSelf : UMLAssociation
    {

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="UMLAssociationItSelf"/>.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="id">The id.</param>
        /// <param name="diagram">The diagram.</param>
        /// <param name="entityShape">The entity shape.</param>
        public UMLAssociationItSelf(string key, Guid id, AbstractDiagram diagram,
                                    DiagramEntity entityShape)
            : base(key, id, diagram, entityShape, entityShape,
                   GetAssociationPoints(entityShape))
        {
        }

        /// <summary>
        /// Перед отображением пересчитываем точки.
        /// </summary>
        public override void BeforeDraw()
        {
            // Points are rebuilt from the entity rectangle before every draw, so the loop follows
            // the shape after a move or resize without storing anything.
            ListOfPoints = GetAssociationPoints(ParentDiagramEntity);
        }

        /// <summary>
        /// Gets the association points.
        /// </summary>
        /// <param name="entityShape">The entity shape.</param>
        /// <returns></returns>
        private static List<Point> GetAssociationPoints(DiagramEntity entityShape)
        {
            // The path starts and ends at Coordinate(), so the line leaves the shape and returns
            // to it. It goes up to 30 px above the top at the horizontal centre, right to 30 px
            // past the right edge, then down to the vertical middle.
            List<Point> points = new List<Point>();
            // For example, Left 100, Top 50, Width 80 and Height 40 give the middle points
            // (140,20), (210,20) and (210,70). Halves use integer division.
            points.AddRange(new Point[]
                                {
                                    entityShape.Coordinate(),
                                    new Point(
                                        entityShape.EntityRectangle.Left + entityShape.EntityRectangle.Width / 2,
                                        entityShape.EntityRectangle.Top - 30),
                                    new Point(entityShape.EntityRectangle.Right + 30,
                                              entityShape.EntityRectangle.Top - 30),
                                    new Point(entityShape.EntityRectangle.Right + 30,
                                              entityShape.EntityRectangle.Top +
                                              entityShape.EntityRectangle.Height / 2),
                                    entityShape.Coordinate()
                                });
            return points;
        }

    }
}
