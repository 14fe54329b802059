namespace Garvefen.FM.Domain
{
    /// <summary>
    /// Статус варианта долговой книги (fx_S_StatusSchb): 1 - Подготовка, 2 - На рассмотрении, 3 - Утверждено.
    /// </summary>
    public class FX_S_StatusSchb
    {
        public virtual int ID { get; set; }
        public virtual string Name { get; set; }
    }
}
