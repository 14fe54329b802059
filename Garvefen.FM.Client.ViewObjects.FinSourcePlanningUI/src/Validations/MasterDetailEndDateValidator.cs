/*
 * Checks that each detail row's EndDate lies within the master's term. The term runs from the
 * master StartDate to its RenewalDate when that is set, or to its EndDate otherwise. Each detail
 * row outside the term yields one message on its own EndDate cell, addressed through Association.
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
    public class MasterDetailEndDateValidator : AbstractMasterDetailValidator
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
            // The upper bound follows the same choice as the other master-detail date checks, so
            // changing it here alone would make them disagree.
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
                DateTime endDate = Convert.ToDateTime(row["EndDate"]);
                // A detail EndDate equal to either bound passes. One day before the master start
                // fails, and so does one day after the chosen upper bound.
                if (masterStartDate > endDate || masterEndDate < endDate)
                {
                    ValidationMessage message = new UltraGridCellValidationMessage(Convert.ToInt32(row["ID"]), "EndDate", Association);
                    message.Summary = string.Format(ErrorMessage, row["ID"]);
                    message.HasError = true;
                    result.Add(message);
                }
            }

            return result;
        }
    }
}
