/*
 * Checks the order of a master row's dates. StartDate must not be after EndDate, and, when
 * RenewalDate is set, EndDate must not be after RenewalDate. The two checks run independently, so
 * one row can produce two messages, each marking both cells of its pair.
 */
namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Validations
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.Validations;
    using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.Validations.Message;
    using Garvefen.FM.Common.Validations.Messages;
    using Garvefen.FM.ServerLibrary.Validations;

    /// <summary>
    /// Проверка последовательности дат
    /// </summary>
    public class MasterDateValidator : AbstractMasterValidator
    {
        /// <summary>
        /// Проверка последовательности дат
        /// </summary>
        /// <param name="masterRow">Строка главной таблицы</param>
        /// <param name="masterKey">Имя главной таблицы</param>
        /// <returns>Результирующее сообщение валидации</returns>
        public override IValidatorMessageHolder Validate(DataRow masterRow, string masterKey)
        {
            ValidationMessages result = new ValidationMessages();

            // StartDate and EndDate are converted without a DBNull check, so both must be filled;
            // only RenewalDate is optional.
            var startDate = Convert.ToDateTime(masterRow["StartDate"]);
            var endDate = Convert.ToDateTime(masterRow["EndDate"]);
            DateTime? renewalDate = null;
            if (!(masterRow["RenewalDate"] is DBNull))
            {
                renewalDate = Convert.ToDateTime(masterRow["RenewalDate"]);
            }

            // Equal dates pass; a start one day after the end fails.
            if (startDate > endDate)
            {
                List<string> columns = new List<string>();
                columns.Add("StartDate");
                columns.Add("EndDate");
                // This message type takes a list of columns, so both cells of the conflicting pair
                // are marked in the row with this ID.
                ValidationMessage message = new UltraGridRowCellsValidationMessage(Convert.ToInt32(masterRow["ID"]), columns, masterKey);
                message.Summary = string.Format(ErrorMessage, masterRow["ID"]);
                message.HasError = true;
                result.Add(message);
            }

            // When RenewalDate is null the comparison is skipped, so a missing renewal date does
            // not fail the row.
            if (renewalDate != null && endDate > renewalDate)
            {
                List<string> columns = new List<string>();
                columns.Add("EndDate");
                columns.Add("RenewalDate");
                ValidationMessage message = new UltraGridRowCellsValidationMessage(Convert.ToInt32(masterRow["ID"]), columns, masterKey);
                message.Summary = string.Format(ErrorMessage, masterRow["ID"]);
                message.HasError = true;
                result.Add(message);
            }

            return result;
        }
    }
}
