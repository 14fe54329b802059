namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Validations
{
    using System;
    using System.Data;

    using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.Validations;
    using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.Validations.Message;
    using Garvefen.FM.Common.Validations.Messages;
    using Garvefen.FM.ServerLibrary.Validations;

    /// <summary>
    /// Класс, реализующий проверку попадания даты платежа в рамки срока услуги
    /// </summary>
    public class MasterDetailDetailStartDateValidator : AbstractMasterDetailDetailValidator
    {
        /// <summary>
        /// Проверка попадания даты платежа в рамки срока услуги
        /// </summary>
        /// <param name="masterRow">Строка главной таблицы</param>
        /// <param name="detailTable">Промежуточная таблица</param>
        /// <param name="boundDetailTable">Основная детальная таблица</param>
        /// <returns>Результирующее сообщение валидации</returns>
        public override IValidatorMessageHolder Validate(DataRow masterRow, DataTable detailTable, DataTable boundDetailTable)
        {
            ValidationMessages result = new ValidationMessages();
            foreach (DataRow row in boundDetailTable.Rows)
            {
                DateTime planDate = Convert.ToDateTime(row["PlanDate"]);
                // The filter string is built from the PlanPayment value as it stands, so rows
                // without a PlanPayment value are skipped, as Select could not parse the filter.
                if (row.IsNull("PlanPayment"))
                {
                    continue;
                }

                string filterExpr = string.Format("Payment = {0}", row["PlanPayment"]);
                DataRow[] rows = detailTable.Select(filterExpr);
                if (rows != null && rows.Length > 0)
                {
                    foreach (DataRow detailRow in rows)
                    {
                        DateTime startDate = Convert.ToDateTime(detailRow["StartDate"]);
                        // Every detail row matched to the payment must start exactly on its plan
                        // date; any difference, even in time of day, is flagged.
                        if (planDate != startDate)
                        {
                            ValidationMessage message = new UltraGridCellValidationMessage(Convert.ToInt32(detailRow["ID"]), "StartDate", Association);
                            message.Summary = string.Format(ErrorMessage, detailRow["ID"]);
                            message.HasError = true;
                            // One message per mismatching row is collected, so a single plan row
                            // can produce several errors.
                            result.Add(message);
                        }
                    }
                }
            }

            return result;
        }
    }
}
