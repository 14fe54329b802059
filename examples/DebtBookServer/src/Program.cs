/*
 * Takes an optional "--db file" pair, builds the host over a scheme on that database file, then
 * passes one command word to a domain service and prints the result to the console. The host is
 * built before Run and is not kept in a variable. Main returns 1 when no command is given, 2 for
 * any exception (its message is printed) and 0 on success, and closes all sessions once the host
 * exists.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using Garvefen.FM.Domain.Reporitory.NHibernate;
using Garvefen.FM.Server;

namespace Garvefen.FM.Domain.Services.FinSourceDebtorBook.Example
{
    /// <summary>
    /// Пример сервисов долговой книги: делает часть сервера приложений (схема в локаторе служб,
    /// сессия NHibernate) и вызывает сервис по команде. Аргументы: [--db файл] команда параметры.
    /// </summary>
    static class Program
    {
        private const string Usage = @"DebtBookServer [--db файл] команда:
  datasource ГОД                               источник ФО/30 года (создается, если нет)
  settlements РАЙОН ВАРИАНТ                    кредиты и гарантии поселений района с итогами
  transfer ДАТА ГОД ВАРИАНТ ИСТОЧНИК РАЙОН      передача данных ИФ на витрину на дату
  copy ВАРИАНТ ИСТОЧНИК [lock]                 копия варианта с данными и протоколом
  status|totest|reject|accept ВАРИАНТ РАЙОН [комментарий]   рассмотрение варианта района";

        static int Main(string[] args)
        {
            string databasePath = "DebtBookServer.db3";
            // "--db" counts only as the first argument and only with a value after it, e.g. "--db
            // x.db3 status 5 7" leaves "status 5 7".
            if (args.Length > 1 && args[0] == "--db")
            {
                databasePath = args[1];
                args = args.Skip(2).ToArray();
            }
            // This also catches "--db file" with no command after it.
            if (args.Length == 0)
            {
                Console.WriteLine(Usage);
                return 1;
            }
            new DebtBookHost(new Scheme(databasePath), databasePath);
            try
            {
                Run(args);
                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return 2;
            }
            finally
            {
                NHibernateSession.CloseAllSessions();
            }
        }

        public static void Run(string[] args)
        {
            // Each argument is parsed only when used, so a missing or non-numeric one throws here
            // and Main returns 2.
            Func<int, int> number = i => int.Parse(args[i]);
            // The fourth argument is the comment of the review commands; for "status 5 7" it stays
            // null.
            string comment = args.Length > 3 ? args[3] : null;
            VariantProtocolService protocol = new VariantProtocolService();
            switch (args[0])
            {
                case "datasource":
                    Console.WriteLine("Источник: {0}", new DataSourceService().GetDataSource(number(1)));
                    break;
                case "settlements":
                    DebtBookDataService data = new DebtBookDataService();
                    Print("Бюджетные кредиты", data.GetBudgetSettlementsCreditData(number(1), number(2)));
                    Print("Кредиты организаций", data.GetOrganizationSettlementsCreditData(number(1), number(2)));
                    Print("Гарантии", data.GetGuaranteeSettlementsData(number(1), number(2)));
                    break;
                case "transfer":
                    // The date must match yyyy-MM-dd exactly, e.g. 2020-01-31; any other form
                    // throws FormatException.
                    DateTime date = DateTime.ParseExact(args[1], "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    new TransfertDataService().TransfertFinSourceData(date, number(2), number(3), number(4), number(5));
                    Console.WriteLine("Данные ИФ переданы на витрину на {0:d}", date);
                    break;
                case "copy":
                    // Only the exact word "lock" as the fourth argument sets the lock flag.
                    new VariantCopyService(new RegionsAccordanceService()).Copy(number(1), number(2), args.Length > 3 && args[3] == "lock");
                    Console.WriteLine("Вариант {0} скопирован", number(1));
                    break;
                // Each review command changes the status, then jumps to "status", so "accept 5 7"
                // prints the status after acceptance.
                case "totest":
                    protocol.ToTest(number(1), number(2), comment);
                    goto case "status";
                case "reject":
                    protocol.Reject(number(1), number(2), comment);
                    goto case "status";
                case "accept":
                    protocol.Accept(number(1), number(2), comment);
                    goto case "status";
                case "status":
                    Console.WriteLine("Статус: {0}", protocol.GetStatus(number(1), number(2)).RefStatusSchb.Name);
                    break;
                default:
                    // The usage text becomes the exception message, which Main prints before
                    // returning 2.
                    throw new ArgumentException(Usage);
            }
        }

        private static void Print(string caption, DataTable table)
        {
            Console.WriteLine(caption + ":");
            // Values print tab-separated in column order; an empty table prints only the caption.
            foreach (DataRow row in table.Rows)
                Console.WriteLine(string.Join("\t", row.ItemArray));
        }
    }
}
