/*
 * Exercises the debt-book server services against a database file made fresh for each test. The
 * constructor opens a Scheme on a new temporary file and builds a DebtBookHost on it. Each test
 * seeds tables with plain SQL through Query, calls one service, and reads the resulting rows back
 * through Query. Tests that read back what services wrote through NHibernate call
 * NHibernateSession.CloseAllSessions first. Dispose closes all sessions before it removes the
 * file. Regions supplies the shared fixture of analysis sources, a region tree and variant 1,
 * which most tests build on.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Garvefen.FM.Domain.Reporitory.NHibernate;
using Garvefen.FM.Domain.Services.FinSourceDebtorBook;
using Garvefen.FM.Domain.Services.FinSourceDebtorBook.Example;
using Garvefen.FM.Server;
using Garvefen.FM.ServerLibrary;
using Xunit;

namespace GarvefenFM.Tests
{
    /// <summary>The debt-book services (FinSourceDebtorBook) as their example hosts them, on a fresh temporary database.</summary>
    public class DebtBookServerTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own random file name
        /// and never sees rows left by another test.
        /// </summary>
        private readonly string databasePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".db3");
        private readonly Scheme scheme;

        public DebtBookServerTests()
        {
            // The scheme is opened first because the host takes it as an argument; the host object
            // itself is not kept.
            scheme = new Scheme(databasePath);
            new DebtBookHost(scheme, databasePath);
        }

        public void Dispose()
        {
            // Sessions are closed before the file is deleted, so the delete runs only after every
            // NHibernate session is released.
            NHibernateSession.CloseAllSessions();
            File.Delete(databasePath);
        }

        /// <summary>
        /// Runs one statement with positional ? placeholders. Value i becomes parameter p{i}, so
        /// values must be passed in the order their placeholders appear. Inserts also go through
        /// here and callers ignore their result. The database object is disposed after every call.
        /// </summary>
        private DataTable Query(string sql, params object[] values)
        {
            using (IDatabase db = scheme.SchemeDWH.DB)
                return (DataTable)db.ExecQuery(sql, QueryResultTypes.DataTable,
                    values.Select((v, i) => db.CreateParameter("p" + i, v)).ToArray());
        }

        /// <summary>Analysis sources of 2024 and 2025; region 10 with district 20 (settlements 30, 31) and town 21.</summary>
        private void Regions()
        {
            // Sources 2 and 3 have the same supplier and data codes and differ only by year: 2024
            // for ID 2 and 2025 for ID 3.
            Query("insert into DataSources(ID, SupplierCode, DataCode, DataName, KindsOfParams, Year) values (2, 'ФО', '6', 'Анализ', 1, 2024), (3, 'ФО', '6', 'Анализ', 1, 2025)");
            // Tree of source 2: 10 is the root, 20 and 21 are its children, and 30 and 31 are
            // children of 20, so grandchildren of 10. Region 120 belongs to source 3, has no
            // parent and has the same RefTerr 4 as region 20.
            Query("insert into d_Regions_Analysis(ID, ParentID, Name, SourceID, RowType, RefTerr) values " +
                  "(10, null, 'Область', 2, 0, 3), (20, 10, 'Район А', 2, 0, 4), (30, 20, 'Поселение А1', 2, 0, 5), " +
                  "(31, 20, 'Поселение А2', 2, 0, 5), (21, 10, 'Город Б', 2, 0, 7), (120, null, 'Район А', 3, 0, 4)");
            // Variant 1 is the current January 2024 variant. The tests copy it, transfer into it
            // and change its status.
            Query("insert into d_Variant_Schuldbuch(ID, Name, Code, ReportDate, ActualYear, VariantCompleted, CurrentVariant) " +
                  "values (1, 'Январь', '1', ?, 2024, 0, 1)", new DateTime(2024, 1, 1));
        }

        [Fact]
        public void DebtBookDataSourceIsFoundOrCreatedOnce()
        {
            // GetDataSource with false only looks up, and -1 means there is no row for the year.
            // The one-argument call creates the row when it is missing. The later calls must
            // return that same ID without inserting a second row, which Single checks. Year reads
            // back as long because integer columns come back as Int64.
            DataSourceService service = new DataSourceService();
            Assert.Equal(-1, service.GetDataSource(2024, false));
            int id = service.GetDataSource(2024);
            Assert.Equal(id, service.GetDataSource(2024, false));
            Assert.Equal(id, service.GetDataSource(2024));
            DataTable sources = Query("select SupplierCode, DataCode, DataName, Year from DataSources");
            Assert.Equal(new object[] { "ФО", "30", "Долговые обязательства", 2024L }, sources.Rows.Cast<DataRow>().Single().ItemArray);
        }

        [Fact]
        public void SettlementsTablesHoldTheGrandchildrenOfTheRegionWithATotalsRow()
        {
            Regions();
            // For region 10 only the variant 1 rows of grandchildren 30 and 31 count; the row of
            // child 20 and the variant 2 row must be left out. RefTypeCredit 1 rows go to the
            // budget table and the type 0 row goes to the organization table.
            Query("insert into f_S_SchBCreditincomePos(RefVariant, RefRegion, RefTypeCredit, Attract, CapitalDebt) values " +
                  "(1, 30, 1, 100, 50), (1, 31, 1, 200, null), (1, 31, 0, 7, 7), (1, 20, 1, 1000, 1000), (2, 30, 1, 9, 9)");
            Query("insert into f_S_SchBGuarantissuedPos(RefVariant, RefRegion, UpDebt, TotalDebt) values (1, 30, 5, 6), (1, 31, null, 4)");
            DebtBookDataService service = new DebtBookDataService();

            DataTable budget = service.GetBudgetSettlementsCreditData(10, 1);
            // Two data rows numbered 1 and 2 are followed by a totals row with ID 3. Its Attract
            // is 100 + 200 = 300, and its CapitalDebt is 50 because the null of region 31 adds
            // nothing.
            Assert.Equal(new object[] { 1, 2, 3 }, budget.Rows.Cast<DataRow>().Select(r => (object)Convert.ToInt32(r["ID"])));
            Assert.Equal(new[] { 100m, 200m, 300m }, budget.Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r["Attract"])));
            Assert.Equal(50m, Convert.ToDecimal(budget.Rows[2]["CapitalDebt"]));
            Assert.Equal(new[] { 7m, 7m }, service.GetOrganizationSettlementsCreditData(10, 1).Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r["Attract"])));
            // Region 20 has no grandchildren, so the table is empty and no totals row is added.
            Assert.Equal(0, service.GetBudgetSettlementsCreditData(20, 1).Rows.Count);

            DataTable guarantees = service.GetGuaranteeSettlementsData(10, 1);
            // The null UpDebt of region 31 stays null in its own row. The totals row holds 5 + 0 =
            // 5 for UpDebt and 6 + 4 = 10 for TotalDebt.
            Assert.Equal(new[] { 5m, 0m, 5m }, guarantees.Rows.Cast<DataRow>().Select(r => r.IsNull("UpDebt") ? 0m : Convert.ToDecimal(r["UpDebt"])));
            Assert.Equal(10m, Convert.ToDecimal(guarantees.Rows[2]["TotalDebt"]));
        }

        [Fact]
        public void ReviewOfARegionsVariantGoesToTestThenIsAcceptedOrRejected()
        {
            Regions();
            IVariantProtocolService service = new VariantProtocolService();
            // Status IDs here are 1 before sending, 2 after ToTest and 3 after Accept. Accept and
            // Reject from status 1 throw VariantProtocolException, and so does a second ToTest
            // from status 2.
            Assert.Equal(1, service.GetStatus(1, 20).RefStatusSchb.ID);
            Assert.Throws<VariantProtocolException>(() => service.Accept(1, 20, "рано"));
            Assert.Throws<VariantProtocolException>(() => service.Reject(1, 20, "рано"));

            Assert.Equal(2, service.ToTest(1, 20, "на проверку").RefStatusSchb.ID);
            Assert.Throws<VariantProtocolException>(() => service.ToTest(1, 20, "еще раз"));
            // Status is kept per variant and region, so moving region 20 leaves region 21 at 1.
            Assert.Equal(1, service.GetStatus(1, 21).RefStatusSchb.ID);
            service.Accept(1, 20, "верно");
            Assert.Equal(3, service.GetStatus(1, 20).RefStatusSchb.ID);
            // Reject from status 3 returns the region to status 1.
            service.Reject(1, 20, "пересчитать");
            Assert.Equal(1, service.GetStatus(1, 20).RefStatusSchb.ID);

            // Sessions are closed before the protocol is read with plain SQL.
            NHibernateSession.CloseAllSessions();
            // Only the three transitions that succeeded leave a protocol row, each with its
            // commentary and the status it set; the calls that threw added none.
            Assert.Equal(new object[] { "на проверку", 2L, "верно", 3L, "пересчитать", 1L },
                Query("select Commentary, RefStatusSchb from t_S_ProtocolTransfer where RefVariant = 1 and RefRegion = 20 order by ID")
                    .Rows.Cast<DataRow>().SelectMany(r => r.ItemArray));
        }

        [Fact]
        public void CopyOfAJanuaryVariantMovesToTheNextYearWithItsDataAndProtocol()
        {
            Regions();
            Query("insert into f_S_SchBCreditincome(RefVariant, RefRegion, Attract, Num) values (1, 20, 100, 'К-1'), (1, 21, 50, 'К-2')");
            Query("insert into f_S_SchBGuarantissued(RefVariant, RefRegion, Num) values (1, 20, 'Г-1')");
            Query("insert into f_S_SchBLimit(RefVariant, RefRegion) values (1, 20)");
            // This limit row belongs to variant 5, so the copy must not pick it up; only the
            // variant 1 limit row is copied.
            Query("insert into f_S_SchBLimit(RefVariant, RefRegion) values (5, 20)");

            // Copy(1, 2, true) creates one new variant from variant 1 and clears CurrentVariant on
            // the old one.
            new VariantCopyService(new RegionsAccordanceService()).Copy(1, 2, true);
            NHibernateSession.CloseAllSessions();

            DataTable variants = Query("select ID, Name, ReportDate, ActualYear, CurrentVariant from d_Variant_Schuldbuch order by ID");
            Assert.Equal(2, variants.Rows.Count);
            Assert.False(Convert.ToBoolean(variants.Rows[0]["CurrentVariant"]));
            int copy = Convert.ToInt32(variants.Rows[1]["ID"]);
            Assert.Equal("Копия: Январь", variants.Rows[1]["Name"]);
            // The copy is named with the prefix Копия:. Its report date moves one month, from 1
            // January to 1 February 2024, and its ActualYear becomes 2025.
            Assert.Equal(new DateTime(2024, 2, 1), Convert.ToDateTime(variants.Rows[1]["ReportDate"]));
            Assert.Equal(2025L, variants.Rows[1]["ActualYear"]);
            // Credit rows keep their regions, sums and numbers and come over with IsBlocked set.
            Assert.Equal(new[] { "20 100 True К-1", "21 50 True К-2" },
                Query("select RefRegion, Attract, IsBlocked, Num from f_S_SchBCreditincome where RefVariant = ? order by RefRegion", copy)
                    .Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray)));
            Assert.Equal("Г-1", Query("select Num from f_S_SchBGuarantissued where RefVariant = ?", copy).Rows[0][0]);
            Assert.Equal(1, Query("select * from f_S_SchBLimit where RefVariant = ?", copy).Rows.Count);
            // Протокол нового варианта: районы и городские округа источника анализа нового года, в статусе 1.
            Assert.Equal(new object[] { 120L, 1L },
                Query("select RefRegion, RefStatusSchb from t_S_ProtocolTransfer where RefVariant = ?", copy).Rows.Cast<DataRow>().SelectMany(r => r.ItemArray));
        }

        [Fact]
        public void TransferPutsTheActiveGuaranteesAndCreditsIntoTheShowcaseInPlaceOfTheLastTransfer()
        {
            Regions();
            Query("insert into d_S_TypeContract(ID, Name) values (1, 'Договор')");
            // Of the two variant 1 credit rows of region 20, the row with FromFinSource 1 is
            // expected to disappear and the row with 0 to stay.
            Query("insert into f_S_SchBCreditincome(RefVariant, RefRegion, Attract, FromFinSource) values (1, 20, 1, 1), (1, 20, 2, 0)");
            // Г-1 is active in the period. Г-2 ended on 31 December 2023, before the 2024 period,
            // and Г-3 has RefVariant 5 instead of 0. So only Г-1 is transferred.
            Query("insert into f_S_Guarantissued(ID, RefVariant, Num, StartDate, EndDate, Sum, DebtSum, RefOKV, RefTypeContract) values " +
                  "(1, 0, 'Г-1', ?, ?, 500, 400, -1, 1), (2, 0, 'Г-2', ?, ?, 50, 50, -1, 1), (3, 5, 'Г-3', ?, ?, 50, 50, -1, 1)",
                  new DateTime(2024, 1, 10), new DateTime(2026, 1, 1), new DateTime(2024, 1, 10), new DateTime(2023, 12, 31), new DateTime(2024, 1, 10), new DateTime(2026, 1, 1));
            // Г-1 has a principal debt of 400 and a repayment of 150 on 1 March 2024, before the
            // period end of 30 June.
            Query("insert into t_S_PrincipalContrGrnt(RefGrnt, Sum) values (1, 400)");
            Query("insert into t_S_FactDebtPrGrnt(RefGrnt, FactDate, Sum) values (1, ?, 150)", new DateTime(2024, 3, 1));
            // К-1 has RefSTypeCredit 0 and К-2 has 1. Each is fully attracted in February, and
            // only К-1 has a repayment, of 400.
            Query("insert into f_S_Creditincome(ID, RefVariant, RefSTypeCredit, Num, StartDate, EndDate, Sum, CreditPercent, RefTypeContract) values " +
                  "(1, 0, 0, 'К-1', ?, ?, 1000, 10, 1), (2, 0, 1, 'К-2', ?, ?, 300, 5, 1)",
                  new DateTime(2024, 1, 15), new DateTime(2025, 1, 15), new DateTime(2024, 1, 15), new DateTime(2025, 1, 15));
            Query("insert into t_S_FactAttractCI(RefCreditInc, FactDate, Sum) values (1, ?, 1000), (2, ?, 300)", new DateTime(2024, 2, 1), new DateTime(2024, 2, 1));
            Query("insert into t_S_FactDebtCI(RefCreditInc, FactDate, Sum) values (1, ?, 400)", new DateTime(2024, 3, 1));

            // The asserts read the arguments back as period end 30 June 2024, year 2024, variant
            // 1, SourceID 7 and region 20.
            new TransfertDataService().TransfertFinSourceData(new DateTime(2024, 6, 30), 2024, 1, 7, 20);

            // Worked row for Г-1: CapitalDebt 250 = 400 − 150, and TotalDebt 350 = 250 + the
            // ServiceDebt of 100.
            Assert.Equal(new[] { "Г-1 400 100 150 250 100 350 7 20 1" },
                Query("select Num, UpDebt, UpService, DownDebt, CapitalDebt, ServiceDebt, TotalDebt, SourceID, RefRegion, RefVariant " +
                      "from f_S_SchBGuarantissued where FromFinSource = 1").Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray)));
            // The FromFinSource 0 row with Attract 2 has a null Num, so it sorts first, and the
            // filter keeps only its non-null values. К-1 gets Discharge 400 and CapitalDebt 1000 −
            // 400 = 600. К-2 has no repayment, so its CapitalDebt equals its 300. RefTypeCredit
            // takes the credit's RefSTypeCredit.
            Assert.Equal(new[] { "False 2", "К-1 True 1000 400 600 0", "К-2 True 300 0 300 1" },
                Query("select Num, FromFinSource, Attract, Discharge, CapitalDebt, RefTypeCredit from f_S_SchBCreditincome order by Num")
                    .Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray.Where(v => !(v is DBNull)))));
        }

        [Fact]
        public void BudgetCreditsTransferTheAttractionsOfThePeriodAndTheRateAsAFraction()
        {
            // This test seeds no regions or variants, and the transfer still writes the credit
            // rows.
            Query("insert into d_S_TypeContract(ID, Name) values (1, 'Договор')");
            // Rates are stored as decimals, 0.05 and 2.25.
            Query("insert into f_S_Creditincome(ID, RefVariant, RefSTypeCredit, Num, StartDate, EndDate, Sum, PercentRate, RefTypeContract) values " +
                  "(1, 0, 1, 'К-1', ?, ?, 300, 0.05, 1), (2, 0, 1, 'К-2', ?, ?, 300, 2.25, 1)",
                  new DateTime(2024, 1, 15), new DateTime(2025, 1, 15), new DateTime(2024, 1, 15), new DateTime(2025, 1, 15));
            // The two attractions of К-1 inside the period add up to 100 + 200 = 300; К-2 has
            // none.
            Query("insert into t_S_FactAttractCI(RefCreditInc, FactDate, Sum) values (1, ?, 100), (1, ?, 200)", new DateTime(2024, 2, 1), new DateTime(2024, 3, 1));

            new TransfertDataService().TransfertFinSourceData(new DateTime(2024, 6, 30), 2024, 1, 7, 20);

            DataTable credits = Query("select Attract, CreditPercent from f_S_SchBCreditincome order by Num");
            Assert.Equal(300m, Convert.ToDecimal(credits.Rows[0]["Attract"]));
            // CreditPercent is written as text that begins with the rate as a reduced fraction:
            // 0.05 = 1/20 and 2.25 = 9/4.
            Assert.StartsWith("1/20 ", (string)credits.Rows[0]["CreditPercent"]);
            Assert.StartsWith("9/4 ", (string)credits.Rows[1]["CreditPercent"]);
        }

        [Fact]
        public void DataIsCopiedFromThePreviousVariantForARegionWithItsSettlementsOrAcrossTheYearThroughTheRegionMatch()
        {
            Regions();
            // Variant 2 is February 2024, after variant 1, and variant 3 is in 2025.
            Query("insert into d_Variant_Schuldbuch(ID, Name, ReportDate, ActualYear, VariantCompleted) values (2, 'Февраль', ?, 2024, 0), (3, 'Январь 2025', ?, 2025, 0)",
                new DateTime(2024, 2, 1), new DateTime(2025, 1, 1));
            // The match operation of source 3 maps region 20 to region 120 of the 2025 tree.
            Query("insert into d_S_RegionMatchOperation(RefRegionOld, RefRegionNew, SourceID) values (20, 120, 3)");
            // Attract doubles as a row tag. Tags 1 to 5 mark the variant 1 rows of regions 10, 20,
            // 30, 31 and 21, and tags 6 and 7 mark the variant 2 rows of regions 20 and 21.
            Query("insert into f_S_SchBCreditincome(RefVariant, RefRegion, Attract) values (1, 10, 1), (1, 20, 2), (1, 30, 3), (1, 31, 4), (1, 21, 5), (2, 20, 6), (2, 21, 7)");
            VariantCopyService service = new VariantCopyService(new RegionsAccordanceService());

            // For region 10, only its own row and the rows of settlements 30 and 31 (tags 1, 3 and
            // 4) arrive from variant 1, unblocked. District 20 and town 21 keep only their variant
            // 2 rows 6 and 7.
            service.CopyVariantData(2, 2, 10, true, false);
            // For region 120, the row of old region 20 comes from variant 2 (tag 6) instead of
            // variant 1 (tag 2) and arrives blocked. A protocol row for region 120 is added to
            // variant 3.
            service.CopySubjectData(3, 3, 120, true);
            NHibernateSession.CloseAllSessions();

            // Lists a variant's tags in ascending order, with ! after each blocked row.
            Func<int, string> attracts = variant => string.Join(" ", Query("select Attract, IsBlocked from f_S_SchBCreditincome where RefVariant = ? order by Attract", variant)
                .Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0]) + (Convert.ToBoolean(r[1]) ? "!" : "")));
            Assert.Equal("1 3 4 6 7", attracts(2));
            Assert.Equal("6!", attracts(3));
            Assert.Equal(new object[] { 120L }, Query("select RefRegion from t_S_ProtocolTransfer where RefVariant = 3").Rows.Cast<DataRow>().Select(r => r[0]));
        }
    }
}
