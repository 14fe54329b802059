namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    using System.Drawing;
    using Garvefen.FM.Client.Design;

    /// <summary>
    /// Команда "Отменить"
    /// </summary>
    public class CommandUndo : DiagramEditorCommand
    {
        public CommandUndo(AbstractDiagram diagram)
            : base(diagram)
        {
            Enabled = false;
            Image = Diagram.Site.ImageList[Images.imgEditUndo];
            Image.MakeTransparent(Color.FromArgb(BaseCommand.transparentColor));
        }
        /// <summary>
        /// Выполнить команду
        /// </summary>
        public override void Execute()
        {
            Diagram.Site.UndoredoManager.Undo();

        }
    }
    /// <summary>
    /// Команда "Повторить"
    /// </summary>
    public class CommandRedo : DiagramEditorCommand
    {
        public CommandRedo(AbstractDiagram diagram)
            : base(diagram)
        {
            Enabled = false;
            Image = Diagram.Site.ImageList[Images.imgEditRedo];
            Image.MakeTransparent(Color.FromArgb(BaseCommand.transparentColor));
        }
        /// <summary>
        /// Выполнить команду
        /// </summary>
        public override void Execute()
        {
            Diagram.Site.UndoredoManager.Redo();
        }
    }
    /// <summary>
    /// Класс стека, пополняющийся по типу FIFO (first input - first output) 
    /// </summary>  
    public class StackLimited
    {
        /// <summary>
        /// Ссылка на список
        /// </summary>    
        System.Collections.ArrayList list;
        /// <summary>
        /// Максимальный размер стека
        /// </summary>
        int maxSize;
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="maxSize">Устанавливаемый максимальный размер стека</param>
        public StackLimited(int maxSize)
        {
            list = new System.Collections.ArrayList(DefaultCapacity);
            this.maxSize = maxSize;
        }
        const int DefaultCapacity = 64;
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="maxSize">Устанавливаемый максимальный размер стека</param>
        /// <param name="initialCapacity">Устанавливаемый размер стека</param>
        public StackLimited(int maxSize, int initialCapacity)
        {
            list = new System.Collections.ArrayList(initialCapacity);
            this.maxSize = maxSize;
        }
        /// <summary>
        /// Возвращает количество элементов
        /// </summary>
        public int Count
        {
            get
            {
                return list.Count;
            }
        }
        /// <summary>
        /// Возвращает последний добавленый объект
        /// </summary>
        /// <returns>последний добавленый объект</returns>
        public object Peek()
        {
            // Peek and Pop on an empty stack throw ArgumentOutOfRangeException from the ArrayList.
            // Callers check Count first.
            return list[list.Count - 1];
        }
        /// <summary>
        /// Добавляет новый объект в список
        /// </summary>
        /// <param name="obj">Добавляемый объект</param>
        public void Push(object obj)
        {
            // The check is for equality, so maxSize must be at least 1. With maxSize 0 the first
            // RemoveAt(0) would throw on the empty list.
            if (list.Count == maxSize)
                list.RemoveAt(0);
            list.Add(obj);
        }
        /// <summary>
        /// Возвращает последний добавленый элемент и удаляет его из списка
        /// </summary>
        /// <returns>Возвращает последний добавленый объект</returns>
        public object Pop()
        {
            object obj = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            return obj;
        }
        /// <summary>
        /// Очищает стек
        /// </summary>
        public void Clear()
        {
            list.Clear();
        }
    }
}
