/*
 * Keeps the review state of a variant for each region as a log of transfer records, with the
 * newest record holding the current status. GetStatus finds that record, and ToTest, Reject and
 * Accept each check it before saving a new one, so status moves 1 to 2 by ToTest, 2 to 3 by
 * Accept, and from any status other than 1 back to 1 by Reject. A pair with no records counts as
 * status 1. Status ids 1, 2 and 3 are loaded by key from the status repository. The file also
 * declares an enum of region kinds, which this service does not use.
 */
using System;
using System.Linq;
using Garvefen.FM.Domain.Reporitory.NHibernate;
using NHibernate.Criterion;


namespace Garvefen.FM.Domain.Services.FinSourceDebtorBook
{
    /// <summary>
    /// Сервис для рассмотрения вариантов бюджетов
    /// </summary>
    public class VariantProtocolService : IVariantProtocolService
    {
        /// <summary>
        /// Lookup repositories used only to load the status, variant and region entities that new
        /// records point to.
        /// </summary>
        private readonly NHibernateLinqRepository<D_Variant_Schuldbuch> variantRepository;
        private readonly NHibernateLinqRepository<D_Regions_Analysis> regionRepository;
        private readonly NHibernateLinqRepository<FX_S_StatusSchb> statusSchbRepository;
        /// <summary>
        /// Repository of transfer records, which serve as the history of status changes; records
        /// are added and never edited here.
        /// </summary>
        private readonly NHibernateLinqRepository<T_S_ProtocolTransfer> repository;

        /// <summary>
        /// Each service creates its own repositories, so nothing is shared with or passed in by
        /// callers.
        /// </summary>
        public VariantProtocolService()
        {
            statusSchbRepository = new NHibernateLinqRepository<FX_S_StatusSchb>();
            variantRepository =
                new NHibernateLinqRepository<D_Variant_Schuldbuch>();
            regionRepository =
                new NHibernateLinqRepository<D_Regions_Analysis>();
            repository = new NHibernateLinqRepository<T_S_ProtocolTransfer>();
        }

        /// <summary>
        /// Возвращает статус варианта
        /// </summary>
        /// <param name="variantId">Код варианта</param>
        /// <param name="regionId">Код региона</param>
        /// <remarks>Если для варианта не установлен статус, то возвращается статус по умолчанию 1 - "Подготовка"</remarks>
        public T_S_ProtocolTransfer GetStatus(int variantId, int regionId)
        {
            // The highest ID counts as newest. The timestamp field is a day-first string, so
            // sorting by it would not follow time order.
            T_S_ProtocolTransfer protocol =
                repository.FindAll().Where(x => x.RefVariant.ID == variantId && x.RefRegion.ID == regionId).OrderByDescending(x => x.ID).FirstOrDefault();
            // The default record is built in memory and not saved. Nothing is written until one of
            // the three actions succeeds, and callers can rely on RefStatusSchb being set in both
            // cases.
            if (protocol == null)
                protocol = new T_S_ProtocolTransfer
                               {
                                   RefStatusSchb = statusSchbRepository.FindOne(1),
                                   RefVariant = variantRepository.FindOne(variantId),
                                   RefRegion = regionRepository.FindOne(regionId),
                               };
            return protocol;
        }

        /// <summary>
        /// Отправляет варианта на рассмотрение
        /// </summary>
        /// <param name="variantId">Код варианта</param>
        /// <param name="regionId">Код региона</param>
        /// <param name="comment">Комментарий отправившего на рассмотрение</param>
        public T_S_ProtocolTransfer ToTest(int variantId, int regionId, string comment)
        {
            // Only a variant in status 1 can be sent for review; this includes a pair with no
            // records, through the default from GetStatus.
            var status = GetStatus(variantId, regionId).RefStatusSchb.ID; 
            if (status != 1) //статус варианта: Подготовка
                throw new VariantProtocolException("Невозможно отправить изменения на рассмотрение.");
            // Records status 2 with the local time as text in day.month.year hours:minutes:seconds
            // form, and CheckTransfer false.
            T_S_ProtocolTransfer protocol = new T_S_ProtocolTransfer
                           {
                               CheckTransfer = false,
                               DataTransfer = string.Format("{0:dd.MM.yyyy HH:mm:ss}", DateTime.Now),
                               Commentary = comment,
                               RefStatusSchb = statusSchbRepository.FindOne(2),
                               RefVariant = variantRepository.FindOne(variantId),
                               RefRegion = regionRepository.FindOne(regionId),
                           };
            // Saved as a new record, so the earlier history stays and the next GetStatus reads
            // this one if it gets the highest ID. The saved record is returned to the caller.
            repository.Save(protocol);
            return protocol;
        }

        /// <summary>
        /// Отклоняет вариант
        /// </summary>
        /// <param name="variantId">Код варианта</param>
        /// <param name="regionId">Код региона</param>
        /// <param name="comment">Комментарий отклонившего</param>
        public void Reject(int variantId, int regionId, string comment)
        {
            // Rejection is refused only in status 1, so a variant in status 2 and also one already
            // in status 3 can be sent back to status 1.
            if (GetStatus(variantId, regionId).RefStatusSchb.ID == 1)
                // статус варианта "Подготовка" - нельзя отклонять
                throw new VariantProtocolException("Невозможно отклонить изменения.");
            T_S_ProtocolTransfer protocol = new T_S_ProtocolTransfer
                                                {
                                                    CheckTransfer = false,
                                                    DataTransfer = string.Format("{0:dd.MM.yyyy HH:mm:ss}", DateTime.Now),
                                                    Commentary = comment,
                                                    RefStatusSchb = statusSchbRepository.FindOne(1),
                                                    RefVariant = variantRepository.FindOne(variantId),
                                                    RefRegion = regionRepository.FindOne(regionId),
                                                };
            // Saves the record for status 1; the variant then counts as in preparation again and
            // can be sent with ToTest once more.
            repository.Save(protocol);
        }
        

        /// <summary>
        /// Утверждает вариант
        /// </summary>
        /// <param name="variantId">Код варианта</param>
        /// <param name="regionId">Код региона</param>
        /// <param name="comment">Комментарий утвердившего</param>
        public void Accept(int variantId, int regionId, string comment)
        {
            // Acceptance needs status 2, so a variant must go through ToTest first; status 1,
            // status 3 or any other id throws.
            int status = GetStatus(variantId, regionId).RefStatusSchb.ID; 
            if (status != 2) //статус варианта: На рассмотрении
                throw new VariantProtocolException("Невозможно утвердить изменения.");
            T_S_ProtocolTransfer protocol = new T_S_ProtocolTransfer
                                                {
                                                    CheckTransfer = false,
                                                    DataTransfer = string.Format("{0:dd.MM.yyyy HH:mm:ss}", DateTime.Now),
                                                    Commentary = comment,
                                                    RefStatusSchb = statusSchbRepository.FindOne(3),
                                                    RefVariant = variantRepository.FindOne(variantId),
                                                    RefRegion = regionRepository.FindOne(regionId),
                                                };
            // Saves the record for status 3, after which ToTest and Accept both throw, and only
            // Reject can change the status again.
            repository.Save(protocol);
        }
    }

    /// <summary>
    /// возможные типы районов ДО
    /// </summary>
    public enum UserRegionType
    {
        /// <summary>
        /// субъет
        /// </summary>
        Subject = 0,
        /// <summary>
        /// город
        /// </summary>
        Town = 1,
        /// <summary>
        /// район
        /// </summary>
        Region = 2,
        /// <summary>
        /// поселение
        /// </summary>
        Settlement = 3,
        /// <summary>
        /// нет данных
        /// </summary>
        Unknown = 4,

        
    }
}
