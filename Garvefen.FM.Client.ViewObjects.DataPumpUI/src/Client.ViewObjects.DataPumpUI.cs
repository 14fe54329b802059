/*
 * Drives the data pump control panel: toolbar, stage buttons, skip toggles, two side-by-side
 * folder browsers, the schedule editor and the text report preview. Stage buttons go through
 * RunStage, which asks dataPumpManager to start the pump program; the dataPumpProgressHandling_*
 * callbacks and a polling timer then update images, buttons, progress bars and labels for each
 * stage. Skip toggles change the initial state of the stage's element in
 * pumpRegistryElement.StagesQueue. Each browser keeps its own visited-path list and current index
 * for back and forward. The scheduleInitializing flag keeps programmatic control changes from
 * marking the schedule as edited. The preview flow locks the stages queue until the user accepts
 * or cancels.
 */
namespace Garvefen.FM.Client.ViewObjects.DataPumpUI
{
    public partial class DataPumpUI : Garvefen.FM.Client.ViewObjects.BaseViewObject.BaseViewObj
    {
        /// <summary>
        /// The Refresh button does something different on each tab. On the parameter and schedule
        /// tabs it saves rather than reloads, and it sets the matching saved flag only after the
        /// save call returns. Tabs not listed here ignore the click.
        /// </summary>
        private void tsbRefresh_Click(object sender, System.EventArgs e)
        {
            if (this.dpv.utcPumpControl.SelectedTab == this.dpv.utpcPumpRuling.Tab)
            {
                this.LoadData();
                return;
            }
            if (this.dpv.utcPumpControl.SelectedTab == this.dpv.utpcPumpParams.Tab)
            {
                this.SavePumpParams();
                this.pumpParamsSaved = true;
                return;
            }
            if (this.dpv.utcPumpControl.SelectedTab == this.dpv.utpcSchedule.Tab)
            {
                this.SaveScheduleSettingsWithDialog();
                this.pumpScheduleSaved = true;
                return;
            }
            if (this.dpv.utcPumpControl.SelectedTab == this.dpv.utpcFileManager.Tab)
            {
                this.InitBrowsers();
                return;
            }
            if (this.dpv.utcPumpControl.SelectedTab == this.dpv.utpcExecutedOps.Tab)
            {
                this.FillHistoryDataSets();
                return;
            }
            // The log tab reloads history before reading logs, the same order the
            // executed-operations tab uses.
            if (this.dpv.utcPumpControl.SelectedTab == this.dpv.utpcLog.Tab)
            {
                this.FillHistoryDataSets();
                this.FillLogs();
            }
        }
        /// <summary>
        /// Builds the identity string sent with each pump start: user, machine and session
        /// separated by single spaces. For example, principal "u1" on machine "PC1" with session
        /// "S7" gives "u1 PC1 S7".
        /// </summary>
        private string GetUserParams()
        {
            string computerName = System.Environment.MachineName;
            Garvefen.FM.Common.LogicalCallContextData lclLogicCallContext = Garvefen.FM.Common.LogicalCallContextData.GetContext();
            // Convert.ToString turns a missing or null SessionID entry into an empty string, so
            // the result still has three space-separated fields.
            string sessionID = System.Convert.ToString(lclLogicCallContext["SessionID"]);
            string str = lclLogicCallContext.Principal.Identity.Name;
            // When the call-context principal has no name, the name of the Windows account running
            // the process is used instead.
            if (System.String.IsNullOrEmpty(str))
            {
                str = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
            }
            return (string.Format("{0} {1} {2}", str, computerName, sessionID));
        }
        /// <summary>
        /// Starts the pump program at the given stage, unless the progress object already reports
        /// that stage.
        /// </summary>
        private void RunStage(Garvefen.FM.ServerLibrary.PumpProcessStates state)
        {
            // Returning here leaves the current run's progress bars, labels and images untouched
            // when the button of the stage already running is pressed again.
            if (this.dataPumpProgress.State == state)
            {
                return;
            }
            // The display is hidden and cleared before the start request, so results from an
            // earlier run don't stay on screen.
            this.HideProgressBars();
            this.HideLabels();
            this.ClearLabels();
            this.ClearProgressBars();
            this.ClearCurrentImages();
            string userParams = this.GetUserParams();
            System.String msg = this.dataPumpManager.StartPumpProgram(this.pumpRegistryElement.ProgramIdentifier, state, userParams);
            // Any result other than the empty string counts as an error message. In that case the
            // stage buttons keep their current state.
            if (msg != System.String.Empty)
            {
                ShowErrorMessage(msg);
            }
            else
            {
                this.SetAllButtonsForPumpState(state);
            }
            // The Start image is set whether or not the start succeeded.
            this.SetImagesForPumpCurrentState(state, Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties.Resources.Start);
        }
        /// <summary>
        /// The six start buttons differ only in the stage they pass to RunStage.
        /// </summary>
        private void ubtnStartPreviewData_Click(object sender, System.EventArgs e)
        {
            this.RunStage(Garvefen.FM.ServerLibrary.PumpProcessStates.PreviewData);
        }
        private void ubtnStartPumpData_Click(object sender, System.EventArgs e)
        {
            this.RunStage(Garvefen.FM.ServerLibrary.PumpProcessStates.PumpData);
        }
        private void ubtnStartCheckData_Click(object sender, System.EventArgs e)
        {
            this.RunStage(Garvefen.FM.ServerLibrary.PumpProcessStates.CheckData);
        }
        private void ubtnStartProcessData_Click(object sender, System.EventArgs e)
        {
            this.RunStage(Garvefen.FM.ServerLibrary.PumpProcessStates.ProcessData);
        }
        private void ubtnStartAssociateData_Click(object sender, System.EventArgs e)
        {
            this.RunStage(Garvefen.FM.ServerLibrary.PumpProcessStates.AssociateData);
        }
        private void ubtnStartProcessCube_Click(object sender, System.EventArgs e)
        {
            this.RunStage(Garvefen.FM.ServerLibrary.PumpProcessStates.ProcessCube);
        }
        /// <summary>
        /// Does nothing when no progress object exists. Otherwise it only sets the state to Stop,
        /// and any resulting UI change comes through the state and stage callbacks.
        /// </summary>
        private void ubtnStopCurrent_Click(object sender, System.EventArgs e)
        {
            if (this.dataPumpProgress == null)
            {
                return;
            }
            this.dataPumpProgress.State = Garvefen.FM.ServerLibrary.PumpProcessStates.Stop;
        }
        /// <summary>
        /// The buttons are reset using the state before it changes to Pause, so they apply to the
        /// stage that was running.
        /// </summary>
        private void ubtnPauseCurrent_Click(object sender, System.EventArgs e)
        {
            if (this.dataPumpProgress == null)
            {
                return;
            }
            this.SetAllStageButtonsGroupEnabled(this.dataPumpProgress.State, true, false, true, true);
            this.dataPumpProgress.State = Garvefen.FM.ServerLibrary.PumpProcessStates.Pause;
        }
        /// <summary>
        /// Switches a stage between Exclude (skipped) and NotExecuted (queued). A stage missing
        /// from the queue is ignored.
        /// </summary>
        protected void SetQueueElementSkipped(Garvefen.FM.ServerLibrary.PumpProcessStates st, bool isSkipped)
        {
            Garvefen.FM.ServerLibrary.IStagesQueueElement stage = this.pumpRegistryElement.StagesQueue[st];
            if (stage == null)
            {
                return;
            }
            if (isSkipped)
            {
                stage.StageInitialState = Garvefen.FM.ServerLibrary.StageState.Exclude;
            }
            else
            {
                stage.StageInitialState = Garvefen.FM.ServerLibrary.StageState.NotExecuted;
            }
        }
        /// <summary>
        /// Marks a stage as skipped unless it has already been executed or is already excluded. In
        /// those two cases it only redraws the stage's initial images.
        /// </summary>
        private void SkipStage(Garvefen.FM.ServerLibrary.PumpProcessStates state)
        {
            Garvefen.FM.ServerLibrary.IStagesQueueElement stageElement = this.pumpRegistryElement.StagesQueue[state];
            if ((stageElement.StageInitialState != Garvefen.FM.ServerLibrary.StageState.Executed && stageElement.StageInitialState != Garvefen.FM.ServerLibrary.StageState.Exclude))
            {
                this.SetQueueElementSkipped(state, true);
                this.SetImagesForPumpInitialState(state, Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties.Resources.Skipped);
                // If the stage being skipped is the one now running, the progress state changes to
                // Skip so the pump leaves that stage.
                if (this.dataPumpProgress.State == state)
                {
                    this.dataPumpProgress.State = Garvefen.FM.ServerLibrary.PumpProcessStates.Skip;
                }
                // This branch runs when the current state falls outside the PreviewData..CheckData
                // range of the enum's numeric order. Only then are the stage's buttons reset and
                // the exclusion written again through SetInitialStageState. Inside that range it
                // stops after the flag and image update above.
                if ((this.dataPumpProgress.State < Garvefen.FM.ServerLibrary.PumpProcessStates.PreviewData || this.dataPumpProgress.State > Garvefen.FM.ServerLibrary.PumpProcessStates.CheckData))
                {
                    this.SetStageButtonsGroupEnabled(state, false, false, false, true);
                    stageElement.SetInitialStageState(Garvefen.FM.ServerLibrary.StageState.Exclude);
                    return;
                }
            }
            else
            {
                this.SetInitialImagesForQueueElement(stageElement);
            }
        }
        /// <summary>
        /// Puts a skipped stage back in the queue. The stage must not be executed, must not already
        /// be NotExecuted, and must not be the running stage. Otherwise only the initial images are
        /// redrawn.
        /// </summary>
        private void UnSkipStage(Garvefen.FM.ServerLibrary.PumpProcessStates state)
        {
            Garvefen.FM.ServerLibrary.IStagesQueueElement stageElement = this.pumpRegistryElement.StagesQueue[state];
            if ((stageElement.StageInitialState != Garvefen.FM.ServerLibrary.StageState.Executed && stageElement.StageInitialState != Garvefen.FM.ServerLibrary.StageState.NotExecuted && this.dataPumpProgress.State != state))
            {
                this.SetQueueElementSkipped(state, false);
                this.SetImagesForPumpInitialState(state, Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties.Resources.InQueue);
                // As in SkipStage, buttons and SetInitialStageState are touched only when no stage
                // in the PreviewData..CheckData range is current.
                if ((this.dataPumpProgress.State < Garvefen.FM.ServerLibrary.PumpProcessStates.PreviewData || this.dataPumpProgress.State > Garvefen.FM.ServerLibrary.PumpProcessStates.CheckData))
                {
                    this.SetStageButtonsGroupEnabled(state, true, false, false, true);
                    stageElement.SetInitialStageState(Garvefen.FM.ServerLibrary.StageState.NotExecuted);
                    return;
                }
            }
            else
            {
                this.SetInitialImagesForQueueElement(stageElement);
            }
        }
        /// <summary>
        /// The skip buttons act as toggles. An excluded stage is restored, and any other stage goes
        /// to SkipStage, which decides whether it can be skipped.
        /// </summary>
        private void SetSkipButtonsState(Garvefen.FM.ServerLibrary.PumpProcessStates state)
        {
            // A missing progress object means no pump is attached, so skip clicks are ignored.
            if (this.dataPumpProgress == null)
            {
                return;
            }
            if (this.pumpRegistryElement.StagesQueue[state].StageInitialState == Garvefen.FM.ServerLibrary.StageState.Exclude)
            {
                this.UnSkipStage(state);
            }
            else
            {
                this.SkipStage(state);
            }
        }
        private void ubtnSkipPreviewData_Click(object sender, System.EventArgs e)
        {
            this.SetSkipButtonsState(Garvefen.FM.ServerLibrary.PumpProcessStates.PreviewData);
        }
        private void ubtnSkipPumpData_Click(object sender, System.EventArgs e)
        {
            this.SetSkipButtonsState(Garvefen.FM.ServerLibrary.PumpProcessStates.PumpData);
        }
        private void ubtnSkipProcessData_Click(object sender, System.EventArgs e)
        {
            this.SetSkipButtonsState(Garvefen.FM.ServerLibrary.PumpProcessStates.ProcessData);
        }
        private void ubtnSkipAssociateData_Click(object sender, System.EventArgs e)
        {
            this.SetSkipButtonsState(Garvefen.FM.ServerLibrary.PumpProcessStates.AssociateData);
        }
        private void ubtnSkipProcessCube_Click(object sender, System.EventArgs e)
        {
            this.SetSkipButtonsState(Garvefen.FM.ServerLibrary.PumpProcessStates.ProcessCube);
        }
        private void ubtnSkipCheckData_Click(object sender, System.EventArgs e)
        {
            this.SetSkipButtonsState(Garvefen.FM.ServerLibrary.PumpProcessStates.CheckData);
        }
        /// <summary>
        /// Points the left browser at the data-sources path. An empty path means the folder is
        /// missing or unreachable and shows a message instead.
        /// </summary>
        private void tsbLeftHome_Click(object sender, System.EventArgs e)
        {
            if (this.dataPumpProgress == null)
            {
                return;
            }
            string rootPath = this.GetDataSourcesUNCPath();
            // An exception thrown while setting the path is wrapped in a new exception that names
            // the path, and it reaches the caller.
            try
            {
                if (rootPath != System.String.Empty)
                {
                    this.LeftCurrentPath = rootPath;
                }
                else
                {
                    ShowErrorMessage("Указанный каталог источников данных не существует или недоступен.");
                }
            }
            catch (System.Exception E)
            {
                throw new System.Exception(string.Format("Ошибка при попытке доступа по пути \"{0}\"", rootPath), E);
            }
        }
        /// <summary>
        /// Same as tsbLeftHome_Click, for the right browser.
        /// </summary>
        private void tsbRightHome_Click(object sender, System.EventArgs e)
        {
            if (this.dataPumpProgress == null)
            {
                return;
            }
            string rootPath = this.GetDataSourcesUNCPath();
            try
            {
                if (rootPath != System.String.Empty)
                {
                    this.RightCurrentPath = rootPath;
                }
                else
                {
                    ShowErrorMessage("Указанный каталог источников данных не существует или недоступен.");
                }
            }
            catch (System.Exception E)
            {
                throw new System.Exception(string.Format("Ошибка при попытке доступа по пути \"{0}\"", rootPath), E);
            }
        }
        /// <summary>
        /// Moves one step back in the left browser's history. For example, index 2 in a list of 3
        /// goes to entry 1. Index 0 has nothing before it and is ignored.
        /// </summary>
        private void tsbLeftBack_ButtonClick(object sender, System.EventArgs e)
        {
            if (this.LeftCurrentPathIndex - 1 > -1 && this.LeftCurrentPathIndex - 1 < this.leftPathsVisited.Count)
            {
                LeftCurrentPath = this.leftPathsVisited[this.LeftCurrentPathIndex - 1] as System.String;
            }
        }
        /// <summary>
        /// Drop-down items are filled with history paths, so an item's text is the path to open.
        /// </summary>
        private void tsbLeftBack_DropDownItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            this.LeftCurrentPath = e.ClickedItem.Text;
        }
        /// <summary>
        /// Rebuilds the back list each time it opens, from the nearest earlier path to the oldest,
        /// so it always matches the current index.
        /// </summary>
        private void tsbLeftBack_DropDownOpening(object sender, System.EventArgs e)
        {
            this.dpv.tsbLeftBack.DropDownItems.Clear();
            for (int i = this.LeftCurrentPathIndex - 1; i > -1; i--)
            {
                this.dpv.tsbLeftBack.DropDownItems.Add(this.leftPathsVisited[i] as System.String);
            }
        }
        /// <summary>
        /// Moves one step forward. For example, index 1 in a list of 3 goes to entry 2, and index 2
        /// is ignored because entry 3 doesn't exist.
        /// </summary>
        private void tsbLeftForward_ButtonClick(object sender, System.EventArgs e)
        {
            if (this.LeftCurrentPathIndex + 1 > -1 && this.LeftCurrentPathIndex + 1 < this.leftPathsVisited.Count)
            {
                LeftCurrentPath = this.leftPathsVisited[this.LeftCurrentPathIndex + 1] as System.String;
            }
        }
        /// <summary>
        /// Lists later history entries in order, from the entry just after the current one to the
        /// newest.
        /// </summary>
        private void tsbLeftForward_DropDownOpening(object sender, System.EventArgs e)
        {
            this.dpv.tsbLeftForward.DropDownItems.Clear();
            for (int i = this.LeftCurrentPathIndex + 1; i < this.leftPathsVisited.Count; i++)
            {
                this.dpv.tsbLeftForward.DropDownItems.Add(this.leftPathsVisited[i] as System.String);
            }
        }
        /// <summary>
        /// Reloads the browser and rebuilds the drive list, so drives added or removed since it was
        /// filled show up.
        /// </summary>
        private void tsbLeftRefresh_Click(object sender, System.EventArgs e)
        {
            this.dpv.wbLeftBrowser.Refresh();
            FillDisksList(this.dpv.tsbLeftDrives.DropDownItems);
        }
        /// <summary>
        /// Directory.GetParent returns null at a root. For example, "C:\Data\In" goes to "C:\Data",
        /// while "C:\" stays where it is.
        /// </summary>
        private void tsbLeftUp_Click(object sender, System.EventArgs e)
        {
            System.IO.DirectoryInfo parent = System.IO.Directory.GetParent(this.LeftCurrentPath);
            if (parent != null)
            {
                this.LeftCurrentPath = parent.FullName;
            }
        }
        /// <summary>
        /// Maps the three view-menu captions to FVM_FIRST, FVM_LIST and FVM_DETAILS. Any other
        /// caption leaves the view mode unchanged. The captions must match the menu item texts
        /// exactly.
        /// </summary>
        private void tsbLeftView_DropDownItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            switch (e.ClickedItem.Text)
            {
                case "Значки":
                {
                    this.LeftBrowserViewMode = Garvefen.FM.Client.ViewObjects.DataPumpUI.FolderViewMode.FVM_FIRST;
                    break;
                }

                case "Список":
                {
                    this.LeftBrowserViewMode = Garvefen.FM.Client.ViewObjects.DataPumpUI.FolderViewMode.FVM_LIST;
                    break;
                }

                case "Таблица":
                {
                    this.LeftBrowserViewMode = Garvefen.FM.Client.ViewObjects.DataPumpUI.FolderViewMode.FVM_DETAILS;
                    break;
                }

                default:
                {
                    break;
                }
            }
        }
        /// <summary>
        /// The right browser's handlers mirror the left ones, using rightPathsVisited and
        /// RightCurrentPathIndex.
        /// </summary>
        private void tsbRightBack_ButtonClick(object sender, System.EventArgs e)
        {
            if (this.RightCurrentPathIndex - 1 > -1 && this.RightCurrentPathIndex - 1 < this.rightPathsVisited.Count)
            {
                RightCurrentPath = this.rightPathsVisited[this.RightCurrentPathIndex - 1] as System.String;
            }
        }
        private void tsbRightBack_DropDownItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            this.RightCurrentPath = e.ClickedItem.Text;
        }
        private void tsbRightBack_DropDownOpening(object sender, System.EventArgs e)
        {
            this.dpv.tsbRightBack.DropDownItems.Clear();
            for (int i = this.RightCurrentPathIndex - 1; i > -1; i--)
            {
                this.dpv.tsbRightBack.DropDownItems.Add(this.rightPathsVisited[i] as System.String);
            }
        }
        private void tsbRightForward_ButtonClick(object sender, System.EventArgs e)
        {
            if (this.RightCurrentPathIndex + 1 > -1 && this.RightCurrentPathIndex + 1 < this.rightPathsVisited.Count)
            {
                RightCurrentPath = this.rightPathsVisited[this.RightCurrentPathIndex + 1] as System.String;
            }
        }
        private void tsbRightForward_DropDownOpening(object sender, System.EventArgs e)
        {
            this.dpv.tsbRightForward.DropDownItems.Clear();
            for (int i = this.RightCurrentPathIndex + 1; i < this.rightPathsVisited.Count; i++)
            {
                this.dpv.tsbRightForward.DropDownItems.Add(this.rightPathsVisited[i] as System.String);
            }
        }
        private void tsbRightRefresh_Click(object sender, System.EventArgs e)
        {
            this.dpv.wbRightBrowser.Refresh();
            FillDisksList(this.dpv.tsbRightDrives.DropDownItems);
        }
        private void tsbRightUp_Click(object sender, System.EventArgs e)
        {
            System.IO.DirectoryInfo parent = System.IO.Directory.GetParent(this.RightCurrentPath);
            if (parent != null)
            {
                this.RightCurrentPath = parent.FullName;
            }
        }
        private void tsbRightView_DropDownItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            switch (e.ClickedItem.Text)
            {
                case "Значки":
                {
                    this.RightBrowserViewMode = Garvefen.FM.Client.ViewObjects.DataPumpUI.FolderViewMode.FVM_FIRST;
                    break;
                }

                case "Список":
                {
                    this.RightBrowserViewMode = Garvefen.FM.Client.ViewObjects.DataPumpUI.FolderViewMode.FVM_LIST;
                    break;
                }

                case "Таблица":
                {
                    this.RightBrowserViewMode = Garvefen.FM.Client.ViewObjects.DataPumpUI.FolderViewMode.FVM_DETAILS;
                    break;
                }

                default:
                {
                    break;
                }
            }
        }
        /// <summary>
        /// The button part reopens the drive shown in its caption, which
        /// GetRootPathFromDriveCaption turns back into a root path.
        /// </summary>
        private void tsbLeftDrives_ButtonClick(object sender, System.EventArgs e)
        {
            this.LeftCurrentPath = GetRootPathFromDriveCaption(this.dpv.tsbLeftDrives.Text);
        }
        /// <summary>
        /// The clicked drive's caption and image are copied onto the button so later button clicks
        /// return to it. Navigation uses the path stored in the item's Tag.
        /// </summary>
        private void tsbLeftDrives_DropDownItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            this.dpv.tsbLeftDrives.Text = e.ClickedItem.Text;
            this.dpv.tsbLeftDrives.Image = e.ClickedItem.Image;
            this.LeftCurrentPath = System.Convert.ToString(e.ClickedItem.Tag);
        }
        private void tsbRightDrives_ButtonClick(object sender, System.EventArgs e)
        {
            this.RightCurrentPath = GetRootPathFromDriveCaption(this.dpv.tsbRightDrives.Text);
        }
        private void tsbRightDrives_DropDownItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            this.dpv.tsbRightDrives.Text = e.ClickedItem.Text;
            this.dpv.tsbRightDrives.Image = e.ClickedItem.Image;
            this.RightCurrentPath = System.Convert.ToString(e.ClickedItem.Tag);
        }
        /// <summary>
        /// Moving the splitter changes both panes' widths, so the browser toolbars are laid out
        /// again.
        /// </summary>
        private void scBrowsers_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
        {
            this.ResizeBrowsersControls();
        }
        /// <summary>
        /// Records the address actually loaded, which also covers navigation done inside the
        /// browser itself.
        /// </summary>
        private void wbLeftBrowser_Navigated(object sender, System.Windows.Forms.WebBrowserNavigatedEventArgs e)
        {
            this.LeftCurrentPath = e.Url.OriginalString;
            // Assigning the property to itself runs its setter again, so the view mode is redone
            // for the folder just loaded.
            LeftBrowserViewMode = LeftBrowserViewMode;
        }
        private void wbRightBrowser_Navigated(object sender, System.Windows.Forms.WebBrowserNavigatedEventArgs e)
        {
            this.RightCurrentPath = e.Url.OriginalString;
            RightBrowserViewMode = RightBrowserViewMode;
        }
        /// <summary>
        /// List indexes 0 to 4 select the once, daily, weekly, monthly and hourly pages. This order
        /// must match the items in uceSchedulePeriod.
        /// </summary>
        private void uceSchedulePeriod_SelectionChanged(object sender, System.EventArgs e)
        {
            switch (this.dpv.uceSchedulePeriod.SelectedIndex)
            {
                case 0:
                    {
                        this.dpv.utcSchedulePeriod.SelectedTab = this.dpv.utpcScheduleOnce.Tab;
                        break;
                    }

                case 1:
                    {
                        this.dpv.utcSchedulePeriod.SelectedTab = this.dpv.utpcScheduleDaily.Tab;
                        break;
                    }

                case 2:
                    {
                        this.dpv.utcSchedulePeriod.SelectedTab = this.dpv.utpcScheduleWeekly.Tab;
                        break;
                    }

                case 3:
                    {
                        this.dpv.utcSchedulePeriod.SelectedTab = this.dpv.utpcScheduleMonthly.Tab;
                        // Both radio handlers are called with null arguments. Only the one whose
                        // button is checked acts, which sets the monthly controls' enabled state
                        // to match when the page is shown.
                        this.rbMonthlyByDayNumbers_CheckedChanged(null, null);
                        this.rbMonthlyByWeekDays_CheckedChanged(null, null);
                        break;
                    }

                case 4:
                    {
                        this.dpv.utcSchedulePeriod.SelectedTab = this.dpv.utpcScheduleHour.Tab;
                        break;
                    }
            }
            // While the schedule is being loaded into the controls, changes are not counted as
            // user edits.
            if (!this.scheduleInitializing)
            {
                this.scheduleChanged = true;
            }
        }
        /// <summary>
        /// The months dialog is a reused instance. It is hidden in finally rather than disposed, so
        /// its checkbox state stays between openings.
        /// </summary>
        private void ubtnScheduleMonths_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (scheduleMonths.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // This flag is set only on OK. After that, scheduleMonths_Shown keeps the
                    // user's choices instead of reloading them from the saved settings.
                    scheduleMonthsChanged = true;
                }
            }
            finally
            {
                scheduleMonths.Hide();
            }
        }
        /// <summary>
        /// Fills the months dialog from the saved schedule, unless the user has already confirmed a
        /// change.
        /// </summary>
        private void scheduleMonths_Shown(object sender, System.EventArgs e)
        {
            if (scheduleMonthsChanged)
            {
                return;
            }
            // A schedule that isn't monthly has no month list, so every month is checked.
            if (this.currentScheduleSettings.Periodicity != Garvefen.FM.ServerLibrary.SchedulePeriodicity.Monthly)
            {
                scheduleMonths.uceAllMonths.Checked = true;
                scheduleMonths.SetMonths(true);
                return;
            }
            // All months are cleared first, and then only the months listed in the monthly
            // schedule are checked.
            scheduleMonths.uceAllMonths.Checked = false;
            scheduleMonths.SetMonths(false);
            Garvefen.FM.ServerLibrary.MonthlySchedule monthlySchedule = (currentScheduleSettings.Schedule as Garvefen.FM.ServerLibrary.MonthlySchedule);
            if (monthlySchedule != null)
            {
                int i;
                for (i = 0; i < monthlySchedule.Months.Count; i++)
                {
                    // Months are stored as integers and compared with the Month enum values. A
                    // value that matches no case leaves every checkbox as it is.
                    switch (monthlySchedule.Months[i])
                    {
                        case ((int)Garvefen.FM.ServerLibrary.Month.Jan):
                            {
                                scheduleMonths.uceJanuary.Checked = true;
                                break;
                            }

                        case ((int)Garvefen.FM.ServerLibrary.Month.Feb):
                            {
                                scheduleMonths.uceFebruary.Checked = true;
                                break;
                            }

                        case ((int)Garvefen.FM.ServerLibrary.Month.Mar):
                            {
                                scheduleMonths.uceMarch.Checked = true;
                                break;
                            }

                        case ((int)Garvefen.FM.ServerLibrary.Month.Apr):
                            {
                                scheduleMonths.uceApril.Checked = true;
                                break;
                            }

                        case ((int)Garvefen.FM.ServerLibrary.Month.May):
                            {
                                scheduleMonths.uceMay.Checked = true;
                                break;
                            }

                        case ((int)Garvefen.FM.ServerLibrary.Month.Jun):
                            {
                                scheduleMonths.uceJune.Checked = true;
                                break;
                            }

                        case ((int)Garvefen.FM.ServerLibrary.Month.Jul):
                            {
                                scheduleMonths.uceJuly.Checked = true;
                                break;
                            }

                        case ((int)Garvefen.FM.ServerLibrary.Month.Aug):
                            {
                                scheduleMonths.uceAugust.Checked = true;
                                break;
                            }

                        case ((int)Garvefen.FM.ServerLibrary.Month.Sep):
                            {
                                scheduleMonths.uceSeptember.Checked = true;
                                break;
                            }

                        case ((int)Garvefen.FM.ServerLibrary.Month.Oct):
                            {
                                scheduleMonths.uceOctober.Checked = true;
                                break;
                            }

                        case ((int)Garvefen.FM.ServerLibrary.Month.Nov):
                            {
                                scheduleMonths.uceNovember.Checked = true;
                                break;
                            }

                        case ((int)Garvefen.FM.ServerLibrary.Month.Dec):
                            {
                                scheduleMonths.uceDecember.Checked = true;
                                break;
                            }
                    }
                }
            }
        }
        /// <summary>
        /// Monthly scheduling by day number enables the day-number field and disables the weekday
        /// and week-number pickers. Unchecking does nothing, because the other radio button's
        /// handler takes over.
        /// </summary>
        private void rbMonthlyByDayNumbers_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.dpv.rbMonthlyByDayNumbers.Checked)
            {
                this.dpv.nudMonthlyByDays.Enabled = true;
                this.dpv.uceWeekDay.Enabled = false;
                this.dpv.uceWeekNumber.Enabled = false;
                if (!this.scheduleInitializing)
                {
                    this.scheduleChanged = true;
                }
            }
        }
        /// <summary>
        /// The opposite case: scheduling by weekday in a given week disables the day-number field.
        /// </summary>
        private void rbMonthlyByWeekDays_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.dpv.rbMonthlyByWeekDays.Checked)
            {
                this.dpv.nudMonthlyByDays.Enabled = false;
                this.dpv.uceWeekDay.Enabled = true;
                this.dpv.uceWeekNumber.Enabled = true;
                if (!this.scheduleInitializing)
                {
                    this.scheduleChanged = true;
                }
            }
        }
        /// <summary>
        /// These handlers only mark the schedule as edited. They do nothing while it is being
        /// initialized.
        /// </summary>
        private void udteScheduleStartTime_ValueChanged(object sender, System.EventArgs e)
        {
            if (!this.scheduleInitializing)
            {
                this.scheduleChanged = true;
            }
        }
        private void uceMonday_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!this.scheduleInitializing)
            {
                this.scheduleChanged = true;
            }
        }
        private void uceWeekDay_SelectionChanged(object sender, System.EventArgs e)
        {
            if (!this.scheduleInitializing)
            {
                this.scheduleChanged = true;
            }
        }
        /// <summary>
        /// Apply and Cancel differ only in scheduleEnabled. Both rebuild the scheduler info and
        /// save it, so Cancel stores a disabled schedule rather than discarding edits.
        /// </summary>
        private void ubtnApplySchedule_Click(object sender, System.EventArgs e)
        {
            this.scheduleEnabled = true;
            this.MakeSchedulerInfo();
            this.SaveScheduleSettings();
        }
        private void ubtnCancelSchedule_Click(object sender, System.EventArgs e)
        {
            this.scheduleEnabled = false;
            this.MakeSchedulerInfo();
            this.SaveScheduleSettings();
        }
        /// <summary>
        /// Whenever a property change leaves the tab style as something other than Wizard, it is
        /// set back to Wizard. The check stops the assignment from running when the style is
        /// already Wizard.
        /// </summary>
        private void utcViews_PropertyChanged(object sender, Infragistics.Win.PropertyChangedEventArgs e)
        {
            if (this.dpv.utcViews.Style != Infragistics.Win.UltraWinTabControl.UltraTabControlStyle.Wizard)
            {
                this.dpv.utcViews.Style = Infragistics.Win.UltraWinTabControl.UltraTabControlStyle.Wizard;
            }
        }
        private void utcPumpControl_SelectedTabChanged(object sender, Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventArgs e)
        {
            this.SyncTabs(true);
        }
        private void utcViews_SelectedTabChanged(object sender, Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventArgs e)
        {
            // Selecting the unknown-pump page clears the workplace caption.
            if (this.dpv.utcViews.SelectedTab == this.dpv.utpcUnknownPump.Tab)
            {
                this.Workplace.ViewObjectCaption = string.Empty;
            }
        }
        /// <summary>
        /// Applies a state reported by the pump. Waiting resets all buttons. A stage in the
        /// PreviewData..CheckData range turns grid data deletion on or off as the opposite of
        /// deletePumpEnabled, and redraws that stage's images from its queue element.
        /// </summary>
        private void SyncControlsByPumpState(Garvefen.FM.ServerLibrary.PumpProcessStates state)
        {
            if (state == Garvefen.FM.ServerLibrary.PumpProcessStates.Waiting)
            {
                this.SetAllButtonsForPumpState(state);
            }
            if ((state >= Garvefen.FM.ServerLibrary.PumpProcessStates.PreviewData && state <= Garvefen.FM.ServerLibrary.PumpProcessStates.CheckData))
            {
                this.SetEnableDeleteDataForGrids(!this.deletePumpEnabled);
                this.SetInitialImagesForQueueElement(this.pumpRegistryElement.StagesQueue[state]);
            }
        }
        /// <summary>
        /// Deleting pump data has its own path: entering DeletePumpData starts polling and the
        /// workplace operation indicator. Going from it to Waiting stops both and reloads history
        /// and info text. Every other change goes to SyncControlsByPumpState.
        /// </summary>
        public void dataPumpProgressHandling_PumpProcessStateChanged(Garvefen.FM.ServerLibrary.PumpProcessStates prevState, Garvefen.FM.ServerLibrary.PumpProcessStates currState)
        {
            try
            {
                if (currState == Garvefen.FM.ServerLibrary.PumpProcessStates.DeletePumpData)
                {
                    this.StartTimer();
                    pumpHistoryIsLoaded = false;
                    this.Workplace.OperationObj.StartOperation();
                }
                else if (prevState == Garvefen.FM.ServerLibrary.PumpProcessStates.DeletePumpData && currState == Garvefen.FM.ServerLibrary.PumpProcessStates.Waiting)
                {
                    this.StopTimer();
                    this.Workplace.OperationObj.StopOperation();
                    this.FillHistoryDataSets();
                    this.SetPumpInfoText();
                    pumpHistoryIsLoaded = false;
                }
                else
                {
                    this.SyncControlsByPumpState(currState);
                }
            }
            catch
            {
                return;
            }
        }
        /// <summary>
        /// Timer callback. While the pump is alive it shows deletion progress text or stage
        /// progress. Once the pump is no longer alive, the timer stops itself.
        /// </summary>
        private void OnTimerElapsed(object stateInfo)
        {
            try
            {
                if (dataPumpProgress.PumpIsAlive)
                {
                    if (dataPumpProgress.State == Garvefen.FM.ServerLibrary.PumpProcessStates.DeletePumpData)
                    {
                        if (!string.IsNullOrEmpty(dataPumpProgress.ProgressMessage))
                        {
                            // Shows, for example, "message (text)" when the pump supplies a
                            // progress message. Otherwise a fixed deletion message is shown.
                            this.Workplace.OperationObj.Text = string.Format("{0} ({1})", dataPumpProgress.ProgressMessage, dataPumpProgress.ProgressText);
                        }
                        else
                        {
                            this.Workplace.OperationObj.Text = "Удаление данных...";
                        }
                    }
                    else if (this.dataPumpProgress.PumpInProgress)
                    {
                        this.SetProgressForPumpState(this.dataPumpProgress.State, this.dataPumpProgress.ProgressMaxPos, this.dataPumpProgress.ProgressCurrentPos, this.dataPumpProgress.ProgressMessage, this.dataPumpProgress.ProgressText);
                    }
                }
                else
                {
                    this.StopTimer();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// A started stage begins polling, sets its own buttons, shows its Start image, progress
        /// bar and message labels, records its start time, and marks loaded history as out of date.
        /// </summary>
        public void dataPumpProgressHandling_StageStarted(Garvefen.FM.ServerLibrary.PumpProcessStates state)
        {
            try
            {
                this.StartTimer();
                this.SetStageButtonsGroupEnabled(state, false, true, true, false);
                this.SetImagesForPumpCurrentState(state, Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties.Resources.Start);
                this.SetProgressVisibleForPumpState(state, true);
                this.SetMessageLabelsVisibleForPumpState(state, true);
                this.SetStartTimeLabelsForPumpState(state);
                pumpHistoryIsLoaded = false;
            }
            catch
            {
            }
        }

        /// <summary>
        /// The timer is stopped first. If the whole pump has finished or died, every stage's
        /// controls are rebuilt from the queue instead of updating just this one.
        /// </summary>
        public void dataPumpProgressHandling_StageFinished(Garvefen.FM.ServerLibrary.PumpProcessStates state)
        {
            try
            {
                this.StopTimer();
                if (!this.dataPumpProgress.PumpInProgress || !this.dataPumpProgress.PumpIsAlive)
                {
                    this.SetControlsFromStagesQueue();
                    return;
                }
                Garvefen.FM.ServerLibrary.IStagesQueueElement stageElement = this.pumpRegistryElement.StagesQueue[state];
                // Excluded stages keep their skipped look, so nothing here is redrawn for them.
                if ((dataPumpProgress == null || stageElement.StageInitialState == Garvefen.FM.ServerLibrary.StageState.Exclude))
                {
                    return;
                }
                this.SetStageButtonsGroupEnabled(state, false, false, false, false);
                // Failed shows Cross2 and Finished shows Check3. Any other current state keeps the
                // image it already has.
                if (stageElement.StageCurrentState == Garvefen.FM.ServerLibrary.StageState.Failed)
                {
                    this.SetImagesForPumpCurrentState(state, Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties.Resources.Cross2);
                }
                else if (stageElement.StageCurrentState == Garvefen.FM.ServerLibrary.StageState.Finished)
                {
                    this.SetImagesForPumpCurrentState(state, Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties.Resources.Check3);
                }
                this.SetProgressVisibleForPumpState(state, false);
                this.SetMessageLabelsVisibleForPumpState(state, false);
                this.SetEndTimeLabelsForPumpState(state);
                this.SetPumpInfoText();
                pumpHistoryIsLoaded = false;
            }
            catch
            {
            }

        }
        /// <summary>
        /// Pause and resume only change which of the stage's buttons are enabled. The two calls
        /// pass different flag patterns.
        /// </summary>
        public void dataPumpProgressHandling_StagePaused(Garvefen.FM.ServerLibrary.PumpProcessStates state)
        {
            try
            {
                this.SetStageButtonsGroupEnabled(state, true, false, false, true);
            }
            catch
            {
            }
        }
        public void dataPumpProgressHandling_StageResumed(Garvefen.FM.ServerLibrary.PumpProcessStates state)
        {
            try
            {
                this.SetStageButtonsGroupEnabled(state, false, true, true, true);
            }
            catch
            {
            }
        }
        /// <summary>
        /// A stopped stage only marks loaded history as out of date. The controls are updated
        /// through the other callbacks.
        /// </summary>
        public void dataPumpProgressHandling_StageStopped(Garvefen.FM.ServerLibrary.PumpProcessStates state)
        {
            try
            {
                pumpHistoryIsLoaded = false;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Hides the stage's progress and disables all four of its buttons. The Skipped image and
        /// end time are shown only for a stage that was neither executed nor excluded, and the end
        /// time only if IsExecuted.
        /// </summary>
        public void dataPumpProgressHandling_StageSkipped(Garvefen.FM.ServerLibrary.PumpProcessStates state)
        {
            try
            {
                this.SetProgressVisibleForPumpState(state, false);
                this.SetMessageLabelsVisibleForPumpState(state, false);
                this.SetStageButtonsGroupEnabled(state, false, false, false, false);
                Garvefen.FM.ServerLibrary.IStagesQueueElement e = pumpRegistryElement.StagesQueue[state];
                if ((e.StageInitialState != Garvefen.FM.ServerLibrary.StageState.Executed && e.StageInitialState != Garvefen.FM.ServerLibrary.StageState.Exclude))
                {
                    this.SetImagesForPumpCurrentState(state, Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties.Resources.Skipped);
                    if (e.IsExecuted)
                    {
                        this.SetEndTimeLabelsForPumpState(state);
                    }
                }
                pumpHistoryIsLoaded = false;
            }
            catch
            {
            }
        }
        /// <summary>
        /// On pump failure, polling and the workplace progress stop, the error is shown, and all
        /// stage controls are rebuilt from the queue.
        /// </summary>
        public void dataPumpProgressHandling_PumpFailure(string str)
        {
            try
            {
                this.StopTimer();
                this.Workplace.ProgressObj.StopProgress();
                ShowErrorMessage(str);
                this.SetControlsFromStagesQueue();
            }
            catch
            {
            }
        }
        public void pumpSchedulerHandling_ScheduleIsChanged(string str)
        {
        }
        /// <summary>
        /// Enables the preview tab and sets the prompts on both tabs that tell the user how to
        /// continue the run from the preview.
        /// </summary>
        private void SetControlsForPreview()
        {
            dpv.utpcPreviewData.Enabled = true;
            this.SetLabelVisible(dpv.ulPumpRuleMsg, true);
            this.SetLabelText(dpv.ulPumpRuleMsg, "Для продолжения закачки перейдите на закладку \"Предпросмотр\"");
            this.SetLabelText(dpv.ulPreviewMsg, "Для продолжения закачки нажмите \"Принять\" (сохранить данные) или \"Отменить\" (не сохранять)");
        }
        /// <summary>
        /// Called when the text report pump waits for the user to review its results. It binds the
        /// pump's result dataset to the grid, switches to the preview tab, and locks the stages
        /// queue until Apply or Cancel.
        /// </summary>
        public void PreparePreviewControls()
        {
            this.Workplace.OperationObj.Text = "Создание формы предварительного просмотра...";
            this.Workplace.OperationObj.StartOperation();
            try
            {
                // The explicit cast throws if the progress object doesn't implement ITextRepPump.
                // A null progress object reaches the error below.
                this.textRepPump = (Garvefen.FM.ServerLibrary.ITextRepPump)this.dataPumpProgress;
                if (this.textRepPump == null)
                {
                    throw new System.Exception("Ошибка при подключении к программе закачки текстовых отчетов.");
                }
                this.SetControlsForPreview();
                this.dpv.dsReportData.Clear();
                // The dataset and fixed parameters are kept in fields so Apply can send them back
                // to the pump.
                this.textRepResultDataSet = this.textRepPump.ResultDataSet;
                this.fixedParams = this.textRepPump.FixedParameters;
                this.dpv.ugReportData.DataSource = this.textRepResultDataSet;
                this.InitBands();
                this.SetSelectedTab(this.dpv.utcPumpControl, this.dpv.utpcPreviewData);
                this.pumpRegistryElement.StagesQueue.Locked = true;
            }
            finally
            {
                this.Workplace.OperationObj.StopOperation();
            }
        }
        /// <summary>
        /// Puts the preview tab back in its idle state. It is disabled and shows a note that it is
        /// used only during preview.
        /// </summary>
        private void ResetControlsForPreview()
        {
            this.SetLabelVisible(dpv.ulPumpRuleMsg, false);
            this.SetLabelText(dpv.ulPumpRuleMsg, string.Empty);
            this.SetLabelText(dpv.ulPreviewMsg, "Закладка используется только на этапе предварительного просмотра");
            this.dpv.utpcPreviewData.Enabled = false;
        }
        private void ubtnApplyPreview_Click(object sender, System.EventArgs e)
        {
            // UpdateData commits any pending grid edits to the dataset before the dataset is
            // passed back to the pump.
            this.dpv.ugReportData.UpdateData();
            this.textRepPump.ResultDataSet = this.textRepResultDataSet;
            this.textRepPump.FixedParameters = this.fixedParams;
            this.ResetControlsForPreview();
            this.SetSelectedTab(this.dpv.utcPumpControl, this.dpv.utpcPumpRuling);
            // Unlocking the queue comes last, once results have been handed back and the tabs have
            // been reset.
            this.pumpRegistryElement.StagesQueue.Locked = false;
        }
        /// <summary>
        /// Cancel switches tabs and unlocks the queue without writing the dataset or parameters
        /// back to the pump.
        /// </summary>
        private void ubtnCancelPreview_Click(object sender, System.EventArgs e)
        {
            this.SetSelectedTab(this.dpv.utcPumpControl, this.dpv.utpcPumpRuling);
            this.ResetControlsForPreview();
            this.pumpRegistryElement.StagesQueue.Locked = false;
        }
    }
}
