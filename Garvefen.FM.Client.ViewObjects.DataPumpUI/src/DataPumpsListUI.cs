/*
 * Shows the pump program registry in a grid and, below it, the control screen of the program whose
 * row is active. Initialize binds the registry table to the grid and sets the column captions and
 * widths. Activating a row calls ShowPump, which keeps one DataPumpUI per ProgramIdentifier in
 * pumps. It deactivates the previous screen and puts the chosen one alone into the lower panel.
 * Activate forwards to the current screen, and InternalFinalize finalizes every cached screen
 * before the base object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Resources = Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties.Resources;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace Garvefen.FM.Client.ViewObjects.DataPumpUI
{
    /// <summary>
    /// Объект просмотра "Закачки данных": реестр программ закачки; выбранная в нем программа
    /// показывается своим экраном управления (DataPumpUI) под списком. При смене программы
    /// прежний экран деактивируется (параметры и расписание сохраняются).
    /// </summary>
    public class DataPumpsListUI : BaseViewObj
    {
        /// <summary>
        /// Screens are cached by ProgramIdentifier and reused, so each screen is created and
        /// initialized at most once per program while this object lives.
        /// </summary>
        private readonly Dictionary<string, DataPumpUI> pumps = new Dictionary<string, DataPumpUI>();
        private DataPumpsListView view;
        private DataPumpUI currentPump;

        public DataPumpsListUI(string key)
            : base(key)
        {
            Caption = "Закачки данных";
        }

        /// <summary>Экран управления выбранной программой или null.</summary>
        internal DataPumpUI CurrentPump
        {
            get { return currentPump; }
        }

        protected override void SetViewCtrl()
        {
            // The typed reference in view gives later code direct access to the grid and the panel
            // that fViewCtrl, as a base view, does not expose.
            fViewCtrl = view = new DataPumpsListView();
        }

        public override Icon Icon
        {
            get { return Icon.FromHandle(Resources.pump_DataPump_16.GetHicon()); }
        }

        public override Image TypeImage16
        {
            get { return Resources.pump_DataPump_16; }
        }

        public override Image TypeImage24
        {
            get { return Resources.pump_DataPump_24; }
        }

        public override void Initialize()
        {
            base.Initialize();
            view.ugPumpRegistry.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
            view.ugPumpRegistry.AfterRowActivate += ugPumpRegistry_AfterRowActivate;
            DataTable registry = Workplace.ActiveScheme.DataPumpManager.DataPumpInfo.PumpRegistry.GetPumpRegistryInfo();
            view.ugPumpRegistry.DataSource = registry;
            ColumnsCollection columns = view.ugPumpRegistry.DisplayLayout.Bands[0].Columns;
            columns["ID"].Hidden = true;
            // Each row holds a column name, its caption and its width in pixels as text; for
            // example "Name" gets the caption "Наименование" and is parsed to width 300 below.
            string[,] captions = { { "ProgramIdentifier", "Программа", "120" }, { "Name", "Наименование", "300" }, { "SupplierCode", "Поставщик", "80" },
                { "DataCode", "Код данных", "80" }, { "Comments", "Примечание", "300" }, { "DataSourcesUNCPath", "Каталог источников", "300" } };
            for (int i = 0; i < captions.GetLength(0); i++)
            {
                columns[captions[i, 0]].Header.Caption = captions[i, 1];
                columns[captions[i, 0]].Width = int.Parse(captions[i, 2]);
            }
        }

        public override void Activate(bool activated)
        {
            base.Activate(activated);
            // The selected screen follows the list's activation state, so switching away from this
            // object also deactivates it.
            if (currentPump != null)
                currentPump.Activate(activated);
        }

        public override void InternalFinalize()
        {
            // Every cached screen is finalized, not just the visible one, because inactive screens
            // still exist in pumps.
            foreach (DataPumpUI pump in pumps.Values)
                pump.InternalFinalize();
            base.InternalFinalize();
        }

        private void ugPumpRegistry_AfterRowActivate(object sender, EventArgs e)
        {
            UltraGridRow row = view.ugPumpRegistry.ActiveRow;
            // ActiveRow can be null, and then the current screen stays as it is.
            if (row != null)
                ShowPump(Convert.ToString(row.Cells["ProgramIdentifier"].Value));
        }

        /// <summary>Показывает экран управления программой; первый раз он создается и загружается, когда показан.</summary>
        private void ShowPump(string programIdentifier)
        {
            DataPumpUI pump;
            // Reselecting the row of the program already shown does nothing, so its screen is
            // neither deactivated nor reloaded.
            if (currentPump != null && currentPump.Key == programIdentifier)
                return;
            if (currentPump != null)
                currentPump.Activate(false);
            // The panel holds only one screen at a time, so the previous control is removed before
            // another is added.
            view.pPumpControl.Controls.Clear();
            if (pumps.TryGetValue(programIdentifier, out pump))
            {
                currentPump = pump;
                view.pPumpControl.Controls.Add(pump.Control);
                pump.Activate(true);
                return;
            }
            // A new screen is initialized and cached before it is shown; its data is loaded from
            // the view control's Load event, which runs when the control is first displayed in the
            // panel.
            currentPump = pump = new DataPumpUI(programIdentifier);
            pump.Workplace = Workplace;
            pump.Initialize();
            pumps.Add(programIdentifier, pump);
            ((UserControl)pump.ViewCtrl).Load += delegate { pump.LoadData(); };
            view.pPumpControl.Controls.Add(pump.Control);
        }
    }
}
