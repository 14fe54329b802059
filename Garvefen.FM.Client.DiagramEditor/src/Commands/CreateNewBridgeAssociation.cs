namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    using Garvefen.FM.ServerLibrary;
    /// <summary>
    /// Команда, создающая новую ассоциацию бриджа к образующей сущности
    /// </summary>
    public class CreateNewBridgeAssociation : CommandNewAssosiationBase
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public CreateNewBridgeAssociation(AbstractDiagram diagram)
            : base(diagram)
        {
        }
        /// <summary>
        /// Метод, возвращающий результат создания ассоциации заданного типа
        /// </summary>
        /// <param name="en">Дестинэйшэн-сущность</param>
        /// <returns>Объект-ассоциация заданного типа</returns>
        protected override IEntityAssociation Create(DiagramEntity en)
        {
            // The source comes from SelectedShape at call time, so a shape must be selected before
            // Create is called.
            return Diagram.Site.NewAssociationCommand.Execute(
                Diagram.Site.SelectedShape.CommonObject as IEntity, en.CommonObject as IEntity, AssociationClassTypes.actBridge);
        }
    }
}
