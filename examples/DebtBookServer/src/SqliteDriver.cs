/*
 * NHibernate driver over Mono.Data.Sqlite. It creates the SQLite connection and command objects,
 * writes parameters as @name in both the SQL text and the parameter names, tells NHibernate not to
 * expect two open readers on one connection, and rewrites query differences in each generated
 * command.
 */
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using NHibernate.Driver;
using NHibernate.SqlCommand;
using NHibernate.SqlTypes;

namespace Garvefen.FM.Domain.Services.FinSourceDebtorBook.Example
{
    /// <summary>
    /// Драйвер NHibernate для SQLite через Mono.Data.Sqlite (база сервера-заменителя). Разность
    /// запросов в скобках "(select ...) minus|except (select ...)" SQLite понимает только без
    /// скобок и со словом except: такой текст команды переписывается.
    /// </summary>
    public class SqliteDriver : DriverBase
    {
        public override DbConnection CreateConnection()
        {
            return new SqliteConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new SqliteCommand();
        }

        /// <summary>
        /// The whole text must match, and the greedy groups split at the last ") minus (" or ")
        /// except (", so "(select a from t) minus (select a from u)" becomes "select a from t
        /// except select a from u"; any other text is left as it is.
        /// </summary>
        private static readonly Regex Difference = new Regex(
            @"^\s*\((select\b.*)\)\s*(?:minus|except)\s*\((select\b.*)\)\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        public override DbCommand GenerateCommand(CommandType type, SqlString sqlString, SqlType[] parameterTypes)
        {
            DbCommand command = base.GenerateCommand(type, sqlString, parameterTypes);
            command.CommandText = Difference.Replace(command.CommandText, "$1 except $2");
            return command;
        }

        public override bool UseNamedPrefixInSql
        {
            get { return true; }
        }

        public override bool UseNamedPrefixInParameter
        {
            get { return true; }
        }

        public override string NamedPrefix
        {
            get { return "@"; }
        }

        public override bool SupportsMultipleOpenReaders
        {
            get { return false; }
        }
    }
}
