namespace Garvefen.FM.Domain
{
    /// <summary>
    /// Протокол передачи варианта на рассмотрение (t_S_ProtocolTransfer): строка на каждый переход статуса.
    /// </summary>
    public class T_S_ProtocolTransfer
    {
        public virtual int ID { get; set; }
        public virtual D_Regions_Analysis RefRegion { get; set; }
        public virtual D_Variant_Schuldbuch RefVariant { get; set; }
        public virtual FX_S_StatusSchb RefStatusSchb { get; set; }
        public virtual bool CheckTransfer { get; set; }
        /// <summary>Время перехода.</summary>
        public virtual string DataTransfer { get; set; }
        public virtual string Commentary { get; set; }
    }
}
