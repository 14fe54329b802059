/*
 * Draws a UML package as a small tab above a larger body rectangle, with its text in the body, and
 * supports editing that text and removing the package. Removal drops it from the diagram's entity
 * list and repaints the site.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Garvefen.FM.Client.DiagramEditor
{
    public class UMLPackage : DiagramRectangleEntity
    {
        #region Конструкторы

        /// <summary>
        /// Uses AliceBlue as the fill color when none is given.
        /// </summary>
        public UMLPackage(string key, Guid id, AbstractDiagram diagram, int x, int y)
            : this(key, id, diagram, x, y, Color.AliceBlue)
        {
        }

        public UMLPackage(string key, Guid id, AbstractDiagram diagram, int x, int y, Color color)
            : base(key, id, diagram, x, y, color)
        {
        }

        #endregion Конструкторы

        #region Методы

        public override void RemoveEntity()
        {
            Diagram.Entities.Remove(this);
            Diagram.Site.Invalidate();
        }

        public override void CreateHeaderTextBox(Point point)
        {
            var scrollPos = new Size(Diagram.Site.AutoScrollPosition);

            // The base call must come first, since the lines after it configure HeaderText.
            base.CreateHeaderTextBox(point);
            
            HeaderText.Text = Text;
            // Adds the scroll position so the box lands over the entity as currently scrolled,
            // near its left edge and vertical middle.
            HeaderText.Location = new Point(X + 2 + scrollPos.Width, Y + Height / 2 + scrollPos.Height - 5);
            HeaderText.BackColor = FillColor;
            HeaderText.Width = EntityRectangle.Width - 10;
            HeaderText.Height = Height + 4;
        }

        public override void Draw(Graphics g, Size scrollOffset)
        {
            var backgroundBrush = new SolidBrush(FillColor);
            var brush = new SolidBrush(TextColor);

            try
            {
                Pen.Color = LineColor;
                Pen.Width = LineWidth;

                var r = EntityRectangle;
                // The tab is half the width and 20 pixels tall, and the body starts 20 below the
                // top; a 100 by 60 entity at (10, 10) gives tab (10, 10, 50, 20) and body (10, 30,
                // 100, 40).
                var undelinedRect = new Rectangle(r.X, EntityRectangle.Y, EntityRectangle.Width/2, 20);
                var underlyingRect = new Rectangle(r.X, EntityRectangle.Y + 20, EntityRectangle.Width, EntityRectangle.Height - 20);

                undelinedRect.Offset(scrollOffset.Width, scrollOffset.Height);
                underlyingRect.Offset(scrollOffset.Width, scrollOffset.Height);

                // Both fills come before the outlines so the borders are not painted over.
                g.FillRectangle(backgroundBrush, undelinedRect);
                g.FillRectangle(backgroundBrush, underlyingRect);
                g.DrawRectangle(Pen, undelinedRect);
                g.DrawRectangle(Pen, underlyingRect);

                g.DrawString(Text, Font, brush, underlyingRect, Format);

                SetMinSize(g, false);
            }
            finally
            {
                backgroundBrush.Dispose();
                brush.Dispose();
            }
        }

        #endregion Методы
    }
}
