namespace Garvefen.FM.Domain
{
    /// <summary>
    /// Строка фактов долговой книги: вариант, район, источник, признак блокировки.
    /// </summary>
    public abstract class DebtorBookFactBase
    {
        public virtual int ID { get; set; }
        public virtual D_Variant_Schuldbuch RefVariant { get; set; }
        public virtual D_Regions_Analysis RefRegion { get; set; }
        public virtual int? SourceID { get; set; }
        public virtual int? TaskID { get; set; }
        /// <summary>Данные заблокированы от изменения.</summary>
        public virtual bool IsBlocked { get; set; }

        /// <summary>
        /// Новая (несохраненная) строка с теми же значениями.
        /// </summary>
        public virtual DebtorBookFactBase Copy()
        {
            DebtorBookFactBase copy = (DebtorBookFactBase)MemberwiseClone();
            copy.ID = 0;
            return copy;
        }
    }
}
