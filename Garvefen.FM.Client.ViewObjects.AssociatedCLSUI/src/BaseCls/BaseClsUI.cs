using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using Garvefen.FM.Common;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.BaseCls
{
    /// <summary>
    /// Объект просмотра классификатора (справочника): записи объекта схемы в гриде с правкой,
    /// добавлением, удалением и сохранением по правам пользователя.
    /// </summary>
    public class BaseClsUI : BaseViewObj
    {
        /// <summary>Объект схемы, записи которого показаны.</summary>
        protected IEntity ActiveDataObj;
        protected ClassTypes clsClassType;
        protected DataSet dsObjData;
        /// <summary>Условие отбора записей (SQL без "where"); пусто - все записи.</summary>
        protected string dataQuery = string.Empty;
        protected IUsersManager um;
        protected bool allowAddRecord = true;
        protected bool allowClearClassifier = true;
        protected bool allowDelRecords = true;
        protected bool allowEditRecords = true;
        protected bool allowImportClassifier = true;
        protected bool viewOnly;
        protected ImageList clsImageList;
        /// <summary>Источник данных, записи которого показаны (условие GetDataSourcesFilter).</summary>
        protected int CurrentDataSourceID = -1;
        private bool inInplaceMode;
        private readonly List<IEntityAssociation> details = new List<IEntityAssociation>();
        private BeforeRowsDeletedEventArgs deleteArgs;

        public BaseClsUI(IEntity dataObject, string key)
            : base(key)
        {
            ActiveDataObj = dataObject;
            clsClassType = dataObject.ClassType;
            Caption = dataObject.FullCaption;
        }

        protected BaseClsView vo
        {
            get { return (BaseClsView)fViewCtrl; }
        }

        public new BaseClsView ViewCtrl
        {
            get { return (BaseClsView)fViewCtrl; }
        }

        public override string FullCaption
        {
            get { return ActiveDataObj.FullCaption; }
        }

        /// <summary>Классификатор открыт для выбора записи (в модальном окне).</summary>
        public bool InInplaceMode
        {
            get { return inInplaceMode; }
            set { inInplaceMode = value; }
        }

        public UltraGridEx UltraGridExComponent
        {
            get { return vo.ugeCls; }
        }

        protected override void SetViewCtrl()
        {
            fViewCtrl = new BaseClsView();
        }

        public override void Initialize()
        {
            base.Initialize();
            clsImageList = new ImageList();
            // Картинки записей и кнопок (12 - вариант открыт, 13 - закрыт, 14 - копирование).
            for (int i = 0; i < 15; i++)
                clsImageList.Images.Add(new Bitmap(16, 16));
            vo.Text = FullCaption;
            vo.ugeCls.OnGridInitializeLayout += ugeCls_OnGridInitializeLayout;
            vo.ugeCls.OnInitializeRow += ugeCls_OnInitializeRow;
            vo.ugeCls.OnAfterRowActivate += ugeCls_OnAfterRowActivate;
            vo.ugeCls.ToolClick += ugeCls_ToolClick;
            vo.ugeCls.OnRefreshData += delegate { return Refresh(); };
            vo.ugeCls.OnSaveChanges += delegate { return SaveData(this, EventArgs.Empty); };
            vo.ugeCls.OnAfterRowInsert += ugeCls_OnAfterRowInsert;
            vo.ugeCls.OnClearCurrentTable += ugeCls_OnClearCurrentTable;
            vo.ugeCls.ugData.BeforeRowsDeleted += delegate(object sender, BeforeRowsDeletedEventArgs e)
            {
                deleteArgs = e;
                BeforeRowsDeleteOperations(sender, e);
            };
            vo.ugeCls.ugData.AfterRowsDeleted += delegate(object sender, EventArgs e) { ugeCls_OnAfterRowsDelete(sender, deleteArgs); };
            um = Workplace.ActiveScheme.UsersManager;
            CheckClassifierPermissions();
            vo.ugeCls.IsReadOnly = viewOnly;
            vo.ugeCls.AllowAddNewRecords = allowAddRecord && !viewOnly;
            vo.ugeCls.AllowDeleteRows = allowDelRecords && !viewOnly;
            vo.ugeCls.AllowEditRows = allowEditRecords && !viewOnly;
            vo.ugeCls.AllowClearTable = allowClearClassifier && !viewOnly;
            CreateDetails();
        }

        /// <summary>
        /// Закладка с гридом на каждую детализацию объекта (ассоциацию, ссылающуюся на него); ее
        /// записи - записи, ссылающиеся на активную запись.
        /// </summary>
        protected virtual void CreateDetails()
        {
            foreach (IEntityAssociation detail in ActiveDataObj.Associated.Values)
            {
                UltraGridEx grid = new UltraGridEx();
                grid.Name = "ugeDetail_" + detail.FullDBName;
                grid.Dock = DockStyle.Fill;
                grid.IsReadOnly = true;
                UltraTab tab = new UltraTab();
                tab.Key = detail.Key;
                tab.Text = detail.RoleData.FullCaption;
                tab.TabPage = new UltraTabPageControl();
                tab.TabPage.Controls.Add(grid);
                vo.utcDetails.Tabs.Add(tab);
                details.Add(detail);
            }
            vo.utcDetails.Visible = details.Count > 0;
            vo.ugeCls.OnAfterRowActivate += delegate { LoadDetails(); };
        }

        /// <summary>Загружает в закладки детализаций записи, ссылающиеся на активную запись.</summary>
        private void LoadDetails()
        {
            DataRow master = GetActiveDataRow();
            foreach (IEntityAssociation detail in details)
            {
                DataTable table = new DataTable();
                if (master != null)
                    using (IDataUpdater updater = detail.RoleData.GetDataUpdater(detail.FullDBName + " = ?", null,
                        new DbParameterDescriptor(detail.FullDBName, master["ID"])))
                        updater.Fill(ref table);
                ((UltraGridEx)vo.utcDetails.Tabs[detail.Key].TabPage.Controls[0]).DataSource = table;
            }
        }

        /// <summary>Строка данных активной записи на выбранной закладке детализаций или null.</summary>
        public DataRow GetActiveDetailRow()
        {
            UltraTab tab = vo.utcDetails.SelectedTab;
            if (tab == null)
                return null;
            UltraGridEx grid = (UltraGridEx)tab.TabPage.Controls[0];
            UltraGridRow row = grid.ugData.ActiveRow;
            DataTable table = grid.DataSource as DataTable;
            if (row == null || table == null)
                return null;
            DataRow[] rows = table.Select(string.Format("ID = {0}", row.Cells["ID"].Value));
            return rows.Length == 0 ? null : rows[0];
        }

        /// <summary>
        /// Настраивает тулбары (после того, как наследники добавили в Initialize свои кнопки) и
        /// загружает записи; вызывается, когда объект показан.
        /// </summary>
        public override void InitializeData()
        {
            UpdateToolbar();
            LoadData(this, EventArgs.Empty);
        }

        /// <summary>Права пользователя на записи; наследники читают их из объектов прав модуля.</summary>
        public virtual void CheckClassifierPermissions()
        {
        }

        /// <summary>Настройка тулбаров под объект.</summary>
        public virtual void UpdateToolbar()
        {
        }

        /// <summary>ID новой записи: значение генератора объекта.</summary>
        public virtual object GetNewId()
        {
            return ActiveDataObj.GetGeneratorNextValue;
        }

        /// <summary>Доступ к записям объекта по условию dataQuery; filterStr - примененное условие.</summary>
        protected virtual IDataUpdater GetActiveUpdater(int? parentID, out string filterStr)
        {
            filterStr = dataQuery;
            return ActiveDataObj.GetDataUpdater(dataQuery, null, null);
        }

        protected IDataUpdater GetActiveUpdater(int? parentID)
        {
            string filterStr;
            return GetActiveUpdater(parentID, out filterStr);
        }

        /// <summary>Загружает записи объекта в грид.</summary>
        protected virtual void LoadData(object sender, EventArgs e)
        {
            dsObjData = new DataSet();
            using (IDataUpdater updater = GetActiveUpdater(null))
                updater.Fill(ref dsObjData);
            vo.ugeCls.DataSource = dsObjData.Tables[0];
            vo.ugeCls.BurnChangesDataButtons(false);
        }

        /// <summary>Перечитывает записи; несохраненные изменения пропадают.</summary>
        public virtual bool Refresh()
        {
            LoadData(this, EventArgs.Empty);
            return true;
        }

        /// <summary>Сохраняет изменения записей; при ошибке сообщает о ней и оставляет изменения.</summary>
        public virtual bool SaveData(object sender, EventArgs e)
        {
            if (dsObjData == null || !dsObjData.HasChanges())
                return true;
            try
            {
                using (IDataUpdater updater = GetActiveUpdater(null))
                    updater.Update(ref dsObjData);
            }
            catch (Exception ex)
            {
                MessageBox.Show(Workplace.WindowHandle, ex.Message, "Ошибка сохранения", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            vo.ugeCls.BurnChangesDataButtons(false);
            return true;
        }

        /// <summary>Есть ли несохраненные изменения.</summary>
        public bool IsChanges()
        {
            return dsObjData != null && dsObjData.HasChanges();
        }

        /// <summary>Новая запись получает ID.</summary>
        private void ugeCls_OnAfterRowInsert(object sender, UltraGridRow row)
        {
            if (row.Cells["ID"].Value == DBNull.Value)
                row.Cells["ID"].Value = GetNewId();
            SetTaskId(ref row);
        }

        /// <summary>Служебные значения новой записи (задача, источник, вид записи); наследники их задают.</summary>
        public virtual void SetTaskId(ref UltraGridRow row)
        {
        }

        /// <summary>Протокол классификаторов, в который пишутся изменения данных.</summary>
        protected IClassifiersProtocol protocol
        {
            get { return (IClassifiersProtocol)Workplace.ActiveScheme.GetProtocol("Workplace.exe"); }
        }

        /// <summary>Условие отбора записей текущего источника данных.</summary>
        protected string GetDataSourcesFilter()
        {
            return string.Format("SourceID = {0}", CurrentDataSourceID);
        }

        /// <summary>Параметры серверного фильтра грида (значения для его "?" по порядку).</summary>
        protected List<UltraGridEx.FilterParamInfo> GetServerFilterParameters()
        {
            string filter;
            List<UltraGridEx.FilterParamInfo> parameters;
            vo.ugeCls.BuildServerFilter(out filter, out parameters);
            return parameters;
        }

        /// <summary>Кнопка "Очистить": все записи помечаются удаленными (удаляются при сохранении).</summary>
        protected virtual void ugeCls_OnClearCurrentTable(object sender)
        {
            foreach (DataRow row in new List<DataRow>(dsObjData.Tables[0].Select()))
                row.Delete();
        }

        public virtual void ugeCls_OnGridInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
        }

        public virtual void ugeCls_OnInitializeRow(object sender, InitializeRowEventArgs e)
        {
        }

        protected virtual void ugeCls_OnAfterRowActivate(object sender, EventArgs e)
        {
        }

        protected virtual void ugeCls_ToolClick(object sender, ToolClickEventArgs e)
        {
        }

        /// <summary>Перед удалением выделенных записей; e.Cancel отменяет удаление гридом.</summary>
        protected virtual void BeforeRowsDeleteOperations(object sender, BeforeRowsDeletedEventArgs e)
        {
        }

        protected virtual void ugeCls_OnAfterRowsDelete(object sender, BeforeRowsDeletedEventArgs e)
        {
        }

        /// <summary>Активная запись грида.</summary>
        protected UltraGridRow GetActiveMasterGridRow()
        {
            return vo.ugeCls.ugData.ActiveRow;
        }

        /// <summary>Восстанавливать ли сохраненные данные при открытии (в окне выбора записи - нет).</summary>
        public bool RestoreDataSet { get; set; }

        /// <summary>Классификатор открывается для выбора записи; currentId - запись, выбранная сейчас.</summary>
        public void InitModalCls(int currentId)
        {
            InInplaceMode = true;
            selectedId = currentId;
        }

        private int selectedId = -10;

        /// <summary>Загружает записи классификатора, открытого в окне выбора, и ставит выбранную.</summary>
        public void RefreshAttachedData()
        {
            Refresh();
            foreach (UltraGridRow row in vo.ugeCls.ugData.Rows)
                if (Convert.ToInt32(row.Cells["ID"].Value) == selectedId)
                    vo.ugeCls.ugData.ActiveRow = row;
        }

        /// <summary>ID выбранной (активной) записи; -10, если записи не выбрано.</summary>
        public int GetSelectedID()
        {
            UltraGridRow row = GetActiveMasterGridRow();
            return row == null || row.Cells["ID"].Value == DBNull.Value ? -10 : Convert.ToInt32(row.Cells["ID"].Value);
        }

        /// <summary>Значения колонок columns выбранной записи.</summary>
        public void GetColumnsValues(string[] columns, ref object[] values)
        {
            UltraGridRow row = GetActiveMasterGridRow();
            for (int i = 0; i < columns.Length; i++)
                values[i] = row == null ? null : row.Cells[columns[i]].Value;
        }

        /// <summary>Строка данных активной записи или null.</summary>
        public DataRow GetActiveDataRow()
        {
            UltraGridRow row = GetActiveMasterGridRow();
            // A new record has no ID until it gets one.
            if (row == null || dsObjData == null || row.Cells["ID"].Value == DBNull.Value)
                return null;
            DataRow[] rows = dsObjData.Tables[0].Select(string.Format("ID = {0}", row.Cells["ID"].Value));
            return rows.Length == 0 ? null : rows[0];
        }

        /// <summary>Запись разработчика (служебная, ID меньше 0) правится только в режиме разработчика.</summary>
        protected bool CheckDeveloperRow(UltraGridRow row)
        {
            return row != null && row.Cells["ID"].Value != DBNull.Value && Convert.ToInt32(row.Cells["ID"].Value) < 0;
        }

        /// <summary>Имя файла для выгрузки записей объекта.</summary>
        protected string GetFileName()
        {
            return ActiveDataObj.FullCaption;
        }
    }
}
