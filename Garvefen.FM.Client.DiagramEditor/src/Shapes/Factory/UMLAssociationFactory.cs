/*
 * Builds an association line for a diagram. It picks either the self-loop form or the ordinary
 * line, then attaches a stereotype label for the association types that have one. Create is the
 * entry point, and Stereotype maps an association type to its label text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Garvefen.FM.Client.DiagramEditor.Shapes;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.DiagramEditor.Shapes.Factory
{
    /// <summary>
    /// Создает линию ассоциации по ее типу: петлю, если оба конца - один элемент; у
    /// сопоставлений и связей многие ко многим - надпись-стереотип.
    /// </summary>
    public static class UMLAssociationFactory
    {
        public static UMLAssociation Create(AssociationClassTypes associationClassType, string key, Guid id,
            AbstractDiagram diagram, DiagramEntity parent, DiagramEntity child, List<Point> listOfPoints)
        {
            // Reference equality of the two ends chooses the loop. The loop constructor takes no
            // child and no point list, so listOfPoints is used only for an ordinary line.
            UMLAssociation association = parent == child
                ? new UMLAssociationItSelf(key, id, diagram, parent)
                : new UMLAssociation(key, id, diagram, parent, child, listOfPoints);
            string stereotype = Stereotype(associationClassType);
            // Any type without a case in Stereotype yields null, and the line is left with no
            // label.
            if (stereotype != null)
                association.StereotypeEntity = new UMLAssociationStereotype(Guid.NewGuid(), diagram, association,
                    string.Format("<<{0}>>", stereotype));
            return association;
        }

        private static string Stereotype(AssociationClassTypes associationClassType)
        {
            switch (associationClassType)
            {
                case AssociationClassTypes.actBridge: return "Сопоставление";
                case AssociationClassTypes.actBridge2Bridge: return "Сопоставление сопоставимых";
                case AssociationClassTypes.actManyToMany: return "Многие ко многим";
                default: return null;
            }
        }
    }
}
