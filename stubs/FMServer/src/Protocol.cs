// Part of the stand-in for the FM application server, written for this project.
using System;
using System.Collections.Generic;
using System.Data;
using Garvefen.FM.ServerLibrary;
using Mono.Data.Sqlite;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// The protocols of the modules: the events of every protocol are rows of HUB_EventProtocol,
    /// ClassOfProtocol is the protocol (ModulesTypes). The protocol named "Workplace.exe" writes
    /// user operations.
    /// </summary>
    internal class Protocol : IUsersOperationProtocol, IClassifiersProtocol
    {
        /// <summary>Columns each protocol shows beside ID, EventDateTime, KindsOfEvents, InfoMessage, Module, UserName, SessionID.</summary>
        private static readonly Dictionary<ModulesTypes, string> moduleColumns = new Dictionary<ModulesTypes, string>
        {
            { ModulesTypes.UsersOperationsModule, "USERHOST" },
            { ModulesTypes.DataPump, "PumpHistoryID, DataSourceID" },
            { ModulesTypes.DataProcessing, "PumpHistoryID, DataSourceID" },
            { ModulesTypes.Matching, "PumpHistoryID, DataSourceID" },
            { ModulesTypes.MdProcessing, "BatchId" },
            { ModulesTypes.Verification, "PumpHistoryID, DataSourceID" },
            { ModulesTypes.DataCleanUp, "PumpHistoryID, DataSourceID" },
            { ModulesTypes.SchemeUpdate, "USERHOST" },
            { ModulesTypes.PreviewData, "PumpHistoryID, DataSourceID" },
            { ModulesTypes.ClassifierLoader, "Classifier, OBJECTTYPE" },
            { ModulesTypes.SchemeOlapUpdate, "ModificationType" },
            { ModulesTypes.DataSource, "DataSourceID" }
        };

        private readonly Scheme scheme;
        private readonly string moduleName;

        public Protocol(Scheme scheme, string moduleName)
        {
            this.scheme = scheme;
            this.moduleName = moduleName;
        }

        /// <summary>
        /// Writes an event of protocol module; columnsAndValues are further column names, each
        /// followed by its value.
        /// </summary>
        public static void Write(Scheme scheme, Database db, ModulesTypes module, int kindOfEvent, string infoMessage,
            string moduleName, params object[] columnsAndValues)
        {
            List<string> columns = new List<string> { "ID", "ClassOfProtocol", "EventDateTime", "KindsOfEvents", "InfoMessage", "Module", "UserName" };
            List<IDbDataParameter> values = new List<IDbDataParameter>
            {
                db.CreateParameter("ID", scheme.File.GeneratorFor("HUB_EventProtocol").Next(db)),
                db.CreateParameter("ClassOfProtocol", (int)module), db.CreateParameter("EventDateTime", DateTime.Now),
                db.CreateParameter("KindsOfEvents", kindOfEvent), db.CreateParameter("InfoMessage", infoMessage),
                db.CreateParameter("Module", moduleName), db.CreateParameter("UserName", scheme.UsersManager.GetCurrentUserName())
            };
            for (int i = 0; i < columnsAndValues.Length; i += 2)
            {
                columns.Add((string)columnsAndValues[i]);
                values.Add(db.CreateParameter(columns[columns.Count - 1], columnsAndValues[i + 1]));
            }
            db.ExecQuery(string.Format("insert into HUB_EventProtocol ({0}) values ({1})", string.Join(", ", columns),
                string.Join(", ", columns.ConvertAll(c => "?"))), QueryResultTypes.NonQuery, values.ToArray());
        }

        public DateTime MinProtocolsDate
        {
            get
            {
                DateTime begin = DateTime.Today, end = DateTime.Today;
                GetProtocolsDate(ref begin, ref end);
                return begin;
            }
        }

        /// <summary>
        /// The events of the protocol that match the filter (the table is HUB_EventProtocol as
        /// dpp), in a new table with the column "pic" first, where the client shows the kind of
        /// the event.
        /// </summary>
        public void GetProtocolData(ModulesTypes module, ref DataTable table, string filter, params IDbDataParameter[] filterParams)
        {
            string columns;
            moduleColumns.TryGetValue(module, out columns);
            string query = "select dpp.ID, dpp.EventDateTime, dpp.KindsOfEvents, dpp.InfoMessage, dpp.Module, dpp.UserName, dpp.SessionID"
                + (columns == null ? string.Empty : ", dpp." + columns.Replace(", ", ", dpp."))
                + " from HUB_EventProtocol dpp where dpp.ClassOfProtocol = ?"
                + (string.IsNullOrEmpty(filter) ? string.Empty : " and (" + filter + ")") + " order by dpp.ID";
            using (Database db = scheme.Warehouse.Open())
            {
                List<IDbDataParameter> parameters = new List<IDbDataParameter> { db.CreateParameter("ClassOfProtocol", (int)module) };
                if (filterParams != null)
                    parameters.AddRange(filterParams);
                table = (DataTable)db.ExecQuery(query, QueryResultTypes.DataTable, parameters.ToArray());
            }
            table.TableName = module.ToString();
            DataColumn kind = table.Columns.Add("pic", typeof(string));
            kind.Caption = "Событие";
            kind.SetOrdinal(0);
        }

        public bool DeleteProtocolArchive(string queryText, IDbDataParameter[] queryParams)
        {
            try
            {
                using (Database db = scheme.Warehouse.Open())
                    db.ExecQuery(queryText, QueryResultTypes.NonQuery, queryParams);
                return true;
            }
            catch (SqliteException)
            {
                return false;
            }
        }

        public void GetProtocolsDate(ref DateTime beginDate, ref DateTime endDate)
        {
            using (Database db = scheme.Warehouse.Open())
            {
                DataTable dates = (DataTable)db.ExecQuery("select min(EventDateTime) as BeginDate, max(EventDateTime) as EndDate from HUB_EventProtocol",
                    QueryResultTypes.DataTable);
                beginDate = ToDate(dates.Rows[0]["BeginDate"]);
                endDate = ToDate(dates.Rows[0]["EndDate"]);
            }
        }

        public void WriteEventIntoClassifierProtocol(ClassifiersEventKind eventKind, string classifier, int pumpID, int sourceID, int classType, string infoMessage)
        {
            using (Database db = scheme.Warehouse.Open())
            {
                db.BeginTransaction();
                Write(scheme, db, ModulesTypes.ClassifierLoader, (int)eventKind, infoMessage, moduleName,
                    "Classifier", classifier, "OBJECTTYPE", classType, "PumpHistoryID", pumpID, "DataSourceID", sourceID);
                db.Commit();
            }
        }

        public void WriteEventIntoUsersOperationProtocol(UsersOperationEventKind eventKind, string infoMessage, params string[] userHost)
        {
            using (Database db = scheme.Warehouse.Open())
            {
                db.BeginTransaction();
                Write(scheme, db, ModulesTypes.UsersOperationsModule, (int)eventKind, infoMessage, moduleName,
                    "USERHOST", userHost == null ? null : string.Join(", ", userHost));
                db.Commit();
            }
        }

        public void Dispose()
        {
        }

        private static DateTime ToDate(object value)
        {
            return value == DBNull.Value ? DateTime.Today : Convert.ToDateTime(value, System.Globalization.CultureInfo.InvariantCulture).Date;
        }
    }
}
