using Garvefen.FM.Client.Design;

namespace Garvefen.FM.Client.DiagramEditor
{
    /// <summary>
    /// Менеджер отмены и возврата команд редактора.
    /// </summary>
    public interface IUndoRedo
    {
        /// <summary>Запоминает выполненную команду для отмены.</summary>
        void Do(BaseCommand cmd);

        void Undo();

        void Redo();
    }
}
