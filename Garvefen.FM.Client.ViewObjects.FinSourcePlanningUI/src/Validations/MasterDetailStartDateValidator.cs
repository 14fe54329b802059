/*
 * Applies the same term check as the EndDate validator, but to each detail row's StartDate. The
 * term runs from the master StartDate to its RenewalDate, or to its EndDate when no renewal is
 * set. Only the StartDate column of the detail rows is read, so each out-of-range row yields
 * exactly one message.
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
    /// Проверка периода действия срока услуг договора
    /// </summary>
    public class MasterDetailStartDateValidator : AbstractMasterDetailValidator
    {
        /// <summary>
        /// Проверка периода действия срока услуг договора
        /// </summary>
        /// <param name="masterRow">Строка главной таблицы</param>
        /// <param name="detailTable">Детальная таблица</param>
        /// <returns>Результирующее сообщение валидации</returns>
        public override IValidatorMessageHolder Validate(DataRow masterRow, DataTable detailTable)
        {
            ValidationMessages result = new ValidationMessages();
            DateTime masterStartDate = Convert.ToDateTime(masterRow["StartDate"]);
            DateTime masterEndDate;
            // If RenewalDate is set, EndDate is ignored entirely, even when it is later than
            // RenewalDate.
            if (!(masterRow["RenewalDate"] is DBNull))
            {
                masterEndDate = Convert.ToDateTime(masterRow["RenewalDate"]);
            }
            else
            {
                masterEndDate = Convert.ToDateTime(masterRow["EndDate"]);
            }

            foreach (DataRow row in detailTable.Rows)
            {
                // A DBNull StartDate in any detail row makes Convert.ToDateTime throw.
                DateTime startDate = Convert.ToDateTime(row["StartDate"]);
                // Bounds are inclusive: a detail start on the master's first or last day passes.
                if (masterStartDate > startDate || startDate > masterEndDate)
                {
                    ValidationMessage message = new UltraGridCellValidationMessage(Convert.ToInt32(row["ID"]), "StartDate", Association);
                    message.Summary = string.Format(ErrorMessage, row["ID"]);
                    message.HasError = true;
                    result.Add(message);
                }
            }

            return result;
        }
    }
}
