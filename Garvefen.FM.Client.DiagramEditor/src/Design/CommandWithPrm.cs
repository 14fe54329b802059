namespace Garvefen.FM.Client.Design
{
    /// <summary>
    /// Команда с параметром; Parameter хранит последний, чтобы команду можно было повторить.
    /// </summary>
    public abstract class CommandWithPrm : BaseCommand
    {
        public object Parameter { get; set; }

        public abstract void Execute(object obj);
    }
}
