/*
 * Creates a bridge-to-bridge association from the model entity of the currently selected shape to
 * the model entity of the shape passed in, through Site.NewAssociationCommand.
 */
namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    using Garvefen.FM.ServerLibrary;

    public class CreateNewBridge2BridgeAssociation : CommandNewAssosiationBase
    {
        public CreateNewBridge2BridgeAssociation(AbstractDiagram diagram)
            : base(diagram)
        {
        }
        protected override IEntityAssociation Create(DiagramEntity en)
        {
            return Diagram.Site.NewAssociationCommand.Execute(
                Diagram.Site.SelectedShape.CommonObject as IEntity, en.CommonObject as IEntity, AssociationClassTypes.actBridge2Bridge);
        }
    }
}
