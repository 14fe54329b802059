/*
 * Copies a debt book variant and its fact data. Copy creates a new variant from an existing one,
 * while CopyVariantData fills an existing variant from the variant with the latest earlier report
 * date. Both paths pass each fact type to CopyEntityData with a nested Specification that picks
 * source rows by variant and, optionally, by region. Both then call InitializeProtocol to add any
 * missing protocol rows for the target variant. When a copy moves into a new year, title report
 * rows are carried over by remapping each region through the region match table.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using Garvefen.FM.Common;
using Garvefen.FM.Domain.Reporitory.NHibernate;
using Garvefen.FM.Domain.Reporitory;
using Garvefen.FM.Extensions;
using Garvefen.FM.Domain;
using NHibernate;

namespace Garvefen.FM.Domain.Services.FinSourceDebtorBook
{
    /// <summary>
    /// Сервис копирования варианта
    /// </summary>
    public partial class VariantCopyService
    {
        #region Поля

        /// <summary>
        /// Used only by CopyVariantData, to translate a region id into the source variant's year
        /// when the two variants belong to different years.
        /// </summary>
        private readonly RegionsAccordanceService regionsAccordanceService;
        /// <summary>
        /// Region match rows that link an old-source region to its new-source region;
        /// GetNextMatchRegion reads them.
        /// </summary>
        private readonly NHibernateLinqRepository<D_S_RegionMatchOperation> repositoryRegionsMatch;
        /// <summary>
        /// Data source registry that GetSourceIdAnalysis and GetSourceIdDebtBook query by supplier
        /// code, data code and year.
        /// </summary>
        private NHibernateLinqRepository<DataSources> repositoryDatasources;

        #endregion
        #region Конструкторы

        public VariantCopyService(RegionsAccordanceService regionsAccordanceService)
        {
            this.regionsAccordanceService = regionsAccordanceService;
            repositoryRegionsMatch = new NHibernateLinqRepository<D_S_RegionMatchOperation>();
            repositoryDatasources = new NHibernateLinqRepository<DataSources>();
        }

        #endregion

        #region Методы реализации

        /// <summary>
        /// Копирование варианта
        /// </summary>
        /// <param name="variantId">Идентификатор варианта</param>
        /// <param name="lockCopiedData">режим заблокированных данных</param>
        public void Copy(int variantId, int sourceId, bool lockCopiedData)
        {
            // Every failure, including the not-found case below, is logged and rethrown as an
            // ApplicationException that keeps the original as its inner exception.
            try
            {
                var variantRepository = new NHibernateRepository<D_Variant_Schuldbuch>();

                var variant = variantRepository.Get(variantId);
                if (variant == null)
                {
                    throw new ApplicationException(
                        "Исходный вариант ID={0} не найден".FormatWith(variantId));
                }

                // The copy is taken before the original's CurrentVariant flag is changed below.
                var newVariant = variant.Copy();

                // An unfinished original stops being current, so the copy can take over. A
                // completed original that is current stays current, and the copy is marked not
                // current.
                if (variant.VariantCompleted == 0)
                {
                    variant.CurrentVariant = false;
                    variantRepository.Save(variant);
                }
                else if (variant.CurrentVariant)
                {
                    newVariant.CurrentVariant = false;
                }


                // The copy's report date is always one month after the original's.
                newVariant.ReportDate = variant.ReportDate.AddMonths(1);

                // Only an original whose report month is 1 moves the copy into the next actual
                // year. In that case the caller's sourceId is replaced by the analysis source of
                // the new year. For example, month 1 in year N gives a copy with report month 2
                // and ActualYear N+1.
                if (variant.ReportDate.Month == 1)
                {
                    newVariant.ActualYear = variant.ActualYear + 1;
                    sourceId = GetSourceIdAnalysis(newVariant.ActualYear);
                }

                newVariant.VariantCompleted = 0;
                newVariant.Name = "Копия: {0}".FormatWith(variant.Name);

                newVariant.VariantComment = "Копия варианта: ID: {0} Код: {1} Наименование: \"{2}\" Текущий год: {3} Отчетная дата: {4}"
                    .FormatWith((object)variant.ID, variant.Code, variant.Name, variant.ActualYear, variant.ReportDate);

                // The new variant is saved before the fact data is copied, because every copied
                // row is attached to it.
                variantRepository.Save(newVariant);
                

                // This single-argument Specification has no region filter, so all rows of the
                // original variant are copied for each fact type.
                CopyEntityData<F_S_SchBLimit>(newVariant, new Specification<F_S_SchBLimit>(variant.ID), lockCopiedData);
                CopyEntityData<F_S_SchBCapital>(newVariant, new Specification<F_S_SchBCapital>(variant.ID), lockCopiedData);
                CopyEntityData<F_S_SchBCreditincome>(newVariant, new Specification<F_S_SchBCreditincome>(variant.ID), lockCopiedData);
                CopyEntityData<F_S_SchBCreditincomePos>(newVariant, new Specification<F_S_SchBCreditincomePos>(variant.ID), lockCopiedData);
                CopyEntityData<F_S_SchBGuarantissued>(newVariant, new Specification<F_S_SchBGuarantissued>(variant.ID), lockCopiedData);
                CopyEntityData<F_S_SchBGuarantissuedPos>(newVariant, new Specification<F_S_SchBGuarantissuedPos>(variant.ID), lockCopiedData);
                CopyEntityData<F_S_ServiceDebt>(newVariant, new Specification<F_S_ServiceDebt>(variant.ID), lockCopiedData);
                CopyEntityData<F_S_StructureDebt>(newVariant, new Specification<F_S_StructureDebt>(variant.ID), lockCopiedData);
                CopyEntityData<F_S_ContrDebt>(newVariant, new Specification<F_S_ContrDebt>(variant.ID), lockCopiedData);

                // The year only grows in the month 1 case above, so title records are merged only
                // then.
                if (newVariant.ActualYear > variant.ActualYear)
                {
                    MergeTitleRecordRegionToNewYear(variant.ActualYear, newVariant.ActualYear);
                }

                // Uses either the caller's sourceId or the new year's analysis source chosen
                // above.
                InitializeProtocol(newVariant, sourceId);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Ошибка копирования варианта: {0}", ex.ExpandException());

                throw new ApplicationException(
                    "Ошибка копирования варианта: {0}".FormatWith(ex.Message), ex);
            }
        }

        public void CopyAllData(int variantId, int sourceId, bool lockCopiedData)
        {
            // Passing -1 as the region tells Specification to skip region filtering.
            CopyVariantData(variantId, sourceId, -1, false, lockCopiedData);
        }

        public void CopySubjectData(int variantId, int sourceId, int regionId, bool lockCopiedData)
        {
            CopyVariantData(variantId, sourceId, regionId, false, lockCopiedData);
        }

        public void CopyVariantData(int variantId, int sourceId, int regionId, bool copyChildsRegions, bool lockCopiedData)
        {
            var variantRepository = new NHibernateRepository<D_Variant_Schuldbuch>();

            var variant = variantRepository.Get(variantId);

            if (variant == null)
            {
                throw new ApplicationException(
                    "Целевой вариант ID={0} не найден".FormatWith(variantId));
            }

            // The source is not a chosen variant. It is whichever variant has the latest report
            // date strictly before the target's.
            var sourceVariant = GetPrevDebtBookVariant(variant.ReportDate);

            if (sourceVariant == null)
            {
                throw new ApplicationException("Вариант, с которого можно копировать данные, не найден");
            }

            var copyRegionId = regionId;

            // Region ids differ between years, so the region is mapped into the source variant's
            // year. Only the first region returned is used, and an empty result throws when it is
            // indexed.
            if (sourceVariant.ActualYear != variant.ActualYear)
            {
                copyRegionId = regionsAccordanceService.GetRegionsByYear(sourceVariant.ActualYear, regionId, variant.ActualYear)[0];
            }

            // Rows are read from the source variant but attached to the target variant, filtered
            // by the mapped region and, when requested, its descendants.
            CopyEntityData<F_S_SchBLimit>(variant, new Specification<F_S_SchBLimit>(sourceVariant.ID, copyRegionId, copyChildsRegions), lockCopiedData);
            CopyEntityData<F_S_SchBCapital>(variant, new Specification<F_S_SchBCapital>(sourceVariant.ID, copyRegionId, copyChildsRegions), lockCopiedData);
            CopyEntityData<F_S_SchBCreditincome>(variant, new Specification<F_S_SchBCreditincome>(sourceVariant.ID, copyRegionId, copyChildsRegions), lockCopiedData);
            CopyEntityData<F_S_SchBCreditincomePos>(variant, new Specification<F_S_SchBCreditincomePos>(sourceVariant.ID, copyRegionId, copyChildsRegions), lockCopiedData);
            CopyEntityData<F_S_SchBGuarantissued>(variant, new Specification<F_S_SchBGuarantissued>(sourceVariant.ID, copyRegionId, copyChildsRegions), lockCopiedData);
            CopyEntityData<F_S_SchBGuarantissuedPos>(variant, new Specification<F_S_SchBGuarantissuedPos>(sourceVariant.ID, copyRegionId, copyChildsRegions), lockCopiedData);
            CopyEntityData<F_S_ServiceDebt>(variant, new Specification<F_S_ServiceDebt>(sourceVariant.ID, copyRegionId, copyChildsRegions), lockCopiedData);
            CopyEntityData<F_S_StructureDebt>(variant, new Specification<F_S_StructureDebt>(sourceVariant.ID, copyRegionId, copyChildsRegions), lockCopiedData);
            CopyEntityData<F_S_ContrDebt>(variant, new Specification<F_S_ContrDebt>(sourceVariant.ID, copyRegionId, copyChildsRegions), lockCopiedData);

            InitializeProtocol(variant, sourceId);
        }

        private static D_Variant_Schuldbuch GetPrevDebtBookVariant(DateTime currentVariantReportDate)
        {
            // Loads every variant, then filters and sorts in memory. The result is null when no
            // variant has an earlier report date.
            var variants = new NHibernateLinqRepository<D_Variant_Schuldbuch>().FindAll();

            return
                variants.Where(x => x.ReportDate < currentVariantReportDate).ToList().OrderByDescending(x => x.ReportDate).FirstOrDefault();
        }

        public void InitializeProtocol(D_Variant_Schuldbuch variant, int sourceId)
        {
            var protocolRepository = new NHibernateLinqRepository<T_S_ProtocolTransfer>();
            var stateSchbRepository = new NHibernateLinqRepository<FX_S_StatusSchb>();

            // Picks the SQL set-difference keyword for the connected driver: "except" for the SQL
            // Server client driver and "minus" for any other driver.
            var isSqlServer = ((NHibernate.Impl.SessionFactoryImpl)NHibernateSession.Current.SessionFactory).ConnectionProvider.Driver is
                            NHibernate.Driver.SqlClientDriver;
            var functionMinus = isSqlServer ? "except" : "minus";

            // Returns the analysis regions of the source that match the RowType and RefTerr
            // filters, minus those that already have a protocol row for this variant. Because of
            // this, calling the method again adds only regions that are still missing.
            var sql = @"
(select *
  from D_REGIONS_ANALYSIS 
 where SourceID = :sourceId
   and RowType = 0
   and (RefTerr = 4 or RefTerr = 7))
{0}
(select r.*
  from T_S_PROTOCOLTRANSFER t, D_REGIONS_ANALYSIS r
 where t.RefRegion = r.ID
   and t.RefVariant = :variant
   and r.SourceID = :sourceId
   and r.RowType = 0
   and (r.RefTerr = 4 or r.RefTerr = 7))
".FormatWith(functionMinus);

            var query = NHibernateSession.Current.CreateSQLQuery(sql);
            query.SetInt32("sourceId", sourceId);
            query.SetInt32("variant", variant.ID);

            // Each missing region gets a protocol row that links it to the variant, with the
            // status whose id is 1.
            foreach (var analysis in query.AddEntity(typeof(D_Regions_Analysis)).List<D_Regions_Analysis>())
            {
                var cut = new T_S_ProtocolTransfer();
                cut.RefRegion = analysis;
                cut.RefVariant = variant;
                cut.RefStatusSchb = stateSchbRepository.FindOne(1);
                protocolRepository.Save(cut);
            }

            // Commits once after all rows are saved. This also commits any pending changes made
            // earlier in the same session.
            protocolRepository.DbContext.CommitChanges();
        }

        private void MergeTitleRecordRegionToNewYear(int prevYear, int newYear)
        {
            // Only a step of exactly one year is supported; a different gap throws.
            if (prevYear == newYear)
            {
                return;
            }

            if (prevYear + 1 != newYear)
            {
                throw new Exception("Реализовано только для перехода на один год");
            }

            // Each year's analysis source must resolve to exactly one data source, or the step
            // throws before any rows are touched.
            var oldSource = GetSourceIdAnalysis(prevYear);
            var newSource = GetSourceIdAnalysis(newYear);


            NHibernateLinqRepository<D_S_TitleReport> repo = new NHibernateLinqRepository<D_S_TitleReport>();
            // Both lists are filtered in memory after FindAll, keyed by the SourceID of each row's
            // region.
            var oldRows = repo.FindAll().Where(s => s.RefRegion.SourceID == oldSource).ToList();
            var newRows = repo.FindAll().Where(s => s.RefRegion.SourceID == newSource).ToList();
            foreach (var row in oldRows)
            {
                // Each old-year row is cloned and pointed at its matched new-year region. The
                // clone is saved only when no new-year row already has the same region and
                // TitleManager, so repeated runs add no duplicates.
                var newRow = row.Copy();
                newRow.RefRegion = GetNextMatchRegion(row.RefRegion);
                if (!newRows.Exists(f => f.RefRegion == newRow.RefRegion && f.TitleManager == newRow.TitleManager))
                {
                    repo.Save(newRow);
                }
            }
        }

        private D_Regions_Analysis GetNextMatchRegion(D_Regions_Analysis sourceRegion)
        {
            // Exactly one match row must exist for the region, and its new region must be set.
            // Zero matches, several matches or a missing new region each throw with the region's
            // details.
            var matches = repositoryRegionsMatch.FindAll().Where(t => t.RefRegionOld == sourceRegion).ToList();

            if (matches.Count > 1)
            {
                throw new Exception("У района найдено несколько соответствий в новом источнике. Id={0}, Name={1}"
                                        .FormatWith(sourceRegion.ID, sourceRegion.Name));
            }

            if (matches.Count == 0)
            {
                throw new Exception("У района нет соответствия в новом источнике. Id={0}, Name={1}"
                                        .FormatWith(sourceRegion.ID, sourceRegion.Name));
            }

            var currentRecordSources = matches.First();

            if (currentRecordSources.RefRegionNew == null)
            {
                throw new Exception("У района отсутствует сопоставление. Район = {0}, SourceId = {1}"
                    .FormatWith(currentRecordSources.RefRegionOld.Name, currentRecordSources.SourceID));
            }

            return currentRecordSources.RefRegionNew;
        }

        private int GetSourceIdDebtBook(int year)
        {
            // Year is compared as a string, so the int is converted before comparing. Deleted rows
            // are excluded.
            var allSources = repositoryDatasources
                .FindAll()
                .Where(
                    s =>
                    s.SupplierCode == "ФО" && s.DataCode == 30 &&
                    s.Year == year.ToString() && s.Deleted == "0")
                .ToList()
                .ToArray();
            
            // Zero or several matches both throw; only a unique live source is returned.
            if (allSources.Length > 1)
            {
                throw new Exception("Найдено несколько источников для года {0} и кода {1}".FormatWith(year,
                                                                                                      30));
            }

            if (allSources.Length == 0)
            {
                throw new Exception("Не найден источник для года {0} и кода {1}".FormatWith(year,
                                                                                            30));
            }

            return allSources.First().ID;
        }

        private int GetSourceIdAnalysis(int year)
        {
            // Same lookup as GetSourceIdDebtBook, but with data code 6 instead of 30.
            var allSources = repositoryDatasources
                .FindAll()
                .Where(
                    s =>
                    s.SupplierCode == "ФО" && s.DataCode == 6 &&
                    s.Year == year.ToString() && s.Deleted == "0")
                .ToList()
                .ToArray();
            if (allSources.Length > 1)
            {
                throw new Exception("Найдено несколько источников для года {0} и кода {1}".FormatWith(
                    year,
                    6));
            }

            if (allSources.Length == 0)
            {
                throw new Exception("Не найден источник для года {0} и кода {1}".FormatWith(
                    year,
                    6));
            }

            return allSources.First().ID;
        }

        #endregion

        #region Методы, создающие спецификации

        /// <summary>
        /// Filters fact rows by source variant and optionally by region. A regionId of -1 means no
        /// region filter.
        /// </summary>
        private class Specification<T> : ILinqSpecification<T> where T : DebtorBookFactBase
        {
            private readonly int sourceVariantId;

            private readonly int regionId;

            private readonly bool copyChildsRegions;

            public Specification(int sourceVariantId)
            {
                this.sourceVariantId = sourceVariantId;
                // copyChildsRegions stays false here, so only the variant filter applies.
                regionId = -1;
            }

            public Specification(int sourceVariantId, int regionId, bool copyChildsRegions)
            {
                this.sourceVariantId = sourceVariantId;
                this.regionId = regionId;
                this.copyChildsRegions = copyChildsRegions;
            }

            public IQueryable<T> SatisfyingElementsFrom(IQueryable<T> candidates)
            {
                // Matches rows whose region is regionId itself, or whose region's parent has
                // regionId as its parent, which means two levels below regionId. The nested region
                // query is part of the LINQ expression rather than a separate loaded list.
                if (regionId != -1 && copyChildsRegions)
                {
                    var regions = new NHibernateLinqRepository<D_Regions_Analysis>().FindAll();

                    return candidates.Where(f => (f.RefVariant.ID == sourceVariantId) && (f.RefRegion.ID == regionId ||
                       regions.Any(regLevel2 =>
                                f.RefRegion.ID == regLevel2.ID &&
                                regions.Any(regLevel1 => regLevel1.ID == regLevel2.ParentID && regLevel1.ParentID == regionId))));
                        
                }

                if (regionId != -1)
                {
                    return candidates.Where(
                    c => c.RefVariant.ID == sourceVariantId && c.RefRegion.ID == regionId);
                }

                // With no region, every row of the source variant is selected.
                return candidates.Where(c => c.RefVariant.ID == sourceVariantId);
            }
        }

        #endregion
    }
}
