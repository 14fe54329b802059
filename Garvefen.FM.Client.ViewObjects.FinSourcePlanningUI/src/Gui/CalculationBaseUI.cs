/*
 * Shows stored calculation results for the financial-source planning screens in a read-only grid,
 * keyed by a CalcComment name that marks each saved result set. Initialize locks down editing and
 * fills a toolbar combo with the distinct names. Picking a name reloads the grid, and
 * GetActiveUpdater then loads only rows with that name. Calculation code pushes rows in through
 * ClearData, AddData and GetData. SaveData writes the whole table back under a name the user
 * picks, replacing any stored set with that name, while the navigation singleton supplies the
 * current variant and source.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Garvefen.FM.ServerLibrary;
using static Garvefen.FM.Client.Components.UltraGridEx;
using System.Data.OleDb;
// Mono has no OleDb: the parameters go to the server as the product's own descriptors.
using OleDbParameter = Garvefen.FM.Common.DbParameterDescriptor;
using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.BaseCls;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Forms;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui
{
    public class CalculationBaseUI : BaseClsUI
    {
        /// <summary>
        /// Built in Initialize from the active scheme, so it stays null until Initialize has run.
        /// </summary>
        internal FinSourcesRererencesUtils finSourcesRererencesUtils;
        /// <summary>
        /// Name of the result set on screen. Null or empty means no set is selected; then loading
        /// returns no rows and clearing targets rows whose CalcComment is null.
        /// </summary>
        protected string CalculationComent;
        /// <summary>
        /// Holds two images in this order: index 0 is the calculator icon and index 1 the Excel
        /// document icon. Magenta pixels render as transparent.
        /// </summary>
        protected ImageList il;
        /// <summary>Вариант навигации, для которого показаны результаты.</summary>
        protected int RefVariant;

        public CalculationBaseUI(IEntity entity) : base(entity, entity.ObjectKey + "_if")
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            finSourcesRererencesUtils = new FinSourcesRererencesUtils(Workplace.ActiveScheme);

            il = new ImageList();
            il.TransparentColor = System.Drawing.Color.Magenta;
            il.Images.Add((System.Drawing.Image)Resources.ru.calculator);
            il.Images.Add((System.Drawing.Image)Resources.ru.excelDocument);

            //Подписываемся на изменения варианта
            FinSourcePlanningNavigation.Instance.VariantChanged += ChangeVariant;

            //Скрываем все вкладки, кроме первой
            foreach (Infragistics.Win.UltraWinTabControl.UltraTab tab in vo.utcDataCls.Tabs)
            {
                // Only the first tab stays visible. The other tabs are hidden rather than removed,
                // so their indexes are kept.
                if (tab.Index != 0)
                    tab.Visible = false;
            }

            // Takes the navigation's current variant and source now; later changes arrive through
            // ChangeVariant.
            SetCurrentVariant(FinSourcePlanningNavigation.Instance.CurrentVariantID);
            clsClassType = ClassTypes.ctDataClassifier;

            //Выключаем редактирование. Все изменения производятся через вызов обработчиков
            vo.ugeCls.ServerFilterEnabled = false;
            // Import, adding and deleting are switched off. The save menu stays visible because
            // SaveData is how result sets get stored.
            vo.ugeCls.AllowImportFromXML = false;
            vo.ugeCls.AllowAddNewRecords = false;
            vo.ugeCls.AllowDeleteRows = false;
            vo.ugeCls.SaveMenuVisible = true;

            //Показываем панель группировки и убираем остальные панели
            vo.ugeCls.utmMain.Tools["ShowGroupBy"].SharedProps.Visible = false;

            // The group-by box is shown and ShowGroupBy performed here, while the ShowGroupBy tool
            // was hidden above so the user cannot switch the box off.
            vo.ugeCls.ugData.DisplayLayout.GroupByBox.Hidden = false;
            vo.ugeCls.PerfomAction("ShowGroupBy");

            // Toolbar 0 stays visible; the results combo is added to it below.
            vo.ugeCls.utmMain.Toolbars[1].Visible = false;
            vo.ugeCls.utmMain.Toolbars[2].Visible = false;

            //Удаление ненужных кнопок
            vo.ugeCls.utmMain.Tools["btnSearchText"].SharedProps.Visible = false;
            vo.ugeCls.utmMain.Tools["FirstRow"].SharedProps.Visible = false;
            vo.ugeCls.utmMain.Tools["LastRow"].SharedProps.Visible = false;
            vo.ugeCls.utmMain.Tools["NextRow"].SharedProps.Visible = false;
            vo.ugeCls.utmMain.Tools["PrevRow"].SharedProps.Visible = false;
            vo.ugeCls.utmMain.Tools["DeleteSelectedRows"].SharedProps.Visible = false;
            vo.ugeCls.utmMain.Tools["CopyRow"].SharedProps.Visible = false;
            vo.ugeCls.utmMain.Tools["PasteRow"].SharedProps.Visible = false;

            // Список сохраненных наборов результатов: выбор названия загружает набор.
            Infragistics.Win.UltraWinToolbars.ComboBoxTool results = new Infragistics.Win.UltraWinToolbars.ComboBoxTool("CalculationResults");
            // The connection is disposed as soon as the names have been read.
            using (IDatabase db = Workplace.ActiveScheme.SchemeDWH.DB)
                foreach (string comment in GetCommentsList(db))
                    results.ValueList.ValueListItems.Add(comment);
            vo.ugeCls.utmMain.Tools.Add(results);
            vo.ugeCls.utmMain.Toolbars[0].Tools.AddTool("CalculationResults");
            vo.ugeCls.utmMain.ToolValueChanged += delegate(object sender, Infragistics.Win.UltraWinToolbars.ToolEventArgs e)
            {
                // ToolValueChanged fires for every tool in the manager, so other keys are ignored.
                if (e.Tool.Key != "CalculationResults")
                    return;
                // GetActiveUpdater filters on CalculationComent, so it is set before Refresh. An
                // entry that came from a null CalcComment arrives as an empty string and selects
                // no rows.
                CalculationComent = Convert.ToString(results.Value);
                Refresh();
            };
        }

        #region Переопределения базовых классов
        /// <summary>
        /// The source is read from the navigation singleton rather than passed in, so variant and
        /// source are updated together.
        /// </summary>
        private void SetCurrentVariant(int refVariant)
        {
            CurrentDataSourceID = FinSourcePlanningNavigation.Instance.CurrentSourceID;
            RefVariant = refVariant;
        }

        /// <summary>
        /// After the user confirms, deletes on the server the rows of the selected result set, or
        /// those with a null CalcComment when none is selected, and then empties the local table.
        /// Integrity-violation and closed-variant errors are logged and shown in a message box; any
        /// other error is logged and rethrown.
        /// </summary>
        protected override void ugeCls_OnClearCurrentTable(object sender)
        {
            if (MessageBox.Show(Workplace.WindowHandle,
                                "Удалить все данные текущей таблицы?",
                                "Удаление данных",
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question) == DialogResult.Yes)
            {
                Workplace.OperationObj.Text = "Удаление данных текущей таблицы";
                Workplace.OperationObj.StartOperation();

                string event_text = string.Empty;

                try
                {
                    string strDelCondition = string.Empty;
                    int clearedCnt = 0;

                    // Single quotes are doubled so the name stays inside the SQL literal: a name
                    // a'b becomes where CalcComment = 'a''b'.
                    if (string.IsNullOrEmpty(this.CalculationComent))
                        strDelCondition = "where CalcComment is null";
                    else
                        strDelCondition = string.Format("where CalcComment = '{0}'", this.CalculationComent.Replace("'", "''"));

                    // The server filter parameter values go along as a positional array, or null
                    // when there are none.
                    ActiveDataObj.DeleteData(strDelCondition, true, ParametersListToValueArray(GetServerFilterParameters()));

                    // Clearing inside BeginLoadData/EndLoadData and then accepting changes leaves
                    // the table empty with no pending deletions, so a later save has nothing to
                    // send.
                    dsObjData.Tables[0].BeginLoadData();
                    dsObjData.Tables[0].Clear();
                    dsObjData.Tables[0].AcceptChanges();
                    dsObjData.Tables[0].EndLoadData();

                    // Switches the change indicators off to match the now unchanged table.
                    vo.ugeCls.BurnChangesDataButtons(false);

                    protocol.WriteEventIntoClassifierProtocol(ClassifiersEventKind.dteImport, ActiveDataObj.OlapName, -1, CurrentDataSourceID, (int)clsClassType, string.Format("{0} Удалено записей: {1}", event_text, clearedCnt));
                }
                catch (Exception e)
                {
                    protocol.WriteEventIntoClassifierProtocol(ClassifiersEventKind.dteImportError, FullCaption, -1, CurrentDataSourceID, (int)clsClassType, "Очистка данных закончилась с ошибками");
                    
                    // ORA-02292 is the Oracle child-record constraint error. The other text is the
                    // localized SQL Server message for the same DELETE conflict.
                    if (e.Message.Contains("ORA-02292") || e.Message.Contains("Конфликт инструкции DELETE с ограничением"))
                        MessageBox.Show(Workplace.WindowHandle, "Нарушено ограничение целостности. Обнаружена порожденная запись", "Удаление данных", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    else if (e.Message.Contains("ORA-20101"))
                        MessageBox.Show(Workplace.WindowHandle, "Вариант закрыт от изменений. Запись и изменение данных варианта запрещены", "Удаление данных", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    else
                        throw;
                }
                finally
                {
                    // Runs on every path, including the rethrow, so the progress indicator is
                    // always stopped.
                    CanDeactivate = true;
                    Workplace.OperationObj.StopOperation();
                }
            }
        }

        /// <summary>
        /// Copies the ParamValue of each filter parameter into an array in list order. A null list
        /// gives null and an empty list gives an empty array.
        /// </summary>
        private object[] ParametersListToValueArray(List<FilterParamInfo> parameters)
        {
            if (parameters == null)
                return null;
            else
            {
                object[] result = new object[parameters.Count];
                int i = 0;
                foreach (FilterParamInfo param in parameters)
                {
                    result[i] = param.ParamValue;
                    i++;
                }
                return result;
            }
        }

        public override void ugeCls_OnGridInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // The base layout is applied first, and the settings below then override it for the
            // first band.
            base.ugeCls_OnGridInitializeLayout(sender, e);

            //Перемещаем поле выбора варианта в начало грида
            e.Layout.Bands[0].Columns["RefYearDayUNV"].Header.VisiblePosition = 0;

            //Устанавливаем маску ввода на Год исходных показателей
            e.Layout.Bands[0].Columns["RefYearDayUNV"].MaskInput = "9999";

            //Запрещаем перемещение столбцов
            e.Layout.Override.AllowColMoving = AllowColMoving.NotAllowed;

            //Убираем возможность фильтрации по столбцам
            foreach (UltraGridColumn col in e.Layout.Bands[0].Columns)
            {
                // Applied to every column of the first band: no row filtering, no sort indicator
                // and the default editor style.
                col.AllowRowFiltering = DefaultableBoolean.False;
                col.SortIndicator = SortIndicator.Disabled;
                col.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Default;
            }
            // Set after the loop, which would otherwise clear it, so RefYearDayUNV is the only
            // column shown as sorted ascending.
            e.Layout.Bands[0].Columns["RefYearDayUNV"].SortIndicator = SortIndicator.Ascending;
        }

        /// <summary>
        /// Builds the load filter from the data-source filter plus the selected name and also
        /// returns it through filterStr. With source filter F and name Plan, the query is F and
        /// CalcComment = 'Plan'. With no name, the appended 1 = 2 is never true, so the updater
        /// loads no rows.
        /// </summary>
        protected override IDataUpdater GetActiveUpdater(int? parentID, out string filterStr)
        {
            if (!string.IsNullOrEmpty(CalculationComent))
                dataQuery = this.GetDataSourcesFilter() + string.Format(" and {0} = '{1}'", "CalcComment", CalculationComent.Replace("'", "''"));
            else
                dataQuery = this.GetDataSourcesFilter() + " and 1 = 2";

            filterStr = dataQuery;

            return ActiveDataObj.GetDataUpdater(dataQuery, null, null);
        }

        protected override void LoadData(object sender, EventArgs e)
        {
            base.LoadData(sender, e);

            // Card view is applied after the base load, one card row deep, with each card 150 wide
            // and 350 left for labels.
            vo.ugeCls.ugData.DisplayLayout.Bands[0].CardView = true;
            vo.ugeCls.ugData.DisplayLayout.Bands[0].CardSettings.Width = 150;
            vo.ugeCls.ugData.DisplayLayout.Bands[0].CardSettings.LabelWidth = 350;
            vo.ugeCls.ugData.DisplayLayout.Bands[0].CardSettings.MaxCardAreaRows = 1;

            (vo.ugeCls.utmMain.Tools["ID"] as Infragistics.Win.UltraWinToolbars.StateButtonTool).Checked = false;
        }

        /// <summary>
        /// Установка признака наличия задания на обработку
        /// </summary>
        /// <param name="row"></param>
        public override void SetTaskId(ref UltraGridRow row)
        {
            // The variant is read from the navigation at the moment the row is set, not from
            // RefVariant.
            base.SetTaskId(ref row);

            row.Cells["RefBrwVariant"].Value = FinSourcePlanningNavigation.Instance.CurrentVariantID;
            row.Cells["TaskID"].Value = -1;
        }

        /// <summary>
        /// Handler for the navigation's VariantChanged. It does not reload; it only lights the
        /// refresh button so the user reloads when ready.
        /// </summary>
        private void ChangeVariant(object sender, EventArgs e)
        {
            SetCurrentVariant(FinSourcePlanningNavigation.Instance.CurrentVariantID);
            //Включаем кнопку обновления данных
            vo.ugeCls.BurnRefreshDataButton(true);
        }

        /// <summary>
        /// Saves the whole table under a name the user picks. Server rows of the current source
        /// with that name are deleted first, then every row is inserted again with it. Returns false when nothing
        /// changed or the user cancels.
        /// </summary>
        public override bool SaveData(object sender, EventArgs e)
        {
            // Taken here only to detect whether anything changed; it is taken again below after
            // every row has been re-marked.
            DataSet dsChanges = dsObjData.GetChanges();

            if (dsChanges == null)
                return false;

            using (IDatabase db = Workplace.ActiveScheme.SchemeDWH.DB)
            {
                string comment = string.Empty;
                // Cancelling the name dialog returns false with nothing deleted on the server.
                if (!SelectCommentForm.ShowSaveCalcResultsForm(this.GetCommentsList(db), ref comment))
                    return false;

                // Here the name travels as a query parameter, unlike the quoted literal built in
                // GetActiveUpdater.
                IDbDataParameter[] parameters = new IDbDataParameter[1]
                {
                    new OleDbParameter("CalcComment", comment)
                };
                // Deleting before inserting leaves only one stored copy under each name in this source.
                db.ExecQuery(string.Format("delete from {0} where {1} and CalcComment = ?", ActiveDataObj.FullDBName, this.GetDataSourcesFilter()), QueryResultTypes.NonQuery, parameters);

                // The name's combo entry is removed now and added back after a successful save, so
                // the list holds it once and can select it.
                Infragistics.Win.ValueListItem item = (vo.ugeCls.utmMain.Tools["CalculationResults"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).ValueList.FindByDataValue(comment);
                if (item != null)
                    (vo.ugeCls.utmMain.Tools["CalculationResults"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).ValueList.ValueListItems.Remove(item);
                
                // SetAdded is only allowed on an unchanged row, hence AcceptChanges first.
                // Afterwards every row is an insert, so the whole table, not just the edits, is
                // written under the name.
                foreach (DataRow row in dsObjData.Tables[0].Rows)
                {
                    if (row.RowState != DataRowState.Added)
                    {
                        row.AcceptChanges();
                        row.SetAdded();
                    }
                    row["CalcComment"] = comment;
                }
                // Stored as the selected set, so later loads and clears target the name just
                // saved.
                this.CalculationComent = comment;
 
                using (IDataUpdater dataUpdater = GetActiveUpdater(null))
                {
                    //Сохранение изменений в таблице
                    dsChanges = dsObjData.GetChanges();

                    if (dsChanges != null)
                    {
                        Workplace.OperationObj.Text = "Сохранение изменений";
                        Workplace.OperationObj.StartOperation();
                        try
                        {
                            dataUpdater.Update(ref dsChanges);
                            // Accepting on the table, not on dsChanges, clears the Added state of
                            // the rows on screen.
                            dsObjData.Tables[0].AcceptChanges();

                            // Add returns the new item, which is then selected so the combo shows
                            // the saved name.
                            object val = (vo.ugeCls.utmMain.Tools["CalculationResults"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).ValueList.ValueListItems.Add(this.CalculationComent);
                            (vo.ugeCls.utmMain.Tools["CalculationResults"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedItem = val;

                            Workplace.OperationObj.StopOperation();
                        }
                        catch (Exception ex)
                        {
                            // The progress indicator is stopped before rethrowing. The new
                            // exception keeps the message and inner exception of the caught one.
                            Workplace.OperationObj.StopOperation();
                            throw new Exception(ex.Message, ex.InnerException);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reads every distinct CalcComment in the table across all sources and variants, in the
        /// order the database returns them. A null CalcComment becomes an empty string.
        /// </summary>
        private List<string> GetCommentsList(IDatabase db)
        {
            DataTable dt = (DataTable)db.ExecQuery(string.Format("select Distinct CalcComment from {0}", ActiveDataObj.FullDBName), QueryResultTypes.DataTable);
            List<string> result = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                result.Add(row[0].ToString());
            }
            return result;
        }
        #endregion

        #region Методы для посчета значений
        /// <summary>
        /// Clears only the local table; nothing changes on the server here.
        /// </summary>
        public virtual void ClearData()
        {
            dsObjData.Tables[0].Clear();
        }

        /// <summary>
        /// Returns the table the grid is bound to, so callers' edits change what the grid shows.
        /// </summary>
        public DataTable GetData()
        {
            return dsObjData.Tables[0];
        }

        /// <summary>
        /// Merges a row prepared by calculation code according to its RowState. Added rows are
        /// appended as a new row built from their values, and Modified rows overwrite the local row
        /// with the same ID. Unchanged, Deleted and Detached rows are ignored.
        /// </summary>
        public void AddData(DataRow row)
        {
            switch (row.RowState)
            {
                case DataRowState.Added:
                    dsObjData.Tables[0].Rows.Add(row.ItemArray);
                    // A new row without an ID is still appended, but no grid row is marked.
                    if (!row.IsNull("ID"))
                        vo.ugeCls.SetRowToStateByID(Convert.ToInt32(row["ID"]), vo.ugeCls.ugData.Rows, LocalRowState.lrsChanged);
                    vo.ugeCls.BurnChangesDataButtons(true);
                    break;
                case DataRowState.Modified:
                    // If no local row has that ID, nothing changes and the change buttons stay as
                    // they were.
                    DataRow[] foundRows = dsObjData.Tables[0].Select(string.Format("ID = {0}", row["ID"]));
                    if (foundRows != null && foundRows.Length > 0)
                    {
                        foundRows[0].ItemArray = row.ItemArray;
                        vo.ugeCls.SetRowToStateByID(Convert.ToInt32(row["ID"]), vo.ugeCls.ugData.Rows, LocalRowState.lrsModified);
                        vo.ugeCls.BurnChangesDataButtons(true);
                    }
                    break;
            }
        }
        #endregion
    }
}
