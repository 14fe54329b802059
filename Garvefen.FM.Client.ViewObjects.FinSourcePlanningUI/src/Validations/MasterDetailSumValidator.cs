/*
 * Checks that the master row's Sum is at least the total of the Sum column over all detail rows.
 * It returns either a single column-level message or null, not a holder. Here, null means the
 * check passed.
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
    /// Проверка полной суммы договора
    /// </summary>
    public class MasterDetailSumValidator : AbstractMasterDetailValidator
    {
        /// <summary>
        /// Проверка полной суммы договора
        /// </summary>
        /// <param name="masterRow">Строка главной таблицы</param>
        /// <param name="detailTable">Детальная таблица</param>
        /// <returns>Результирующее сообщение валидации</returns>
        public override IValidatorMessageHolder Validate(DataRow masterRow, DataTable detailTable)
        {
            ValidationMessage result = null;
            // Any DBNull Sum, whether in the master or in a detail row, makes Convert.ToDecimal
            // throw.
            decimal masterSum = Convert.ToDecimal(masterRow["Sum"]);
            decimal serviceSum = 0;
            foreach (DataRow row in detailTable.Rows)
            {
                serviceSum += Convert.ToDecimal(row["Sum"]);
            }

            // Equality passes. Detail sums 60 and 40 against a master Sum of 100 give no error,
            // while 60 and 50 total 110 and flag the Sum column.
            if (masterSum < serviceSum)
            {
                result = new UltraGridColumnValidationMessage("Sum", Association);
                result.Summary = ErrorMessage;
                result.HasError = true;
            }

            return result;
        }
    }
}
