namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    using System.Drawing;
    using Garvefen.FM.Client.Design;
    /// <summary>
    /// Класс, регулирующий положение бэкграунда (на передний план или на задний)
    /// </summary>
    public class CommandBackGroundPositionManager : Command
    {
        /// <summary>
        /// The shape is taken in the constructor. The image comes from that shape's diagram, so
        /// entity must already belong to a diagram.
        /// </summary>
        private DiagramEntity entity;
        /// <summary>
        /// Конструктор
        /// </summary>
        public CommandBackGroundPositionManager(DiagramEntity entity)
        {
            Image = entity.Diagram.Site.ImageList[Images.imgBackGround]; 
            Image.MakeTransparent(Color.FromArgb(BaseCommand.transparentColor));
            this.entity = entity;
        }
        /// <summary>
        /// Свойство, возвращающее и получающее ссылку на сущность
        /// </summary>
        protected DiagramEntity Entity
        {
            get
            {
                return entity;
            }
            set
            {
                entity = value;
            }
        }
        /// <summary>
        /// Выполнить команду
        /// </summary>
        public override void Execute()
        {
            // A new CommandBackGround is made, executed and then recorded for undo.
            Command c = new CommandBackGround(entity);
            c.Execute();
            entity.Diagram.Site.UndoredoManager.Do(c);
        }
    }
}
