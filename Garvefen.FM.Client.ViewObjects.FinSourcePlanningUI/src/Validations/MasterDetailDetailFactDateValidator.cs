namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Validations
{
    using System;
    using System.Data;

    using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.Validations;
    using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.Validations.Message;
    using Garvefen.FM.Common.Validations.Messages;
    using Garvefen.FM.ServerLibrary.Validations;

    /// <summary>
    /// Класс, реализующий проверку попадания даты факт. информации на планируемый период
    /// </summary>
    public class MasterDetailDetailFactDateValidator : AbstractMasterDetailDetailValidator
    {
        /// <summary>
        /// Проверка попадания даты факт. информации на планируемый период
        /// </summary>
        /// <param name="masterRow">Строка главной таблицы</param>
        /// <param name="detailTable">Промежуточная таблица</param>
        /// <param name="boundDetailTable">Основная детальная таблица</param>
        /// <returns>Результирующее сообщение валидации</returns>
        public override IValidatorMessageHolder Validate(DataRow masterRow, DataTable detailTable, DataTable boundDetailTable)
        {
            ValidationMessage message = null;
            // Only the first row of each table is compared; further rows in either table are never
            // checked. With either table empty, no message is built and null is returned.
            if (detailTable.Rows.Count != 0 && boundDetailTable.Rows.Count != 0)
            {
                DateTime startDate = Convert.ToDateTime(boundDetailTable.Rows[0]["StartDate"]);
                DateTime endDate = Convert.ToDateTime(boundDetailTable.Rows[0]["EndDate"]);
                DateTime valueDate = Convert.ToDateTime(detailTable.Rows[0]["FactDate"]);
                // Both period bounds are inclusive: a fact date equal to StartDate or EndDate
                // passes.
                if (valueDate < startDate || valueDate > endDate)
                {
                    // The message is bound to the FactDate cell of the first intermediate row and
                    // reports that row's ID.
                    message = new UltraGridCellValidationMessage(Convert.ToInt32(detailTable.Rows[0]["ID"]), "FactDate", Association);
                    message.Summary = string.Format(ErrorMessage, detailTable.Rows[0]["ID"]);
                    message.HasError = true;
                }
            }

            return message;
        }
    }
}
