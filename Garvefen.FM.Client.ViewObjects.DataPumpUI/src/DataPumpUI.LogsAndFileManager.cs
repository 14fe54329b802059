using System;
using System.IO;
using System.Windows.Forms;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Collections.Generic;

using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinToolbars;

using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Common.Forms;
using Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties;
using Resources = Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties.Resources;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;


namespace Garvefen.FM.Client.ViewObjects.DataPumpUI
{
    /// <summary>
    /// Вьюшка, отображающая закачку
    /// </summary>
    public partial class DataPumpUI : BaseViewObj
    {
        /// <summary>
        /// Настраивает грид для вывода истории закачки и источников данных
        /// </summary>
        /// <param name="ug">грид</param>
        /// <param name="ds">DataSet с данными</param>
        /// <param name="historyBand">индекс бэнда истории закачки</param>
        /// <param name="dataSourcesBand">индекс бэнда источников данных</param>
        private void MakeHistoryGrid(UltraGrid ug, DataSet ds, int historyBand, int dataSourcesBand)
        {
            // Column conversions run before binding, so the grid builds its bands and columns from
            // the converted schema rather than the raw one.
            ConvertPumpHistoryTablesColumns(ds);
            ConvertDataSourcesTablesColumns(ds);

            // Clearing the source first makes the grid drop the old band layout, so rebinding the
            // same DataSet rebuilds the bands instead of keeping stale ones.
            ug.DataSource = null;
            ug.DataSource = ds;

            // Band indexes are positions in the DataSet's relation hierarchy, so the same DataSet
            // shows history or sources first depending on which index the caller passes for each.
            CustomizePumpHistory(ug, historyBand);
            CustomizeDataSources(ug, dataSourcesBand);

            // бэнд закачек сортируем по убыванию ID
            UltraGridBand historyGridBand = ug.DisplayLayout.Bands[historyBand];
            historyGridBand.Header.Caption = "Закачки данных";
            historyGridBand.Header.Appearance.TextHAlign = HAlign.Left;
            historyGridBand.HeaderVisible = true;
            historyGridBand.Columns["ID"].SortIndicator = SortIndicator.Descending;
            // Adding to SortedColumns with descending = true is what sorts the rows; SortIndicator
            // above only sets the header arrow. The third argument false keeps this from being a
            // group-by column.
            historyGridBand.SortedColumns.Add("ID", true, false);

            // бэнд источников сортируем по возрастанию ID
            UltraGridBand sourcesGridBand = ug.DisplayLayout.Bands[dataSourcesBand];
            sourcesGridBand.Header.Caption = "Источники данных";
            sourcesGridBand.Header.Appearance.TextHAlign = HAlign.Left;
            sourcesGridBand.HeaderVisible = true;
            sourcesGridBand.Columns["ID"].SortIndicator = SortIndicator.Ascending;
            // Ascending sort, again not grouped by.
            sourcesGridBand.SortedColumns.Add("ID", false, false);

            // An empty result leaves ActiveRow unset, and later code reading the active history
            // row must handle that case.
            if (ug.Rows.Count > 0)
                ug.ActiveRow = ug.Rows[0];
        }

        /// <summary>
        /// Заполняет DataSet'ы закачек и источников данных данными из базы
        /// </summary>
        void FillHistoryDataSets()
        {
            // если ссылка на интерфейс закачки не определена то выходим
            // (закачка является производной от базового класса закачек)
            if (dataPumpProgress == null || pumpRegistryElement == null)
                return;

            // если история закачки уже загружена,то обновить информацию на кнопках
            // состояния и завершить загрузку данных, иначе загрузить data source
            if (pumpHistoryIsLoaded == true)
            {
                // The flag is set before loading starts, so a failed load is not retried on the
                // next tab switch. Only the state-dependent controls are refreshed then.
                SyncControlsByPumpState(dataPumpProgress.State);
                return;
            }
            else
                pumpHistoryIsLoaded = true;

            // StartOperation here is always paired with StopOperation in the finally block, even
            // if a query or grid setup throws.
            Workplace.OperationObj.Text = "Запрос данных истории закачки...";
            Workplace.OperationObj.StartOperation();
            try
            {
                // BeginUpdate suspends painting while both grids are rebound. Each call is matched
                // by EndUpdate in the finally block.
                dpv.ugPumpHistory.BeginUpdate();
                dpv.ugDataSources.BeginUpdate();

                // Row-activation handlers are detached while the grids are rebound, so setting
                // ActiveRow in MakeHistoryGrid does not trigger log or detail reloads halfway
                // through setup.
                dpv.ugPumpHistory.AfterRowActivate -= new EventHandler(ugPumpHistory_AfterRowActivate);
                dpv.ugDataSources.AfterRowActivate -= new EventHandler(ugDataSources_AfterRowActivate);

                // перед закачкой истории проверим существует ли таблица связи "историиДанных-источников"
                FillHistory2DataSourcesMapping();

                // инициализируем DS о истории закачки
                InitPumpHistoryDS();
                // кастомизируем Infragistics.Win.UltraWinGrid.UltraGrid
                // для вывода истории закачки в актуальном формате
                MakeHistoryGrid(dpv.ugPumpHistory, dsPumpHistory, 0, 1);

                // инициализируем DS источников данных
                InitDataSourcesDS();
                // получаем данные и выводим в Infragistics.Win.UltraWinGrid.UltraGrid
                MakeHistoryGrid(dpv.ugDataSources, dsDataSources, 1, 0);

                // не даем удалять данные выполнения если нет прав
                SetEnableDeleteDataForGrids(deletePumpEnabled);

                // Handlers are reattached only after both grids are ready. Removing first also
                // keeps repeated calls from subscribing twice.
                dpv.ugPumpHistory.AfterRowActivate += new EventHandler(ugPumpHistory_AfterRowActivate);
                dpv.ugDataSources.AfterRowActivate += new EventHandler(ugDataSources_AfterRowActivate);

                // Called directly because the activation in MakeHistoryGrid happened while the
                // handlers were detached.
                AfterGridRowActivate(dpv.ugPumpHistory, dsPumpHistory);
            }
            finally
            {
                // Runs on both success and failure. If an exception occurs before the handlers are
                // reattached, the grids are left without them.
                Workplace.OperationObj.StopOperation();

                dpv.ugPumpHistory.EndUpdate();
                dpv.ugDataSources.EndUpdate();
            }
        }

        /// <summary>
        /// Устанавливает текст в ultra label с инфомрацией по истории закачки
        /// </summary>
        /// <param name="text">текст</param>
        void SetHistoryInfoLabelText(string text)
        {
            // Kept as a single entry point so the history label can be changed in one place.
            SetLabelText(dpv.ulHistoryInfo, text);
        }

        /// <summary>
        /// Возвращает панель статус-бара с информацией о закачке, при отсутствии создает ее
        /// </summary>
        private UltraStatusPanel AddDataPumpInfoStatusBarPanel()
        {
            // Keys are compared case-insensitively, so an existing panel keyed in any letter case
            // is reused instead of a duplicate being added.
            foreach (UltraStatusPanel panel in Workplace.MainStatusBar.Panels)
            {
                if (String.Compare(panel.Key, "DataPumpInfo", true) == 0)
                    return panel;
            }

            // The panel is created once and then looked up by key. The status bar is shared by the
            // workplace, so the panel outlives this view.
            Workplace.MainStatusBar.Panels.Add("DataPumpInfo", PanelStyle.Text);
            return Workplace.MainStatusBar.Panels["DataPumpInfo"];
        }

        /// <summary>
        /// Выводит в статус-бар количество закачек
        /// </summary>
        private void SetPumpInfoText()
        {
            if (pumpRegistryElement == null)
                return;

            // Shows the number of loaded history records, e.g. "Закачек: 5" when
            // PumpHistoryCollection holds five entries.
            AddDataPumpInfoStatusBarPanel().Text = String.Format("Закачек: {0}",
                pumpRegistryElement.PumpHistoryCollection.Count);
        }

        /// <summary>
        /// Возвращает имя файла протокола для указанного модуля
        /// </summary>
        /// <param name="mt">тип модуля</param>
        private string GetProtocolFileName(ModulesTypes mt)
        {
            // Builds a base name plus a module suffix, e.g. identifier X and PumpData give
            // "Протокол_X_Закачка данных". Any module not listed gets the base name alone.
            string fileName = String.Format("Протокол_{0}", pumpRegistryElement.ProgramIdentifier);
            switch (mt)
            {
                case ModulesTypes.AssociateData:
                    return String.Format("{0}_Сопоставление данных", fileName);
                case ModulesTypes.PumpData:
                    return String.Format("{0}_Закачка данных", fileName);
                case ModulesTypes.DeleteData:
                    return String.Format("{0}_Удаление данных", fileName);
                case ModulesTypes.ProcessCube:
                    return String.Format("{0}_Расчет кубов", fileName);
                case ModulesTypes.ProcessDataMatches:
                    return String.Format("{0}_Обработка данных", fileName);
                case ModulesTypes.DataProperty:
                    return String.Format("{0}_Проверка данных", fileName);
                default:
                    return fileName;
            }
        }

        /// <summary>
        /// Формирует ограничение и параметры запроса протокола по закачке и источнику
        /// </summary>
        private void GetPumpLogConstraint(IDatabase db, int pumpID, int sourceID,
            ref string constraint, ref IDbDataParameter[] dbParams)
        {
            // Only positive IDs filter the log. Zero, or one positive ID paired with a zero, adds
            // no condition for that ID.
            if (pumpID > 0)
            {
                // Appends to the existing constraint, so callers are expected to pass an empty
                // string.
                constraint = constraint + "PumpHistoryID = ?";
                dbParams = new IDbDataParameter[] {
                    db.CreateParameter("PumpHistoryID", pumpID) };
            }

            if (sourceID > 0)
            {
                // Joins the two conditions when both IDs are positive, giving "PumpHistoryID = ?
                // and DataSourceID = ?".
                if (constraint != String.Empty)
                    constraint = constraint + " and ";
                constraint = constraint + "DataSourceID = ?";

                // Positional "?" parameters must follow the order of the conditions, so the
                // PumpHistoryID parameter is rebuilt first, followed by DataSourceID.
                if (dbParams != null)
                    dbParams = new IDbDataParameter[] {
                        db.CreateParameter("PumpHistoryID", pumpID),
                        db.CreateParameter("DataSourceID", sourceID) };
                else
                    dbParams = new IDbDataParameter[] {
                        db.CreateParameter("DataSourceID", sourceID) };
            }

            // When both IDs are negative, the earlier branches did not run, and this replaces
            // everything with an equality filter on the negative values.
            if (pumpID < 0 && sourceID < 0)
            {
                constraint = "PumpHistoryID = ? and DataSourceID = ?";
                dbParams = new IDbDataParameter[] {
                    db.CreateParameter("PumpHistoryID", pumpID),
                    db.CreateParameter("DataSourceID", sourceID) };
            }
        }

        /// <summary>
        /// Подключает или обновляет протокол указанного модуля
        /// </summary>
        private void RefreshPumpLog(Control ctrl, ModulesTypes mt, ref IInplaceProtocolView ipv,
            int pumpID, int sourceID, string batchID)
        {
            // The database object is disposed when the block ends, so the attach and refresh calls
            // must finish using the parameters inside it.
            using (IDatabase db = Workplace.ActiveScheme.SchemeDWH.DB)
            {
                string programIdentifier = pumpRegistryElement.ProgramIdentifier;
                string constraint = String.Empty;
                IDbDataParameter[] dbParams = null;

                if (mt == ModulesTypes.ProcessCube)
                {
                    // протокол расчета кубов фильтруется по пакету
                    if (batchID == String.Empty)
                    {
                        // A condition that is always false gives an empty cube log when there is
                        // no batch, instead of an unfiltered one.
                        constraint = "1 <> 1";
                        dbParams = new IDbDataParameter[0];
                    }
                    else
                    {
                        constraint = "BatchID = ?";
                        dbParams = new IDbDataParameter[] {
                            db.CreateParameter("BatchID", batchID, DbType.AnsiString) };
                    }
                }
                else
                {
                    GetPumpLogConstraint(db, pumpID, sourceID, ref constraint, ref dbParams);
                }

                // The first call attaches a protocol view to the control. Later calls reuse the
                // view through the ref field and only change its filter.
                if (ipv == null)
                {
                    ipv = Workplace.ProtocolsInplacer;
                    // With no protocol inplacer available, the field stays null and nothing is
                    // shown. The next call will try to attach again.
                    if (ipv == null)
                        return;
                    ipv.AttachViewObject(mt, ctrl, programIdentifier, constraint, dbParams);
                }
                else
                {
                    ipv.RefreshAttachData(programIdentifier, constraint, dbParams);
                }
            }
        }

        #region Создание параметров закачки

        /// <summary>
        /// создание элементов управления для параметров закачки
        /// </summary>
        void CreatePumpParams()
        {
            // если ссылка на интерфейс закачки не определена то выходим
            // (закачка является производной от базового класса закачек)
            if (dataPumpProgress == null || pumpRegistryElement == null)
                return;

            // Parameter controls are built only when the program has a configuration. An empty
            // config leaves both panels as they are.
            if (pumpRegistryElement.ProgramConfig != String.Empty)
            {
                string result = pumpParams.CreateControls(ref dpv.pGeneralPumpParams, ref dpv.pIndividualPumpParams,
                                                      pumpRegistryElement.ProgramConfig);
                // A non-empty result string is treated as an error message.
                if (result != String.Empty)
                    throw new Exception(result);

                // ширину групп параметров задаем по умолчанию
                dpv.scGeneralParams.SplitterDistance = 30;
                dpv.scIndividualParams.SplitterDistance = 30;
            }
        }

        /// <summary>
        /// Сохранение параметров закачки 
        /// </summary>
        void SavePumpParams()
        {
            if (pumpRegistryElement != null)
            {
                string progConfig = pumpRegistryElement.ProgramConfig;
                // SaveControls writes into a copy of the config, and the registry element is
                // updated only after both error checks pass.
                string result = pumpParams.SaveControls(dpv.pGeneralPumpParams, dpv.pIndividualPumpParams,
                                                      ref progConfig);
                if (result != String.Empty)
                    throw new Exception(result);
                // An empty config after a save counts as a failure, because assigning it would
                // wipe the stored parameters.
                if (progConfig == String.Empty)
                    throw new Exception("Ошибка при сохранении параметров закачки");

                pumpRegistryElement.ProgramConfig = progConfig;
            }
        }

        #endregion

        /// <summary>
        /// Отображает информацию о состоянии закачки
        /// </summary>
        void SetPumpTabInfoLabels()
        {
            if (dataPumpProgress == null)
                return;

            SetPumpInfoText();

            // Each stage is indexed by its process state. These labels show every stage comment
            // from the queue.
            SetLabelText(dpv.ulPreviewDataComment, pumpRegistryElement.StagesQueue[PumpProcessStates.predView].Comment);
            SetLabelText(dpv.ulPumpDataComment, pumpRegistryElement.StagesQueue[PumpProcessStates.pumpData].Comment);
            SetLabelText(dpv.ulProcessDataComment, pumpRegistryElement.StagesQueue[PumpProcessStates.processData].Comment);
            SetLabelText(dpv.ulAssociateDataComment, pumpRegistryElement.StagesQueue[PumpProcessStates.matchData].Comment);
            SetLabelText(dpv.ulProcessCubeComment, pumpRegistryElement.StagesQueue[PumpProcessStates.processCube].Comment);
            SetLabelText(dpv.ulCheckDataComment, pumpRegistryElement.StagesQueue[PumpProcessStates.checkData].Comment);
        }

        /// <summary>
        /// устанавливает видимость сообщений о правах пользователя
        /// </summary>
        void SetPermissionsMsg()
        {
            // сообщения для закачек
            if (!startPumpEnabled || !stopPumpEnabled)
            {
                // The outer check ensures at least one right is missing, so exactly one of these
                // three messages is set.
                if (!startPumpEnabled && !stopPumpEnabled)
                    SetLabelText(dpv.ulPumpRuleMsg, "Нет прав на запуск и прекращение закачки.");
                else if (!startPumpEnabled)
                    SetLabelText(dpv.ulPumpRuleMsg, "Нет прав на запуск закачки.");
                else if (!stopPumpEnabled)
                    SetLabelText(dpv.ulPumpRuleMsg, "Нет прав на прекращение закачки.");

                // The label is shown only if it ended up with text.
                if (dpv.ulPumpRuleMsg.Text != String.Empty)
                    SetLabelVisible(dpv.ulPumpRuleMsg, true);
            }
            else
            {
                SetLabelVisible(dpv.ulPumpRuleMsg, false);
            }

            // сообщения для закаченных данных
            if (!deletePumpEnabled)
            {
                // The history message depends only on the delete right.
                SetLabelVisible(dpv.ulHistoryMsg, true);
                SetLabelText(dpv.ulHistoryMsg, "Нет прав на удаление выполненных операций закачки.");
            }
            else
            {
                SetLabelVisible(dpv.ulHistoryMsg, false);
            }
        }

        #region Работа с вкладкой "Файловый менеджер"

        /// <summary>
        /// Задает необходимую ширину контролам с манагерах браузеров
        /// </summary>
        private void ResizeBrowsersControls()
        {
            // Leaves a 10-pixel margin so each caption text box fits inside its toolstrip.
            dpv.tstbLeftBrowserCaption.Width = dpv.tsLeftBrowserCaption.Width - 10;
            dpv.tstbRightBrowserCaption.Width = dpv.tsRightBrowserCaption.Width - 10;
        }
        /// <summary>
        /// инициализация проводника
        /// </summary>
        private void InitBrowsers()
        {
            // если ссылка на интерфейс закачки не определена то выходим
            // (закачка является производной от базового класса закачек)
            if (dataPumpProgress == null) return;

            // если путь к источникам данных не определен отображаем диск 'C:\'
            try
            {
                // Any failure to resolve the data sources path falls back to the system drive's root.
                LeftCurrentPath = GetDataSourcesUNCPath();
            }
            catch
            {
                LeftCurrentPath = FileManager.SystemDrive;
            }

            // The right browser always starts at the system drive's root.
            RightCurrentPath = FileManager.SystemDrive;

            // начальный режим отображения
            LeftBrowserViewMode = FolderViewMode.FVM_LIST;
            RightBrowserViewMode = FolderViewMode.FVM_LIST;

            // задаем необходимые ширины контролам в менеджерах браузеров
            ResizeBrowsersControls();
        }
        #endregion

        /// <summary>
        /// залить данные для активной вкладки
        /// </summary>
        /// <param name="activated"></param>
        private void SyncTabs(bool activated)
        {
            // если ссылка на интерфейс закачки не определена то выходим
            // (закачка является производной от базового класса закачек)
            if (pumpRegistryElement == null || dataPumpProgress == null)
                return;

            // сохранение при переключении вкладок
            if (!activated)
            {
                // на вкладке установки параметров закачки
                if (dpv.utcPumpControl.SelectedTab == dpv.utpcPumpParams.Tab)
                    SavePumpParams();
                // на вкладке установки расписания
                else if (dpv.utcPumpControl.SelectedTab == dpv.utpcSchedule.Tab)
                    SaveScheduleSettingsWithDialog();
                // On deactivation, unsaved changes are saved for the tab that was selected, and
                // the activation logic below is skipped.
                return;
            }
            // инициализация при активации
            else
            {
                // должен проверить права пользователя, запустит ли он закачку
                CheckPermissions();
                // выводим сообщения о правах пользователя
                SetPermissionsMsg();

                // для 'Предварительный просмотр' проверяем необходимость изменения
                // состояния разрешения/запрещения запуска
                if (dpv.utcPumpControl.SelectedTab == dpv.utpcPumpRuling.Tab)
                {
                    // Labels are refreshed before the controls are synced from the stage queue.
                    SetPumpTabInfoLabels();
                    SetControlsFromStagesQueue();
                }
                // для 'Файлового менеджера' найдем директорию источников данных и откроем
                else if (dpv.utcPumpControl.SelectedTab == dpv.utpcFileManager.Tab)
                {
                    InitBrowsers();
                }
                // для 'Выполненных операций'
                else if (dpv.utcPumpControl.SelectedTab == dpv.utpcExecutedOps.Tab)
                {
                    // History is loaded once; later calls only resync the state controls.
                    FillHistoryDataSets();
                }
                else if (dpv.utcPumpControl.SelectedTab == dpv.utpcLog.Tab)
                {
                    // Logs need the history grid's active row, so the history is loaded first.
                    FillHistoryDataSets();

                    // FillLogs returns early and clears the log grids when there is no history.
                    FillLogs();
                }
            }

            // закладка параметров закачки
            if (dpv.utcPumpControl.SelectedTab == dpv.utpcPumpParams.Tab)
            {
                // Entering the params tab rebuilds the controls and marks them unsaved, so leaving
                // the tab on a later activation saves them once.
                CreatePumpParams();
                pumpParamsSaved = false;
            }
            else if (pumpParamsSaved == false)
            {
                // Saves params left unsaved by an earlier visit to the params tab, then sets the
                // flag so this happens only once.
                SavePumpParams();
                pumpParamsSaved = true;
            }

            // закладка установки расписания
            if (dpv.utcPumpControl.SelectedTab == dpv.utpcSchedule.Tab)
            {
                // Same pattern as the params tab: load on entry, save once after leaving.
                LoadScheduleSettings();
                pumpScheduleSaved = false;
            }
            else if (pumpScheduleSaved == false)
            {
                SaveScheduleSettingsWithDialog();
                pumpScheduleSaved = true;
            }
        }

        #region Функции по загрузке лога закачки

        /// <summary>
        /// Для отображения протоколов в таблицах дополнительно
        /// условия WHERE задаются в форме {0} = {1} AND {2} = {3}, где
        /// {0} - 'PumpHistoryID', {1} - ID закачки, 
        /// {2} - 'DataSourceID', {3} - ID источника данных
        /// Для того, чтобы исключить появление фильтров в выборках,
        /// передавать ссылку на интерфейс нужно есллии он равен null
        /// </summary>
        /// <param name="pumpID">ID закачки</param>
        /// <param name="batchID">гуид пакетной загрузки</param>
        private void FillLogGrids(int pumpID, string batchID)
        {
            #region загружаем log.PumpData
            // A data source ID of -1 means no source filter is applied, because only positive IDs
            // add a condition.
            RefreshPumpLog(dpv.utpcPumpDataLog, ModulesTypes.PumpData,
                          ref ipvPumpData, pumpID, -1, batchID);
            #endregion

            #region загружаем log.ProcessData
            RefreshPumpLog(dpv.utpcProcessDataLog, ModulesTypes.ProcessDataMatches,
                          ref ipvProcessData, pumpID, -1, batchID);
            #endregion

            #region загружаем log.AssociateData
            RefreshPumpLog(dpv.utpcAssociateDataLog, ModulesTypes.AssociateData, 
                          ref ipvAssociateData, pumpID, -1, batchID);
            #endregion

            #region загружаем log.ProcessCube
            // Only the cube log uses batchID; the others filter by pumpID.
            RefreshPumpLog(dpv.utpcProcessCubeLog, ModulesTypes.ProcessCube, 
                          ref ipvProcessCube, pumpID, -1, batchID);
            #endregion

            #region загружаем log.CheckData
            RefreshPumpLog(dpv.utpcCheckDataLog, ModulesTypes.DataProperty,
                          ref ipvCheckData, pumpID, -1, batchID);
            #endregion

            #region загружаем log.DeleteData
            RefreshPumpLog(dpv.utpcDeleteDataLog, ModulesTypes.DeleteData, 
                          ref ipvDeleteData, pumpID, -1, batchID);
            #endregion

            #region загружаем log.Classifiers
            RefreshPumpLog(dpv.utpcClassifiers, ModulesTypes.Classifiers, 
                          ref ipvClassifiers, pumpID, -1, batchID);
            #endregion

            // The view caption is set after every log refresh.
            this.Workplace.ViewObjectCaption = pumpRegistryElement.Name;
        }

        /// <summary>
        /// Очищает протоколы от контролов
        /// </summary>
        private void ClearLogGrids()
        {
            // Removing the controls detaches the protocol views. The fields are nulled next, so
            // the next fill attaches fresh ones.
            dpv.utpcPumpDataLog.Controls.Clear();
            dpv.utpcProcessDataLog.Controls.Clear();
            dpv.utpcAssociateDataLog.Controls.Clear();
            dpv.utpcProcessCubeLog.Controls.Clear();
            dpv.utpcCheckDataLog.Controls.Clear();
            dpv.utpcDeleteDataLog.Controls.Clear();
            dpv.utpcClassifiers.Controls.Clear();

            ipvPumpData = null;
            ipvProcessData = null;
            ipvAssociateData = null;
            ipvProcessCube = null;
            ipvCheckData = null;
            ipvDeleteData = null;
            ipvClassifiers = null;
        }

        private void FillLogs()
        {
            // Set before the null check, so FillHistoryDataSets will not reload after this call
            // even when the method returns early.
            pumpHistoryIsLoaded = true;

            // если ссылка на интерфейс закачки не определена то выходим
            // (закачка является производной от базового класса закачек)
            if (dataPumpProgress == null) return;
            // если нет истории закачки, то созд. Dataset и устан. начальные занч.
            if (dsPumpHistory.Tables["PUMPHISTORY"].Rows.Count == 0)
            {
                ClearLogGrids();
                SetHistoryInfoLabelText("Нет данных истории закачки");
                return;
            }
            Workplace.OperationObj.Text = "Запрос данных протоколов...";
            Workplace.OperationObj.StartOperation();
            try
            {
                // Logs are loaded only when the history grid has an active row with an ID cell.
                if (dpv.ugPumpHistory.ActiveRow != null && dpv.ugPumpHistory.ActiveRow.Cells.Contains("ID"))
                {
                    // BATCHID is read as the cell's display text. An empty value makes the cube
                    // log show nothing.
                    int pumpID = Convert.ToInt32(dpv.ugPumpHistory.ActiveRow.Cells["ID"].Text);
                    string batchID = dpv.ugPumpHistory.ActiveRow.Cells["BATCHID"].Text;
                    // получаем строки по активной строке
                    FillLogGrids(pumpID, batchID);
                }
            }
            finally
            {
                Workplace.OperationObj.StopOperation();
            }
        }
        #endregion

        #region Функции работы со списком дисков

        /// <summary>
        /// Reading VolumeLabel can throw for drives that are not ready. The catch falls back to the
        /// drive name alone.
        /// </summary>
        private static string GetDriveCaption(DriveInfo drive)
        {
            try
            {
                switch (drive.DriveType)
                {
                    case DriveType.CDRom:
                        return String.Format("{0} [{1}]", drive.Name, "CD-ROM");

                    case DriveType.Removable:
                        // Drive A: is captioned as a 3.5" floppy, and other removable drives get a
                        // generic "removable" caption.
                        if (drive.Name == "A:\\")
                            return String.Format(@"{0} [{1}]", drive.Name, @"Диск 3.5""");
                        else
                            return String.Format("{0} [{1}]", drive.Name, "Съемный");

                    default:
                        return String.Format("{0} [{1}]", drive.Name, drive.VolumeLabel);
                }
            }
            catch
            {
                return String.Format("{0}", drive.Name);
            }
        }

        private static string GetRootPathFromDriveCaption(string driveCaption)
        {
            // Reverses GetDriveCaption: "C:\ [Label]" gives "C:\". A caption without a bracket is
            // returned trimmed and whole.
            return driveCaption.Split('[')[0].Trim();
        }

        private static void FillDisksList(ToolStripItemCollection collection)
        {
            collection.Clear();
            // Drives are enumerated on every call, so the list reflects drives present right now.
            DriveInfo[] drives = DriveInfo.GetDrives();
            foreach (DriveInfo dr in drives)
            {
                ToolStripMenuItem tsmi = new ToolStripMenuItem(GetDriveCaption(dr));
                // устанавливаем атрибуты меню соотвествующие типу диска
                tsmi.ImageTransparentColor = Color.Black;
                // Tag holds the root path, so the caption text does not have to be parsed.
                tsmi.Tag = dr.Name;
                switch (dr.DriveType)
                {
                    case DriveType.CDRom:
                        tsmi.Image = Resources.CD16;
                        break;

                    case DriveType.Removable:
                        if (dr.Name == "A:\\")
                            tsmi.Image = Resources.Floppy16;
                        else
                            tsmi.Image = Resources.CD16;
                        break;

                    case DriveType.Unknown:
                    case DriveType.Fixed:
                        tsmi.Image = Resources.Drive16;
                        break;

                    default:
                        tsmi.Image = Resources.SharedDrive16;
                        break;
                }

                collection.Add(tsmi);
            }
        }


        /// <summary>
        /// Инициализация списка локальных дисков для отображения 
        /// содержимого локальных дисков в браузерах
        /// </summary>
        private void InitDrivesBtnDropDown()
        {
            // The button caption always starts with C:, whichever drive is selected.
            DriveInfo diTemp = new DriveInfo(FileManager.SystemDrive);
            // левый браузер
            FillDisksList(dpv.tsbLeftDrives.DropDownItems);
            dpv.tsbLeftDrives.Text = GetDriveCaption(diTemp);

            // ... и правый
            FillDisksList(dpv.tsbRightDrives.DropDownItems);
            dpv.tsbRightDrives.Text = GetDriveCaption(diTemp);
        }
        #endregion

        #region for Browsers Toolbars
        /// <summary>
        /// Устновка состояния кнопок тулбара проводника. 
        /// Состояния кнопок зависит от состояния его соседа, который определяет будет ли
        /// активна кнопка-стрелка для перехода по папкам в другом браузере.
        /// Таким образом, мы всегда определяем состояние кнопки для конкретного браузера
        /// при переходе по папкам - т.е. проверяем наличие папки на которую ссылается
        /// будущее местоположение текущего браузера
        /// И для левого ...
        /// </summary>
        private void SetFileManagerLeftToolbarStatus()
        {
            // кнопка " Назад "
            dpv.tsbLeftBack.Enabled = LeftCurrentPathIndex > 0 ? true : false;

            // кнопка " Вперед "
            dpv.tsbLeftForward.Enabled = LeftCurrentPathIndex < leftPathsVisited.Count - 1 ? true : false;

            // кнопка " Вверх "
            dpv.tsbLeftUp.Enabled = Directory.GetParent(LeftCurrentPath) != null ? true : false;

        }

        /// <summary>
        /// ...и для правого Navigation'ом
        /// </summary>
        private void SetFileManagerRightToolbarStatus()
        {
            // кнопка " Назад "
            dpv.tsbRightBack.Enabled = RightCurrentPathIndex > 0 ? true : false;

            // кнопка " Вперед "
            dpv.tsbRightForward.Enabled = RightCurrentPathIndex < rightPathsVisited.Count - 1 ? true : false;

            // кнопка " Вверх "
            dpv.tsbRightUp.Enabled = Directory.GetParent(RightCurrentPath) != null ? true : false;

        }
        #endregion

        // функция возвращает строку в которой перечислены дни разделенные запятой
        string MakeWeekDaysInfo()
        {
            // Returns the indexes of checked items, used to look up each item's display value.
            List<int> lst = GetCheckedWeekDaysList();
            string strWeekDays = String.Empty;
            for (int i = 0; i < lst.Count; i++)
            {
                strWeekDays += dpv.uceWeekDay.Items[lst[i]].DataValue + ", ";
            }
            // Removes the trailing ", ". For example, items "пн" and "ср" give "пн, ср".
            return strWeekDays.Trim().Trim(',');
        }

        // функция возвращает строку в которой перечислены месяца разделенные запятой
        string MakeMonthsInfo()
        {
            List<int> lst = GetCheckedMonthsList(false);
            // With no month checked, the text reads only "числа", e.g. "5 числа".
            if (lst.Count == 0) return "числа";
            // All twelve months checked collapse to "каждого месяца".
            if (lst.Count == 12) return "каждого месяца";
            string strMonth = String.Empty;
            for (int i = 0; i < lst.Count; i++)
            {
                // DeclMonthByNumber is indexed by the values that GetCheckedMonthsList returns.
                strMonth += DeclMonthByNumber[lst[i]] + ", ";
            }
            return strMonth.Trim().Trim(',');
        }
        void MakeSchedulerInfo()
        {
            if (!scheduleEnabled)
            {
                SetLabelText(dpv.ulSchedulerInfo, "Расписание не установлено");
                return;
            }
            // Index order must match the items in the period combo: once, daily, weekly, monthly,
            // hourly.
            switch (dpv.uceSchedulePeriod.SelectedIndex)
            {
                case 0: // разовый запуск
                    SetLabelText(dpv.ulSchedulerInfo, string.Format("Закачка будет запущена в {0}, {1}",
                        dpv.udteScheduleStartTime.DateTime.ToShortTimeString(),
                        dpv.udteScheduleStartDate.DateTime.ToShortDateString()));
                    break;

                case 1: // по дням
                    if (dpv.nudScheduleByDay.Value == 1)
                        SetLabelText(dpv.ulSchedulerInfo, string.Format("Закачка будет запущена в {0}, ежедневно, начиная с {1}",
                        dpv.udteScheduleStartTime.DateTime.ToShortTimeString(),
                        dpv.udteScheduleStartDate.DateTime.ToShortDateString()));
                    else
                        SetLabelText(dpv.ulSchedulerInfo, string.Format("Закачка будет запущена в {0}, каждый {1} день, начиная с {2}",
                        dpv.udteScheduleStartTime.DateTime.ToShortTimeString(),
                            dpv.nudScheduleByDay.Value,
                        dpv.udteScheduleStartDate.DateTime.ToShortDateString()));
                    break;

                case 2: // по неделям
                    string strWeekDays = MakeWeekDaysInfo();
                    // The " по " prefix is added only when weekdays are checked, so no dangling
                    // word appears.
                    if (strWeekDays != String.Empty)
                        strWeekDays = " по " + strWeekDays;
                    if (dpv.nudScheduleByWeek.Value == 1)
                        SetLabelText(dpv.ulSchedulerInfo, string.Format("Закачка будет запущена в {0}, каждую неделю{1}, начиная с {2}",
                            dpv.udteScheduleStartTime.DateTime.ToShortTimeString(),
                            strWeekDays,
                            dpv.udteScheduleStartDate.DateTime.ToShortDateString()));
                    else
                        SetLabelText(dpv.ulSchedulerInfo, string.Format("Закачка будет запущена в {0}, каждую {1} неделю{2}, начиная с {3}",
                            dpv.udteScheduleStartTime.DateTime.ToShortTimeString(),
                            dpv.nudScheduleByWeek.Value,
                            strWeekDays,
                            dpv.udteScheduleStartDate.DateTime.ToShortDateString()));
                    break;

                case 3: // по месяцам
                    string months = MakeMonthsInfo();
                    string day = String.Empty;
                    // "числа" goes after the day number only when every month is selected, giving
                    // e.g. "5 числа каждого месяца".
                    if (months == "каждого месяца")
                        day = " числа";
                    if (dpv.rbMonthlyByDayNumbers.Checked)
                        SetLabelText(dpv.ulSchedulerInfo, string.Format("Закачка будет запущена в {0}, {1}{2} {3}, начиная с {4}",
                            dpv.udteScheduleStartTime.DateTime.ToShortTimeString(),
                            dpv.nudMonthlyByDays.Value,
                            day, months,
                            dpv.udteScheduleStartDate.DateTime.ToShortDateString()));
                    else
                        SetLabelText(dpv.ulSchedulerInfo, string.Format("Закачка будет запущена в {0}, {1} {2} {3}, начиная с {4}",
                            dpv.udteScheduleStartTime.DateTime.ToShortTimeString(),
                            dpv.uceWeekNumber.Value,
                            dpv.uceWeekDay.Value,
                            months,
                            dpv.udteScheduleStartDate.DateTime.ToShortDateString()));
                    break;

                case 4: // за часы
                    if (dpv.nudScheduleByHour.Value == 1)
                        SetLabelText(dpv.ulSchedulerInfo, string.Format("Закачка будет запущена в {0}, ежечасно, начиная с {1}",
                            dpv.udteScheduleStartTime.DateTime.ToShortTimeString(),
                            dpv.udteScheduleStartDate.DateTime.ToShortDateString()));
                    else
                        SetLabelText(dpv.ulSchedulerInfo, string.Format("Закачка будет запущена в {0}, каждый {1} час, начиная с {2}",
                            dpv.udteScheduleStartTime.DateTime.ToShortTimeString(),
                            dpv.nudScheduleByHour.Value,
                            dpv.udteScheduleStartDate.DateTime.ToShortDateString()));
                    break;
            }
        }
    }
}
