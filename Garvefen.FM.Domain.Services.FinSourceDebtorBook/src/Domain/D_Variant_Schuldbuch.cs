using System;

namespace Garvefen.FM.Domain
{
    /// <summary>
    /// Вариант долговой книги (d_Variant_Schuldbuch).
    /// </summary>
    public class D_Variant_Schuldbuch
    {
        public virtual int ID { get; set; }
        public virtual string Code { get; set; }
        public virtual string Name { get; set; }
        public virtual string VariantComment { get; set; }
        /// <summary>Отчетная дата.</summary>
        public virtual DateTime ReportDate { get; set; }
        /// <summary>Текущий год.</summary>
        public virtual int ActualYear { get; set; }
        /// <summary>Вариант закрыт (1) или открыт (0).</summary>
        public virtual int VariantCompleted { get; set; }
        /// <summary>Текущий вариант.</summary>
        public virtual bool CurrentVariant { get; set; }

        /// <summary>
        /// Новый (несохраненный) вариант с теми же значениями.
        /// </summary>
        public virtual D_Variant_Schuldbuch Copy()
        {
            D_Variant_Schuldbuch copy = (D_Variant_Schuldbuch)MemberwiseClone();
            copy.ID = 0;
            return copy;
        }
    }
}
