// Part of the stand-in for the FM application server, written for this project.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// The work of the stages of a pump program. The stand-in parses no source formats: the
    /// files of a source lie in a folder named by its year in the program's folder; the pump
    /// records each file (name, length) as the data of its run and source, the later stages go
    /// over the sources of the last run, the check compares the recorded files with the folder.
    /// Every stage writes its protocol (the run's PumpHistoryID and the source; the cube
    /// calculation the run's BatchID).
    /// </summary>
    internal class PumpStages
    {
        private readonly Scheme scheme;
        private readonly PumpRegistryElement element;
        private readonly DataPumpProgress progress;
        private string userParams;

        public PumpStages(Scheme scheme, PumpRegistryElement element, DataPumpProgress progress)
        {
            this.scheme = scheme;
            this.element = element;
            this.progress = progress;
        }

        /// <summary>"user host session" of the user who started the run.</summary>
        public void BeginRun(string userParams)
        {
            this.userParams = userParams ?? string.Empty;
        }

        public void Run(PumpProcessStates stage)
        {
            switch (stage)
            {
                case PumpProcessStates.PreviewData:
                    Preview();
                    break;
                case PumpProcessStates.PumpData:
                    Pump();
                    break;
                case PumpProcessStates.ProcessCube:
                    OverSources(ModulesTypes.ProcessCube, (int)MDProcessingEventKind.mdpeStart, (int)MDProcessingEventKind.mdpeInfo,
                        (int)MDProcessingEventKind.mdpeSuccess, "Расчет многомерной базы по данным источника \"{0}\": файлов {1}.");
                    break;
                case PumpProcessStates.CheckData:
                    OverSources(ModulesTypes.DataProperty, (int)VerificationKindsOfEvents.VerificationStart, (int)VerificationKindsOfEvents.VerificationInfo,
                        (int)VerificationKindsOfEvents.VerificationSuccess, null);
                    break;
                case PumpProcessStates.AssociateData:
                    OverSources(ModulesTypes.AssociateData, (int)MatchingKindsOfEvents.MatchingStart, (int)MatchingKindsOfEvents.MatchingInfo,
                        (int)MatchingKindsOfEvents.MatchingSuccess, "Сопоставлены классификаторы данных источника \"{0}\": файлов {1}.");
                    break;
                default:
                    OverSources(ModulesTypes.ProcessDataMatches, (int)DataProcessingKindsOfEvents.DataProcessingStart, (int)DataProcessingKindsOfEvents.DataProcessingInfo,
                        (int)DataProcessingKindsOfEvents.DataProcessingSuccess, "Обработаны данные источника \"{0}\": файлов {1}.");
                    break;
            }
        }

        /// <summary>Reads the files to pump and writes what it found.</summary>
        private void Preview()
        {
            List<KeyValuePair<int, FileInfo>> files = FilesToPump();
            Write(ModulesTypes.PreviewData, (int)DataSourcePreviewProtocolKEvents.BeginPreviewData, "Начат предварительный просмотр данных.", 0, 0, null);
            for (int i = 0; i < files.Count; i++)
            {
                if (!progress.Step(i + 1, files.Count, "Просмотр файла " + files[i].Value.Name))
                    return;
                Write(ModulesTypes.PreviewData, (int)DataSourcePreviewProtocolKEvents.SourcePumpFileFinish, string.Format(
                    "Файл {0} ({1} год): {2} байт.", files[i].Value.Name, files[i].Key, files[i].Value.Length), 0, 0, null);
            }
            Write(ModulesTypes.PreviewData, (int)DataSourcePreviewProtocolKEvents.EndPreviewData, string.Format(
                "Предварительный просмотр закончен: файлов к закачке {0}.", files.Count), 0, 0, null);
        }

        /// <summary>
        /// A new run: a source per year folder (an existing one of the same kind and year is taken
        /// again), and a record per file. With the parameter DeleteEarlierData the data that earlier
        /// runs pumped into these sources is deleted first.
        /// </summary>
        private void Pump()
        {
            List<KeyValuePair<int, FileInfo>> files = FilesToPump();
            if (files.Count == 0)
                throw new InvalidOperationException(string.Format("В каталоге \"{0}\" нет файлов для закачки (файлы лежат в каталогах годов).",
                    element.DataSourcesUNCPath));
            string[] user = userParams.Split(' ');
            int pumpId;
            using (Database db = scheme.Warehouse.Open())
            {
                db.BeginTransaction();
                pumpId = scheme.File.GeneratorFor("PumpHistory").Next(db);
                db.ExecQuery("insert into PumpHistory (ID, ProgramIdentifier, ProgramConfig, SystemVersion, ProgramVersion, PumpDate, StartedBy, " +
                    "Comments, RefPumpRegistry, BatchID, UserName, UserHost, SessionID) values (?, ?, ?, ?, ?, ?, 1, ?, ?, ?, ?, ?, ?)", QueryResultTypes.NonQuery,
                    db.CreateParameter("ID", pumpId), db.CreateParameter("ProgramIdentifier", element.ProgramIdentifier),
                    db.CreateParameter("ProgramConfig", element.ProgramConfig),
                    db.CreateParameter("SystemVersion", typeof(Scheme).Assembly.GetName().Version.ToString()),
                    db.CreateParameter("ProgramVersion", "1.0"), db.CreateParameter("PumpDate", DateTime.Now),
                    db.CreateParameter("Comments", string.Format("Файлов к закачке: {0}", files.Count)), db.CreateParameter("RefPumpRegistry", element.ID),
                    db.CreateParameter("BatchID", Guid.NewGuid().ToString()), db.CreateParameter("UserName", user[0]),
                    db.CreateParameter("UserHost", user.Length > 1 ? user[1] : null), db.CreateParameter("SessionID", user.Length > 2 ? user[2] : null));
                Write(db, ModulesTypes.PumpData, (int)PumpKindsOfEvents.PumpStart, "Начата закачка данных.", pumpId, 0, null);
                db.Commit();
            }
            Dictionary<int, int> sources = new Dictionary<int, int>();
            bool deleteEarlier = Convert.ToBoolean(Param("DeleteEarlierData") ?? "False");
            for (int i = 0; i < files.Count; i++)
            {
                if (!progress.Step(i + 1, files.Count, "Закачка файла " + files[i].Value.Name))
                    return;
                using (Database db = scheme.Warehouse.Open())
                {
                    db.BeginTransaction();
                    int sourceId;
                    if (!sources.TryGetValue(files[i].Key, out sourceId))
                    {
                        sourceId = Source(db, files[i].Key);
                        sources.Add(files[i].Key, sourceId);
                        if (deleteEarlier)
                            db.ExecQuery("delete from PumpedFiles where SourceID = ?", QueryResultTypes.NonQuery, db.CreateParameter("SourceID", sourceId));
                        db.ExecQuery("insert into DataSources2PumpHistory (RefPumpHistory, RefDataSources) values (?, ?)", QueryResultTypes.NonQuery,
                            db.CreateParameter("RefPumpHistory", pumpId), db.CreateParameter("RefDataSources", sourceId));
                    }
                    db.ExecQuery("insert into PumpedFiles (ID, PumpID, SourceID, FileName, Length) values (?, ?, ?, ?, ?)", QueryResultTypes.NonQuery,
                        db.CreateParameter("ID", scheme.File.GeneratorFor("PumpedFiles").Next(db)), db.CreateParameter("PumpID", pumpId),
                        db.CreateParameter("SourceID", sourceId), db.CreateParameter("FileName", RelativeName(files[i].Value)),
                        db.CreateParameter("Length", files[i].Value.Length));
                    Write(db, ModulesTypes.PumpData, (int)PumpKindsOfEvents.FileImportFinish, string.Format("Закачан файл {0}: {1} байт.",
                        RelativeName(files[i].Value), files[i].Value.Length), pumpId, sourceId, null);
                    db.Commit();
                }
            }
            using (Database db = scheme.Warehouse.Open())
            {
                db.BeginTransaction();
                Write(db, ModulesTypes.PumpData, (int)PumpKindsOfEvents.PumpSuccess, string.Format(
                    "Закачка данных закончена: файлов {0}, источников {1}.", files.Count, sources.Count), pumpId, 0, null);
                db.Commit();
            }
        }

        /// <summary>
        /// A step per source of the last run, with an event for it (the check: a warning for each
        /// recorded file that the folder lacks or holds with another length).
        /// </summary>
        private void OverSources(ModulesTypes module, int startKind, int infoKind, int successKind, string sourceMessage)
        {
            DataTable run = Query("select ID, BatchID from PumpHistory where RefPumpRegistry = ? order by ID desc", element.ID);
            if (run.Rows.Count == 0)
                throw new InvalidOperationException("Программа еще не закачивала данные.");
            int pumpId = Convert.ToInt32(run.Rows[0]["ID"]);
            string batchId = module == ModulesTypes.ProcessCube ? Convert.ToString(run.Rows[0]["BatchID"]) : null;
            DataTable sources = Query("select RefDataSources from DataSources2PumpHistory where RefPumpHistory = ? order by RefDataSources", pumpId);
            Write(module, startKind, "Начат этап \"" + element.Queue.Element(StageOf(module)).Comment + "\".", pumpId, 0, batchId);
            int warnings = 0;
            for (int i = 0; i < sources.Rows.Count; i++)
            {
                int sourceId = Convert.ToInt32(sources.Rows[i][0]);
                string name = scheme.DataSourceManager.GetDataSourceName(sourceId);
                if (!progress.Step(i + 1, sources.Rows.Count, "Источник " + name))
                    return;
                DataTable files = Query("select FileName, Length from PumpedFiles where PumpID = ? and SourceID = ?", pumpId, sourceId);
                if (sourceMessage != null)
                    Write(module, infoKind, string.Format(sourceMessage, name, files.Rows.Count), pumpId, sourceId, batchId);
                else
                    foreach (DataRow file in files.Rows)
                    {
                        FileInfo info = new FileInfo(Path.Combine(element.DataSourcesUNCPath, Convert.ToString(file["FileName"])));
                        if (info.Exists && info.Length == Convert.ToInt64(file["Length"]))
                            continue;
                        warnings++;
                        Write(module, (int)VerificationKindsOfEvents.VerificationWarning, string.Format(info.Exists
                            ? "Файл {0} изменен после закачки." : "Файл {0} удален после закачки.", file["FileName"]), pumpId, sourceId, batchId);
                    }
            }
            Write(module, successKind, string.Format("Этап закончен: источников {0}{1}.", sources.Rows.Count,
                warnings > 0 ? ", предупреждений " + warnings : string.Empty), pumpId, 0, batchId);
        }

        /// <summary>Why the data cannot be deleted, or null.</summary>
        public string CheckDelete(int pumpHistoryId, int dataSourceId)
        {
            foreach (int sourceId in SourcesToDelete(pumpHistoryId, dataSourceId))
                if (Convert.ToBoolean(Query("select Locked from DataSources where ID = ?", sourceId).Rows[0][0]))
                    return string.Format("Источник данных \"{0}\" закрыт от изменений.", scheme.DataSourceManager.GetDataSourceName(sourceId));
            return null;
        }

        /// <summary>
        /// Deletes the files that the run (or all runs, with no run given) pumped into the source
        /// (or into all its sources, with no source given) and the links of run and source; a
        /// source left without data is marked deleted.
        /// </summary>
        public void DeleteData(int pumpHistoryId, int dataSourceId)
        {
            List<int> sources = SourcesToDelete(pumpHistoryId, dataSourceId);
            for (int i = 0; i < sources.Count; i++)
            {
                progress.Step(i + 1, sources.Count, "Удаление данных источника " + scheme.DataSourceManager.GetDataSourceName(sources[i]));
                using (Database db = scheme.Warehouse.Open())
                {
                    db.BeginTransaction();
                    string byRun = pumpHistoryId > 0 ? " and PumpID = ?" : string.Empty;
                    List<IDbDataParameter> values = new List<IDbDataParameter> { db.CreateParameter("SourceID", sources[i]) };
                    if (pumpHistoryId > 0)
                        values.Add(db.CreateParameter("PumpID", pumpHistoryId));
                    int deleted = Convert.ToInt32(db.ExecQuery("delete from PumpedFiles where SourceID = ?" + byRun, QueryResultTypes.NonQuery, values.ToArray()));
                    db.ExecQuery("delete from DataSources2PumpHistory where RefDataSources = ?" + byRun.Replace("PumpID", "RefPumpHistory"),
                        QueryResultTypes.NonQuery, values.ToArray());
                    if (Convert.ToInt32(db.ExecQuery("select count(*) from PumpedFiles where SourceID = ?", QueryResultTypes.Scalar, values[0])) == 0)
                        db.ExecQuery("update DataSources set Deleted = 1 where ID = ?", QueryResultTypes.NonQuery, values[0]);
                    Write(db, ModulesTypes.DeleteData, (int)DataCleanUpKindsOfEvents.DataCleanUpSuccess, string.Format(
                        "Удалены данные источника \"{0}\": файлов {1}.", scheme.DataSourceManager.GetDataSourceName(sources[i]), deleted),
                        pumpHistoryId > 0 ? pumpHistoryId : 0, sources[i], null);
                    db.Commit();
                }
            }
        }

        private List<int> SourcesToDelete(int pumpHistoryId, int dataSourceId)
        {
            List<int> sources = new List<int>();
            if (dataSourceId > 0)
                sources.Add(dataSourceId);
            else
                foreach (DataRow row in Query("select RefDataSources from DataSources2PumpHistory where RefPumpHistory = ?", pumpHistoryId).Rows)
                    sources.Add(Convert.ToInt32(row[0]));
            return sources;
        }

        /// <summary>The files of the year folders (all, or the year of the parameter Year if not 0), with their years.</summary>
        private List<KeyValuePair<int, FileInfo>> FilesToPump()
        {
            int onlyYear = Convert.ToInt32(Param("Year") ?? "0");
            List<KeyValuePair<int, FileInfo>> files = new List<KeyValuePair<int, FileInfo>>();
            DirectoryInfo[] folders = new DirectoryInfo(element.DataSourcesUNCPath).GetDirectories();
            Array.Sort(folders, (a, b) => string.CompareOrdinal(a.Name, b.Name));
            foreach (DirectoryInfo folder in folders)
            {
                int year;
                if (!int.TryParse(folder.Name, out year) || year < 1900 || year > 2999 || (onlyYear != 0 && year != onlyYear))
                    continue;
                FileInfo[] yearFiles = folder.GetFiles("*", SearchOption.AllDirectories);
                Array.Sort(yearFiles, (a, b) => string.CompareOrdinal(a.FullName, b.FullName));
                foreach (FileInfo file in yearFiles)
                    files.Add(new KeyValuePair<int, FileInfo>(year, file));
            }
            return files;
        }

        /// <summary>The source of the program's data kind for the year: a non-deleted one, or a new one.</summary>
        private int Source(Database db, int year)
        {
            DataTable registry = (DataTable)db.ExecQuery("select SupplierCode, DataCode from PumpRegistry where ID = ?", QueryResultTypes.DataTable,
                db.CreateParameter("ID", element.ID));
            string supplier = Convert.ToString(registry.Rows[0]["SupplierCode"]), code = Convert.ToString(registry.Rows[0]["DataCode"]);
            IDataKind kind = Array.Find(scheme.File.DataKinds, k => k.SupplierCode == supplier && k.Code == code);
            object id = db.ExecQuery("select ID from DataSources where Deleted = 0 and SupplierCode = ? and DataCode = ? and Year = ? order by ID",
                QueryResultTypes.Scalar, db.CreateParameter("SupplierCode", supplier), db.CreateParameter("DataCode", code), db.CreateParameter("Year", year));
            if (id != null)
                return Convert.ToInt32(id);
            DataSource source = new DataSource(scheme);
            source.SupplierCode = supplier;
            source.DataCode = code;
            source.DataName = kind == null ? null : kind.Name;
            source.ParametersType = ParamKindTypes.YearOnly;
            source.Year = year;
            source.Insert(db);
            return source.ID;
        }

        /// <summary>The value of a parameter of the program's configuration, or null.</summary>
        private string Param(string name)
        {
            XmlDocument config = new XmlDocument();
            try
            {
                config.LoadXml(element.ProgramConfig);
            }
            catch (XmlException)
            {
                return null;
            }
            XmlElement param = (XmlElement)config.SelectSingleNode("//Param[@Name='" + name + "']");
            return param == null ? null : param.GetAttribute("Value");
        }

        private string RelativeName(FileInfo file)
        {
            return file.FullName.Substring(element.DataSourcesUNCPath.Length).TrimStart(Path.DirectorySeparatorChar);
        }

        private static PumpProcessStates StageOf(ModulesTypes module)
        {
            switch (module)
            {
                case ModulesTypes.AssociateData: return PumpProcessStates.AssociateData;
                case ModulesTypes.ProcessCube: return PumpProcessStates.ProcessCube;
                case ModulesTypes.DataProperty: return PumpProcessStates.CheckData;
                default: return PumpProcessStates.ProcessData;
            }
        }

        private void Write(ModulesTypes module, int kind, string info, int pumpId, int sourceId, string batchId)
        {
            using (Database db = scheme.Warehouse.Open())
            {
                db.BeginTransaction();
                Write(db, module, kind, info, pumpId, sourceId, batchId);
                db.Commit();
            }
        }

        private void Write(Database db, ModulesTypes module, int kind, string info, int pumpId, int sourceId, string batchId)
        {
            Protocol.Write(scheme, db, module, kind, info, element.ProgramIdentifier, "PumpHistoryID", pumpId > 0 ? (object)pumpId : null,
                "DataSourceID", sourceId > 0 ? (object)sourceId : null, "BatchId", batchId);
        }

        private DataTable Query(string query, params object[] values)
        {
            using (Database db = scheme.Warehouse.Open())
                return (DataTable)db.ExecQuery(query, QueryResultTypes.DataTable, Array.ConvertAll(values, v => db.CreateParameter("p", v)));
        }
    }
}
