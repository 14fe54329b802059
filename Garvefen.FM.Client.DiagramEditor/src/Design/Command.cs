namespace Garvefen.FM.Client.Design
{
    /// <summary>
    /// Команда без параметров.
    /// </summary>
    public abstract class Command : BaseCommand
    {
        public abstract void Execute();
    }
}
