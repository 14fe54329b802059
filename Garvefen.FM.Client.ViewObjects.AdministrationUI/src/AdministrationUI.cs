/*
 * Drives one administration node. The constructor maps the key to a node kind and a caption.
 * Initialize wires the main list and the four tab grids to shared handlers. LoadData fills the
 * list and then the tabs for whichever row is active. Every tab query depends on ActiveID, so
 * activating a row, refreshing, or saving the list always ends in LoadPages. List edits go back as
 * one changes table per save, while tab edits go row by row as membership or permission calls. The
 * same object also serves as the modal picker of a user or group through ShowModal.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.AdministrationUI
{
    /// <summary>
    /// Объект просмотра администрирования: список узла навигации (пользователи, группы, объекты
    /// системы, сессии, организации, отделы, виды задач) и под ним вкладки членства и прав
    /// активной записи. Он же - встраиваемое представление прав с модальной формой выбора
    /// пользователя или группы.
    /// </summary>
    public class AdministrationUI : BaseViewObj, IInplaceTasksPermissionsView, IUsersModal
    {
        /// <summary>
        /// Заголовки столбцов списков; столбец без заголовка скрыт.
        /// </summary>
        private static readonly Dictionary<string, string> columnsCaptions = new Dictionary<string, string>
        {
            { "ID", "ID" }, { "Name", "Наименование" }, { "FullName", "Полное имя" }, { "Description", "Описание" },
            { "Caption", "Заголовок" }, { "Code", "Код" }, { "UserName", "Пользователь" }, { "Host", "Компьютер" },
            { "Application", "Приложение" }, { "Started", "Начало сессии" }, { "IsMember", "Входит" },
            { "ObjectCaption", "Объект" }, { "OperationCaption", "Операция" }, { "HolderName", "Кому" }, { "Allowed", "Разрешено" }
        };

        private readonly NavigationNodeKind nodeKind;
        private AdministrationView view;
        private IUsersManager usersManager;

        /// <summary>
        /// Any kind outside the seven named ones falls through to the user-permissions caption.
        /// nodeKind stays fixed for the object's life, and every later method branches on it.
        /// </summary>
        public AdministrationUI(string key)
            : base(key)
        {
            nodeKind = AdministrationNavigation.GetNodeKind(key);
            switch (nodeKind)
            {
                case NavigationNodeKind.AdminUsers: Caption = "Пользователи"; break;
                case NavigationNodeKind.AdminGroups: Caption = "Группы"; break;
                case NavigationNodeKind.AdminObjects: Caption = "Объекты системы"; break;
                case NavigationNodeKind.AdminSessions: Caption = "Сессии"; break;
                case NavigationNodeKind.AdminOrgs: Caption = "Организации"; break;
                case NavigationNodeKind.AdminDepatrments: Caption = "Отделы"; break;
                case NavigationNodeKind.AdminTaskKinds: Caption = "Виды задач"; break;
                default: Caption = "Права пользователей"; break;
            }
        }

        public override System.Drawing.Image TypeImage16
        {
            get { return Properties.Resources.Admin_16; }
        }

        public override System.Drawing.Image TypeImage24
        {
            get { return Properties.Resources.Admin_32; }
        }

        protected override void SetViewCtrl()
        {
            view = new AdministrationView();
            view.Text = Caption;
            fViewCtrl = view;
        }

        /// <summary>
        /// Objects and sessions are read-only lists, so only the other nodes get a save handler for
        /// the main grid. Tab grids always get one, because their check boxes stay editable in
        /// every node.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            usersManager = Workplace.ActiveScheme.UsersManager;

            bool readOnly = nodeKind == NavigationNodeKind.AdminObjects || nodeKind == NavigationNodeKind.AdminSessions;
            view.ugeAllList.IsReadOnly = readOnly;
            view.ugeAllList.OnGridInitializeLayout += Grid_OnGridInitializeLayout;
            view.ugeAllList.OnAfterRowActivate += ugeAllList_OnAfterRowActivate;
            // Refreshing the list reloads both the list and the tabs, whereas refreshing a tab
            // reloads only the tabs for the same active row.
            view.ugeAllList.OnRefreshData += delegate { LoadData(); return true; };
            if (!readOnly)
                view.ugeAllList.OnSaveChanges += ugeAllList_OnSaveChanges;

            foreach (UltraGridEx page in new[] { view.ugeMembership, view.ugeAssignedPermissions, view.ugeGroupsPermissions, view.ugeUsersPermissions })
            {
                // На вкладках меняются только флажки; строк не добавляют и не удаляют.
                page.AllowAddNewRecords = false;
                page.AllowClearTable = false;
                page.LoadMenuVisible = false;
                page.OnGridInitializeLayout += Grid_OnGridInitializeLayout;
                page.OnSaveChanges += Page_OnSaveChanges;
                // Hiding the delete-rows tool goes with the flags above: tab rows only ever have
                // their check boxes changed.
                page.utmMain.Tools["DeleteSelectedRows"].SharedProps.Visible = false;
                page.OnRefreshData += delegate { LoadPages(); return true; };
            }

            // holder is true for the two nodes whose records hold rights. They get the membership
            // and assigned-rights tabs, while the objects node gets the per-group and per-user
            // rights tabs instead.
            bool holder = nodeKind == NavigationNodeKind.AdminUsers || nodeKind == NavigationNodeKind.AdminGroups;
            view.utcPages.Tabs["tbMembership"].Text = nodeKind == NavigationNodeKind.AdminUsers ? "Членство в группах" : "Пользователи группы";
            view.utcPages.Tabs["tbMembership"].Visible = holder;
            view.utcPages.Tabs["tbAssignedPermissions"].Text = "Назначенные права";
            view.utcPages.Tabs["tbAssignedPermissions"].Visible = holder;
            view.utcPages.Tabs["tbGroupsPermissions"].Text = "Права групп";
            view.utcPages.Tabs["tbGroupsPermissions"].Visible = nodeKind == NavigationNodeKind.AdminObjects;
            view.utcPages.Tabs["tbUsersPermissions"].Text = "Права пользователей";
            view.utcPages.Tabs["tbUsersPermissions"].Visible = nodeKind == NavigationNodeKind.AdminObjects;
            // У справочников и сессий вкладок нет: список занимает все представление.
            view.spcTemplate.Panel2Collapsed = !holder && nodeKind != NavigationNodeKind.AdminObjects;
        }

        /// <summary>
        /// Загружает список узла и вкладки его активной записи.
        /// </summary>
        internal void LoadData()
        {
            // The tabs are reloaded after the list so they follow whichever row is active once the
            // new data is bound.
            view.ugeAllList.DataSource = usersManager.GetAdministrationList(nodeKind);
            LoadPages();
        }

        /// <summary>
        /// ID активной записи списка или -1, если она не выбрана или еще не сохранена.
        /// </summary>
        private int ActiveID
        {
            get
            {
                // A row added in the grid but not yet saved has DBNull in ID, which maps to -1
                // just like having no active row. Callers treat any negative value as "no record".
                UltraGridRow row = view.ugeAllList.ugData.ActiveRow;
                return row == null || row.Cells["ID"].Value == DBNull.Value ? -1 : Convert.ToInt32(row.Cells["ID"].Value);
            }
        }

        /// <summary>
        /// Заполняет вкладки членства и прав для активной записи списка.
        /// </summary>
        private void LoadPages()
        {
            int id = ActiveID;
            // For users and groups, the active ID fills the holder argument and -1 the object
            // argument. For objects it is the reverse, queried once for group holders and once for
            // user holders. With id -1 each tab is unbound instead of queried, and nodes without
            // tabs load nothing.
            switch (nodeKind)
            {
                case NavigationNodeKind.AdminUsers:
                case NavigationNodeKind.AdminGroups:
                    view.ugeMembership.DataSource = id < 0 ? null : usersManager.GetMembership(nodeKind, id);
                    view.ugeAssignedPermissions.DataSource = id < 0 ? null : usersManager.GetPermissions(nodeKind, id, -1);
                    break;
                case NavigationNodeKind.AdminObjects:
                    view.ugeGroupsPermissions.DataSource = id < 0 ? null : usersManager.GetPermissions(NavigationNodeKind.AdminGroups, -1, id);
                    view.ugeUsersPermissions.DataSource = id < 0 ? null : usersManager.GetPermissions(NavigationNodeKind.AdminUsers, -1, id);
                    break;
            }
        }

        private void ugeAllList_OnAfterRowActivate(object sender, EventArgs e)
        {
            LoadPages();
        }

        /// <summary>
        /// Sends all added, modified and deleted rows of the list in one call. A null from
        /// GetChanges means nothing was edited and counts as success.
        /// </summary>
        private bool ugeAllList_OnSaveChanges(object sender)
        {
            DataTable changes = ((DataTable)view.ugeAllList.DataSource).GetChanges();
            if (changes == null)
                return true;
            try
            {
                usersManager.ApplyAdministrationChanges(nodeKind, changes);
            }
            catch (InvalidOperationException ex)
            {
                // A refusal thrown as InvalidOperationException is shown as a warning, and the
                // save reports failure without reloading, so the user's edits stay in the grid.
                MessageBox.Show(Workplace.WindowHandle, ex.Message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // After a successful apply, the list is reloaded from the server, which picks up the
            // IDs given to new rows and refreshes the tabs.
            LoadData();
            return true;
        }

        /// <summary>
        /// Сохраняет измененные флажки членства или прав вкладки.
        /// </summary>
        private bool Page_OnSaveChanges(object sender)
        {
            UltraGridEx page = (UltraGridEx)sender;
            DataTable table = page.DataSource as DataTable;
            // Only modified rows are taken, because tab rows are never added or deleted. Each
            // changed check box becomes one server call.
            DataTable changes = table == null ? null : table.GetChanges(DataRowState.Modified);
            if (changes == null)
                return true;
            foreach (DataRow row in changes.Rows)
            {
                if (page == view.ugeMembership)
                {
                    // Argument order depends on the node. In the users node the active record goes
                    // first and the row's ID second; in the groups node it is the other way round.
                    // So each position always receives the same side of the user-group pair.
                    int id = ActiveID, other = Convert.ToInt32(row["ID"]);
                    bool isMember = Convert.ToBoolean(row["IsMember"]);
                    if (nodeKind == NavigationNodeKind.AdminUsers)
                        usersManager.SetMembership(id, other, isMember);
                    else
                        usersManager.SetMembership(other, id, isMember);
                    continue;
                }
                // The holder kind follows the tab: assigned rights belong to the node's own kind,
                // and the two object tabs belong to groups and users. HolderID, ObjectID and
                // Operation are read from the row even though the layout hides them, since hiding
                // a column does not remove it from the table.
                NavigationNodeKind holderKind = page == view.ugeAssignedPermissions ? nodeKind
                    : page == view.ugeGroupsPermissions ? NavigationNodeKind.AdminGroups : NavigationNodeKind.AdminUsers;
                usersManager.SetPermission(holderKind, Convert.ToInt32(row["HolderID"]), Convert.ToInt32(row["ObjectID"]),
                    Convert.ToInt32(row["Operation"]), Convert.ToBoolean(row["Allowed"]));
            }
            return true;
        }

        /// <summary>
        /// Shared by the list and all tabs. A column is shown only if it has a caption in
        /// columnsCaptions, and ID is also hidden on tabs. For example, on a permissions tab
        /// ObjectCaption shows read-only, Allowed stays editable, and HolderID is hidden.
        /// </summary>
        private void Grid_OnGridInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            bool page = sender != view.ugeAllList;
            foreach (UltraGridColumn column in e.Layout.Bands[0].Columns)
            {
                string caption;
                column.Hidden = !columnsCaptions.TryGetValue(column.Key, out caption) || (page && column.Key == "ID");
                if (caption != null)
                    column.Header.Caption = caption;
                // ID задает сервер; на вкладках редактируются только флажки.
                if (column.Key == "ID" || (page && column.Key != "IsMember" && column.Key != "Allowed"))
                    column.CellActivation = Activation.NoEdit;
            }
        }

        #region IInplaceTasksPermissionsView, IUsersModal

        public IUsersModal IUserModalForm
        {
            get { return this; }
        }

        /// <summary>
        /// Показывает список пользователей (AdminUsers, User) или групп (AdminGroups) и
        /// возвращает выбранную запись.
        /// </summary>
        public bool ShowModal(NavigationNodeKind kind, ref int id, ref string caption)
        {
            // Only AdminGroups selects the group list; any other kind, including the user kinds,
            // shows users.
            NavigationNodeKind listKind = kind == NavigationNodeKind.AdminGroups ? NavigationNodeKind.AdminGroups : NavigationNodeKind.AdminUsers;
            using (UsersModalForm form = new UsersModalForm(Workplace.ActiveScheme.UsersManager.GetAdministrationList(listKind),
                listKind == NavigationNodeKind.AdminGroups ? "Выбор группы" : "Выбор пользователя"))
            {
                // The OK button closes the form even with nothing selected, so a null row is
                // treated like cancelling. id and caption change only on success.
                if (form.ShowDialog(Workplace.WindowHandle) != DialogResult.OK || form.SelectedRow == null)
                    return false;
                id = Convert.ToInt32(form.SelectedRow["ID"]);
                caption = Convert.ToString(form.SelectedRow["Name"]);
                return true;
            }
        }

        #endregion
    }
}
