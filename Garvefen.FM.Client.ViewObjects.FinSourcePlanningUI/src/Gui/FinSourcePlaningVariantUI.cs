/*
 * Shows and edits the list of financing-source planning variants in a grid, built on the shared
 * classifier UI base. Deleting, copying, locking and unlocking a variant are sent straight to the
 * server through IVariantDataClassifier. A RemoteMetod listener collects the server's messages,
 * which are shown afterwards, and the local DataSet row is then adjusted and accepted so that
 * SaveData does not send the same action again. The VariantCompleted flag drives most behaviour:
 * an added image column displays it, row activation switches editing, deletion and the lock button
 * by it, and completed variants refuse deletion. Outside in-place mode the row with ID -1 is
 * filtered out of loading, and any activated row with ID 0 or below is disabled.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI;
using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.BaseCls;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui
{
    public class FinSourcePlaningVariantUI : BaseClsUI
    {
        /// <summary>
        /// The base receives the entity together with its ObjectKey suffixed with "_if".
        /// </summary>
        public FinSourcePlaningVariantUI(IEntity entity) : base(entity, entity.ObjectKey + "_if") { }

        public override void Initialize()
        {
            base.Initialize();
            // Hooked once the base has initialized the grid; the handler keeps CurrentVariant set
            // on a single row.
            vo.ugeCls.ugData.CellChange += new CellEventHandler(ugData_CellChange);
        }

        /// <summary>
        /// Replaces the grid's own delete with a server-side variant delete, so the grid delete
        /// ends up cancelled on every path except an unsaved added row. Only the active row is
        /// considered, which matches the single-row selection set in LoadData.
        /// </summary>
        protected override void BeforeRowsDeleteOperations(object sender, BeforeRowsDeletedEventArgs e)
        {
            if (vo.ugeCls.ugData.ActiveRow == null)
                return;
            if (e.Cancel)
                return;
            int activeVariant = UltraGridHelper.GetActiveID(vo.ugeCls.ugData);
            // The active ID goes into a DataTable filter; with no matching data row the grid
            // delete is left untouched.
            DataRow[] ds = dsObjData.Tables[0].Select(String.Format("ID = {0}", activeVariant));
            if (ds.Length == 0) return;
            // An Added row has never reached the server, so deleting it just detaches it from the
            // table, and the grid delete goes ahead uncancelled.
            if (ds[0].RowState == DataRowState.Added)
            {
                ds[0].Delete();
                return;
            }
            // A completed variant can't be deleted: the delete is cancelled and the grid row's
            // local state is put back to Normal.
            if (Convert.ToBoolean(ds[0]["VariantCompleted"]))
            {
                e.Cancel = true;
                vo.ugeCls.SetRowToStateByID(activeVariant, vo.ugeCls.ugData.Rows, UltraGridEx.LocalRowState.Normal);
                return;
            }

            DialogResult res = MessageBox.Show(Workplace.WindowHandle, "Удалить вариант вместе с данными?", "Варианты",
                                               MessageBoxButtons.YesNo,
                                               MessageBoxIcon.Question);
            if (res == DialogResult.Yes)
            {
                string variantName = UltraGridHelper.GetActiveName(vo.ugeCls.ugData);

                // GetStrFromRemote is handed to the server call as a listener, and the strings it
                // collects end up in remote.Messages for the results dialog.
                RemoteMetod remote = new RemoteMetod();
                ServerLibrary.VariantListenerDelegate variantListener =
                   remote.GetStrFromRemote;

                //Удаление записи
                ds[0].Delete();
                // Delete followed by AcceptChanges removes the row from the table without leaving
                // a pending deletion, because DeleteVariant below removes the variant on the
                // server and SaveData must not repeat it.
                ds[0].AcceptChanges();
                ((IVariantDataClassifier)ActiveDataObj).DeleteVariant(activeVariant, variantListener);
                
                ShowDeleteVariantResults(remote.Messages, variantName);
                // When the delete leaves no other unsaved changes, the change-data buttons are
                // switched off.
                if (!IsChanges())
                    vo.ugeCls.BurnChangesDataButtons(false);
            }
            else
            {
                vo.ugeCls.SetRowToStateByID(activeVariant, vo.ugeCls.ugData.Rows, UltraGridEx.LocalRowState.Normal);
            }
            // Cancelled after both answers: after Yes the data row is already gone and the server
            // has deleted the variant, so the grid must not delete anything itself.
            e.Cancel = true;
        }

        /// <summary>
        /// Puts each server message on its own line under a header, followed by a blank line. For
        /// example, messages "a" and "b" for variant "V1" produce the quoted-name header, an empty
        /// line, then "a" and "b". An empty name selects the header without a quoted name.
        /// </summary>
        private void ShowDeleteVariantResults(List<string> messages, string variantName)
        {
            StringBuilder builder = new StringBuilder();
            foreach (string message in messages)
            {
                builder.AppendLine(message);
            }
            string msg = variantName == string.Empty ? 
                String.Format("Результаты удаления варианта: {0}{0}{1}", Environment.NewLine, builder.ToString()) :
                String.Format("Результаты удаления варианта '{0}': {1}{1}{2}", variantName, Environment.NewLine, builder.ToString());

            MessageBox.Show(Workplace.WindowHandle, msg, "Варианты", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Fills the unbound VariantCompleted_Image cell from the VariantCompleted flag. Rows with
        /// a null flag, rows not found in the table and Added rows get no image. SaveData later
        /// redraws rows whose image is still empty.
        /// </summary>
        public override void ugeCls_OnInitializeRow(object sender, InitializeRowEventArgs e)
        {
            base.ugeCls_OnInitializeRow(sender, e);
            UltraGridCell cell = e.Row.Cells["VariantCompleted"];
            UltraGridCell imgCell = e.Row.Cells["VariantCompleted_Image"];
            if (cell.Value == DBNull.Value || cell.Value == null)
                return;
            int rowID = UltraGridHelper.GetRowID(e.Row);
            DataRow[] dr = dsObjData.Tables[0].Select(String.Format("ID = {0}", rowID));
            if (dr.Length == 0) return;
            if (dr[0].RowState == DataRowState.Added) return;
            bool completed = Convert.ToBoolean(cell.Value);
            if (!completed)
            {
                // Image 12 goes with the open tooltip and image 13 with the closed one, the same
                // pairing the toolbar button and the lock handler use.
                imgCell.Appearance.Image = clsImageList.Images[12];
                imgCell.ToolTipText = "Вариант открыт для изменений";
            }
            else
            {
                imgCell.Appearance.Image = clsImageList.Images[13];
                imgCell.ToolTipText = "Вариант закрыт от изменений";
            }           
        }

        /// <summary>
        /// Runs on each row activation and sets the grid's edit and delete permissions and the lock
        /// and copy buttons for that variant. A row whose ID is null is left as it is. An ID of 0
        /// or below disables the row and returns before any button is changed.
        /// </summary>
        protected override void ugeCls_OnAfterRowActivate(object sender, System.EventArgs e)
        {
            UltraGridRow currentRow = GetActiveMasterGridRow();
            if (currentRow.Cells["ID"].Value == DBNull.Value || currentRow.Cells["ID"].Value == null)
                return;

            int _activeVariant = Convert.ToInt32(currentRow.Cells["ID"].Value);
            if (_activeVariant <= 0)
            {
                vo.ugeCls.ugData.ActiveRow.Activation = Activation.Disabled;
                return;
            }
            ButtonTool clsCopyVariant = (ButtonTool)vo.ugeCls.utmMain.Tools["btnCopyVariant"];
            ButtonTool clsLockVariant = (ButtonTool)vo.ugeCls.utmMain.Tools["btnLockUnlockVariant"];
            clsLockVariant.SharedProps.Visible = true;
            clsCopyVariant.SharedProps.Visible = true;
            bool varCompleted = false;
            // In in-place mode the lock button is not updated and varCompleted stays false.
            if (!InInplaceMode)
            {
                UltraGridCell variantCompleted = currentRow.Cells["VariantCompleted"]; 
                bool addedRow = false;
                if (currentRow.Cells["ID"].Value == DBNull.Value)
                    addedRow = true;
                else
                {
                    int rowID = UltraGridHelper.GetRowID(currentRow);
                    DataRow[] dr = dsObjData.Tables[0].Select(String.Format("ID = {0}", rowID));
                    // An Added row counts as not completed, and SetLockButton then disables both
                    // buttons for it.
                    if (dr[0].RowState == DataRowState.Added)
                    {
                        addedRow = true;
                    }
                    else
                    {
                        varCompleted = Convert.ToBoolean(variantCompleted.Value);
                    }
                }

                SetLockButton(clsLockVariant, clsCopyVariant, varCompleted, addedRow);
            }

            // Applies only with delete permission. Developer rows lose editing and deletion
            // outside developer mode. Otherwise an open variant gets them back, while a completed
            // one keeps the locked state that SetLockButton set.
            if (allowDelRecords)
            {
                if (CheckDeveloperRow(vo.ugeCls.ugData.ActiveRow) && !Workplace.IsDeveloperMode)
                {
                    if (vo.ugeCls.AllowEditRows)
                        vo.ugeCls.AllowEditRows = false;
                    if (vo.ugeCls.AllowDeleteRows)
                        vo.ugeCls.AllowDeleteRows = false;
                }
                else
                {
                    if (!varCompleted)
                    {
                        if (!vo.ugeCls.AllowDeleteRows)
                            vo.ugeCls.AllowEditRows = true;
                        if (!vo.ugeCls.AllowDeleteRows)
                            vo.ugeCls.AllowDeleteRows = true;
                    }
                }
            }

            if (Convert.ToInt32(currentRow.Cells["ID"].Value) < 1)
            {
                vo.ugeCls.AllowDeleteRows = false;
                vo.ugeCls.AllowEditRows = true;
                clsLockVariant.SharedProps.Visible = false;
                clsCopyVariant.SharedProps.Visible = false;
            }
        }

        /// <summary>
        /// Изменяет состояние кнопки кнопки (кнопок) на панели инструментов
        /// </summary>
        /// <param name="button">Кнопка блокировки варианта</param>
        /// <param name="button2">Кнопка копирования варианта</param>
        /// <param name="toLock">true - на кнопке отображаем кнопку открыть</param>
        /// <param name="addedRow">Справочник пока не сохранен в БД</param>
        private void SetLockButton(ButtonTool button, ButtonTool button2, bool toLock, bool addedRow)
        {
            // Added rows get both buttons disabled. Otherwise the lock button follows
            // allowAddRecord and the copy button is enabled. toLock true means the variant is
            // completed: the button offers opening and the grid becomes read-only. False offers
            // closing and makes the grid editable. button2 is null when this is called from
            // SetVariantRow.
            if (addedRow)
            {
                button.SharedProps.Enabled = false;
                if (button2 != null)
                    button2.SharedProps.Enabled = false;
                return;
            }

            button.SharedProps.Enabled = allowAddRecord;
            if (button2 != null)
                button2.SharedProps.Enabled = true;

            if (toLock)
            {
                //Кнопка открыть
                button.SharedProps.AppearancesSmall.Appearance.Image = clsImageList.Images[12];
                button.SharedProps.ToolTipText = "Открыть вариант для изменений";
                vo.ugeCls.AllowDeleteRows = false;
                vo.ugeCls.AllowEditRows = false;
            }
            else
            {
                //Кнопка закрыть
                button.SharedProps.AppearancesSmall.Appearance.Image = clsImageList.Images[13];
                button.SharedProps.ToolTipText = "Закрыть вариант от изменений";
                vo.ugeCls.AllowDeleteRows = true;
                vo.ugeCls.AllowEditRows = true;
            }
        }

        /// <summary>
        /// Brings the row and the lock button in line with a lock change already made on the
        /// server. blokedVariant is the state before the toggle, so its negation gives the new
        /// state. For example, unlocking a completed variant passes true, SetLockButton gets toLock
        /// false, and the cell is set to Convert.ToInt32(false) = 0.
        /// </summary>
        private void SetVariantRow(bool blokedVariant, UltraGridRow row, ButtonTool button)
        {
            SetLockButton(button, null, !blokedVariant, false);

            // Grid events are off while the cell is written, so the write does not fire this
            // class's or the base's grid handlers.
            vo.ugeCls.ugData.EventManager.SetEnabled(EventGroups.AllEvents, false);

            DataRow dataRow = dsObjData.Tables[0].Select(String.Format("ID = {0}", UltraGridHelper.GetRowID(row)))[0];
            // Read before the cell write, because the write and Update mark the row as modified.
            bool rowUnchanged = dataRow.RowState == DataRowState.Unchanged;
            row.Cells["VariantCompleted"].Value = Convert.ToInt32(!blokedVariant);
            row.Update();
            // The lock change is already stored on the server by Lock/UnlockVariant, so the local
            // edit is accepted rather than left for SaveData; only this row is accepted, and only
            // if it had no unsaved edits of its own, so other pending changes stay for SaveData.
            if (rowUnchanged)
                dataRow.AcceptChanges();

            vo.ugeCls.ugData.EventManager.SetEnabled(EventGroups.AllEvents, true);
        }

        /// <summary>
        /// Copies the active variant on the server. A null row only shows a warning. The
        /// depended-data dialog is shown first, and any result other than Cancel goes on to the
        /// copy. Afterwards the grid is reloaded and the row with the source ID is activated again
        /// if it is found, because the call returns no ID for the copy.
        /// </summary>
        private void CopyVariant(UltraGridRow row)
        {
            int id = 0;
            string name = string.Empty;

            if (row == null)
            {
                MessageBox.Show(Workplace.WindowHandle, "Не выбрана запись для копирования", "Предупреждение", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            //Если источник данных подведомственный
            DialogResult result = FrmDependedData.ShowDependedData(ActiveDataObj, 
                UltraGridHelper.GetActiveID(vo.ugeCls.ugData), DependedDataSearchType.Map, GetFileName(), (Form)this.Workplace);
            if (result != DialogResult.Cancel)
            {
                // ID and name are read from the active row after the dialog closes, so they refer
                // to whatever row is active at that point.
                id = UltraGridHelper.GetActiveID(vo.ugeCls.ugData);
                name = UltraGridHelper.GetActiveName(vo.ugeCls.ugData);
                
                RemoteMetod remote = new RemoteMetod();
                ServerLibrary.VariantListenerDelegate variantListener =
                    remote.GetStrFromRemote;

                ((IVariantDataClassifier)ActiveDataObj).CopyVariant(id, variantListener);

                ShowCopyVariantResults(remote.Messages, name);

                // The reload brings in the copy made on the server; the source row is then
                // searched for by its ID as a string.
                Refresh();
                UltraGridRow newRow = UltraGridHelper.FindGridRow(vo.ugeCls.ugData, "ID", id.ToString());
                if (newRow != null) newRow.Activate();
            }
        }

        /// <summary>
        /// Builds the same layout as the delete results, with a copying header instead.
        /// </summary>
        private void ShowCopyVariantResults(List<string> messages, string variantName)
        {
            StringBuilder builder = new StringBuilder();
            foreach (string message in messages)
            {
                builder.AppendLine(message);
            }
            string msg = string.Empty;
            if (variantName == string.Empty)
            {
                msg = String.Format("Результаты копирования варианта: {0}{0}{1}", Environment.NewLine, builder.ToString());
            }
            else
            {
                msg =
                    String.Format("Результаты копирования варианта '{0}': {1}{1}{2}", variantName, Environment.NewLine,
                                  builder.ToString());
            }

            MessageBox.Show(Workplace.WindowHandle, msg, "Варианты", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Creates the lock and copy buttons only on the first call, registering each in the tool
        /// manager and placing it on the utbColumns toolbar. Later calls reuse the existing tools.
        /// Both are made visible on every call before the base toolbar update runs.
        /// </summary>
        public override void UpdateToolbar()
        {
            Infragistics.Win.UltraWinToolbars.UltraToolbar tb = vo.ugeCls.utmMain.Toolbars["utbColumns"];

            ButtonTool lockVariantButton = null;
            if (!vo.ugeCls.utmMain.Tools.Exists("btnLockUnlockVariant"))
            {
                lockVariantButton = new ButtonTool("btnLockUnlockVariant");
                lockVariantButton.SharedProps.ToolTipText = "Открыть вариант для изменений";
                lockVariantButton.SharedProps.AppearancesSmall.Appearance.Image = clsImageList.Images[12];
                vo.ugeCls.utmMain.Tools.Add(lockVariantButton);
                tb.Tools.AddTool("btnLockUnlockVariant");
            }
            else
            {
                lockVariantButton = (ButtonTool)vo.ugeCls.utmMain.Tools["btnLockUnlockVariant"];                
            }
            lockVariantButton.SharedProps.Visible = true;

            ButtonTool copyVariantButton = null;
            if (!vo.ugeCls.utmMain.Tools.Exists("btnCopyVariant"))
            {
                copyVariantButton = new ButtonTool("btnCopyVariant");
                copyVariantButton.SharedProps.ToolTipText = "Копировать вариант";
                copyVariantButton.SharedProps.AppearancesSmall.Appearance.Image = clsImageList.Images[14];
                vo.ugeCls.utmMain.Tools.Add(copyVariantButton);
                tb.Tools.AddTool("btnCopyVariant");
            }
            else
            {
                copyVariantButton = (ButtonTool)vo.ugeCls.utmMain.Tools["btnCopyVariant"];
            }
            copyVariantButton.SharedProps.Visible = true;

            base.UpdateToolbar();
        }

        /// <summary>
        /// Обработчик нажатия на кнопку на панели инструментов
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void ugeCls_ToolClick(object sender, ToolClickEventArgs e)
        {
            // Handles the lock and copy buttons, then passes every click on to the base. The copy,
            // split and lock buttons do nothing while the grid is in group-by mode.
            if (e.Tool == null)
                return;
            ButtonTool btn = e.Tool as ButtonTool;
            if (btn == null)
                return;
            
            if (btn.Key == "btnCopyVariant" || btn.Key == "btnVariantSplit" || btn.Key == "btnLockUnlockVariant")
            {
                if (vo.ugeCls.GridInGroupByMode(true))
                    return;
            }

            int id = 0;
            string name = String.Empty;
            UltraGridRow activeRow = vo.ugeCls.ugData.ActiveRow;

            switch (btn.Key)
            {
                case "btnCopyVariant": CopyVariant(activeRow); break;
                case "btnLockUnlockVariant":
                    {
                        if (activeRow == null)
                        {
                            MessageBox.Show(Workplace.WindowHandle, "Для работы с вариантом необходимо выбрать запись", "Варианты", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            // Returning here also skips the base handler for this click.
                            return;
                        }
                        
                        id = UltraGridHelper.GetActiveID(vo.ugeCls.ugData);
                        name = UltraGridHelper.GetActiveName(vo.ugeCls.ugData);
                        string variantCompletedCell = "VariantCompleted";
                        // varCompleted is the state before the click. A completed variant is
                        // offered for opening and unlocked on the server; an open one is offered
                        // for closing and locked. After Yes the image and tooltip are set
                        // directly, and SetVariantRow receives the pre-toggle state.
                        bool varCompleted = Convert.ToBoolean(activeRow.Cells[variantCompletedCell].Value);
                        string msg = string.Empty;
                        if (varCompleted)
                        {
                            if (name != string.Empty)
                                msg = String.Format("Открыть для изменений вариант '{0}'?", name);
                            else
                                msg = "Открыть для изменений вариант?";
                            
                            if (MessageBox.Show(Workplace.WindowHandle, msg, "Варианты", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                ((IVariantDataClassifier)ActiveDataObj).UnlockVariant(id);
                                activeRow.Cells["VariantCompleted_Image"].Appearance.Image = clsImageList.Images[12];
                                activeRow.Cells["VariantCompleted_Image"].ToolTipText = "Вариант открыт для изменений";
                                SetVariantRow(varCompleted, activeRow, btn);
                            }
                        }
                        else
                        {
                            if (name != string.Empty)
                                msg = String.Format("Закрыть от изменений вариант '{0}'?", name);
                            else
                                msg = "Закрыть от изменений вариант?";

                            if (MessageBox.Show(Workplace.WindowHandle, msg, "Варианты", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                ((IVariantDataClassifier)ActiveDataObj).LockVariant(id);
                                activeRow.Cells["VariantCompleted_Image"].Appearance.Image = clsImageList.Images[13];
                                activeRow.Cells["VariantCompleted_Image"].ToolTipText = "Вариант закрыт от изменений";
                                SetVariantRow(varCompleted, activeRow, btn);
                            }
                        }                        
                    } break;
            }
            
            base.ugeCls_ToolClick(sender, e);
        }

        protected override void LoadData(object sender, System.EventArgs e)
        {
            base.LoadData(sender, e);
            // Relabels the base delete tool for variants once the base has loaded the data.
            vo.ugeCls.utmMain.Tools["DeleteSelectedRows"].SharedProps.ToolTipText = "Удалить вариант";
            vo.ugeCls.utmMain.Tools["DeleteSelectedRows"].SharedProps.Caption = "Удалить вариант";
            vo.ugeCls.AllowClearTable = false;
            // Single row selection keeps deletion to one variant, which is all
            // BeforeRowsDeleteOperations handles.
            vo.ugeCls.ugData.DisplayLayout.Override.SelectTypeRow = SelectType.Single;
        }

        /// <summary>
        /// Adds the unbound image column to every band at visible position 1 before the base layout
        /// runs; ugeCls_OnInitializeRow fills it.
        /// </summary>
        public override void ugeCls_OnGridInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            foreach (UltraGridBand band in e.Layout.Bands)
            {
                UltraGridColumn column = band.Columns.Add("VariantCompleted_Image");
                column.Header.Caption = "";
                column.Header.VisiblePosition = 1;
                UltraGridHelper.SetLikelyImageColumnsStyle(column, -1);
            }
            base.ugeCls_OnGridInitializeLayout(sender, e);
        }

        protected override void ugeCls_OnAfterRowsDelete(object sender, BeforeRowsDeletedEventArgs e)
        {
            // After a grid delete, only rows in the Deleted state are accepted; this applies to
            // added rows the grid removed, since other deletions are cancelled.
            foreach (DataRow dr in dsObjData.Tables[0].Select(null, null, DataViewRowState.Deleted))
            {
                // After a delete, only the rows the grid deleted are accepted; other rows edited or
                // added and not yet saved stay pending for the next save.
                dr.AcceptChanges();
            }
        }

        /// <summary>
        /// Сохранение данных в датасете
        /// </summary>
        public override bool SaveData(object sender, System.EventArgs e)
        {
            // Saves through the base first, then redraws rows whose image cell is still empty,
            // such as rows that were Added when initialized.
            bool result = base.SaveData(sender, e);
            //Обновляем картинки
            foreach (UltraGridRow row in vo.ugeCls.ugData.Rows)
            {
                UltraGridCell cell = row.Cells["VariantCompleted_Image"];
                if (cell.Appearance.Image == null)
                {
                    row.Refresh(RefreshRow.RefreshDisplay);
                }
            }
            if (vo.ugeCls.ugData.ActiveRow != null)
            {
                // Clearing and then re-activating the active row makes ugeCls_OnAfterRowActivate
                // run again, so buttons and permissions are recomputed from the row states after
                // the save.
                UltraGridRow row = vo.ugeCls.ugData.ActiveRow;
                vo.ugeCls.ugData.ActiveRow = null;
                row.Activate();
            }
            return result;
        }

        public override void CheckClassifierPermissions()
        {
            base.CheckClassifierPermissions();
            
            // Each right is first checked on FinSourcePlaning and replaces the base value. Any
            // right still false is then checked on ReferenceBooks, so either object can grant it.
            allowAddRecord = um.CheckPermissionForSystemObject("FinSourcePlaning", 27002, false);
            allowDelRecords = um.CheckPermissionForSystemObject("FinSourcePlaning", 27003, false);
            allowEditRecords = um.CheckPermissionForSystemObject("FinSourcePlaning", 27004, false);
            allowImportClassifier = um.CheckPermissionForSystemObject("FinSourcePlaning", 27006, false);
            if (!allowAddRecord)
                allowAddRecord = um.CheckPermissionForSystemObject("ReferenceBooks", 28002, false);
            if (!allowDelRecords)
                allowDelRecords = um.CheckPermissionForSystemObject("ReferenceBooks", 28003, false);
            if (!allowEditRecords)
                allowEditRecords = um.CheckPermissionForSystemObject("ReferenceBooks", 28004, false);
            if (!allowImportClassifier)
                allowImportClassifier = um.CheckPermissionForSystemObject("ReferenceBooks", 28006, false);
        }

        protected override IDataUpdater GetActiveUpdater(int? parentID, out string filterStr)
        {
            // Не загружаем данные критичных вариантов из-за дизайнерских особенностей
            filterStr = dataQuery;
            // filterStr gets dataQuery before the exclusion is added. Outside in-place mode
            // dataQuery itself is extended: empty becomes "id <> -1", and "x = 1" becomes "x = 1
            // and id <> -1". The extended query is passed to GetDataUpdater.
            if (!InInplaceMode)
            {
                dataQuery = string.IsNullOrEmpty(dataQuery) ? "id <> -1" : dataQuery + " and id <> -1";
            }
            return ActiveDataObj.GetDataUpdater(dataQuery, null, null);
        }

        /// <summary>
        /// Реализация логики, которая позволит в данном классификаторе определить текущий справочник:
        /// </summary>
        private void ugData_CellChange(object sender, CellEventArgs e)
        {
            // The column key is compared without regard to case.
            if (string.Compare(e.Cell.Column.Key, "CurrentVariant", true) == 0)
            {
                bool bval = false;
                try
                {
                    // The text may be a boolean word or a number; the fallback parses it as an
                    // integer, so "1" gives true and "0" gives false.
                    bval = Convert.ToBoolean(e.Cell.Text);
                }
                catch
                {
                    bval = Convert.ToBoolean(Convert.ToInt32(e.Cell.Text));
                }
                if (bval)
                {
                    // When the flag is set on, it is cleared on every table row that has it set.
                    foreach (DataRow dr in this.dsObjData.Tables[0].Rows)
                    {
                        if (Convert.ToBoolean(dr["CurrentVariant"]))
                            dr["CurrentVariant"] = false;
                    }
                }
            }
        }

    }
}
