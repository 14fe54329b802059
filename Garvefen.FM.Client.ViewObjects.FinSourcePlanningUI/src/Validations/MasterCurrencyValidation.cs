/*
 * Checks that the two currency cells of a master row, ExchangeRate and CurrencySum, agree with its
 * RefOKV value. When RefOKV is anything other than -1, both cells must be filled. When it is -1,
 * both must be empty. Each offending cell gets its own message, so one row can yield up to two.
 * All messages are returned together in one ValidationMessages holder.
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
    /// Проверка ОКВ
    /// </summary>
    public class MasterCurrencyValidation : AbstractMasterValidator
    {
        /// <summary>
        /// Проверка валидности ОКВ и CurrencySum
        /// </summary>
        /// <param name="masterRow">Строка мастер-таблицы</param>
        /// <param name="masterKey">Имя мастер-таблицы</param>
        /// <returns>Сообщение с рузультатом проверки</returns>
        public override IValidatorMessageHolder Validate(DataRow masterRow, string masterKey)
        {
            ValidationMessages result = new ValidationMessages();
            // RefOKV is converted before any check, so a DBNull there makes Convert.ToInt32 throw
            // instead of producing a message.
            int okv = Convert.ToInt32(masterRow["RefOKV"]);
            if (okv != -1)
            {
                if (masterRow.IsNull("ExchangeRate"))
                {
                    // The message points at one grid cell, found by the row ID and column name in
                    // the master table named by masterKey. Its summary fills the row ID into the
                    // base class's ErrorMessage format.
                    ValidationMessage message = new UltraGridCellValidationMessage(Convert.ToInt32(masterRow["ID"]), "ExchangeRate", masterKey);
                    message.Summary = string.Format(ErrorMessage, masterRow["ID"]);
                    message.HasError = true;
                    result.Add(message);
                }

                if (masterRow.IsNull("CurrencySum"))
                {
                    ValidationMessage message = new UltraGridCellValidationMessage(Convert.ToInt32(masterRow["ID"]), "CurrencySum", masterKey);
                    message.Summary = string.Format(ErrorMessage, masterRow["ID"]);
                    message.HasError = true;
                    result.Add(message);
                }
            }
            else
            {
                // In this branch the rule is reversed and a filled value is the error: RefOKV -1
                // with ExchangeRate 1.5 flags the ExchangeRate cell.
                if (!masterRow.IsNull("ExchangeRate"))
                {
                    ValidationMessage message = new UltraGridCellValidationMessage(Convert.ToInt32(masterRow["ID"]), "ExchangeRate", masterKey);
                    message.Summary = string.Format(ErrorMessage, masterRow["ID"]);
                    message.HasError = true;
                    result.Add(message);
                }

                if (!masterRow.IsNull("CurrencySum"))
                {
                    ValidationMessage message = new UltraGridCellValidationMessage(Convert.ToInt32(masterRow["ID"]), "CurrencySum", masterKey);
                    message.Summary = string.Format(ErrorMessage, masterRow["ID"]);
                    message.HasError = true;
                    result.Add(message);
                }
            }

            return result;
        }
    }
}
