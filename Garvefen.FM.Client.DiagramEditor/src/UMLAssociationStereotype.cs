/*
 * A label that shows an association's stereotype text and keeps a reference to its association.
 * The saver writes that reference as AssociateID.
 */
using System;
using System.Drawing;

namespace Garvefen.FM.Client.DiagramEditor
{
    /// <summary>
    /// Надпись-стереотип ассоциации ("&lt;&lt;Сопоставление&gt;&gt;"); ставится у середины линии.
    /// </summary>
    public class UMLAssociationStereotype : UMLLabel
    {
        /// <summary>
        /// The label is placed at the centre of the association's bounding box as it is at
        /// construction. It is sized after Text is set.
        /// </summary>
        public UMLAssociationStereotype(Guid id, AbstractDiagram diagram, UMLAssociation association, string text)
            : base(id, diagram, association.EntityRectangle.X + association.EntityRectangle.Width / 2,
                   association.EntityRectangle.Y + association.EntityRectangle.Height / 2)
        {
            Association = association;
            Text = text;
            AutoSizeRec();
        }

        /// <summary>Ассоциация надписи.</summary>
        public UMLAssociation Association { get; private set; }
    }
}
