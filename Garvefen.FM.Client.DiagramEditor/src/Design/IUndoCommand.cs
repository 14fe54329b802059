namespace Garvefen.FM.Client.Design
{
    /// <summary>
    /// Команда, которую можно отменить.
    /// </summary>
    public interface IUndoCommand
    {
        void Undo();
    }
}
