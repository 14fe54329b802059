namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    using Garvefen.FM.ServerLibrary;
    /// <summary>
    /// Комманда, создающая новую ассоциацию типа "мастер-детаил"
    /// </summary>
    public class CreateNewMDAssociation : CommandNewAssosiationBase
    {
         /// <summary>
        /// Конструктор
        /// </summary>
        public CreateNewMDAssociation(AbstractDiagram diagram)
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
            // The source is always SelectedShape, and the target is the clicked shape en.
            return Diagram.Site.NewAssociationCommand.Execute(
                Diagram.Site.SelectedShape.CommonObject as IEntity, en.CommonObject as IEntity, AssociationClassTypes.actMasterDetail);
        }
    }
}
