/*
 * Drives the enabled state of each pump stage's start, pause, stop and skip buttons, and the
 * progress bars, message and time labels and result images of the six stages: PreviewData,
 * PumpData, ProcessData, AssociateData, ProcessCube and CheckData. The pump state and the
 * per-stage queue elements read from pumpRegistryElement.StagesQueue decide what is shown, and a
 * stage's Locked or Skipped initial state overrides the requested button flags. Writes to progress
 * bars and labels go through Control.Invoke with the stored delegates, so they can be called from
 * a non-UI thread. Invoke blocks the caller until the UI thread has applied the change. Each
 * helper maps a PumpProcessStates value onto that stage's controls in dpv, and states without a
 * stage of their own fall through with no effect.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;


using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;

using Garvefen.FM.Client.Workplace;
using Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;

using Garvefen.FM.Client.Common;

namespace Garvefen.FM.Client.ViewObjects.DataPumpUI
{
    /// <summary>
    /// Интерфейс управления закачкой данных.
    /// </summary>
    public partial class DataPumpUI : BaseViewObj
    {
        #region Buttons

        /// <summary>
        /// Устанавка стутуса кнопок для состояния закачки.
        /// </summary>
        /// <param name="state">Состояние.</param>
        private void SetAllButtonsForPumpState(PumpProcessStates state)
        {
            // Each case gives the whole button layout for one pump state. Stages before the
            // running one are fully disabled, the running stage allows only pause and stop, and
            // later stages allow only skip. States with no case here (Break, Warnings, Stopped,
            // Error, DeleteData) leave every button as it was.
            switch (state)
            {
                // Empty and Finished mean nothing is running, so each stage gets start and skip
                // but not pause or stop.
                case PumpProcessStates.Empty:
                case PumpProcessStates.Finished:
                    // SetStageButtonsGroupEnabled can still narrow these flags: a Locked stage
                    // ends up fully disabled, and a Skipped stage keeps only skip.
                    SetStageButtonsGroupEnabled(PumpProcessStates.PreviewData, true, false, false, true);
                    SetStageButtonsGroupEnabled(PumpProcessStates.PumpData, true, false, false, true);
                    SetStageButtonsGroupEnabled(PumpProcessStates.ProcessData, true, false, false, true);
                    SetStageButtonsGroupEnabled(PumpProcessStates.AssociateData, true, false, false, true);
                    SetStageButtonsGroupEnabled(PumpProcessStates.ProcessCube, true, false, false, true);
                    SetStageButtonsGroupEnabled(PumpProcessStates.CheckData, true, false, false, true);
                    break;

                // PreviewData is the first stage, so no earlier group needs disabling; only the
                // later stages keep skip.
                case PumpProcessStates.PreviewData:
                    SetStageButtonsGroupEnabled(PumpProcessStates.PreviewData, false, true, true, false);
                    SetStageButtonsGroupEnabled(PumpProcessStates.PumpData, false, false, false, true);
                    SetStageButtonsGroupEnabled(PumpProcessStates.ProcessData, false, false, false, true);
                    SetStageButtonsGroupEnabled(PumpProcessStates.AssociateData, false, false, false, true);
                    SetStageButtonsGroupEnabled(PumpProcessStates.ProcessCube, false, false, false, true);
                    SetStageButtonsGroupEnabled(PumpProcessStates.CheckData, false, false, false, true);
                    break;

                // From here on, each stage case adds one more fully disabled group for the stage
                // that precedes it. For example, in ProcessData both PreviewData and PumpData are
                // all false.
                case PumpProcessStates.PumpData:
                    SetStageButtonsGroupEnabled(PumpProcessStates.PreviewData, false, false, false, false);
                    SetStageButtonsGroupEnabled(PumpProcessStates.PumpData, false, true, true, false);
                    SetStageButtonsGroupEnabled(PumpProcessStates.ProcessData, false, false, false, true);
                    SetStageButtonsGroupEnabled(PumpProcessStates.AssociateData, false, false, false, true);
                    SetStageButtonsGroupEnabled(PumpProcessStates.ProcessCube, false, false, false, true);
                    SetStageButtonsGroupEnabled(PumpProcessStates.CheckData, false, false, false, true);
                    break;

                case PumpProcessStates.ProcessData:
                    SetStageButtonsGroupEnabled(PumpProcessStates.PreviewData, false, false, false, false);
                    SetStageButtonsGroupEnabled(PumpProcessStates.PumpData, false, false, false, false);
                    SetStageButtonsGroupEnabled(PumpProcessStates.ProcessData, false, true, true, false);
                    SetStageButtonsGroupEnabled(PumpProcessStates.AssociateData, false, false, false, true);
                    SetStageButtonsGroupEnabled(PumpProcessStates.ProcessCube, false, false, false, true);
                    SetStageButtonsGroupEnabled(PumpProcessStates.CheckData, false, false, false, true);
                    break;
                    
                case PumpProcessStates.AssociateData:
                    SetStageButtonsGroupEnabled(PumpProcessStates.PreviewData, false, false, false, false);
                    SetStageButtonsGroupEnabled(PumpProcessStates.PumpData, false, false, false, false);
                    SetStageButtonsGroupEnabled(PumpProcessStates.ProcessData, false, false, false, false);
                    SetStageButtonsGroupEnabled(PumpProcessStates.AssociateData, false, true, true, false);
                    SetStageButtonsGroupEnabled(PumpProcessStates.ProcessCube, false, false, false, true);
                    SetStageButtonsGroupEnabled(PumpProcessStates.CheckData, false, false, false, true);
                    break;

                case PumpProcessStates.ProcessCube:
                    SetStageButtonsGroupEnabled(PumpProcessStates.PreviewData, false, false, false, false);
                    SetStageButtonsGroupEnabled(PumpProcessStates.PumpData, false, false, false, false);
                    SetStageButtonsGroupEnabled(PumpProcessStates.ProcessData, false, false, false, false);
                    SetStageButtonsGroupEnabled(PumpProcessStates.AssociateData, false, false, false, false);
                    SetStageButtonsGroupEnabled(PumpProcessStates.ProcessCube, false, true, true, false);
                    SetStageButtonsGroupEnabled(PumpProcessStates.CheckData, false, false, false, true);
                    break;

                // CheckData is the last stage, so no group is left with skip enabled.
                case PumpProcessStates.CheckData:
                    SetStageButtonsGroupEnabled(PumpProcessStates.PreviewData, false, false, false, false);
                    SetStageButtonsGroupEnabled(PumpProcessStates.PumpData, false, false, false, false);
                    SetStageButtonsGroupEnabled(PumpProcessStates.ProcessData, false, false, false, false);
                    SetStageButtonsGroupEnabled(PumpProcessStates.AssociateData, false, false, false, false);
                    SetStageButtonsGroupEnabled(PumpProcessStates.ProcessCube, false, false, false, false);
                    SetStageButtonsGroupEnabled(PumpProcessStates.CheckData, false, true, true, false);
                    break;
            }
        }

        /// <summary>
        /// Установка статуса для кнопок элемента очереди закачки.
        /// </summary>
        /// <param name="state">Элемент очереди.</param>
        /// <param name="startEnabled">Старт доступен?</param>
        /// <param name="pauseEnabled">Пауза доступна?</param>
        /// <param name="stopEnabled">Стоп доступен?</param>
        /// <param name="skipEnabled">Пропустить доступен?</param>
        private void SetStageButtonsGroupEnabled(PumpProcessStates state, bool startEnabled, bool pauseEnabled, bool stopEnabled, bool skipEnabled)
        {
            // Assumes the queue has an element for every stage passed in, because its
            // StageInitialState is read with no null check.
            IStagesQueueElement sqe = pumpRegistryElement.StagesQueue[state];

            // The flags are adjusted before any button is touched, so the stage's initial state
            // always wins over what the caller asked for.
            if (sqe.StageInitialState == StageState.Locked)
            {
                // A Locked stage cannot be started, paused, stopped or skipped, whatever the
                // caller passed.
                startEnabled = false;
                pauseEnabled = false;
                stopEnabled = false;
                skipEnabled = false;
            }
            else if (sqe.StageInitialState == StageState.Skipped)
            {
                // A Skipped stage keeps only the skip button enabled, even if the caller passed
                // false for skip.
                startEnabled = false;
                pauseEnabled = false;
                stopEnabled = false;
                skipEnabled = true;
            }
            else
            {
                // The startPumpEnabled and stopPumpEnabled fields can only turn off start or stop,
                // never turn them on. For example, startEnabled true with startPumpEnabled false
                // gives false, while startEnabled false stays false. Pause and skip pass through
                // unchanged.
                if (startEnabled) startEnabled = startPumpEnabled;
                if (stopEnabled) stopEnabled = stopPumpEnabled;
            }

            // Routes the final four flags to that stage's button set in dpv. Any state outside the
            // six stages matches no case, so no button changes.
            switch (state)
            {
                case PumpProcessStates.PreviewData:
                    // Every button goes through SetButtonEnabled rather than having Enabled set
                    // here directly.
                    SetButtonEnabled(dpv.ubtnStartPreviewData, startEnabled);
                    SetButtonEnabled(dpv.ubtnPausePreviewData, pauseEnabled);
                    SetButtonEnabled(dpv.ubtnStopPreviewData, stopEnabled);
                    SetButtonEnabled(dpv.ubtnSkipPreviewData, skipEnabled);
                    break;

                case PumpProcessStates.PumpData:
                    SetButtonEnabled(dpv.ubtnStartPumpData, startEnabled);
                    SetButtonEnabled(dpv.ubtnPausePumpData, pauseEnabled);
                    SetButtonEnabled(dpv.ubtnStopPumpData, stopEnabled);
                    SetButtonEnabled(dpv.ubtnSkipPumpData, skipEnabled);
                    break;

                case PumpProcessStates.ProcessData:
                    SetButtonEnabled(dpv.ubtnStartProcessData, startEnabled);
                    SetButtonEnabled(dpv.ubtnPauseProcessData, pauseEnabled);
                    SetButtonEnabled(dpv.ubtnStopProcessData, stopEnabled);
                    SetButtonEnabled(dpv.ubtnSkipProcessData, skipEnabled);
                    break;

                case PumpProcessStates.AssociateData:
                    SetButtonEnabled(dpv.ubtnStartAssociateData, startEnabled);
                    SetButtonEnabled(dpv.ubtnPauseAssociateData, pauseEnabled);
                    SetButtonEnabled(dpv.ubtnStopAssociateData, stopEnabled);
                    SetButtonEnabled(dpv.ubtnSkipAssociateData, skipEnabled);
                    break;

                case PumpProcessStates.ProcessCube:
                    SetButtonEnabled(dpv.ubtnStartProcessCube, startEnabled);
                    SetButtonEnabled(dpv.ubtnPauseProcessCube, pauseEnabled);
                    SetButtonEnabled(dpv.ubtnStopProcessCube, stopEnabled);
                    SetButtonEnabled(dpv.ubtnSkipProcessCube, skipEnabled);
                    break;

                case PumpProcessStates.CheckData:
                    SetButtonEnabled(dpv.ubtnStartCheckData, startEnabled);
                    SetButtonEnabled(dpv.ubtnPauseCheckData, pauseEnabled);
                    SetButtonEnabled(dpv.ubtnStopCheckData, stopEnabled);
                    SetButtonEnabled(dpv.ubtnSkipCheckData, skipEnabled);
                    break;
            }
        }

        /// <summary>
        /// Установка статуса для кнопок элемента очереди закачки по группам закачки.
        /// </summary>
        /// <param name="state">Состояние.</param>
        /// <param name="startEnabled">Старт доступен?</param>
        /// <param name="pauseEnabled">Пауза доступна?</param>
        /// <param name="stopEnabled">Стоп доступен?</param>
        /// <param name="skipEnabled">Пропустить доступен?</param>
        private void SetAllStageButtonsGroupEnabled(
            PumpProcessStates state, bool startEnabled, bool pauseEnabled, bool stopEnabled, bool skipEnabled)
        {
            // Each check uses the enum's ordering to update the group for the given stage and
            // every stage whose value is greater or equal. If the enum orders the stages as these
            // checks list them, state ProcessData updates ProcessData, AssociateData, ProcessCube
            // and CheckData and leaves PreviewData and PumpData untouched.
            if (state <= PumpProcessStates.PreviewData)
                SetStageButtonsGroupEnabled(PumpProcessStates.PreviewData, startEnabled, pauseEnabled, stopEnabled, skipEnabled);

            if (state <= PumpProcessStates.PumpData)
                SetStageButtonsGroupEnabled(PumpProcessStates.PumpData, startEnabled, pauseEnabled, stopEnabled, skipEnabled);

            if (state <= PumpProcessStates.ProcessData)
                SetStageButtonsGroupEnabled(PumpProcessStates.ProcessData, startEnabled, pauseEnabled, stopEnabled, skipEnabled);

            if (state <= PumpProcessStates.AssociateData)
                SetStageButtonsGroupEnabled(PumpProcessStates.AssociateData, startEnabled, pauseEnabled, stopEnabled, skipEnabled);

            if (state <= PumpProcessStates.ProcessCube)
                SetStageButtonsGroupEnabled(PumpProcessStates.ProcessCube, startEnabled, pauseEnabled, stopEnabled, skipEnabled);

            // A state whose value is above CheckData passes none of the checks, so no group
            // changes.
            if (state <= PumpProcessStates.CheckData)
                SetStageButtonsGroupEnabled(PumpProcessStates.CheckData, startEnabled, pauseEnabled, stopEnabled, skipEnabled);
        }

        /// <summary>
        /// Установка состояния кнопок.
        /// </summary>
        private void SetButtonsState()
        {
            // With no progress object there is no pump state to show, and the buttons keep
            // whatever they had.
            if (dataPumpProgress == null) return;
            // This local is what is finally passed on. It starts as the reported state and is
            // replaced only in the Break and Warnings case.
            PumpProcessStates state = dataPumpProgress.State;

            switch (dataPumpProgress.State)
            {
                // Break and Warnings have no layout of their own, so the buttons are laid out as
                // for the stage that is still in progress.
                case PumpProcessStates.Break:
                case PumpProcessStates.Warnings:
                    IStagesQueueElement inProgressQueueElement = pumpRegistryElement.StagesQueue.GetInProgressQueueElement();
                    // If no stage is in progress, state stays Break or Warnings.
                    // SetAllButtonsForPumpState has no case for these, so the buttons are left
                    // unchanged.
                    if (inProgressQueueElement != null) state = inProgressQueueElement.State;
                    break;

                // All other states are passed on as reported. Stopped, Error and any unlisted
                // value also match no case in SetAllButtonsForPumpState.
                case PumpProcessStates.Empty:
                case PumpProcessStates.Finished:
                case PumpProcessStates.PreviewData:
                case PumpProcessStates.PumpData:
                case PumpProcessStates.ProcessData:
                case PumpProcessStates.AssociateData:
                case PumpProcessStates.ProcessCube:
                case PumpProcessStates.CheckData:
                case PumpProcessStates.Stopped:
                case PumpProcessStates.Error:
                default:
                    break;
            }
            // Applies the six-group layout for the chosen state, with Locked, Skipped and the
            // start/stop pump flags still applied per stage.
            SetAllButtonsForPumpState(state);
        }
        #endregion

        #region Progress bars

        /// <summary>
        /// Установка видимости прогрессбара.
        /// </summary>
        /// <param name="upb">Прогрессбар.</param>
        /// <param name="visible">Видимость.</param>
        private void SetProgressBarVisible(Infragistics.Win.UltraWinProgressBar.UltraProgressBar upb, bool visible)
        {
            // Visible is compared first so that the call skips the cross-thread Invoke when the
            // bar is already in the requested state.
            if (upb.Visible != visible)
                upb.Invoke(upb_SetVisibleDelegate, new object[] { upb, visible });
        }

        /// <summary>
        /// Установка текста прогрессбара.
        /// </summary>
        /// <param name="upb">Прогрессбар.</param>
        /// <param name="text">Текст.</param>
        private void SetProgressBarText(Infragistics.Win.UltraWinProgressBar.UltraProgressBar upb, string text)
        {
            // Unlike the visibility setter, this always invokes, even when the text is unchanged.
            upb.Invoke(upb_SetTextDelegate, new object[] { upb, text });
        }

        /// <summary>
        /// Установка позиции маркера.
        /// </summary>
        /// <param name="upb">Прогрессбар.</param>
        /// <param name="position">Позиция маркера.</param>
        private void SetProgressBarPosition(Infragistics.Win.UltraWinProgressBar.UltraProgressBar upb, int position)
        {
            // Always marshals to the UI thread. The value is not clamped here, so it should lie
            // within the bar's Maximum.
            upb.Invoke(upb_SetPositionDelegate, new object[] { upb, position });
        }

        /// <summary>
        /// Очистка прогрессбаров.
        /// </summary>
        private void ClearProgressBars()
        {
            // Resets all six stage bars to position 0 and the same fixed text. The order of the
            // bars here does not depend on the stage order.
            SetProgressBarPosition(dpv.upbPreviewData, 0);
            // The position is set before the text for each bar, and each call waits on the UI
            // thread through Invoke.
            SetProgressBarText(dpv.upbPreviewData, "[Formatted]");

            SetProgressBarPosition(dpv.upbPumpData, 0);
            SetProgressBarText(dpv.upbPumpData, "[Formatted]");

            SetProgressBarPosition(dpv.upbCheckData, 0);
            SetProgressBarText(dpv.upbCheckData, "[Formatted]");

            SetProgressBarPosition(dpv.upbProcessData, 0);
            SetProgressBarText(dpv.upbProcessData, "[Formatted]");

            SetProgressBarPosition(dpv.upbAssociateData, 0);
            SetProgressBarText(dpv.upbAssociateData, "[Formatted]");

            SetProgressBarPosition(dpv.upbProcessCube, 0);
            SetProgressBarText(dpv.upbProcessCube, "[Formatted]");
        }

        /// <summary>
        /// Скрытие прогрессбаров.
        /// </summary>
        private void HideProgressBars()
        {
            // Hides all six stage bars. Bars that are already hidden cost no Invoke, because of
            // the check in SetProgressBarVisible.
            SetProgressBarVisible(dpv.upbPreviewData, false);
            SetProgressBarVisible(dpv.upbPumpData, false);
            SetProgressBarVisible(dpv.upbCheckData, false);
            SetProgressBarVisible(dpv.upbProcessData, false);
            SetProgressBarVisible(dpv.upbAssociateData, false);
            SetProgressBarVisible(dpv.upbProcessCube, false);
        }

        /// <summary>
        /// Устанавливает положение маркера и текст прогрессбара и статус-бара для состояния закачки.
        /// </summary>
        /// <param name="state">Состояние закачки.</param>
        /// <param name="maxPos">Максимальное значение.</param>
        /// <param name="currPos">Текущее значение.</param>
        /// <param name="message">Сообщение.</param>
        /// <param name="text">Текст.</param>
        private void SetProgressForPumpState(PumpProcessStates state, int maxPos, int currPos, string message, string text)
        {
            // For a stage state, this updates that stage's bar and message label. For DeleteData
            // it updates the workplace's shared progress object instead, and any other state does
            // nothing.
            switch (state)
            {
                case PumpProcessStates.PreviewData:
                    // Maximum is assigned before the position so that the new position is measured
                    // against the new range. Maximum is set directly on the bar, while position,
                    // message and text go through Invoke.
                    dpv.upbPreviewData.Maximum = maxPos;
                    SetProgressBarPosition(dpv.upbPreviewData, currPos);
                    // The message goes to the stage's label beside the bar, and text goes onto the
                    // bar itself.
                    SetLabelText(dpv.ulPreviewDataMessage, message);
                    SetProgressBarText(dpv.upbPreviewData, text);
                   break;

                case PumpProcessStates.PumpData:
                    dpv.upbPumpData.Maximum = maxPos;
                    SetProgressBarPosition(dpv.upbPumpData, currPos);
                    SetLabelText(dpv.ulPumpDataMessage, message);
                    SetProgressBarText(dpv.upbPumpData, text);
                    break;

                case PumpProcessStates.ProcessData:
                    dpv.upbProcessData.Maximum = maxPos;
                    SetProgressBarPosition(dpv.upbProcessData, currPos);
                    SetLabelText(dpv.ulProcessDataMessage, message);
                    SetProgressBarText(dpv.upbProcessData, text);
                    break;

                case PumpProcessStates.AssociateData:
                    dpv.upbAssociateData.Maximum = maxPos;
                    SetProgressBarPosition(dpv.upbAssociateData, currPos);
                    SetLabelText(dpv.ulAssociateDataMessage, message);
                    SetProgressBarText(dpv.upbAssociateData, text);
                    break;

                case PumpProcessStates.ProcessCube:
                    dpv.upbProcessCube.Maximum = maxPos;
                    SetProgressBarPosition(dpv.upbProcessCube, currPos);
                    SetLabelText(dpv.ulProcessCubeMessage, message);
                    SetProgressBarText(dpv.upbProcessCube, text);
                    break;

                case PumpProcessStates.CheckData:
                    dpv.upbCheckData.Maximum = maxPos;
                    SetProgressBarPosition(dpv.upbCheckData, currPos);
                    SetLabelText(dpv.ulCheckDataMessage, message);
                    SetProgressBarText(dpv.upbCheckData, text);
                    break;
                    
                // DeleteData has no stage bar, so the same four values go to
                // Workplace.ProgressObj: message as Caption, maxPos as MaxProgress, currPos as
                // Position and text as Text.
                case PumpProcessStates.DeleteData:
                    // These are plain property assignments with no Invoke, unlike the stage
                    // branches above.
                    this.Workplace.ProgressObj.Caption = message;
                    this.Workplace.ProgressObj.MaxProgress = maxPos;
                    this.Workplace.ProgressObj.Position = currPos;
                    this.Workplace.ProgressObj.Text = text;
                    break;
            }
        }

        /// <summary>
        /// Устанавливает видимость прогрессбара для состояния закачки.
        /// </summary>
        /// <param name="state">Состояние закачки.</param>
        /// <param name="visible">Видимость.</param>
        private void SetProgressVisibleForPumpState(PumpProcessStates state, bool visible)
        {
            // Only the six stage states have a bar, so DeleteData and any other state leave every
            // bar's visibility as it was.
            switch (state)
            {
                case PumpProcessStates.PreviewData:
                    SetProgressBarVisible(dpv.upbPreviewData, visible);
                    break;

                case PumpProcessStates.PumpData:
                    SetProgressBarVisible(dpv.upbPumpData, visible);
                    break;

                case PumpProcessStates.ProcessData:
                    SetProgressBarVisible(dpv.upbProcessData, visible);
                    break;

                case PumpProcessStates.AssociateData:
                    SetProgressBarVisible(dpv.upbAssociateData, visible);
                    break;

                case PumpProcessStates.ProcessCube:
                    SetProgressBarVisible(dpv.upbProcessCube, visible);
                    break;

                case PumpProcessStates.CheckData:
                    SetProgressBarVisible(dpv.upbCheckData, visible);
                    break;
            }
        }
        #endregion

        #region Labels

        /// <summary>
        /// Установка текста метки.
        /// </summary>
        /// <param name="ul">Метка.</param>
        /// <param name="text">Текст.</param>
        private void SetLabelText(Infragistics.Win.Misc.UltraLabel ul, string text)
        {
            // Always invokes on the label's thread, even if the text is the same as before.
            ul.Invoke(ul_SetTextDelegate, new object[] { ul, text });
        }

        /// <summary>
        /// Установка видимости метки.
        /// </summary>
        /// <param name="ul">Метка.</param>
        /// <param name="visible">Видимость.</param>
        private void SetLabelVisible(Infragistics.Win.Misc.UltraLabel ul, bool visible)
        {
            // As with progress bars, the Invoke is skipped when the label already has the
            // requested visibility.
            if (ul.Visible != visible)
                ul.Invoke(ul_SetVisibleDelegate, new object[] { ul, visible });
        }

        /// <summary>
        /// Очистка меток.
        /// </summary>
        private void ClearLabels()
        {
            // Walks only the direct children of utpcPumpRuling. Labels nested inside other
            // containers are not reached.
            for (int i = 0; i < this.dpv.utpcPumpRuling.Controls.Count; ++i)
            {
                // Matches on the exact type, so controls whose type derives from UltraLabel are
                // skipped.
                if (this.dpv.utpcPumpRuling.Controls[i].GetType() == typeof(Infragistics.Win.Misc.UltraLabel))
                {
                    Infragistics.Win.Misc.UltraLabel ul = (Infragistics.Win.Misc.UltraLabel)this.dpv.utpcPumpRuling.Controls[i];
                    // Only labels with a non-null Tag are reset; labels with no Tag keep their
                    // text. The fixed Russian text written here reads "No data".
                    if (ul.Tag != null)
                        SetLabelText(ul, "Нет данных");
                }
            }
        }

        /// <summary>
        /// Скрытие меток.
        /// </summary>
        private void HideLabels()
        {
            // Uses the same filter as ClearLabels (direct children, exact UltraLabel type,
            // non-null Tag), but hides the labels instead of changing their text.
            for (int i = 0; i < this.dpv.utpcPumpRuling.Controls.Count; ++i)
            {
                if (this.dpv.utpcPumpRuling.Controls[i].GetType() == typeof(Infragistics.Win.Misc.UltraLabel))
                {
                    Infragistics.Win.Misc.UltraLabel ul = (Infragistics.Win.Misc.UltraLabel)this.dpv.utpcPumpRuling.Controls[i];
                    if (ul.Tag != null)
                        SetLabelVisible(ul, false);
                }
            }
        }

        /// <summary>
        /// Устанавливает видимость и текст метки сообщения для состояния закачки.
        /// </summary>
        /// <param name="state">Состояние закачки.</param>
        /// <param name="visible">Видимость.</param>
        private void SetMessageLabelsVisibleForPumpState(PumpProcessStates state, bool visible)
        {
            // Shows or hides only the message label of the given stage. For example, state
            // PumpData affects ulPumpDataMessage, and DeleteData or any non-stage state affects
            // nothing.
            switch (state)
            {
                case PumpProcessStates.PreviewData:
                    SetLabelVisible(dpv.ulPreviewDataMessage, visible);
                    break;

                case PumpProcessStates.PumpData:
                    SetLabelVisible(dpv.ulPumpDataMessage, visible);
                    break;

                case PumpProcessStates.ProcessData:
                    SetLabelVisible(dpv.ulProcessDataMessage, visible);
                    break;

                case PumpProcessStates.AssociateData:
                    SetLabelVisible(dpv.ulAssociateDataMessage, visible);
                    break;

                case PumpProcessStates.ProcessCube:
                    SetLabelVisible(dpv.ulProcessCubeMessage, visible);
                    break;

                case PumpProcessStates.CheckData:
                    SetLabelVisible(dpv.ulCheckDataMessage, visible);
                    break;
            }
        }

        /// <summary>
        /// Устанавливает видимость и текст метки времени старта для состояния закачки.
        /// </summary>
        /// <param name="state">Состояние закачки.</param>
        /// <param name="visible">Видимость.</param>
        private void SetStartTimeLabelsVisibleForPumpState(PumpProcessStates state, bool visible)
        {
            // Only visibility is changed here. The time text is written separately, by
            // SetStartTimeLabelsForPumpState.
            switch (state)
            {
                case PumpProcessStates.PreviewData:
                    SetLabelVisible(dpv.ulPreviewDataStartTime, visible);
                    break;

                case PumpProcessStates.PumpData:
                    SetLabelVisible(dpv.ulPumpDataStartTime, visible);
                    break;

                case PumpProcessStates.ProcessData:
                    SetLabelVisible(dpv.ulProcessDataStartTime, visible);
                    break;

                case PumpProcessStates.AssociateData:
                    SetLabelVisible(dpv.ulAssociateDataStartTime, visible);
                    break;

                case PumpProcessStates.ProcessCube:
                    SetLabelVisible(dpv.ulProcessCubeStartTime, visible);
                    break;

                case PumpProcessStates.CheckData:
                    SetLabelVisible(dpv.ulCheckDataStartTime, visible);
                    break;
            }
        }

        /// <summary>
        /// Устанавливает видимость метки времени окончания для состояния закачки.
        /// </summary>
        /// <param name="state">Состояние закачки.</param>
        private void SetEndTimeLabelsVisibleForPumpState(PumpProcessStates state)
        {
            // Unlike the start-time helper, this takes no visibility flag and can only show the
            // end-time label, never hide it.
            switch (state)
            {
                case PumpProcessStates.PreviewData:
                    SetLabelVisible(dpv.ulPreviewDataEndTime, true);
                    break;

                case PumpProcessStates.PumpData:
                    SetLabelVisible(dpv.ulPumpDataEndTime, true);
                    break;

                case PumpProcessStates.ProcessData:
                    SetLabelVisible(dpv.ulProcessDataEndTime, true);
                    break;

                case PumpProcessStates.AssociateData:
                    SetLabelVisible(dpv.ulAssociateDataEndTime, true);
                    break;

                case PumpProcessStates.ProcessCube:
                    SetLabelVisible(dpv.ulProcessCubeEndTime, true);
                    break;

                case PumpProcessStates.CheckData:
                    SetLabelVisible(dpv.ulCheckDataEndTime, true);
                    break;
            }
        }

        /// <summary>
        /// Устанавливает текст метки времени старта для состояния закачки.
        /// </summary>
        /// <param name="state">Состояние закачки.</param>
        private void SetStartTimeLabelsForPumpState(PumpProcessStates state)
        {
            // The guard checks dataPumpProgress, even though the data used below comes from
            // pumpRegistryElement.
            if (dataPumpProgress == null) return;
            IStagesQueueElement sqe = pumpRegistryElement.StagesQueue[state];

            // DateTime.MinValue means the stage has no start time. In that case the label is
            // neither shown nor changed and keeps any earlier text.
            if (sqe == null || sqe.StartTime == DateTime.MinValue)
                return;

            // The label is made visible before its text is set, so both happen only when a real
            // start time exists.
            SetStartTimeLabelsVisibleForPumpState(state, true);

            switch (state)
            {
                case PumpProcessStates.PreviewData:
                    // DateTime.ToString with no format uses the current culture, so the shown date
                    // and time format follows the machine's settings.
                    SetLabelText(dpv.ulPreviewDataStartTime, sqe.StartTime.ToString());
                    break;

                case PumpProcessStates.PumpData:
                    SetLabelText(dpv.ulPumpDataStartTime, sqe.StartTime.ToString());
                    break;

                case PumpProcessStates.ProcessData:
                    SetLabelText(dpv.ulProcessDataStartTime, sqe.StartTime.ToString());
                    break;

                case PumpProcessStates.AssociateData:
                    SetLabelText(dpv.ulAssociateDataStartTime, sqe.StartTime.ToString());
                    break;

                case PumpProcessStates.ProcessCube:
                    SetLabelText(dpv.ulProcessCubeStartTime, sqe.StartTime.ToString());
                    break;

                case PumpProcessStates.CheckData:
                    SetLabelText(dpv.ulCheckDataStartTime, sqe.StartTime.ToString());
                    break;
            }
        }

        /// <summary>
        /// Устанавливает текст метки времени окончания для состояния закачки.
        /// </summary>
        /// <param name="state">Состояние закачки.</param>
        private void SetEndTimeLabelsForPumpState(PumpProcessStates state)
        {
            // Same flow as the start-time method, using EndTime: check progress, look up the
            // stage, and skip if the value is unset.
            if (dataPumpProgress == null) return;
            IStagesQueueElement sqe = pumpRegistryElement.StagesQueue[state];

            // A stage that has started but not finished still has EndTime equal to MinValue, so
            // its end label stays as it was.
            if (sqe == null || sqe.EndTime == DateTime.MinValue)
                return;

            // Shows the end-time label before writing its text. There is no path in this method
            // that hides it.
            SetEndTimeLabelsVisibleForPumpState(state);

            switch (state)
            {
                case PumpProcessStates.PreviewData:
                    // The time is formatted with the current culture, like the start-time labels.
                    SetLabelText(dpv.ulPreviewDataEndTime, sqe.EndTime.ToString());
                    break;

                case PumpProcessStates.PumpData:
                    SetLabelText(dpv.ulPumpDataEndTime, sqe.EndTime.ToString());
                    break;

                case PumpProcessStates.ProcessData:
                    SetLabelText(dpv.ulProcessDataEndTime, sqe.EndTime.ToString());
                    break;

                case PumpProcessStates.AssociateData:
                    SetLabelText(dpv.ulAssociateDataEndTime, sqe.EndTime.ToString());
                    break;

                case PumpProcessStates.ProcessCube:
                    SetLabelText(dpv.ulProcessCubeEndTime, sqe.EndTime.ToString());
                    break;

                case PumpProcessStates.CheckData:
                    SetLabelText(dpv.ulCheckDataEndTime, sqe.EndTime.ToString());
                    break;
            }
        }

        /// <summary>
        /// Устанавливает тексты метки времени для состояния закачки.
        /// </summary>
        /// <param name="state">Состояние закачки.</param>
        private void SetAllTimeLabelsForPumpState(PumpProcessStates state)
        {
            // The two halves are independent: a stage with a start time but no end time gets only
            // its start label filled in.
            SetStartTimeLabelsForPumpState(state);
            SetEndTimeLabelsForPumpState(state);
        }

        /// <summary>
        /// Очистка меток результата последнего этапа.
        /// </summary>
        private void ClearCurrentImages()
        {
            // Clears the result picture of every stage at once. These are direct assignments with
            // no Invoke, unlike the label and bar helpers.
            dpv.upicPreviewDataResult.Image = null;
            dpv.upicPumpDataResult.Image = null;
            dpv.upicProcessDataResult.Image = null;
            dpv.upicAssociateDataResult.Image = null;
            dpv.upicProcessCubeResult.Image = null;
            dpv.upicCheckDataResult.Image = null;
        }

        /// <summary>
        /// Установка знаков состояния этапов.
        /// </summary>
        /// <param name="sqe">Сосояние этапа.</param>
        private void SetInitialImagesForQueueElement(IStagesQueueElement sqe)
        {
            // Chooses the stage icon from its initial state: InQueue, Skipped or Lock. Any other
            // StageInitialState leaves the current image untouched.
            if (sqe.StageInitialState == StageState.InQueue)
                SetImagesForPumpInitialState(sqe.State, Resources.InQueue);
            else if (sqe.StageInitialState == StageState.Skipped)
                SetImagesForPumpInitialState(sqe.State, Resources.Skipped);
            else if (sqe.StageInitialState == StageState.Locked)
                SetImagesForPumpInitialState(sqe.State, Resources.Lock);
        }

        /// <summary>
        /// Установка изображения знаков состояния этапов.
        /// </summary>
        private void SetInitialImagesForStagesQueue()
        {
            // With no progress object, nothing is drawn, even though the images come from
            // pumpRegistryElement.
            if (dataPumpProgress == null) return;

            // Each of the six stages is passed to SetInitialImagesForQueueElement in pipeline
            // order. The element is used without a null check, so the queue must hold every stage.
            SetInitialImagesForQueueElement(pumpRegistryElement.StagesQueue[PumpProcessStates.PreviewData]);
            SetInitialImagesForQueueElement(pumpRegistryElement.StagesQueue[PumpProcessStates.PumpData]);
            SetInitialImagesForQueueElement(pumpRegistryElement.StagesQueue[PumpProcessStates.ProcessData]);
            SetInitialImagesForQueueElement(pumpRegistryElement.StagesQueue[PumpProcessStates.AssociateData]);
            SetInitialImagesForQueueElement(pumpRegistryElement.StagesQueue[PumpProcessStates.ProcessCube]);
            SetInitialImagesForQueueElement(pumpRegistryElement.StagesQueue[PumpProcessStates.CheckData]);
        }
        #endregion
    }
}
