/*
 * Base editor for financing-source planning reference books, built on the classifier UI with an
 * interface key made by appending "_if" to the entity's object key. Initialization creates a
 * utilities helper from the active scheme and, for one specific object key, adds a
 * set-all-references button to the grid's third toolbar. Each edit right is checked against the
 * planning module first and then against the general reference books, and the combined result
 * decides view-only mode. The class also hides the filter and task toolbars, chooses how new IDs
 * are produced, and hides the ID column after each load.
 */
namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    using System;
    using System.Data.SqlTypes;

    using Infragistics.Excel;
    using Infragistics.Win;
    using Infragistics.Win.UltraWinGrid;
    using Infragistics.Win.UltraWinToolbars;

    using Garvefen.FM.Client.Common;
    using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.BaseCls;
    using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;
    using Garvefen.FM.Client.Workplace.Services;
    using Garvefen.FM.Common;
    using Garvefen.FM.Common.Templates;
    using Garvefen.FM.ServerLibrary;

    /// <summary>
    /// Либо базовый объект, либо просто, UI
    /// </summary>
    public class ReferenceUI : BaseClsUI
    {
        /// <summary>
        /// Assigned only in Initialize, so it is null until Initialize has run.
        /// </summary>
        internal FinSourcesRererencesUtils finSourcesRererencesUtils;
        /// <summary>
        /// For an object key K, the base receives "K_if" as its key.
        /// </summary>
        public ReferenceUI(IEntity entity) : base(entity, string.Concat(entity.ObjectKey, "_if")) { }

        public override void Initialize()
        {
            base.Initialize();
            finSourcesRererencesUtils = new FinSourcesRererencesUtils(Workplace.ActiveScheme);
            if (this.ActiveDataObj.ObjectKey == "4330f3c7-c1eb-4316-8382-200e6d89bcdf")
            {
                // Index 2 selects the third toolbar of the grid's toolbar manager.
                UltraToolbar tb = this.vo.ugeCls.utmMain.Toolbars[2];
                ButtonTool Tb = CommandService.AttachToolbarTool(new Commands.SetAllReferencesCommand(), tb);
                Tb.SharedProps.AppearancesSmall.Appearance.Image = Resources.ru.FillRight;
            }
        }

        public override void CheckClassifierPermissions()
        {
            base.CheckClassifierPermissions();
            // The fallback checks below run only for rights denied here, so a right granted by
            // either the planning module or the reference books is kept.
            allowAddRecord = um.CheckPermissionForSystemObject("FinSourcePlaning", (int)FinSourcePlanningPermission.AddRecord,false);
            allowClearClassifier = um.CheckPermissionForSystemObject("FinSourcePlaning", (int)FinSourcePlanningPermission.ClearClassifier, false);
            allowDelRecords = um.CheckPermissionForSystemObject("FinSourcePlaning", (int)FinSourcePlanningPermission.DeleteRecords, false);
            allowEditRecords = um.CheckPermissionForSystemObject("FinSourcePlaning", (int)FinSourcePlanningPermission.EditRecords, false);
            allowImportClassifier = um.CheckPermissionForSystemObject("FinSourcePlaning", (int)FinSourcePlanningPermission.ImportClassifier, false);
            // Проверка если классификатор не принадлежит модулю, например, SrcSFinSource
            if (!allowAddRecord)
            {
                allowAddRecord = um.CheckPermissionForSystemObject("ReferenceBooks", (int)ReferenceBooksPermission.AddRecord, false);
            }
            if (!allowClearClassifier)
            {
                allowClearClassifier = um.CheckPermissionForSystemObject("ReferenceBooks", (int)ReferenceBooksPermission.ClearClassifier, false);
            }
            if (!allowDelRecords)
            {
                allowDelRecords = um.CheckPermissionForSystemObject("ReferenceBooks", (int)ReferenceBooksPermission.DeleteRecords, false);
            }
            if (!allowEditRecords)
            {
                allowEditRecords = um.CheckPermissionForSystemObject("ReferenceBooks", (int)ReferenceBooksPermission.EditRecords, false);
            }
            if (!allowImportClassifier)
            {
                allowImportClassifier = um.CheckPermissionForSystemObject("ReferenceBooks", (int)ReferenceBooksPermission.ImportClassifier, false);
            }

            // The clear-classifier right is left out of this test, so a user who holds only that
            // right is still view-only.
            if (!allowAddRecord && !allowDelRecords && !allowEditRecords && !allowImportClassifier)
            {
                viewOnly = true;
            }
            else
            {
                viewOnly = false;
            }
        }

        /// <summary>
        /// Обновление состояния ToolBar'а
        /// </summary>
        public override void UpdateToolbar()
        {
            // The base UpdateToolbar is not called, so only these settings are applied here.
            this.vo.utbToolbarManager.Toolbars["utbFilters"].Visible = false;
            this.vo.utbToolbarManager.Toolbars["SelectTask"].Visible = false;

            this.vo.ugeCls.SaveMenuVisible = true;
        }

        public override object GetNewId()
        {
            // Non-OLAP classifiers always take the next generator value. OLAP classifiers get
            // DBNull only when the warehouse factory name equals System.Data.SqlClient, compared
            // case-insensitively, and take the generator value otherwise.
            if (this.ActiveDataObj.ClassType != ClassTypes.clsOLAPClassifier)
            {
                return this.ActiveDataObj.GetGeneratorNextValue;
            }
            else 
            {
                // Для MS SQL генератор отключаем
                if (String.Compare(this.Workplace.ActiveScheme.SchemeDWH.FactoryName, "System.Data.SqlClient", true) == 0)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return this.ActiveDataObj.GetGeneratorNextValue;
                }
            }
        }

        protected override void LoadData(object sender, EventArgs e)
        {
            base.LoadData(sender, e);
            // The ID column is hidden in every band of the layout, not just the root band, and
            // this is repeated after each load.
            foreach(UltraGridBand ugb in this.vo.ugeCls.ugData.DisplayLayout.Bands)
            {
                ugb.Columns["ID"].Hidden = true;
            }
        }
    }
}
