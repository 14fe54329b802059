/*
 * Drives the administration part of the workplace end to end through WorkplaceSession. Each test
 * builds a session from seed SQL rows and disposes it at the end of its using block. Tests open
 * admin lists by item key and act on grids, tool buttons and dialogs the way a user would, then
 * check both the grid's bound DataTable and the database through Query. Some steps reach protected
 * or private members by reflection, to drive tab handling that has no public entry. Changes are
 * saved with a SaveChange click before any assert reads the database or another view, and later
 * permission checks read what earlier steps saved.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.AdministrationUI;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.ServerLibrary;
using Infragistics.Win.UltraWinGrid;
using Xunit;

namespace GarvefenFM.Tests
{
    public class AdministrationTests
    {
        /// <summary>The first user (ID 1) is the administrator; the test runs as another user.</summary>
        private const string Administrator = "insert into Users (ID, Name) values (1, 'Администратор')";

        /// <summary>
        /// Casts the grid's DataSource to a DataTable; if a grid is bound to anything else, the
        /// cast throws InvalidCastException and the test fails.
        /// </summary>
        private static DataTable Table(UltraGridEx grid)
        {
            return (DataTable)grid.DataSource;
        }

        [Fact]
        public void EachItemOpensItsListFromTheServer()
        {
            using (WorkplaceSession session = new WorkplaceSession(Administrator,
                "insert into Groups (ID, Name) values (2, 'Экономисты')",
                "insert into Organizations (ID, Name) values (1, 'Финансовое управление')",
                "insert into Departments (ID, Name) values (1, 'Отдел планирования')",
                "insert into TasksTypes (ID, Code, Name) values (1, 10, 'Сбор отчетности')"))
            {
                // The groups list holds one group that the seed rows do not insert, ahead of the
                // seeded one. The users list holds the seeded administrator and the account the
                // test runs under, whose name is Environment.UserName.
                Assert.Equal(new[] { "Администраторы", "Экономисты" },
                    Table(session.OpenAdmin(WorkplaceSession.GroupsKey).ugeAllList).Rows.Cast<DataRow>().Select(r => r["Name"]));
                Assert.Equal(new[] { "Администратор", Environment.UserName },
                    Table(session.OpenAdmin(WorkplaceSession.UsersKey).ugeAllList).Rows.Cast<DataRow>().Select(r => r["Name"]));
                // Single throws if the sessions list has more than one row, so only the current
                // Windows user's session may be open.
                Assert.Equal("DataSources", Table(session.OpenAdmin(WorkplaceSession.ObjectsKey).ugeAllList).Rows[0]["Name"]);
                Assert.Equal(Environment.UserName, Table(session.OpenAdmin(WorkplaceSession.SessionsKey).ugeAllList).Rows.Cast<DataRow>().Single()["UserName"]);
                Assert.Equal("Финансовое управление", Table(session.OpenAdmin(WorkplaceSession.OrgsKey).ugeAllList).Rows[0]["Name"]);
                Assert.Equal("Отдел планирования", Table(session.OpenAdmin(WorkplaceSession.DepartmentsKey).ugeAllList).Rows[0]["Name"]);
                // The last item opened stays active, so its caption is the one that ActiveView
                // reports.
                AdministrationView taskKinds = session.OpenAdmin(WorkplaceSession.TaskKindsKey);
                Assert.Equal("Сбор отчетности", Table(taskKinds.ugeAllList).Rows[0]["Name"]);
                Assert.Equal("Виды задач", session.ActiveView.Caption);

                // Closing the tab and checking the item again opens a new tab with the list.
                session.Workplace.CloseView(session.ActiveView);
                // CloseView disposes the view, and opening the item again must build a new
                // instance, as NotSame checks.
                Assert.True(taskKinds.IsDisposed);
                AdministrationView reopened = session.OpenAdmin(WorkplaceSession.TaskKindsKey);
                Assert.NotSame(taskKinds, reopened);
                Assert.Equal("Сбор отчетности", Table(reopened.ugeAllList).Rows[0]["Name"]);
            }
        }

        [Fact]
        public void ClosingTheMiddleFirstOrLastTabShowsAnotherTab()
        {
            using (WorkplaceSession session = new WorkplaceSession(Administrator))
            {
                // Four tabs open in this order, so index 0 is the groups tab and the last one
                // opened is active.
                foreach (string key in new[] { WorkplaceSession.GroupsKey, WorkplaceSession.UsersKey, WorkplaceSession.OrgsKey, WorkplaceSession.SessionsKey })
                    session.OpenAdmin(key);
                TabControl tabs = WorkplaceSession.AllControls(session.Workplace).OfType<TabControl>().First();
                // The first page's Tag holds the view it shows, which is how the groups view is
                // found without asking the workplace.
                BaseViewObj active = session.ActiveView, groups = (BaseViewObj)tabs.TabPages[0].Tag;
                Rectangle groupsTab = tabs.GetTabRect(0);
                // OnMouseUp is protected, so it is invoked by reflection with a right click five
                // pixels inside the first tab's rectangle.
                typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tabs,
                    new object[] { new MouseEventArgs(MouseButtons.Right, 1, groupsTab.X + 5, groupsTab.Y + 5, 0) });
                // tabMenu is a private field of the workplace. Its first item is clicked on the
                // right-clicked tab, which then must be gone while the view that was active stays
                // active.
                ContextMenuStrip tabMenu = (ContextMenuStrip)session.Workplace.GetType().GetField("tabMenu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(session.Workplace);
                tabMenu.Items[0].PerformClick();
                tabMenu.Close();
                Assert.Equal(3, tabs.TabCount);
                Assert.Same(active, session.ActiveView);
                Assert.DoesNotContain(tabs.TabPages.Cast<TabPage>(), page => page.Tag == groups);
                session.OpenAdmin(WorkplaceSession.GroupsKey);
                // With four tabs, closing at 1, 0, 1 and 0 removes a middle tab, then the first,
                // then the last of two, and finally the only one.
                foreach (int index in new[] { 1, 0, 1, 0 })
                {
                    tabs.SelectedIndex = index;
                    session.Workplace.CloseView(session.ActiveView);
                    // Refresh and DoEvents let the tab control handle the close before the
                    // selected page is checked; that page must be visible and show the active
                    // view.
                    tabs.Refresh();
                    Application.DoEvents();
                    if (tabs.TabCount > 0)
                        Assert.True(tabs.SelectedTab.Visible && tabs.SelectedTab.Tag == session.ActiveView, "closed " + index);
                }
                // With no tabs left, the control selects nothing and the workplace has no active
                // content.
                Assert.Equal(-1, tabs.SelectedIndex);
                Assert.Null(session.Workplace.ActiveContent);
            }
        }

        [Fact]
        public void AddedRecordsAreSavedAndAnEmptyRequiredFieldIsRefused()
        {
            using (WorkplaceSession session = new WorkplaceSession(Administrator))
            {
                // Each tuple holds the list key, the table name and the Name value typed into a
                // new row.
                foreach (var item in new[] { Tuple.Create(WorkplaceSession.UsersKey, "Users", "petrov"),
                    Tuple.Create(WorkplaceSession.GroupsKey, "Groups", "Экономисты"), Tuple.Create(WorkplaceSession.OrgsKey, "Organizations", "Финансовое управление") })
                {
                    UltraGridEx grid = session.OpenAdmin(item.Item1).ugeAllList;
                    session.ClickIn(grid, "AddNewRow");
                    // After AddNewRow the new row is the active row, so its Name cell is set
                    // directly before saving.
                    grid.ugData.ActiveRow.Cells["Name"].Value = item.Item3;
                    session.ClickIn(grid, "SaveChange");

                    // The ? is filled with the Name value; exactly one row shows that the save
                    // wrote the record once.
                    Assert.Equal(1, session.Query("select * from " + item.Item2 + " where Name = ?", item.Item3).Rows.Count);
                    // AdminView is the list opened last, and its grid must also show the saved
                    // name.
                    Assert.Contains(item.Item3, Table(session.AdminView.ugeAllList).Rows.Cast<DataRow>().Select(r => r["Name"]));
                }

                UltraGridEx users = session.OpenAdmin(WorkplaceSession.UsersKey).ugeAllList;
                session.ClickIn(users, "AddNewRow");
                users.ugData.ActiveRow.Cells["FullName"].Value = "Без логина";
                // Saving a user with a FullName but no Name brings up a dialog; the handler passed
                // to ClickIn presses its OK button.
                session.ClickIn(users, "SaveChange", WorkplaceSession.Press("OK"));

                // DialogsSeen records one entry per dialog, here the list caption followed by the
                // pressed button.
                Assert.Equal("Пользователи: OK", session.DialogsSeen.Single());
                // Neither a nameless organization nor the refused user reaches the database, so
                // the failed save wrote nothing.
                Assert.Equal(0, session.Query("select * from Organizations where Name is null").Rows.Count);
                Assert.Equal(0, session.Query("select * from Users where FullName = 'Без логина'").Rows.Count);
            }
        }

        [Fact]
        public void MembershipAndRightsChangeTheNextPermissionCheck()
        {
            using (WorkplaceSession session = new WorkplaceSession(Administrator,
                "insert into Groups (ID, Name) values (5, 'Экономисты')"))
            {
                // The current user's ID is read from the server so that this user's rows can be
                // picked out below.
                int userID = session.Scheme.UsersManager.GetCurrentUserID();
                session.OpenSources();
                // Before any right is given, the add button of the sources view is disabled.
                Assert.False(session.Tool("btnAddSource").Enabled);

                // The group gets the right to add sources.
                AdministrationView groups = session.OpenAdmin(WorkplaceSession.GroupsKey);
                WorkplaceSession.SelectRow(groups.ugeAllList, "Name", "Экономисты");
                groups.utcPages.SelectedTab = groups.utcPages.Tabs["tbAssignedPermissions"];
                // SelectRow returns the picked row; the one for operation 12001 is expected to
                // belong to the data sources object.
                UltraGridRow right = WorkplaceSession.SelectRow(groups.ugeAssignedPermissions, "Operation", 12001);
                Assert.Equal("Источники данных", right.Cells["ObjectCaption"].Value);
                right.Cells["Allowed"].Value = true;
                session.ClickIn(groups.ugeAssignedPermissions, "SaveChange");

                // The user joins the group.
                AdministrationView users = session.OpenAdmin(WorkplaceSession.UsersKey);
                WorkplaceSession.SelectRow(users.ugeAllList, "ID", userID);
                // For a user the membership tab is shown and the own permissions tab is hidden;
                // the user's own rights are set from the objects list below.
                Assert.True(users.utcPages.Tabs["tbMembership"].Visible);
                Assert.False(users.utcPages.Tabs["tbUsersPermissions"].Visible);
                WorkplaceSession.SelectRow(users.ugeMembership, "Name", "Экономисты").Cells["IsMember"].Value = true;
                session.ClickIn(users.ugeMembership, "SaveChange");
                // After joining, the user's own row for 12001 is still not allowed, so the group's
                // right is not copied into the user's rows.
                Assert.False((bool)Table(users.ugeAssignedPermissions).Select("Operation = 12001")[0]["Allowed"]);

                // The object shows the group's right; the user's own right on deleting is given there.
                AdministrationView objects = session.OpenAdmin(WorkplaceSession.ObjectsKey);
                objects.utcPages.SelectedTab = objects.utcPages.Tabs["tbUsersPermissions"];
                Assert.True((bool)Table(objects.ugeGroupsPermissions).Select("HolderID = 5 and Operation = 12001")[0]["Allowed"]);
                // First throws if the current user has no row for operation 12002, which fails the
                // test.
                UltraGridRow delete = objects.ugeUsersPermissions.ugData.Rows.First(r => Convert.ToInt32(r.Cells["HolderID"].Value) == userID && Convert.ToInt32(r.Cells["Operation"].Value) == 12002);
                delete.Cells["Allowed"].Value = true;
                session.ClickIn(objects.ugeUsersPermissions, "SaveChange");

                // The sources view is closed and opened again so that its tool buttons are set up
                // anew from the rights now saved.
                session.Workplace.SwitchTo("Источники данных");
                session.Workplace.CloseView(session.Workplace.GetOpenedContent("4CD14FBE-1C08-483b-A433-463B4542DEB3") as Garvefen.FM.Client.ViewObjects.BaseViewObject.BaseViewObj);
                session.OpenSources();
                Assert.True(session.Tool("btnAddSource").Enabled);
                Assert.True(session.Scheme.UsersManager.CheckPermissionForDataSources(12002));

                // Leaving the group takes its right away.
                session.OpenAdmin(WorkplaceSession.UsersKey);
                WorkplaceSession.SelectRow(users.ugeMembership, "Name", "Экономисты").Cells["IsMember"].Value = false;
                session.ClickIn(users.ugeMembership, "SaveChange");
                // After leaving the group, the check for 12001 fails again, so group rights are
                // read at each check.
                Assert.False(session.Scheme.UsersManager.CheckPermissionForDataSources(12001));
            }
        }

        [Fact]
        public void ExportedDataIsImportedIntoAnotherDatabase()
        {
            // A random temporary name keeps runs apart, and the finally block deletes the file
            // even when an assert fails.
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            try
            {
                using (WorkplaceSession session = new WorkplaceSession(Administrator,
                    "insert into Users (ID, Name, FullName) values (7, 'petrov', 'Петров П.П.')",
                    "insert into Groups (ID, Name) values (3, 'Экономисты')",
                    "insert into Memberships (UserID, GroupID) values (7, 3)",
                    "insert into Organizations (ID, Name) values (2, 'Финансовое управление')"))
                {
                    // The permission row is inserted by SQL because it needs the ID of the
                    // DataSources object, which the seed rows do not set.
                    session.Exec("insert into Permissions (ObjectID, GroupID, Operation) select ID, 3, 12001 from Objects where Name = 'DataSources'");
                    session.Administration();
                    // The handlers answer the dialogs in order: ChooseFile gives the file dialog
                    // the temp path, then Press closes the message with OK.
                    session.ClickAdminTool("btnExport", WorkplaceSession.ChooseFile(file), WorkplaceSession.Press("OK"));
                }
                Assert.True(File.Exists(file));

                // The second session starts from the administrator row only, so every row checked
                // below must come from the import.
                using (WorkplaceSession session = new WorkplaceSession(Administrator))
                {
                    session.Administration();
                    session.ClickAdminTool("btnImport", WorkplaceSession.ChooseFile(file), WorkplaceSession.Press("OK"));

                    Assert.Equal("Петров П.П.", session.Query("select FullName from Users where ID = 7 and Name = 'petrov'").Rows[0][0]);
                    Assert.Equal(1, session.Query("select * from Memberships where UserID = 7 and GroupID = 3").Rows.Count);
                    Assert.Equal(1, session.Query("select * from Organizations where ID = 2").Rows.Count);
                    Assert.Equal(1, session.Query("select * from Permissions p join Objects o on o.ID = p.ObjectID where o.Name = 'DataSources' and p.GroupID = 3 and p.Operation = 12001").Rows.Count);
                    Assert.Equal("Петров П.П.", Table(session.OpenAdmin(WorkplaceSession.UsersKey).ugeAllList).Select("ID = 7")[0]["FullName"]);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void TheTasksPermissionsViewPicksAUser()
        {
            using (WorkplaceSession session = new WorkplaceSession(Administrator))
            {
                // The tasks permissions view is null until the administration section has been
                // opened.
                Assert.Null(session.Workplace.GetTasksPermissions());
                session.Administration();
                IInplaceTasksPermissionsView permissions = session.Workplace.GetTasksPermissions();

                // id and caption start at values that a pick must replace, because ShowModal fills
                // them by ref.
                int id = -1;
                string caption = null;
                bool picked = false;
                // Run shows the modal form and hands it to the second delegate, which selects the
                // administrator in the form's only ListBox and presses OK.
                session.Run(() => picked = permissions.IUserModalForm.ShowModal(NavigationNodeKind.User, ref id, ref caption), form =>
                {
                    ListBox list = WorkplaceSession.AllControls(form).OfType<ListBox>().Single();
                    // FindIndex gives -1 when no row has that name; that clears the selection, and
                    // the asserts below then fail.
                    list.SelectedIndex = list.Items.Cast<DataRowView>().ToList().FindIndex(r => (string)r["Name"] == "Администратор");
                    WorkplaceSession.Press("OK")(form);
                });

                Assert.True(picked);
                Assert.Equal(1, id);
                Assert.Equal("Администратор", caption);
            }
        }
    }
}
