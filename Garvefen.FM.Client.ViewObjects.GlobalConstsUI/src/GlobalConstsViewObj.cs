using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinGrid;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Common.Forms;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.Client.ViewObjects.GlobalConstsUI.Properties;
using Garvefen.FM.Client.Workplace;
using Garvefen.FM.Client.Workplace.Gui;
using Garvefen.FM.ServerLibrary;
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;
using Resources = Garvefen.FM.Client.ViewObjects.GlobalConstsUI.Properties.Resources;

namespace Garvefen.FM.Client.ViewObjects.GlobalConstsUI
{
    /// <summary>
    /// ViewObj для коллекции глобальных констант
    /// </summary>
    public class GlobalConstsViewObj : BaseViewObj
    {
        /// <summary>
        /// Состояние грида
        /// </summary>
        private enum GridState
        {
            // Только чтение
            ReadOnly = 0,

            // Только редактирование
            EditOnly = 1,

            // Полный доступ
            ReadWrite = 2
        }

        /// <summary>
        /// Имя сущности с данными для просмотра страницей аудита
        /// </summary>
        private const string tableName = "GlobalConsts";

        /// <summary>
        /// ViewObj страницы с гридом
        /// </summary>
        private GlobalConstsView vo;

        /// <summary>
        /// Datatable с константами
        /// </summary>
        private DataTable constTable = new DataTable();

        /// <summary>
        /// Флаг, обозначающий возможность перехода на другую константу
        /// во время активной страницы
        /// </summary>
        private bool canGoToOthersConsts = true;

        /// <summary>
        /// Коллекция глобальных констант
        /// </summary>
        private IGlobalConstsCollection constCollection;

        /// <summary>
        /// Кэш параметров отображения колонок в гриде
        /// </summary>
        private Dictionary<string, GridColumnsStates> cashedColumnsSettings =
            new Dictionary<string, GridColumnsStates>();

        /// <summary>
        /// Текущий тип констант
        /// </summary>
        private GlobalConstsTypes currentConstsType;

        /// <summary>
        /// Признак того, что на активном UIElement находится строка грида
        /// </summary>
        private bool _activeUIElementIsRow;

        /// <summary>
        /// The key decides the constant kind once, and that kind is fixed for the life of this
        /// object; the grid layout cache, access rules and data loading all read it.
        /// </summary>
        public GlobalConstsViewObj(string key)
            : base(key)
        {
            // В поле CurrentConstType сохраняем значение перечисляемого типа, которое зависит
            // от текущего идентификатора страницы
            this.currentConstsType = GetGlobalConstsTypesFromName(key);

            // Устанавливаем заголовок ViewObj в зависимости от типа констант
            this.Caption = GlobalConstsNavigation.GetCaptionFromGlobalConstsTypes(this.currentConstsType);
        }

        #region Свойства ViewObj

        /// <summary>
        /// Иконка, которая будет отображаться в панели навигации (в гриде)
        /// </summary>
        public override Icon Icon
        {
            get
            {
                return Icon.FromHandle(Resources.consts_161.GetHicon());
            }
        }

        /// <summary>
        /// Иконка, которая будет отображаться в классическом меню (16*16)
        /// </summary>
        public override Image TypeImage16
        {
            get
            {
                return Resources.consts_161;
            }
        }

        /// <summary>
        /// Иконка, которая будет отображаться в классическом меню (24*24)
        /// </summary>
        public override Image TypeImage24
        {
            get
            {
                return Resources.consts_241;
            }
        }
        #endregion

        protected override void SetViewCtrl()
        {
            fViewCtrl = new GlobalConstsView();
            vo = (GlobalConstsView)fViewCtrl;
        }

        #region Инициализация GlobalConstsViewObj

        /// <summary>
        /// Инициализация 
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            (vo as Control).Text = this.Caption;

            // Владельцем событий OnGridInitialize и OnGetGridColumnsState
            // устанавливаем данный ViewObj, так как в нем хранится одна схема отображения
            // грида для всех трех активных страниц
            vo.uexConsts.OnGetGridColumnsState += uexConsts_OnGetGridColumnsState;
            vo.uexConsts.OnSaveChanges += uexConsts_OnSaveChanges;
            vo.uexConsts.OnCancelChanges += uexConsts_OnCancelChanges;
            vo.uexConsts.OnAfterRowInsert += uexConsts_OnAfterRowInsert;
            vo.uexConsts.OnRefreshData += uexConsts_OnRefreshData;
            vo.uexConsts.OnGridInitializeLayout += uexConsts_OnGridInitializeLayout;
            vo.uexConsts.OnLoadFromXML += uexConsts_OnLoadFromXML;
            vo.uexConsts.OnLoadFromExcel += uexConsts_OnLoadFromExcel;
            vo.uexConsts.OnSaveToXML += uexConsts_OnSaveToXML;
            vo.uexConsts.OnSaveToExcel += uexConsts_OnSaveToExcel;
            vo.uexConsts.OnMouseEnterGridElement += uexConsts_OnMouseEnterGridElement;
            vo.uexConsts.OnMouseLeaveGridElement += uexConsts_OnMouseLeaveGridElement;
            vo.uexConsts.OnClearCurrentTable += uexConsts_OnClearCurrentTable;

            IGlobalConstsManager globalConstsManager = this.Workplace.ActiveScheme.GlobalConstsManager;

            // This is the display name of the grid's single band level.
            vo.uexConsts.SingleBandLevelName = "Константа";

            // Коллекция глобальных констант
            constCollection = globalConstsManager.Consts;

            vo.cmsAudit.ItemClicked += cmsAudit_ItemClicked;

            // Обработчик событий для контекстного меню по нажатию правой кнопкой мыши
            (vo.uexConsts.ugData as Control).MouseClick += ugData_MouseClick;
        }

        #endregion

        #region Обработчики событий грида (UI)

        /// <summary>
        /// Возникает при нажатии на кнопку мыши, находящегося на гриде
        /// Если это правая кнопка мыши, то отображается контекстное меню с доступом к аудиту
        /// </summary>
        private void ugData_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && _activeUIElementIsRow)
            {
                // The audit menu opens only on a right-click over a row selector. The flag is set
                // by uexConsts_OnMouseEnterGridElement.
                vo.cmsAudit.Show((vo.uexConsts.ugData as Control).PointToScreen(e.Location));
            }
        }

        /// <summary>
        /// Возникает при выборе любого пункта меню
        /// </summary>
        private void cmsAudit_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Если аудит
            if (e.ClickedItem.Name == "аудитToolStripMenuItem")
            {
                // Скрываем контекстное меню
                vo.cmsAudit.Hide();

                // Вызываем отображение формы с данными аудита
                FormAudit.ShowAudit(Workplace, tableName, (WorkplaceSingleton.Workplace.ActiveContent as BaseViewObj).Caption,
                                    UltraGridHelper.GetActiveID(vo.uexConsts.ugData), AuditShowObjects.AuditOnly);
            }
        }

        /// <summary>
        /// Возникает при покидании курсором элемента интерфейса нашего грида
        /// </summary>
        private void uexConsts_OnMouseLeaveGridElement(object sender, UIElementEventArgs e)
        {
        }

        /// <summary>
        /// Возникает при входе курсора в элемент интерфейса нашего грида
        /// </summary>
        /// <remarks>
        /// В данный момент обработчик необходим для обработки нажатия в правой части заголовка нашего грида
        /// </remarks>
        private void uexConsts_OnMouseEnterGridElement(object sender, UIElementEventArgs e)
        {
            // Получаем грид
            UltraGrid g = (UltraGrid)sender;
            // Это строка?
            _activeUIElementIsRow = e.Element is RowSelectorUIElement;

            // Если активный элемент - это строка и грид не получил фокус, то
            // грид получает фокус, если его не получил раньше
            if (_activeUIElementIsRow && !g.Focused)
            {
                // The grid takes focus when the pointer enters a row selector, so a right-click
                // acts on this grid.
                g.Focus();
            }
        }

        /// <summary>
        /// Обработка события, возникающего перед сменой активного элемента навигации
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uebNavi_ActiveItemChanging(object sender, CancelableItemEventArgs e)
        {
            // GetChanges returns null when the table has no added, modified or deleted rows. In
            // that case the move goes ahead without a prompt, unless an earlier failed save left
            // canGoToOthersConsts false.
            if (constTable.GetChanges() != null)
            {
                if (MessageBox.Show("Данные были изменены. Сохранить изменения?", "Информационное сообщение",
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    uexConsts_OnSaveChanges(null);
                }
                else
                {
                    uexConsts_OnCancelChanges(null);
                    // Cancelling always allows the move, even after an earlier failed save cleared
                    // the flag.
                    canGoToOthersConsts = true;
                }
            }
            // When the user chose Yes, the move depends on whether the save passed validation.
            // uexConsts_OnSaveChanges sets the flag.
            e.Cancel = !canGoToOthersConsts;
        }

        #endregion

        #region Обработчики событий грида (Data)

        /// <summary>
        /// Обработка события OnRefreshData компонента UltraExplorer
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        private bool uexConsts_OnRefreshData(object sender)
        {
            constCollection.GetData(currentConstsType, ref constTable);
            vo.uexConsts.DataSource = constTable;
            return true;
        }

        /// <summary>
        /// Обработчик события OnClearCurrentTable компонента UltraExplorer
        /// </summary>
        private void uexConsts_OnClearCurrentTable(object sender)
        {
            if (MessageBox.Show("Удалить все данные текущей таблицы?", "Удаление данных", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Grid events are switched off while rows are deleted one by one, so no per-row
                // handlers fire. The finally block turns them back on even if saving throws.
                vo.uexConsts.ugData.EventManager.SetEnabled(EventGroups.AllEvents, false);
                try
                {
                    // Pending edits are dropped first, so the save that follows sends only these
                    // deletions and no half-edited values.
                    constTable.RejectChanges();
                    for (int i = vo.uexConsts.ugData.Rows.Count - 1; i >= 0; i--)
                    {
                        UltraGridRow row = vo.uexConsts.ugData.Rows[i];
                        // Only rows that pass the current filter are deleted, so a filtered grid
                        // is cleared only in part.
                        if (!row.IsFilteredOut)
                            row.Delete(false);
                    }
                    uexConsts_OnSaveChanges(null);
                    // Сбрасываем флаг наличия изменений данных (на случай, если грид был пуст)
                    vo.uexConsts.BurnChangesDataButtons(false);
                }
                finally
                {
                    vo.uexConsts.ugData.EventManager.SetEnabled(EventGroups.AllEvents, true);
                }
            }
        }

        /// <summary>
        /// Создает DataSet со схемой DataTable для Excel-дополнителей Import/Export
        /// </summary>
        /// <param name="getData">флаг, указывающий на необходимость брать данные из
        /// таблицы с константами</param>
        private DataSet CreateDataSet(bool getData)
        {
            // Создаем новый DataSet
            DataSet ds = new DataSet("GlobalConstsDataSet");
            // Создаем DataTable с наименованием, используемым Excel-дополнителями
            DataTable dt = new DataTable("GlobalConstsDataTable");

            // Задаем схему экспорта в соответствии со схемой константы
            foreach (DataColumn dc in constTable.Columns)
            {
                // Column names are upper-cased for the import and export schema. For example,
                // "Name" becomes "NAME", which matches the upper-case names that CopyImportedTable
                // and the grid use.
                dt.Columns.Add(dc.ColumnName.ToUpper());
            }

            // Копируем данные из глобального DataTable, если требуется
            if (getData)
            {
                DataTableHelper.CopyDataTable(constTable, ref dt);
            }

            // Добавляем Datatable  в набор данных
            ds.Tables.Add(dt);

            return ds;
        }

        /// <summary>
        /// Обработчик события OnSaveToExcel компонента UltraExplorer
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        private bool uexConsts_OnSaveToExcel(object sender)
        {
            // Заголовок для сохранения
            string saveTitle = string.Format("{0} константы", Caption);

            //создаем DataSet для работы с ним
            DataSet exportDataSet = CreateDataSet(true);

            //Сохраняем данные на диск
            ExcelExportImportHelper.ExportDataToExcel(exportDataSet, uexConsts_OnGetGridColumnsState(null), saveTitle,
                                                      Workplace, false, true);

            return true;
        }

        /// <summary>
        /// Обработчик события OnSaveToXML компонента UltraExplorer
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        private bool uexConsts_OnSaveToXML(object sender)
        {
            // Заголовок для сохранения
            string saveTitle = string.Format("{0} константы", Caption);

            //создаем DataSet для работы с ним
            DataSet exportDataSet = CreateDataSet(true);

            //Сохраняем данные на диск
            ExportImportHelper.SaveToXML(exportDataSet, saveTitle);

            return true;
        }

        /// <summary>
        /// Обработчик события OnLoadFromExcel компонента UltraExplorer
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        private bool uexConsts_OnLoadFromExcel(object sender)
        {
            // Заголовок для сохранения
            string loadTitle = string.Format("{0} константы", Caption);
            bool result = false;

            // Осуществляем загрузку
            if (ExportImportHelper.GetFileName(loadTitle, ExportImportHelper.fileExtensions.Excel, false, ref loadTitle))
            {
                //создаем DataSet для работы с ним
                DataSet importDataSet = CreateDataSet(false);
                result = ExcelExportImportHelper.ImportFromExcel(importDataSet, string.Empty, string.Empty,
                                                                 uexConsts_OnGetGridColumnsState(null), false,
                                                                 true, loadTitle, Workplace, tableName);

                // The imported rows are copied into constTable even when the import result is
                // false, because only the CopyImportedTable call below depends on the file dialog.
                CopyImportedTable(importDataSet.Tables[0]);
            }

            return result;
        }

        /// <summary>
        /// Обработчик события OnLoadFromXML компонента UltraExplorer
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        private bool uexConsts_OnLoadFromXML(object sender)
        {
            // Заголовок для сохранения
            string loadTitle = string.Format("{0} константы", Caption);
            bool result = false;

            if (ExportImportHelper.GetFileName(loadTitle, ExportImportHelper.fileExtensions.XML, false,
                                               ref loadTitle))
            {
                // Осуществляем загрузку
                //создаем DataSet для работы с ним
                DataSet importDataSet = CreateDataSet(false);

                result = ExportImportHelper.LoadFromXML(importDataSet, string.Empty, string.Empty, false,
                                                        tableName, Workplace, loadTitle);

                CopyImportedTable(importDataSet.Tables[0]);
            }

            return result;
        }

        /// <summary>
        /// Копируем данные из импортированной таблицы в таблицу с константами
        /// </summary>
        /// <param name="importedTable">Импортированная таблица с константами</param>
        private void CopyImportedTable(DataTable importedTable)
        {
            foreach (DataRow dr in importedTable.Rows)
            {
                // Устанавливаем ID константы в соответствии с типом таблицы и типом констант
                dr["CONSTTYPE"] = (int)currentConstsType;
                // Если добавляем пользовательскую константу, а ее идентификатор уже есть в
                // коллекции - ставим идентификатор в соответствии с ИД константы в нашей логике
                if (currentConstsType == GlobalConstsTypes.Custom &&
                    constCollection.ContainsKey(dr["NAME"].ToString()))
                {
                    dr["ID"] = constCollection.GetGeneratorValue();
                    dr["NAME"] = string.Format("Const_{0}", dr["ID"]);
                }
            }
            // Imported rows are added to the pending changes of constTable and are not saved until
            // the user saves.
            DataTableHelper.CopyDataTable(importedTable, ref constTable);
        }

        /// <summary>
        /// Обработчик события OnGridInitializeLayout компонента UltraExplorer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uexConsts_OnGridInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            ValueList valueList = null;

            // CONSTCATEGORY
            if (!vo.uexConsts.ugData.DisplayLayout.ValueLists.Exists("ConstCategory"))
            {
                valueList = vo.uexConsts.ugData.DisplayLayout.ValueLists.Add("ConstCategory");
                ValueListItem valueListItem = valueList.ValueListItems.Add("item0");
                valueListItem.DisplayText = "Администрирование (0)";
                // The stored values 0 to 2 are what the CONSTCATEGORY column holds. On save they
                // are cast to GlobalConstCategories.
                valueListItem.DataValue = 0;
                valueListItem = valueList.ValueListItems.Add("item1");
                valueListItem.DisplayText = "Мониторинг, анализ, прогноз и планирование (1)";
                valueListItem.DataValue = 1;
                valueListItem = valueList.ValueListItems.Add("item2");
                valueListItem.DisplayText = "Региональные настройки (2)";
                valueListItem.DataValue = 2;
            }
            else
                valueList = vo.uexConsts.ugData.DisplayLayout.ValueLists["ConstCategory"];
            vo.uexConsts.ugData.DisplayLayout.Bands[0].Columns["CONSTCATEGORY"].ValueList = valueList;
            vo.uexConsts.ugData.DisplayLayout.Bands[0].Columns["CONSTCATEGORY"].ButtonDisplayStyle =
                ButtonDisplayStyle.Always;

            // CONSTVALUETYPE
            if (!vo.uexConsts.ugData.DisplayLayout.ValueLists.Exists("ConstValueType"))
            {
                valueList = vo.uexConsts.ugData.DisplayLayout.ValueLists.Add("ConstValueType");
                // The stored values 0 to 6 are cast to DataAttributeTypes in CheckConstsValues and
                // on save, so their order must match that enum.
                ValueListItem valueListItem = valueList.ValueListItems.Add("item0");
                valueListItem.DisplayText = "Целый (0)";
                valueListItem.DataValue = 0;
                valueListItem = valueList.ValueListItems.Add("item1");
                valueListItem.DisplayText = "Вещественный (1)";
                valueListItem.DataValue = 1;
                valueListItem = valueList.ValueListItems.Add("item2");
                valueListItem.DisplayText = "Символьный (2)";
                valueListItem.DataValue = 2;
                valueListItem = valueList.ValueListItems.Add("item3");
                valueListItem.DisplayText = "Строковый (3)";
                valueListItem.DataValue = 3;
                valueListItem = valueList.ValueListItems.Add("item4");
                valueListItem.DisplayText = "Логический (4)";
                valueListItem.DataValue = 4;
                valueListItem = valueList.ValueListItems.Add("item5");
                valueListItem.DisplayText = "Дата (5)";
                valueListItem.DataValue = 5;
                valueListItem = valueList.ValueListItems.Add("item6");
                valueListItem.DisplayText = "Дата и время (6)";
                valueListItem.DataValue = 6;
            }
            else
                valueList = vo.uexConsts.ugData.DisplayLayout.ValueLists["ConstValueType"];
            vo.uexConsts.ugData.DisplayLayout.Bands[0].Columns["CONSTVALUETYPE"].ValueList = valueList;
            vo.uexConsts.ugData.DisplayLayout.Bands[0].Columns["CONSTVALUETYPE"].ButtonDisplayStyle =
                ButtonDisplayStyle.Always;
        }

        /// <summary>
        /// Обработчик события OnAfterRowInsert компонента UltraExplorer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="row"></param>
        private void uexConsts_OnAfterRowInsert(object sender, UltraGridRow row)
        {
            // В колонку "CONSTTYPE" (тип константы) необходимо вставить значение индекса 
            // в соответствии с типом отображаемых константы, чтобы запись о
            // вновь вводимой константе была добавлена в соответствующую таблицу
            row.Cells["CONSTTYPE"].Value = (int)currentConstsType;
            // В колонку ID вставляется значение, которое равно следующему
            int generatorValue = constCollection.GetGeneratorValue();
            row.Cells["ID"].Value = generatorValue;
            // А в колонку NAME вставляется строка, которая соответствует
            // неуникальному имени, соответствующему логике работы с классом
            // In_GlobalConstsCollection.
            string nameValue = string.Format("Const_{0}", generatorValue);
            row.Cells["NAME"].Value = nameValue;
        }

        #endregion

        /// <summary>
        /// Устанавливает схему отображения данных и доступ с гриду
        /// </summary>
        private void SetGridState(GridState gridState)
        {
            // ReadOnly and EditOnly differ only in AllowEditRows. Import from Excel has no switch
            // here, so only XML import is blocked.
            switch (gridState)
            {
                case GridState.ReadOnly:
                    vo.uexConsts.AllowAddNewRecords = false;
                    vo.uexConsts.AllowClearTable = false;
                    vo.uexConsts.AllowDeleteRows = false;
                    vo.uexConsts.AllowImportFromXML = false;
                    vo.uexConsts.AllowEditRows = false;
                    break;
                case GridState.EditOnly:
                    vo.uexConsts.AllowAddNewRecords = false;
                    vo.uexConsts.AllowClearTable = false;
                    vo.uexConsts.AllowDeleteRows = false;
                    vo.uexConsts.AllowImportFromXML = false;
                    vo.uexConsts.AllowEditRows = true;
                    break;
                case GridState.ReadWrite:
                    vo.uexConsts.AllowAddNewRecords = true;
                    vo.uexConsts.AllowClearTable = true;
                    vo.uexConsts.AllowDeleteRows = true;
                    vo.uexConsts.AllowImportFromXML = true;
                    vo.uexConsts.AllowEditRows = true;
                    break;
            }
        }

        /// <summary>
        /// Загружает динамическую информацию
        /// </summary>
        internal void LoadData()
        {
            // Устанавливаем состояния для полей ввода (блокируем определенные значения
            // для констант установленного типа) загружаем значения для комбобоксов
            switch (currentConstsType)
            {
                // Configuration constants are read-only outside developer mode.
                case GlobalConstsTypes.Configuration:
                    if (Workplace.IsDeveloperMode)
                    {
                        SetGridState(GridState.ReadWrite);
                    }
                    else
                    {
                        SetGridState(GridState.ReadOnly);
                    }
                    Workplace.ViewObjectCaption = "Конфигурационные константы (0)";
                    break;
                // Configurable constants can be edited outside developer mode but not added,
                // deleted or cleared.
                case GlobalConstsTypes.Configurable:
                    if (Workplace.IsDeveloperMode)
                    {
                        SetGridState(GridState.ReadWrite);
                    }
                    else
                    {
                        SetGridState(GridState.EditOnly);
                    }
                    Workplace.ViewObjectCaption = "Настраиваемые константы (1)";
                    break;
                // User-defined constants always get full access, whatever the mode.
                case GlobalConstsTypes.Custom:
                    SetGridState(GridState.ReadWrite);
                    Workplace.ViewObjectCaption = "Пользовательские константы (2)";
                    break;
            }

            // The as cast gives null when the active content is not a BaseViewObj, and then
            // reading Caption throws.
            if (WorkplaceSingleton.Workplace.ActiveContent != null)
            {
                vo.uexConsts.SaveLoadFileName = (WorkplaceSingleton.Workplace.ActiveContent as BaseViewObj).Caption;
            }
            
            // The table is passed by ref, so GetData may replace the instance. The grid is
            // therefore rebound to constTable after every load.
            constCollection.GetData(currentConstsType, ref constTable);
            vo.uexConsts.DataSource = constTable;
        }

        #region Проверка корректности введеных данных

        /// <summary>
        /// Проверяет корректность значений констант в гриде
        /// </summary>
        private bool CheckConstsValues(ref StringBuilder errors)
        {
            DataAttributeTypes constValueType;
            foreach (DataRow row in constTable.Rows)
            {
                // Проверяем только новые записи и записи, помеченные на изменения
                if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
                {
                    try
                    {
                        // Any failure while converting a value, including a missing type or a bad
                        // cast, is caught below and reported as a format error for that row.
                        constValueType = (DataAttributeTypes)Convert.ToInt32(row["CONSTVALUETYPE"]);
                        switch (constValueType)
                        {
                            case DataAttributeTypes.dtInteger:
                                {
                                    Convert.ToInt64(row["VALUE"]);
                                    break;
                                }
                            case DataAttributeTypes.dtFloat:
                                {
                                    Convert.ToDouble(row["VALUE"]);
                                    break;
                                }
                            case DataAttributeTypes.dtChar:
                                {
                                    Convert.ToChar(row["VALUE"]);
                                    break;
                                }
                            case DataAttributeTypes.dtString:
                                {
                                    Convert.ToString(row["VALUE"]);
                                    break;
                                }
                            case DataAttributeTypes.dtBoolean:
                                {
                                    // A boolean must be stored as the integer 0 or 1. Text such as
                                    // "true" fails Convert.ToInt32, and 2 is rejected on purpose.
                                    if (Convert.ToInt32(row["VALUE"]) != 0 && Convert.ToInt32(row["VALUE"]) != 1)
                                    {
                                        throw new Exception();
                                    }
                                    break;
                                }
                            case DataAttributeTypes.dtDate:
                            case DataAttributeTypes.dtDateTime:
                                {
                                    Convert.ToDateTime(row["VALUE"]);
                                    break;
                                }
                        }

                    }
                    catch
                    {
                        errors.AppendLine(string.Format("Ошибка при сохранении записи ID = {0} '{1}': " +
                                                        "Константа имеет значение, не соответствующее формату",
                                                        row["ID"], row["CAPTION"]));
                    }
                }
            }
            // The result is false if the buffer already held errors from an earlier check, not
            // only from this one.
            return errors.Length == 0;
        }


        /// <summary>
        /// Проверяет идентификаторы констант в гриде
        /// </summary>
        /// <param name="errors"></param>
        /// <returns></returns>
        private bool CheckIdentifiers(ref StringBuilder errors)
        {
            // Английский алфавит раскладывается в массив строк
            // вида ['A','B','C'...] с ячейками длины 1
            List<string> englishAlphabetArray = new List<string>();
            // Together with the digits and the underscore added below, this makes the set of 37
            // one-character strings allowed in a name.
            for (char i = 'A'; // Представление строки "ABCDEFGHIJKLMNOPQRSTUVWXYZ"
                 i <= 'Z'; // в массиве char = ['A','B','C'..'Z']
                 i++)
            {
                englishAlphabetArray.Add(i.ToString());
            }
            // Цифры от 0 до 9
            for (int numberValue = 0; numberValue <= 9; numberValue++)
            {
                englishAlphabetArray.Add(numberValue.ToString());
            }
            // Символ подчеркивания
            englishAlphabetArray.Add("_");
            // Проверяем на соответствие условию (только английские буквы, цифры и символ подчеркивания)
            foreach (DataRow row in constTable.Rows)
            {
                if (row.RowState == DataRowState.Modified || row.RowState == DataRowState.Added)
                {
                    // Получаем идентификатор
                    string constIdentifier = row["NAME"].ToString();
                    // Проверяем каждый символ строки на соотвествие условию
                    foreach (char c in constIdentifier)
                    {
                        // Each character is upper-cased before the lookup, so lower-case letters
                        // are accepted too. Non-Latin letters are not in the set.
                        if (!englishAlphabetArray.Contains(c.ToString().ToUpper()))
                        {
                            errors.AppendLine(string.Format("Ошибка при сохранении записи ID = {0} '{1}': " +
                                                            "Идентификатор '{2}' константы содержит недопустимые символы " +
                                                            "(разрешены английские буквы, цифры и символ подчеркивания)",
                                                            row["ID"], row["CAPTION"], row["NAME"]));
                            // Only the first bad character is reported for each row.
                            break;
                        }
                    }
                }
            }
            // Очищаем память
            englishAlphabetArray.Clear();

            return errors.Length == 0;
        }

        /// <summary>
        /// Проверяет заполнения полей в гриде констант
        /// </summary>
        private bool CheckFillRows(ref StringBuilder errors)
        {
            foreach (DataRow dr in constTable.Rows)
            {
                // Проверяем только новые записи и записи, помеченные на изменения
                if (dr.RowState == DataRowState.Modified || dr.RowState == DataRowState.Added)
                {
                    foreach (DataColumn dc in constTable.Columns)
                    {
                        // ID is skipped because a new row gets its ID from the generator on
                        // insert. Every other column must hold a value.
                        if ((dc.ColumnName != "ID"))
                        {
                            if ((dr[dc.ColumnName] == null) || (dr[dc.ColumnName] == DBNull.Value))
                            {
                                errors.AppendLine(string.Format("Ошибка при сохранении записи ID = {0} '{1}': " +
                                                                "Поле '{2}' константы не заполнено",
                                                            dr["ID"], dr["CAPTION"],
                                                            vo.uexConsts.ugData.DisplayLayout.Bands[0].Columns[dc.ColumnName].Header.Caption));

                            }
                        }
                    }
                }
            }
            return errors.Length == 0;
        }

        /// <summary>
        /// Проверяет константы на уникальность имени константы (в случае наличия совпадений в гриде) и
        /// и на уникальность наименования константы (для наименования совпадения в гриде могут быть, в коллекции их
        /// быть не должно, то есть errors)
        /// </summary>
        private bool CheckUniqueConstNames(ref StringBuilder errors)
        {
            string constName, constCaption;
            int constID;
            List<string> gridNames = new List<string>();

            foreach (DataRow dr in constTable.Rows)
            {
                // Проверяем только добавляемые и измененные константы
                if (dr.RowState == DataRowState.Modified || dr.RowState == DataRowState.Added)
                {
                    // Базовый Name - это поле, выставляемое фронтендом
                    constName = dr["NAME"].ToString();
                    constCaption = dr["CAPTION"].ToString();
                    if (gridNames.Contains(constName))
                    {
                        errors.AppendLine(string.Format("Ошибка при сохранении записи ID = {0} '{1}': " +
                                                        "Константа с идентификатором '{2}' уже существует в коллекции",
                                                        dr["ID"], dr["CAPTION"], dr["NAME"]));
                    }
                    else
                    {
                        gridNames.Add(constName);
                    }
                    // Проверяем Name на уникальность в коллекции
                    if (constCollection.ContainsKey(constName))
                    {
                        // Finding the same name is an error only when it belongs to a different
                        // ID. An edited constant that keeps its own name passes.
                        constID = constCollection[constName].ID;
                        // Имя константы с такимже идентификатором (это значит константу меняем, а не добавляем нового)
                        if (constID != Convert.ToInt32(dr["ID"]))
                        {
                            errors.AppendLine(string.Format("Ошибка при сохранении записи ID = {0} '{1}': " +
                                                            "Константа с идентификатором '{2}' уже существует в коллекции",
                                                            dr["ID"], dr["CAPTION"], dr["NAME"]));
                        }
                    }
                    // The ID is reset before every caption lookup so a value from an earlier row
                    // cannot carry over.
                    constID = -1;
                    // Константа с таким наименованием уже есть в коллекции?
                    if (constCollection.ContainCaption(constCaption, ref constID))
                    {
                        // Константа с таким наименованием уже есть в коллекции
                        if (constID != Convert.ToInt32(dr["ID"]))
                        {
                            errors.AppendLine(string.Format("Ошибка при сохранении записи ID = {0} '{1}': " +
                                                            "Константа с наименованием '{1}' уже существует в коллекции",
                                                            dr["ID"], dr["CAPTION"]));
                        }
                    }
                }
            }
            return errors.Length == 0;
        }

        #region Сcохранение, отмена изменений

        /// <summary>
        /// Обработчик события OnSaveChanges компонента UltraExplorer,
        /// возникающего при нажатии кнопки "Сохранить"
        /// </summary>
        private bool uexConsts_OnSaveChanges(object sender)
        {
            bool saveResult = false;
            // Сбрасываем буфер
            StringBuilder errors = new StringBuilder();

            // Проверяем коллекцию на наличие пустых полей
            if (!CheckFillRows(ref errors))
            {
                MessageBox.Show(errors.ToString(), "Сохранение данных",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                // Clearing this flag makes uebNavi_ActiveItemChanging cancel the move to another
                // item when the user chose to save and validation failed.
                canGoToOthersConsts = false;
                return false;
            }

            // Проверяем коллекцию на соответствие идентификаторов констант условиям и
            // возможным именам таблиц в БД
            if (!CheckIdentifiers(ref errors))
            {
                MessageBox.Show(errors.ToString(), "Сохранение данных",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                canGoToOthersConsts = false;
                return false;
            }

            // Проверя имена и значения констант на наличие коллизий
            if (!CheckUniqueConstNames(ref errors))
            {
                MessageBox.Show(errors.ToString(), "Сохранение данных",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                canGoToOthersConsts = false;
                return false;
            }

            // Предварительная проверка значений каждой константы
            if (!CheckConstsValues(ref errors))
            {
                MessageBox.Show(errors.ToString(), "Сохранение данных",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                canGoToOthersConsts = false;
                return false;
            }
            // Работа с записями в коллекции глобальных констант
            // Добавленные записи
            DataTable addTable = constTable.GetChanges(DataRowState.Added);
            // Измененные записи
            DataTable modifiedTable = constTable.GetChanges(DataRowState.Modified);
            // Удаленные записи
            DataTable deletedTable = constTable.GetChanges(DataRowState.Deleted);

            try
            {
                IGlobalConst gc = null;
                if (addTable != null)
                {
                    // Добавляем записи в коллекцию
                    foreach (DataRow dr in addTable.Rows)
                    {
                        gc = constCollection.AddNew(Convert.ToInt32(dr["ID"]), dr["NAME"].ToString());
                        gc.Caption = dr["CAPTION"].ToString();
                        gc.Description = dr["DESCRIPTION"].ToString();
                        gc.Value = dr["VALUE"];
                        gc.ConstValueType = (DataAttributeTypes)Convert.ToInt32(dr["CONSTVALUETYPE"]);
                        gc.ConstCactegory = (GlobalConstCategories)Convert.ToInt32(dr["CONSTCATEGORY"]);
                        gc.ConstType = (GlobalConstsTypes)Convert.ToInt32(dr["CONSTTYPE"]);
                    }
                }
                if (modifiedTable != null)
                {
                    // Изменяем записи в коллекции
                    foreach (DataRow dr in modifiedTable.Rows)
                    {
                        // The row is looked up by its original NAME because the collection is
                        // keyed by name and the user may have renamed the constant in the grid.
                        // Looking it up by the current NAME would miss a renamed row.
                        gc = constCollection[dr["NAME", DataRowVersion.Original].ToString()];
                        gc.Caption = dr["CAPTION"].ToString();
                        gc.Description = dr["DESCRIPTION"].ToString();
                        gc.Value = dr["VALUE"];
                        gc.ConstValueType = (DataAttributeTypes)Convert.ToInt32(dr["CONSTVALUETYPE"]);
                        gc.ConstCactegory = (GlobalConstCategories)Convert.ToInt32(dr["CONSTCATEGORY"]);
                        gc.ConstType = (GlobalConstsTypes)Convert.ToInt32(dr["CONSTTYPE"]);
                        // В последнюю очередь - ключ имя
                        gc.Name = dr["NAME"].ToString();
                    }
                }
                if (deletedTable != null)
                {
                    // Удаляем записи из коллекции
                    string constName;
                    foreach (DataRow dr in deletedTable.Rows)
                    {
                        // A deleted DataRow throws when its current version is read, so the name
                        // is taken from the Original version.
                        constName = dr["NAME", DataRowVersion.Original].ToString();
                        constCollection.Remove(constName);
                    }
                }
                // Применяем изменения
                if (addTable != null || modifiedTable != null || deletedTable != null)
                {
                    constCollection.ApplyChanges();
                    constTable.AcceptChanges();
                }
                saveResult = true;
                canGoToOthersConsts = true;
            }
            catch
            {
                throw;
            }
            return saveResult;
        }

        /// <summary>
        /// Обработчик события OnCancelChanges компонента UltraExplorer,
        /// возникающего при нажатии кнопки "Отменить"
        /// </summary>
        private void uexConsts_OnCancelChanges(object sender)
        {
            constTable.RejectChanges();
            constCollection.CancelChanges();
            canGoToOthersConsts = true;
        }

        #endregion

        #endregion

        /// <summary>
        /// Обработчик события OnGetGridColumnsState компонента UltraExplorer
        /// </summary>
        private GridColumnsStates uexConsts_OnGetGridColumnsState(object sender)
        {
            // Column settings are cached per constant kind. Because developer mode is read only
            // when the cache entry is built, a later change of that mode is not reflected here.
            if (cashedColumnsSettings.ContainsKey(currentConstsType.ToString()))
            {
                return cashedColumnsSettings[currentConstsType.ToString()];
            }
            GridColumnsStates columnStates = new GridColumnsStates();

            GridColumnState columnState = new GridColumnState();
            columnState.ColumnCaption = "ID";
            columnState.ColumnName = "ID";
            // Представление об ID как об автоинкрементном значении пользователю не нужно
            columnState.IsSystem = true;
            columnStates.Add("ID", columnState);

            columnState = new GridColumnState();
            // Идентификатор константы категории "Пользовательская" можно было бы убрать,
            // так как он для пользователя не требуется. Однако наличие добавляемых констант
            // остается, в связи с чем пользователь должен видеть отображение для многих
            // групп выставляемых констант
            if (currentConstsType == GlobalConstsTypes.Custom)
                columnState.IsHiden = true;
            columnState.ColumnCaption = "Идентификатор";
            columnState.ColumnName = "NAME";
            columnState.ColumnWidth = 150;
            // Вне режима разработчика идентификатор конфигурационных и
            // настраиваемых констант не редактируется
            if (!Workplace.IsDeveloperMode)
            {
                if (currentConstsType == GlobalConstsTypes.Configurable ||
                    currentConstsType == GlobalConstsTypes.Configuration)
                    columnState.IsSystem = true;
            }
            columnStates.Add("NAME", columnState);

            columnState = new GridColumnState();
            columnState.ColumnCaption = "Наименование";
            columnState.ColumnName = "CAPTION";
            columnState.ColumnWidth = 150;
            // Запретить редактирование поля Name может быть полезно для конфигурационных констант
            if (!Workplace.IsDeveloperMode)
            {
                if (currentConstsType == GlobalConstsTypes.Configurable ||
                    currentConstsType == GlobalConstsTypes.Configuration)
                    columnState.IsSystem = true;
            }
            columnStates.Add("CAPTION", columnState);

            columnState = new GridColumnState();
            columnState.ColumnCaption = "Описание";
            columnState.ColumnName = "DESCRIPTION";
            columnState.ColumnWidth = 150;
            // Запретить редактирование поля Name может быть полезно для конфигурационных констант
            if (!Workplace.IsDeveloperMode)
            {
                if (currentConstsType == GlobalConstsTypes.Configurable ||
                    currentConstsType == GlobalConstsTypes.Configuration)
                    columnState.IsSystem = true;
            }
            columnStates.Add("DESCRIPTION", columnState);

            columnState = new GridColumnState();
            columnState.ColumnCaption = "Значение константы";
            columnState.ColumnName = "VALUE";
            columnState.ColumnWidth = 150;
            // Нельзя редактировать значение, так как оно диктуется намедрене, а не пользователем
            if (!Workplace.IsDeveloperMode && currentConstsType == GlobalConstsTypes.Configuration)
                columnState.IsSystem = true;
            columnStates.Add("VALUE", columnState);

            columnState = new GridColumnState();
            columnState.ColumnCaption = "Тип значения константы";
            columnState.ColumnName = "CONSTVALUETYPE";
            columnState.ColumnWidth = 120;
            columnState.ColumnStyle = ColumnStyle.DropDownList;
            // Запретить редактирование поля TypeOfValue может быть полезно для конфигурационных констант
            if (!Workplace.IsDeveloperMode)
            {
                if (currentConstsType == GlobalConstsTypes.Configurable ||
                    currentConstsType == GlobalConstsTypes.Configuration)
                    columnState.IsSystem = true;
            }
            columnStates.Add("CONSTVALUETYPE", columnState);

            columnState = new GridColumnState();
            columnState.ColumnCaption = "Категория константы";
            columnState.ColumnName = "CONSTCATEGORY";
            columnState.ColumnWidth = 160;
            columnState.ColumnStyle = ColumnStyle.DropDownList;
            if (!Workplace.IsDeveloperMode)
            {
                if (currentConstsType == GlobalConstsTypes.Configurable ||
                    currentConstsType == GlobalConstsTypes.Configuration)
                    columnState.IsSystem = true;
            }
            columnStates.Add("CONSTCATEGORY", columnState);

            columnState = new GridColumnState();
            columnState.ColumnCaption = string.Empty;
            columnState.ColumnName = "CONSTTYPE";
            columnState.ColumnWidth = 100;
            // CONSTTYPE is always hidden. It is filled in by code on insert and on import.
            columnState.IsHiden = true;
            columnStates.Add("CONSTTYPE", columnState);
            // Кэшируем настроки колонок грида для данной страницы
            cashedColumnsSettings.Add(currentConstsType.ToString(), columnStates);

            return columnStates;
        }

        /// <summary>
        /// Производит финализацию
        /// </summary>
        public override void InternalFinalize()
        {
            // Unsaved edits are rejected on close, and the collection's pending changes are
            // cancelled too.
            uexConsts_OnCancelChanges(null);
        }

        /// <summary>
        /// В зависимости от имени, тоже представляющего собой
        /// Guid, определяется элемент выбранного перечисления основной фасетной сущности
        /// </summary>
        /// <param name="name">guid идентификатор страницы</param>
        /// <returns></returns>
        internal static GlobalConstsTypes GetGlobalConstsTypesFromName(string name)
        {
            switch (name)
            {
                // 1
                case "1F0EB52E-5A59-4a3c-BD58-0D5F02D9A235":
                    return GlobalConstsTypes.Configurable;
                // 0
                case "976E81D7-AEA2-4e66-A583-9121B77D1324":
                    return GlobalConstsTypes.Configuration;
                // 2
                case "7B0506E4-5A8C-4c05-BC36-5A4FF0A3B471":
                    return GlobalConstsTypes.Custom;
            }
            // Any page key other than these three throws, so the constructor fails for an unknown
            // key and no view object is created.
            throw new ArgumentException(string.Format("Неизвестный элемент перечисленяи: \"{0}\"", name));
        }
    }
}
