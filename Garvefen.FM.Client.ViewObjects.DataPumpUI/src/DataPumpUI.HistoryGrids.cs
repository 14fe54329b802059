/*
 * Keeps the data-pump screen in step with a pump's stage queue and builds the two history grids.
 * SetControlsFromStagesQueue resets the stage panel, then reads each stage's initial and current
 * state to enable its buttons, pick its status image and, for the executing stage, show live
 * progress. FillHistory2DataSourcesMapping loads the history/data-source link table into two
 * dictionaries, which InitPumpHistoryDS and InitDataSourcesDS then read, so it has to run first to
 * give current links. Each Init method builds a two-table DataSet with a relation in one
 * direction, history to sources or sources to history. The Customize and Convert methods then lay
 * out the grid bands and fill the text columns that AddColumnsToHistoryDS added.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using Garvefen.FM.Client.Components;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.Common;
using Garvefen.FM.Common.Xml;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Common.Forms;
using Garvefen.FM.Client.Workplace;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties;
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;



namespace Garvefen.FM.Client.ViewObjects.DataPumpUI
{
    /// <summary>
    /// Класс реализует внешний вид объекта представления - Интерфейс системы, Информационные потоки.
    /// </summary>
    public partial class DataPumpUI : BaseViewObj
    {
        /// <summary>
        /// Sets the image of a stage's result picture box, the "Result" set, which shows how the
        /// stage is going now. A state not listed in the switch changes nothing.
        /// </summary>
        private void SetImagesForPumpCurrentState(PumpProcessStates state, Bitmap bmp)
        {
            switch (state)
            {
                case PumpProcessStates.UserPreview:
                    dpv.upicPreviewDataResult.Image = bmp;
                    break;
                
                case PumpProcessStates.Pump:
                    dpv.upicPumpDataResult.Image = bmp;
                    break;
                
                case PumpProcessStates.Process:
                    dpv.upicProcessDataResult.Image = bmp;
                    break;
                
                case PumpProcessStates.Associate:
                    dpv.upicAssociateDataResult.Image = bmp;
                    break;
                
                // ActionQueue is shown in the cube-processing picture box.
                case PumpProcessStates.ActionQueue:
                    dpv.upicProcessCubeResult.Image = bmp;
                    break;
                
                case PumpProcessStates.UserCheckData:
                    dpv.upicCheckDataResult.Image = bmp;
                    break;
            }
        }

        /// <summary>
        /// Sets the image of a stage's plain picture box, which shows the stage's configured
        /// initial state. It mirrors SetImagesForPumpCurrentState, with the same state-to-box
        /// mapping.
        /// </summary>
        private void SetImagesForPumpInitialState(PumpProcessStates state, Bitmap bmp)
        {
            switch (state)
            {
                case PumpProcessStates.UserPreview:
                    dpv.upicPreviewData.Image = bmp;
                    break;
                
                case PumpProcessStates.Pump:
                    dpv.upicPumpData.Image = bmp;
                    break;
                
                case PumpProcessStates.Process:
                    dpv.upicProcessData.Image = bmp;
                    break;
                
                case PumpProcessStates.Associate:
                    dpv.upicAssociateData.Image = bmp;
                    break;
                
                case PumpProcessStates.ActionQueue:
                    dpv.upicProcessCube.Image = bmp;
                    break;
                
                case PumpProcessStates.UserCheckData:
                    dpv.upicCheckData.Image = bmp;
                    break;
            }
        }

        private void SetSelectedTab(UltraTabControl utc, UltraTab tab)
        {
            // Invoke runs the setSelectedTab delegate on the thread that owns the tab control and
            // blocks until it returns, so this overload can be called from a worker thread.
            utc.Invoke(setSelectedTab, utc, tab);
        }

        private void SetSelectedTab(UltraTabControl utc, UltraTabPageControl utpc)
        {
            utc.Invoke(setSelectedTab, utc, utpc.Tab);
        }

        /// <summary>
        /// Rebuilds every stage indicator from pumpRegistryElement.StagesQueue and the
        /// dataPumpProgress snapshot. The panel is reset first and then repainted stage by stage,
        /// so nothing from an earlier call is left behind.
        /// </summary>
        private void SetControlsFromStagesQueue()
        {
            // Without a progress object there is no pump status to show, so the panel is left as
            // it is.
            if (dataPumpProgress == null) 
            {
                return;
            }
            
            dataPumpProgress.Refresh();

            // Hiding all labels and progress bars and resetting every image first means only the
            // stage found executing below gets its progress shown again.
            HideLabels();
            HideProgressBars();
            SetInitialImagesForStagesQueue();
            ClearCurrentImages();

            // Walks the stages by casting integers from UserPreview to UserCheckData inclusive.
            // This relies on those enum values being contiguous, with every stage between them.
            for (int i = (int) PumpProcessStates.UserPreview; i <= (int) PumpProcessStates.UserCheckData; i++)
            {
                PumpProcessStates state = (PumpProcessStates) i;
                // Each stage has two states: StageInitialState, which is its configuration, and
                // StageCurrentState, which is how its run went.
                IStagesQueueElement sqe = pumpRegistryElement.StagesQueue[state];
                StageState ss = sqe.StageInitialState;
                StageState ssc = sqe.StageCurrentState;

                if (dataPumpProgress.PumpIsAlive && dataPumpProgress.PumpInProgress && sqe.IsExecuted)
                {
                    SetStageButtonsGroupEnabled(state, false, false, false, false);
                }

                SetAllTimeLabelsForPumpState(state);

                // The initial state decides the button group. While the pump is alive and in
                // progress, the first flag is false for both NotUnderControl and UnderControl.
                // When it is idle, that flag becomes true. Skipped and Locked stages get the same
                // flags whatever the pump is doing.
                switch (ss)
                {
                    case StageState.NotUnderControl:
                        if (dataPumpProgress.PumpIsAlive && dataPumpProgress.PumpInProgress)
                        {
                            SetStageButtonsGroupEnabled(state, false, false, false, true);
                        }
                        else
                        {
                            SetStageButtonsGroupEnabled(state, true, false, false, true);
                        }
                        break;
                    case StageState.UnderControl:
                        if (dataPumpProgress.PumpIsAlive && dataPumpProgress.PumpInProgress)
                        {
                            SetStageButtonsGroupEnabled(state, false, false, false, false);
                        }
                        else
                        {
                            SetStageButtonsGroupEnabled(state, true, false, false, false);
                        }
                        break;
                    case StageState.Skipped:
                        SetStageButtonsGroupEnabled(state, false, false, false, true);
                        break;
                    case StageState.Locked:
                        SetStageButtonsGroupEnabled(state, false, false, false, false);
                        break;
                }

                // The current state decides the result image. Executing additionally turns on this
                // stage's message labels and progress bar and fills them from the single
                // dataPumpProgress snapshot.
                switch (ssc)
                {
                    case StageState.Error:
                        SetImagesForPumpCurrentState(state, global::Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties.Resources.Cross2);
                        break;
                    case StageState.Executing:
                        if (dataPumpProgress.PumpInProgress && dataPumpProgress.PumpInProgress)
                        {
                            SetStageButtonsGroupEnabled(state, false, true, true, true);
                            SetImagesForPumpCurrentState(state, global::Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties.Resources.Start);

                            SetMessageLabelsVisibleForPumpState(state, true);
                            SetProgressVisibleForPumpState(state, true);

                            // Progress values come from dataPumpProgress as a whole, so only the
                            // stage marked Executing is given them.
                            SetProgressForPumpState(
                                dataPumpProgress.State,
                                dataPumpProgress.ProgressMaxPos,
                                dataPumpProgress.ProgressCurrentPos,
                                dataPumpProgress.ProgressMessage,
                                dataPumpProgress.ProgressText);
                        }
                        break;
                    // A stage that was configured as Locked or Skipped gets no Skipped result
                    // image. Only a stage skipped at run time is marked.
                    case StageState.Skipped:
                        if (ss != StageState.Locked && ss != StageState.Skipped)
                        {
                            SetImagesForPumpCurrentState(state, global::Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties.Resources.Skipped);
                        }
                        break;
                    case StageState.Success:
                        SetImagesForPumpCurrentState(state, global::Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties.Resources.Check3);
                        break;
                }
            }
        }

        /// <summary>
        /// Loads DATASOURCES2PUMPHISTORY into two many-to-many dictionaries, keyed by history ID
        /// and by data-source ID. For example, link rows (10,3), (10,4) and (11,3) as (history,
        /// source) give history-to-sources {10:[3,4], 11:[3]} and sources-to-history {3:[10,11],
        /// 4:[10]}.
        /// </summary>
        private void FillHistory2DataSourcesMapping()
        {
            // Existing dictionaries are cleared rather than replaced, so a repeat call starts
            // empty and never adds to lists from an earlier load.
            if (history2DataSourcesMapping == null)
            {
                history2DataSourcesMapping = new Dictionary<int, List<int>>(1000);
            }
            else
            {
                history2DataSourcesMapping.Clear();
            }
            if (dataSources2HistoryMapping == null)
            {
                dataSources2HistoryMapping = new Dictionary<int, List<int>>(1000);
            }
            else
            {
                dataSources2HistoryMapping.Clear();
            }
            
            // The database object is disposed in the finally block even when the query throws. In
            // that case both dictionaries stay cleared.
            IDatabase db = Workplace.ActiveScheme.SchemeDWH.DB;
            try
            {
                DataTable table = (DataTable)db.ExecQuery("select * from DATASOURCES2PUMPHISTORY", QueryResultTypes.DataTable);
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    int historyId = Convert.ToInt32(table.Rows[i]["REFPUMPHISTORY"]);
                    int dataSourceId = Convert.ToInt32(table.Rows[i]["REFDATASOURCES"]);

                    // Every link row adds an entry in both directions. A duplicated link row
                    // therefore adds a duplicate entry, and that later becomes a duplicate
                    // expanded grid row.
                    if (!history2DataSourcesMapping.ContainsKey(historyId))
                    {
                        history2DataSourcesMapping.Add(historyId, new List<int>(100));
                    }
                    history2DataSourcesMapping[historyId].Add(dataSourceId);

                    if (!dataSources2HistoryMapping.ContainsKey(dataSourceId))
                    {
                        dataSources2HistoryMapping.Add(dataSourceId, new List<int>(100));
                    }
                    dataSources2HistoryMapping[dataSourceId].Add(historyId);
                }
            }
            finally
            {
                db.Dispose();
            }            
        }

        /// <summary>
        /// Adds the key and display columns that both history DataSets need. The key columns
        /// SOURCEID and PUMPID are later used in DataRelations with the tables' ID columns, and
        /// ADO.NET requires related columns to have the same type. That is why their type follows
        /// the provider's numeric type for ID.
        /// </summary>
        private void AddColumnsToHistoryDS(DataSet ds)
        {
            Type type = null;
            string factoryName = Workplace.ActiveScheme.SchemeDWH.FactoryName;
            // Oracle providers give decimal IDs, the other listed providers give Int64, and
            // SqlClient gives int.
            switch (factoryName)
            {
                case "System.Data.OracleClient":
                case "Garvefen.FM.Providers.MSOracleDataAccess":
                    type = typeof(decimal);
                    break;
                case "Garvefen.FM.Providers.OracleDataAccess":
                case "Mono.Data.Sqlite":
                    type = typeof(Int64);
                    break;
                case "System.Data.SqlClient":
                    type = typeof(int);
                    break;
                // Any other provider stops the build before any column is added, so both datasets
                // stay without the extra columns.
                default:
                    throw new Exception(string.Format("Данный тип провайдера не поддерживается ({0}).", factoryName));
            }

            // GOTOLOG and DELETEDATA carry no data; they back the button-style cells set up by
            // CustomizeButtonCell. STARTEDBY_STR is filled by ConvertPumpHistoryTablesColumns.
            ds.Tables["PUMPHISTORY"].Columns.Add("SOURCEID", type);
            ds.Tables["PUMPHISTORY"].Columns.Add("GOTOLOG", typeof(string));
            ds.Tables["PUMPHISTORY"].Columns.Add("DELETEDATA", typeof(string));
            ds.Tables["PUMPHISTORY"].Columns.Add("STARTEDBY_STR", typeof(string));
            
            // KINDSOFPARAMS_STR and MONTH_STR are filled by ConvertDataSourcesTablesColumns from
            // the numeric columns.
            ds.Tables["DATASOURCES"].Columns.Add("PUMPID", type);
            ds.Tables["DATASOURCES"].Columns.Add("DELETEDATA", typeof(string));
            ds.Tables["DATASOURCES"].Columns.Add("KINDSOFPARAMS_STR", typeof(string));
            ds.Tables["DATASOURCES"].Columns.Add("MONTH_STR", typeof(string));
        }

        /// <summary>
        /// Copies the values for every destination column whose name also exists in the source
        /// table; other destination columns keep their defaults. When both rows belong to the same
        /// table, as here, every column is copied.
        /// </summary>
        private static void CopyRowToRow(DataRow sourceRow, DataRow destRow)
        {
            if (sourceRow == null || destRow == null)
            {
                return;
            }
            
            // Matching is by name, not by position, so the two tables may order their columns
            // differently.
            for (int i = 0; i < destRow.Table.Columns.Count; i++)
            {
                if (sourceRow.Table.Columns.Contains(destRow.Table.Columns[i].ColumnName))
                {
                    destRow[i] = sourceRow[destRow.Table.Columns[i].ColumnName];
                }
            }
        }

        /// <summary>
        /// Expands DATASOURCES so that each source row appears once for each history run that used
        /// it, with PUMPID set to that run. For example, source 3 linked to runs [10,11] keeps its
        /// row with PUMPID 10 and gains a copy with PUMPID 11. Sources with no links keep a null
        /// PUMPID.
        /// </summary>
        private void FillPumpIDForDataSources(DataTable dt)
        {
            // Select() returns a fixed array of the rows present now, so copies added inside the
            // loop are not visited and expanded again.
            DataRow[] rows = dt.Select();
            for (int i = 0; i < rows.GetLength(0); i++)
            {
                int dataSourceId = Convert.ToInt32(rows[i]["ID"]);
                
                if (dataSources2HistoryMapping.ContainsKey(dataSourceId))
                {
                    List<int> l = dataSources2HistoryMapping[dataSourceId];
                    
                    for (int j = 0; j < l.Count; j++)
                    {
                        // The first linked ID goes into the existing row. Each further one needs a
                        // copy, made before PUMPID is overwritten so it carries the row's other
                        // values.
                        if (j == 0)
                        {
                            rows[i]["PUMPID"] = l[j];
                        }
                        else
                        {
                            DataRow newRow = dt.NewRow();
                            CopyRowToRow(rows[i], newRow);
                            newRow["PUMPID"] = l[j];
                            dt.Rows.Add(newRow);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the old DataSet's data and then points the caller's field at a new, empty
        /// DataSet. The ref parameter is what lets the field itself be replaced.
        /// </summary>
        private static void ClearHistoryDataSet(ref DataSet ds)
        {
            if (ds != null)
            {
                ds.Clear();
            }
            // A fresh DataSet has no tables or relations, so the Init methods can add tables and
            // refer to them by index 0 and 1.
            ds = new DataSet();
        }

        /// <summary>
        /// Removes DATASOURCES rows whose PUMPID is not the ID of any PUMPHISTORY row. The PH2DS
        /// relation added afterwards enforces constraints by default, and these rows would have no
        /// parent. For example, history IDs 5 and 7 build the string "5,7," and then the filter
        /// "PUMPID not in (5,7)".
        /// </summary>
        private void DeleteIncorrectDataSources()
        {
            string filter = string.Empty;
            foreach (DataRow row in dsPumpHistory.Tables["PUMPHISTORY"].Rows)
            {
                filter += string.Format("{0},", row["Id"]);
            }

            // With no history rows the filter stays empty, and Select with an empty filter returns
            // every row, so all data sources are deleted.
            if (filter.Length > 0)
            {
                filter = filter.Remove(filter.Length - 1);
                filter = string.Format("PUMPID not in ({0})", filter);
            }

            DataRow[] rows = dsPumpHistory.Tables["DATASOURCES"].Select(filter);
            foreach (DataRow row in rows)
            {
                row.Delete();
            }

            // AcceptChanges removes the rows marked deleted, so they are gone before the relation
            // and the grid binding see the table.
            dsPumpHistory.AcceptChanges();
        }

        /// <summary>
        /// Builds dsPumpHistory with PUMPHISTORY as parent and expanded DATASOURCES as child. The
        /// steps must run in this order: columns are added, then PUMPID is filled, then orphan rows
        /// are removed, and only then is the constrained relation created.
        /// </summary>
        private void InitPumpHistoryDS()
        {
            // The InitializeRow handler is detached while the DataSet is rebuilt and attached
            // again at the end. Because -= comes before +=, the handler stays attached only once
            // even when this method runs again.
            dpv.ugPumpHistory.InitializeRow -= new InitializeRowEventHandler(ugPumpHistory_InitializeRow);
        
            ClearHistoryDataSet(ref dsPumpHistory);
            // Tables are renamed straight after they are added, because every later step finds
            // them by name.
            dsPumpHistory.Tables.Add(pumpRegistryElement.PumpHistory);
            dsPumpHistory.Tables[0].TableName = "PUMPHISTORY";
            dsPumpHistory.Tables.Add(pumpRegistryElement.DataSources);
            dsPumpHistory.Tables[1].TableName = "DATASOURCES";
            
            AddColumnsToHistoryDS(dsPumpHistory);
            // Reads dataSources2HistoryMapping, so FillHistory2DataSourcesMapping must have run
            // for the links to be current.
            FillPumpIDForDataSources(dsPumpHistory.Tables["DATASOURCES"]);
            DeleteIncorrectDataSources(); // Удаление закачек-источников по неверно составленной карте

            // The relation is created with constraints, which needs unique history IDs and
            // requires every non-null PUMPID to match one. DeleteIncorrectDataSources prepared the
            // second condition.
            dsPumpHistory.Relations.Add(new DataRelation("PH2DS",
                dsPumpHistory.Tables["PUMPHISTORY"].Columns["ID"],
                dsPumpHistory.Tables["DATASOURCES"].Columns["PUMPID"]));

            dpv.ugPumpHistory.InitializeRow += new InitializeRowEventHandler(ugPumpHistory_InitializeRow);
        }

        /// <summary>
        /// Mirror of FillPumpIDForDataSources. It expands PUMPHISTORY so each run appears once for
        /// each linked data source, with SOURCEID set. For example, run 10 linked to [3,4] keeps
        /// its row with SOURCEID 3 and gains a copy with 4. Unlinked runs keep a null SOURCEID.
        /// </summary>
        private void FillSourceIDForPumpHistory(DataTable dt)
        {
            DataRow[] rows = dt.Select();
            for (int i = 0; i < rows.GetLength(0); i++)
            {
                int pumpHistoryId = Convert.ToInt32(rows[i]["ID"]);
                
                if (history2DataSourcesMapping.ContainsKey(pumpHistoryId))
                {
                    List<int> l = history2DataSourcesMapping[pumpHistoryId];
                    
                    for (int j = 0; j < l.Count; j++)
                    {
                        if (j == 0)
                        {
                            rows[i]["SOURCEID"] = l[j];
                        }
                        else
                        {
                            // The copy is made before SOURCEID is set, so it keeps all other
                            // values of the original run row.
                            DataRow newRow = dt.NewRow();
                            CopyRowToRow(rows[i], newRow);
                            newRow["SOURCEID"] = l[j];
                            dt.Rows.Add(newRow);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds dsDataSources with DATASOURCES as parent and expanded PUMPHISTORY as child, the
        /// reverse of InitPumpHistoryDS. No orphan rows are removed here.
        /// </summary>
        private void InitDataSourcesDS()
        {
            dpv.ugDataSources.InitializeRow -= new InitializeRowEventHandler(ugDataSources_InitializeRow);
			
            ClearHistoryDataSet(ref dsDataSources);
            dsDataSources.Tables.Add(pumpRegistryElement.DataSources);
            dsDataSources.Tables[0].TableName = "DATASOURCES";
            dsDataSources.Tables.Add(pumpRegistryElement.PumpHistory);
            dsDataSources.Tables[1].TableName = "PUMPHISTORY";
            
            AddColumnsToHistoryDS(dsDataSources);
            // Reads history2DataSourcesMapping, so it depends on FillHistory2DataSourcesMapping as
            // well.
            FillSourceIDForPumpHistory(dsDataSources.Tables["PUMPHISTORY"]);

            // The false argument creates the relation without constraints. History rows whose
            // SOURCEID is null or matches no source are kept, but they are not children of any
            // data-source row.
            dsDataSources.Relations.Add(new DataRelation("DS2PH", 
                dsDataSources.Tables["DATASOURCES"].Columns["ID"],
                dsDataSources.Tables["PUMPHISTORY"].Columns["SOURCEID"], false));

            dpv.ugDataSources.InitializeRow += new InitializeRowEventHandler(ugDataSources_InitializeRow);
        }

        /// <summary>
        /// Looks up a column by band index and key. Any exception, such as a missing key or a band
        /// out of range, gives null and false. The ref argument is overwritten on every call, so a
        /// stale column from an earlier check never leaks through.
        /// </summary>
        private static bool CheckColumn(UltraGrid ug, int band, string columnName, ref UltraGridColumn clmn)
        {
            try
            {
                clmn = ug.DisplayLayout.Bands[band].Columns[columnName];
            }
            catch
            {
                clmn = null;
            }
            return clmn != null;
        }

        /// <summary>
        /// Applies the shared button look, with an image index into the grid's image list, and then
        /// fixes the column's place among the headers.
        /// </summary>
        private static void CustomizeButtonCell(UltraGridColumn column, int pos, int imageIndex)
        {
            UltraGridHelper.SetLikelyButtonColumnsStyle(column, imageIndex);
            column.Header.VisiblePosition = pos;
        }

        /// <summary>
        /// Lays out a band bound to PUMPHISTORY rows; the caller passes the band index. GOTOLOG and
        /// DELETEDATA are looked up directly, without CheckColumn, so they must exist, as
        /// AddColumnsToHistoryDS ensures.
        /// </summary>
        private static void CustomizePumpHistory(UltraGrid ug, int band)
        {
            // GOTOLOG is placed first with image 0 and DELETEDATA second with image 1. The
            // data-sources layout gives its DELETEDATA image 1 too.
            CustomizeButtonCell(ug.DisplayLayout.Bands[band].Columns["GOTOLOG"], 0, 0);
            CustomizeButtonCell(ug.DisplayLayout.Bands[band].Columns["DELETEDATA"], 1, 1);
            ug.DisplayLayout.Bands[band].Columns["DELETEDATA"].CellActivation = Activation.NoEdit;

            UltraGridColumn clmn = null;

            if (CheckColumn(ug, band, "ID", ref clmn))
            {
                clmn.Header.Caption = "ID закачки";
                clmn.Hidden = false;
            }

            if (CheckColumn(ug, band, "PROGRAMIDENTIFIER", ref clmn))
            {
                clmn.Hidden = true;
            }

            if (CheckColumn(ug, band, "PROGRAMCONFIG", ref clmn))
            {
                clmn.Hidden = true;
            }

            if (CheckColumn(ug, band, "SYSTEMVERSION", ref clmn))
            {
                clmn.Header.Caption = "Версия системы";
                clmn.Hidden = false;
            }

            if (CheckColumn(ug, band, "PROGRAMVERSION", ref clmn))
            {
                clmn.Header.Caption = "Версия закачки";
                clmn.Hidden = false;
            }

            // PUMPDATE uses an edit style with a date and time input mask, and it is widened to
            // 150 so the full value fits.
            if (CheckColumn(ug, band, "PUMPDATE", ref clmn))
            {
                clmn.Style = ColumnStyle.Edit;
                clmn.Header.Caption = "Дата закачки";
                clmn.Hidden = false;
                clmn.Width = 150;
                clmn.MaskInput = "{date} {time}";
            }

            if (CheckColumn(ug, band, "STARTEDBY", ref clmn))
            {
                clmn.Hidden = true;
            }

            // STARTEDBY_STR is given a caption and position 8 but stays hidden, while the raw
            // STARTEDBY column is also hidden.
            if (CheckColumn(ug, band, "STARTEDBY_STR", ref clmn))
            {
                clmn.Header.Caption = "Кем запущена";
                clmn.Header.VisiblePosition = 8;
                clmn.Hidden = true;
            }

            if (CheckColumn(ug, band, "COMMENTS", ref clmn))
            {
                clmn.Header.Caption = "Примечания";
                clmn.Hidden = false;
                clmn.Width = 600;
            }

            if (CheckColumn(ug, band, "REFPUMPREGISTRY", ref clmn))
            {
                clmn.Hidden = true;
            }

            if (CheckColumn(ug, band, "SOURCEID", ref clmn))
            {
                clmn.Hidden = true;
            }

            if (CheckColumn(ug, band, "BATCHID", ref clmn))
            {
                clmn.Header.Caption = "ID пакета";
                clmn.Hidden = false;
                clmn.Width = 300;
            }

            if (CheckColumn(ug, band, "USERNAME", ref clmn))
            {
                clmn.Header.Caption = "Пользователь";
                clmn.Hidden = false;
                clmn.Width = 200;
            }

            if (CheckColumn(ug, band, "USERHOST", ref clmn))
            {
                clmn.Header.Caption = "Машина пользователя";
                clmn.Hidden = false;
                clmn.Width = 200;
            }

            if (CheckColumn(ug, band, "SESSIONID", ref clmn))
            {
                clmn.Header.Caption = "ID сессии";
                clmn.Hidden = false;
                clmn.Width = 200;
            }
        }

        /// <summary>
        /// Switches the delete button cells in both grids between NoEdit, which keeps the button
        /// clickable but its text read-only, and Disabled. Band 0 and band 1 are handled
        /// separately.
        /// </summary>
        private void SetEnableDeleteDataForGrids(bool enable)
        {
            if (enable)
            {
                // The guards check ugPumpHistory's bands before indexing. This avoids touching
                // columns before the grids are bound or when no child band exists.
                if (dpv.ugPumpHistory.DisplayLayout.Bands.Count > 0 &&
                    dpv.ugPumpHistory.DisplayLayout.Bands[0].Columns.Count > 0)
                {
                    dpv.ugPumpHistory.DisplayLayout.Bands[0].Columns["DELETEDATA"].CellActivation = Activation.NoEdit;
                    dpv.ugDataSources.DisplayLayout.Bands[0].Columns["DELETEDATA"].CellActivation = Activation.NoEdit;
                }
                
                if (dpv.ugPumpHistory.DisplayLayout.Bands.Count > 1 &&
                    dpv.ugPumpHistory.DisplayLayout.Bands[1].Columns.Count > 0)
                {
                    dpv.ugPumpHistory.DisplayLayout.Bands[1].Columns["DELETEDATA"].CellActivation = Activation.NoEdit;
                    dpv.ugDataSources.DisplayLayout.Bands[1].Columns["DELETEDATA"].CellActivation = Activation.NoEdit;
                }
            }
            else
            {
                if (dpv.ugPumpHistory.DisplayLayout.Bands.Count > 0 &&
                    dpv.ugPumpHistory.DisplayLayout.Bands[0].Columns.Count > 0)
                {
                    dpv.ugPumpHistory.DisplayLayout.Bands[0].Columns["DELETEDATA"].CellActivation = Activation.Disabled;
                    dpv.ugDataSources.DisplayLayout.Bands[0].Columns["DELETEDATA"].CellActivation = Activation.Disabled;
                }
                
                if (dpv.ugPumpHistory.DisplayLayout.Bands.Count > 1 &&
                    dpv.ugPumpHistory.DisplayLayout.Bands[1].Columns.Count > 0)
                {
                    dpv.ugPumpHistory.DisplayLayout.Bands[1].Columns["DELETEDATA"].CellActivation = Activation.Disabled;
                    dpv.ugDataSources.DisplayLayout.Bands[1].Columns["DELETEDATA"].CellActivation = Activation.Disabled;
                }
            }
        }

        /// <summary>
        /// Lays out a band bound to DATASOURCES rows. Its DELETEDATA button goes first, and LOCKED
        /// is moved to position 1 below.
        /// </summary>
        private static void CustomizeDataSources(UltraGrid ug, int band)
        {
            CustomizeButtonCell(ug.DisplayLayout.Bands[band].Columns["DELETEDATA"], 0, 1);
            ug.DisplayLayout.Bands[band].Columns["DELETEDATA"].CellActivation = Activation.NoEdit;
            
            UltraGridColumn clmn = null;

            if (CheckColumn(ug, band, "ID", ref clmn))
            {
                clmn.Header.Caption = "ID источника";
                clmn.Hidden = false;
            }

            if (CheckColumn(ug, band, "PUMPID", ref clmn))
            {
                clmn.Hidden = true;
            }

            if (CheckColumn(ug, band, "SUPPLIERCODE", ref clmn))
            {
                clmn.Header.Caption = "Код поставщика";
                clmn.Hidden = false;
            }

            if (CheckColumn(ug, band, "DATACODE", ref clmn))
            {
                clmn.Header.Caption = "Код данных";
                clmn.Hidden = false;
            }

            if (CheckColumn(ug, band, "DATANAME", ref clmn))
            {
                clmn.Hidden = true;
            }

            if (CheckColumn(ug, band, "KINDSOFPARAMS", ref clmn))
            {
                clmn.Hidden = true;
            }

            if (CheckColumn(ug, band, "KINDSOFPARAMS_STR", ref clmn))
            {
                clmn.Header.Caption = "Вид источника";
                clmn.Hidden = false;
                clmn.Header.VisiblePosition = 6;
                clmn.Width = 150;
            }

            if (CheckColumn(ug, band, "NAME", ref clmn))
            {
                clmn.Header.Caption = "Бюджет";
                clmn.Hidden = false;
            }

            if (CheckColumn(ug, band, "YEAR", ref clmn))
            {
                clmn.Header.Caption = "Год";
                clmn.Hidden = false;
            }

            if (CheckColumn(ug, band, "MONTH", ref clmn))
            {
                clmn.Hidden = true;
            }

            if (CheckColumn(ug, band, "MONTH_STR", ref clmn))
            {
                clmn.Header.Caption = "Месяц";
                clmn.Hidden = false;
                clmn.Header.VisiblePosition = 10;
            }

            if (CheckColumn(ug, band, "VARIANT", ref clmn))
            {
                clmn.Header.Caption = "Вариант";
                clmn.Hidden = false;
                clmn.Width = 150;
            }

            if (CheckColumn(ug, band, "QUARTER", ref clmn))
            {
                clmn.Header.Caption = "Квартал";
                clmn.Hidden = false;
            }

            if (CheckColumn(ug, band, "TERRITORY", ref clmn))
            {
                clmn.Header.Caption = "Территория";
                clmn.Hidden = false;
                clmn.Width = 300;
            }

            if (CheckColumn(ug, band, "DATASOURCENAME", ref clmn))
            {
                clmn.Hidden = true;
            }

            // LOCKED becomes a 16-pixel column with no caption. Auto-size is turned off so the
            // grid does not widen it again.
            if (CheckColumn(ug, band, "LOCKED", ref clmn))
            {
                clmn.Header.Caption = string.Empty;
                clmn.Header.VisiblePosition = 1;
                clmn.Width = 16;
                clmn.AutoSizeMode = ColumnAutoSizeMode.None;
            }
        }

        /// <summary>
        /// Fills the display strings from the numeric columns. Null or out-of-range codes leave the
        /// string column null.
        /// </summary>
        private void ConvertDataSourcesTablesColumns(DataSet ds)
        {
            DataTable dt = ds.Tables["DATASOURCES"];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                
                if (!row.IsNull("KINDSOFPARAMS"))
                {
                    int v = Convert.ToInt32(row["KINDSOFPARAMS"]);
                    // A kind code is used as an index into KindsOfParamsByNumber only when it is
                    // below the array's length.
                    if (v < KindsOfParamsByNumber.GetLength(0))
                    {
                        row["KINDSOFPARAMS_STR"] = KindsOfParamsByNumber[v];
                    }   
                }
                
                if (!row.IsNull("MONTH"))
                {
                    int m = Convert.ToInt32(row["MONTH"]);
                    // Months run from 1 to 12 but the array index starts at 0. For example, MONTH
                    // 3 reads MonthByNumber[2].
                    if (m >= 1 && m <= 12)
                    {
                        row["MONTH_STR"] = MonthByNumber[m - 1];
                    }   
                }
            }
        }

        /// <summary>
        /// STARTEDBY 0 means the scheduler started the run; any other value means a user did. A
        /// null STARTEDBY is treated as 0.
        /// </summary>
        private static void ConvertPumpHistoryTablesColumns(DataSet ds)
        {
            // Fills STARTEDBY_STR for every PUMPHISTORY row so the grid can show who started each
            // run as text.
            DataTable dt = ds.Tables["PUMPHISTORY"];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                
                // IsNull is tested first, and the || stops evaluation there, so Convert.ToInt32
                // never receives DBNull, which would throw.
                if (row.IsNull("STARTEDBY") || Convert.ToInt32(row["STARTEDBY"]) == 0)
                {
                    row["STARTEDBY_STR"] = "Планировшиком";
                }
                else
                {
                    row["STARTEDBY_STR"] = "Пользователем";
                }
            }
        }
    }
}
