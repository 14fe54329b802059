// Part of the stand-in for the FM application server, written for this project.
using System;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// Splits the incomes not split by budget levels (f_D_FOPlanInc) into f_D_FOPlanIncDivide by
    /// the normatives of the table DisintRules: a percentage of the income code (KD = CodeStr) for
    /// each budget level. The kind of variant is not used by the stand-in.
    /// </summary>
    internal class DisintRules : IDisintRules
    {
        private const string YearSources = "SourceID in (select ID from DataSources where Year = ? and Deleted = 0)";

        private readonly Scheme scheme;

        public DisintRules(Scheme scheme)
        {
            this.scheme = scheme;
        }

        public void SplitData(int variantId, int variantType, bool estimate, ref int variantForSplit, int year)
        {
            if (variantForSplit == -1)
                variantForSplit = CreateVariant(year);
            SplitData(variantId, variantType, estimate, variantForSplit, year);
        }

        /// <summary>Replaces the split figures (Estimate or Forecast) of the year's sources in variantForSplit.</summary>
        public void SplitData(int variantId, int variantType, bool estimate, int variantForSplit, int year)
        {
            string column = estimate ? "Estimate" : "Forecast";
            using (Database db = scheme.Warehouse.Open())
            {
                db.BeginTransaction();
                db.ExecQuery(string.Format("delete from f_D_FOPlanIncDivide where RefVariant = ? and {0} is not null and {1}", column, YearSources),
                    QueryResultTypes.NonQuery, db.CreateParameter("RefVariant", variantForSplit), db.CreateParameter("Year", year));
                db.ExecQuery(string.Format(
                    @"insert into f_D_FOPlanIncDivide (SourceID, TaskID, RefVariant, RefNormDeduct, RefKD, RefRegions, RefBudLevel, RefKVSR,
                        RefYearDayUNV, RefOrganizations, RefTaxObjects, RefFODepartments, {0})
                    select fact.SourceID, fact.TaskID, ?, 6, fact.RefKD, fact.RefRegions, rule.RefBudLevel, fact.RefKVSR,
                        fact.RefYearDayUNV, fact.RefOrganizations, fact.RefTaxObjects, fact.RefFODepartments, fact.{0} * rule.Normative / 100
                    from f_D_FOPlanInc fact, d_KD_PlanIncomes kd, DisintRules rule
                    where fact.RefVariant = ? and fact.{0} is not null and fact.{1} and kd.ID = fact.RefKD and rule.KD = kd.CodeStr",
                    column, YearSources), QueryResultTypes.NonQuery,
                    db.CreateParameter("RefVariant", variantForSplit), db.CreateParameter("Variant", variantId), db.CreateParameter("Year", year));
                db.Commit();
            }
        }

        /// <summary>A new variant of the incomes forecast for the year; returns its ID.</summary>
        private int CreateVariant(int year)
        {
            using (Database db = scheme.Warehouse.Open())
            {
                db.BeginTransaction();
                int id = Convert.ToInt32(db.ExecQuery("select ifnull(max(ID), 0) + 1 from d_Variant_PlanIncomes where ID >= 0", QueryResultTypes.Scalar));
                db.ExecQuery("insert into d_Variant_PlanIncomes (ID, Code, Name, RefYear) values (?, ?, ?, ?)", QueryResultTypes.NonQuery,
                    db.CreateParameter("ID", id), db.CreateParameter("Code", id),
                    db.CreateParameter("Name", string.Format("Распределение по уровням бюджетов на {0} год", year)),
                    db.CreateParameter("RefYear", year));
                db.Commit();
                return id;
            }
        }
    }
}
