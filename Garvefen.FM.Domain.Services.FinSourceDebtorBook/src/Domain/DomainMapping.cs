/*
 * Builds the NHibernate by-code mapping for the debtor book entities and returns it as one
 * compiled HbmMapping. Reference entities are mapped directly. Fact entities go through layered
 * helpers: Fact adds the variant, region and bookkeeping columns, CreditFact and GuaranteeFact add
 * their shared amounts on top, and an optional callback adds the columns of one table. Every class
 * gets the same ID key through Table, and properties take column names equal to their property
 * names.
 */
using System;
using NHibernate.Cfg.MappingSchema;
using NHibernate.Mapping.ByCode;
using NHibernate.Mapping.ByCode.Conformist;

namespace Garvefen.FM.Domain
{
    /// <summary>
    /// Отображение сущностей долговой книги на таблицы схемы.
    /// </summary>
    public static class DomainMapping
    {
        public static HbmMapping Create()
        {
            ModelMapper mapper = new ModelMapper();
            // Each Class call registers an entity explicitly, which is what the final compile step
            // picks up.
            mapper.Class<D_Variant_Schuldbuch>(m =>
            {
                Table(m, "d_Variant_Schuldbuch");
                m.Property(x => x.Code);
                m.Property(x => x.Name);
                m.Property(x => x.VariantComment);
                m.Property(x => x.ReportDate);
                m.Property(x => x.ActualYear);
                m.Property(x => x.VariantCompleted);
                m.Property(x => x.CurrentVariant);
            });
            mapper.Class<D_Regions_Analysis>(m =>
            {
                Table(m, "d_Regions_Analysis");
                m.Property(x => x.ParentID);
                m.Property(x => x.Name);
                m.Property(x => x.SourceID);
                m.Property(x => x.RowType);
                m.Property(x => x.RefTerr);
            });
            mapper.Class<FX_S_StatusSchb>(m =>
            {
                Table(m, "fx_S_StatusSchb");
                m.Property(x => x.Name);
            });
            mapper.Class<T_S_ProtocolTransfer>(m =>
            {
                Table(m, "t_S_ProtocolTransfer");
                // ManyToOne columns are named explicitly and hold the ID of the referenced row.
                m.ManyToOne(x => x.RefRegion, r => r.Column("RefRegion"));
                m.ManyToOne(x => x.RefVariant, r => r.Column("RefVariant"));
                m.ManyToOne(x => x.RefStatusSchb, r => r.Column("RefStatusSchb"));
                m.Property(x => x.CheckTransfer);
                m.Property(x => x.DataTransfer);
                m.Property(x => x.Commentary);
            });
            mapper.Class<D_S_RegionMatchOperation>(m =>
            {
                Table(m, "d_S_RegionMatchOperation");
                m.ManyToOne(x => x.RefRegionOld, r => r.Column("RefRegionOld"));
                m.ManyToOne(x => x.RefRegionNew, r => r.Column("RefRegionNew"));
                m.Property(x => x.SourceID);
            });
            mapper.Class<DataSources>(m =>
            {
                Table(m, "DataSources");
                // Marked immutable, so NHibernate never writes changes to DataSources rows back to
                // the database.
                m.Mutable(false);
                m.Property(x => x.SupplierCode);
                m.Property(x => x.DataCode);
                // Year and Deleted are read through SQL formulas that cast the columns to text, so
                // these two properties are never written.
                m.Property(x => x.Year, p => p.Formula("cast(Year as text)"));
                m.Property(x => x.Deleted, p => p.Formula("cast(Deleted as text)"));
            });
            mapper.Class<D_S_TitleReport>(m =>
            {
                Table(m, "d_S_TitleReport");
                m.ManyToOne(x => x.RefRegion, r => r.Column("RefRegion"));
                m.Property(x => x.TitleManager);
            });
            // Plain facts get only the columns added by Fact, while the credit and guarantee
            // tables below also get their shared and table-specific columns.
            Fact<F_S_SchBLimit>(mapper, "f_S_SchBLimit");
            Fact<F_S_SchBCapital>(mapper, "f_S_SchBCapital");
            // The income table maps its contract details on top of the shared credit columns,
            // whereas the Pos table below maps only the shared ones.
            CreditFact<F_S_SchBCreditincome>(mapper, "f_S_SchBCreditincome", m =>
            {
                m.Property(x => x.RegNum);
                m.Property(x => x.Num);
                m.Property(x => x.ContractDate);
                m.Property(x => x.Occasion);
                m.Property(x => x.Sum);
                m.Property(x => x.CreditPercent);
                m.Property(x => x.Collateral);
                m.Property(x => x.FurtherConvention);
                m.Property(x => x.StartDate);
                m.Property(x => x.EndDate);
                m.Property(x => x.FactDate);
                m.Property(x => x.RefTypeContract);
                m.Property(x => x.RefOrganizations);
                m.Property(x => x.FromFinSource);
            });
            CreditFact<F_S_SchBCreditincomePos>(mapper, "f_S_SchBCreditincomePos");
            GuaranteeFact<F_S_SchBGuarantissued>(mapper, "f_S_SchBGuarantissued", m =>
            {
                m.Property(x => x.PumpID);
                m.Property(x => x.RegNum);
                m.Property(x => x.Num);
                m.Property(x => x.Occasion);
                m.Property(x => x.DateDoc);
                m.Property(x => x.Sum);
                m.Property(x => x.Regress);
                m.Property(x => x.Collateral);
                m.Property(x => x.FurtherConvention);
                m.Property(x => x.StartDate);
                m.Property(x => x.EndDate);
                m.Property(x => x.RefOrganizations);
                m.Property(x => x.RefOrganizationsPlan3);
                m.Property(x => x.RefOKV);
                m.Property(x => x.RefTypeContract);
                m.Property(x => x.FromFinSource);
            });
            GuaranteeFact<F_S_SchBGuarantissuedPos>(mapper, "f_S_SchBGuarantissuedPos");
            Fact<F_S_ServiceDebt>(mapper, "f_S_ServiceDebt");
            Fact<F_S_StructureDebt>(mapper, "f_S_StructureDebt");
            Fact<F_S_ContrDebt>(mapper, "f_S_ContrDebt");
            // Only classes added through Class above are compiled, so an entity left out here has
            // no mapping.
            return mapper.CompileMappingForAllExplicitlyAddedEntities();
        }

        /// <summary>
        /// Sets the table name and an int key on property ID in column ID, using the native
        /// generator so that the database dialect decides how keys are produced.
        /// </summary>
        private static void Table<T>(IClassMapper<T> m, string table) where T : class
        {
            m.Table(table);
            m.Id(ExpressionId<T>(), id => { id.Column("ID"); id.Generator(Generators.Native); });
        }

        /// <summary>
        /// Builds x =&gt; x.ID at run time because T has no constraint exposing ID. T must have an
        /// int property named ID, or building the lambda throws during mapping.
        /// </summary>
        private static System.Linq.Expressions.Expression<Func<T, int>> ExpressionId<T>()
        {
            System.Linq.Expressions.ParameterExpression x = System.Linq.Expressions.Expression.Parameter(typeof(T), "x");
            return System.Linq.Expressions.Expression.Lambda<Func<T, int>>(System.Linq.Expressions.Expression.Property(x, "ID"), x);
        }

        /// <summary>
        /// Maps the columns every debtor book fact shares, then, if more is given, calls it with
        /// the same class mapper so that further columns land in one class map.
        /// </summary>
        private static void Fact<T>(ModelMapper mapper, string table, Action<IClassMapper<T>> more = null) where T : DebtorBookFactBase
        {
            mapper.Class<T>(m =>
            {
                Table(m, table);
                m.ManyToOne(x => x.RefVariant, r => r.Column("RefVariant"));
                m.ManyToOne(x => x.RefRegion, r => r.Column("RefRegion"));
                m.Property(x => x.SourceID);
                m.Property(x => x.TaskID);
                m.Property(x => x.IsBlocked);
                if (more != null)
                    more(m);
            });
        }

        /// <summary>
        /// Wraps Fact and adds the credit amount columns before any table-specific ones, so a
        /// credit fact is mapped in three layers within one Class call.
        /// </summary>
        private static void CreditFact<T>(ModelMapper mapper, string table, Action<IClassMapper<T>> more = null) where T : DebtorBookCreditFactBase
        {
            Fact<T>(mapper, table, m =>
            {
                m.Property(x => x.RefTypeCredit);
                m.Property(x => x.Attract);
                m.Property(x => x.Discharge);
                m.Property(x => x.PlanService);
                m.Property(x => x.FactService);
                m.Property(x => x.CapitalDebt);
                m.Property(x => x.ServiceDebt);
                m.Property(x => x.StaleDebt);
                if (more != null)
                    more(m);
            });
        }

        /// <summary>
        /// Uses the same layering as CreditFact, with the guarantee amounts from
        /// DebtorBookGuaranteeFactBase.
        /// </summary>
        private static void GuaranteeFact<T>(ModelMapper mapper, string table, Action<IClassMapper<T>> more = null) where T : DebtorBookGuaranteeFactBase
        {
            Fact<T>(mapper, table, m =>
            {
                m.Property(x => x.UpDebt);
                m.Property(x => x.UpService);
                m.Property(x => x.DownDebt);
                m.Property(x => x.DownService);
                m.Property(x => x.DownGarant);
                m.Property(x => x.TotalDebt);
                m.Property(x => x.CapitalDebt);
                m.Property(x => x.ServiceDebt);
                m.Property(x => x.StalePrincipalDebt);
                m.Property(x => x.StaleGarantDebt);
                if (more != null)
                    more(m);
            });
        }
    }
}
