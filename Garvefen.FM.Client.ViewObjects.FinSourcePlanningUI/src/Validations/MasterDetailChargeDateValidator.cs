/*
 * Checks that every detail row's ChargeDate falls within the master's term. The term runs from
 * StartDate to RenewalDate when that is set, or to EndDate otherwise. Each detail row outside the
 * term gets one message on its ChargeDate cell, addressed through the base class's Association.
 */
namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Validations
{
    using System;
    using System.Data;

    using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.Validations;
    using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.Validations.Message;
    using Garvefen.FM.Common.Validations.Messages;
    using Garvefen.FM.ServerLibrary.Validations;

    /// <summary>
    /// Проверка попадания даты начисления платежа в рамки срока услуг договора
    /// </summary>
    public class MasterDetailChargeDateValidator : AbstractMasterDetailValidator
    {
        /// <summary>
        /// Проверка попадания даты начисления платежа в рамки срока услуги
        /// </summary>
        /// <param name="masterRow">Строка главной таблицы</param>
        /// <param name="detailTable">Детальная таблица</param>
        /// <returns>Результирующее сообщение валидации</returns>
        public override IValidatorMessageHolder Validate(DataRow masterRow, DataTable detailTable)
        {
            ValidationMessages result = new ValidationMessages();
            DateTime masterStartDate = Convert.ToDateTime(masterRow["StartDate"]);
            DateTime masterEndDate;
            // A set RenewalDate replaces EndDate as the upper bound. If RenewalDate is later than
            // EndDate, a ChargeDate between the two passes.
            if (!(masterRow["RenewalDate"] is DBNull))
            {
                masterEndDate = Convert.ToDateTime(masterRow["RenewalDate"]);
            }
            else
            {
                masterEndDate = Convert.ToDateTime(masterRow["EndDate"]);
            }

            // An empty detail table yields an empty holder. A DBNull ChargeDate in any row makes
            // Convert.ToDateTime throw.
            foreach (DataRow row in detailTable.Rows)
            {
                DateTime chargeDate = Convert.ToDateTime(row["ChargeDate"]);
                // Both bounds are inclusive, so a ChargeDate equal to the start or to the end
                // passes.
                if (masterStartDate > chargeDate || chargeDate > masterEndDate)
                {
                    ValidationMessage message = new UltraGridCellValidationMessage(Convert.ToInt32(row["ID"]), "ChargeDate", Association);
                    message.Summary = string.Format(ErrorMessage, row["ID"]);
                    message.HasError = true;
                    result.Add(message);
                }
            }

            return result;
        }
    }
}
