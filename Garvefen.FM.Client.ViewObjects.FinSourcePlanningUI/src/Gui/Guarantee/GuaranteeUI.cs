using System;
using System.Data;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.Client.Components;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.ServerLibrary.FinSourcePlanning;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Guarantee
{
    /// <summary>
    /// Гарантии: договоры гарантий с колонкой статуса плана (кнопка выбора статуса); детали гарантии
    /// (гарантируемый договор, его планы, факты и пени) получают ID и ссылку на гарантию при сохранении.
    /// </summary>
    public abstract class GuaranteeUI : FinSourcePlanningUI
    {
        /// <summary>Статусы договора по коду (RefSStatusPlan).</summary>
        private static readonly string[] statuses = { "Неуказанный статус договора", "Принят", "Не принят", "Рефинансирован",
            "Досрочно погашен", "Закрыт", "На рефинансирование" };

        protected GuaranteeUI(IFinSourceBaseService service, string key)
            : base(service, key)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            vo.ugeCls.OnGridInitializeLayout += delegate(object sender, InitializeLayoutEventArgs e)
            {
                if (e.Layout.Bands[0].Columns.Exists("PlanStatus"))
                    return;
                UltraGridColumn column = e.Layout.Bands[0].Columns.Add("PlanStatus");
                column.Header.Caption = "Статус";
                column.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Button;
            };
        }

        /// <summary>Показывается ли деталь detailKey на экране раздела.</summary>
        public virtual bool CheckVisibility(string key)
        {
            return true;
        }

        /// <summary>Все детали показываются, когда по гарантируемому договору есть факт привлечения.</summary>
        internal override bool HasFacts()
        {
            DataRow row = GetActiveDataRow();
            using (IDatabase db = Workplace.ActiveScheme.SchemeDWH.DB)
                return Convert.ToInt32(db.ExecQuery("select count(*) from t_S_FactAttractPrGrnt where RefGrnt = ?",
                    QueryResultTypes.Scalar, new Garvefen.FM.Common.DbParameterDescriptor("p0", row["ID"]))) > 0;
        }

        /// <summary>Выбор статуса договора: values[0] - код выбранного статуса.</summary>
        public bool GetStatusPlan(ref object[] values)
        {
            using (StatusForm form = new StatusForm())
            {
                if (form.ShowDialog(Workplace.WindowHandle) != DialogResult.OK)
                    return false;
                values[0] = form.Status - 1;
                return true;
            }
        }

        /// <summary>Новые записи детали: ID из генератора и ссылка на активную гарантию.</summary>
        protected override bool SaveDetailData(UltraGridEx gridEx)
        {
            if (dsDetail != null)
            {
                string refColumn = DetailRefColumnNames[ActiveDetailKey];
                foreach (DataRow row in dsDetail.Tables[0].Select(string.Empty, string.Empty, DataViewRowState.Added))
                {
                    if (row.IsNull("ID"))
                        row["ID"] = activeDetailObject.GetGeneratorNextValue;
                    if (row.IsNull(refColumn))
                        row[refColumn] = GetActiveDataRow()["ID"];
                }
            }
            return base.SaveDetailData(gridEx);
        }

        /// <summary>Окно выбора статуса договора.</summary>
        private class StatusForm : CreditParamsForm
        {
            private readonly ComboBox status;

            public StatusForm()
                : base("Статус договора")
            {
                status = AddChoice("Status", "Статус", statuses, statuses[0]);
            }

            public int Status
            {
                get { return status.SelectedIndex; }
            }
        }
    }
}
