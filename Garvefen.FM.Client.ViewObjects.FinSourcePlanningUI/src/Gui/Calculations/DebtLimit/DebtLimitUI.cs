/*
 * Specializes the reference editor for debt limit records. After the base setup it marks the data
 * as an OLAP classifier. It fills each newly inserted grid row with the current variant and source
 * from the navigation singleton, and it calls Refresh after every successful save.
 */
namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Calculations.DebtLimit
{
    using System;

    using Infragistics.Win.UltraWinGrid;

    using Garvefen.FM.Client.Components;
    using Garvefen.FM.Common;
    using Garvefen.FM.ServerLibrary;

    public class DebtLimitUI : ReferenceUI
    {
        public DebtLimitUI(IEntity dataObject)
            : base(dataObject)
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            vo.ugeCls.OnAfterRowInsert += new AfterRowInsert(ugeCls_OnAfterRowInsert);

            clsClassType = ClassTypes.clsOLAPClassifier;
        }

        private void ugeCls_OnAfterRowInsert(object sender, UltraGridRow row)
        {
            // The values are read from the navigation singleton at insert time, so a row gets
            // whichever variant and source are current when it is added, not when the form was
            // opened.
            row.Cells["RefSVariant"].Value = FinSourcePlanningNavigation.Instance.CurrentVariantID;
            row.Cells["SourceID"].Value = FinSourcePlanningNavigation.Instance.CurrentSourceID;
            row.Cells["TaskID"].Value = -1;
        }

        public override bool SaveData(object sender, EventArgs e)
        {
            // The result is false if the save fails, otherwise whatever Refresh returns after the save.
            if (!base.SaveData(sender, e))
                return false;

            return Refresh();
        }
    }
}
