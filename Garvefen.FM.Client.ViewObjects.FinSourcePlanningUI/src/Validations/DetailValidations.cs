/*
 * Checks rows of payment detail tables and reports each broken rule as a validation message tied
 * to a grid cell, a row, a set of cells or a whole column, located by the row's ID column. The
 * first four classes look at one detail table row by row. The last three also read a bound table
 * of planned payments and match detail rows to it where the detail's PlanPayment equals the bound
 * row's Payment. Each message takes its Summary from the inherited ErrorMessage, usually formatted
 * with the offending row ID, and is marked HasError. No validator changes the tables it reads.
 */
namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Validations
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.Validations;
    using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.Validations.Message;
    using Garvefen.FM.Common.Validations.Messages;
    using Garvefen.FM.ServerLibrary;
    using Garvefen.FM.ServerLibrary.Validations;

    /// <summary>
    /// Проверка, что FactDate <= PlanDate.
    /// </summary>
    public class DetailFactDateValidator : AbstractDetailValidator
    {
        /// <summary>
        /// Проверка строк детальных данных.
        /// </summary>
        /// <param name="detailTable">Детальные данные.</param>
        /// <returns>Сообщения об ошибках.</returns>
        public override IValidatorMessageHolder Validate(DataTable detailTable)
        {
            // A new holder is built per call, so an empty detail table returns an empty holder
            // rather than null.
            ValidationMessages messageHolder = new ValidationMessages();

            foreach (DataRow row in detailTable.Rows)
            {
                DateTime factDate = Convert.ToDateTime(row["FactDate"]);
                DateTime planDate = Convert.ToDateTime(row["PlanDate"]);

                // The comparison is strict, so a FactDate equal to PlanDate passes and only a
                // later FactDate is reported.
                if (factDate > planDate)
                {
                    // The message points at the FactDate cell of this row and also carries
                    // SecondAssociation, unlike the other validators here, which pass only
                    // Association.
                    ValidationMessage message = new UltraGridCellValidationMessage(
                        Convert.ToInt32(row["ID"]), 
                        "FactDate",
                        Association,
                        SecondAssociation);
                    // ErrorMessage is used as a format string whose {0} receives the row ID.
                    message.Summary = string.Format(ErrorMessage, row["ID"]);
                    message.HasError = true;
                    messageHolder.Add(message);
                }
            }
            return messageHolder;
        }
    }

    /// <summary>
    /// Проверка, что StartDate <= EndDate.
    /// </summary>
    public class DetailStartEndDateValidator : AbstractDetailValidator
    {
        /// <summary>
        /// Проверка строк детальных данных.
        /// </summary>
        /// <param name="detailTable">Детальные данные.</param>
        /// <returns>Сообщения об ошибках.</returns>
        public override IValidatorMessageHolder Validate(DataTable detailTable)
        {
            // Each row whose StartDate is after its EndDate gets one message; equal dates pass.
            ValidationMessages messageHolder = new ValidationMessages();

            foreach (DataRow row in detailTable.Rows)
            {
                DateTime startDate = Convert.ToDateTime(row["StartDate"]);
                DateTime endDate = Convert.ToDateTime(row["EndDate"]);

                if (startDate > endDate)
                {
                    // Both column names go into one row-level message, so the grid marks the two
                    // cells together instead of producing two separate messages.
                    List<string> columnNames = new List<string>();
                    columnNames.Add("StartDate");
                    columnNames.Add("EndDate");
                    ValidationMessage message = new UltraGridRowCellsValidationMessage(
                        Convert.ToInt32(row["ID"]), columnNames, Association);
                    // Unlike the other per-row checks, the summary is ErrorMessage as is, with no
                    // row ID inserted.
                    message.Summary = ErrorMessage;
                    message.HasError = true;
                    messageHolder.Add(message);
                }
            }
            return messageHolder;
        }
    }

    /// <summary>
    /// Проверка, что валютный курс и сумма в валюте указаны только при RefOKV != -1.
    /// </summary>
    public class DetailCurrencyValidation : AbstractDetailValidator
    {
        /// <summary>
        /// Проверка строк детальных данных.
        /// </summary>
        /// <param name="detailTable">Детальные данные.</param>
        /// <returns>Сообщения об ошибках.</returns>
        public override IValidatorMessageHolder Validate(DataTable detailTable)
        {
            ValidationMessages messageHolder = new ValidationMessages();
            
            foreach (DataRow row in detailTable.Rows)
            {
                // RefOKV of -1 marks a row with no currency; any other value means a currency is
                // set and both currency fields are required.
                int refOkv =  Convert.ToInt32(row["RefOKV"]);
                if (refOkv != -1)
                {
                    // The two fields are checked independently, so one row can yield two messages.
                    // Example: RefOKV 5, ExchangeRate empty, CurrencySum 100 gives a single
                    // message on ExchangeRate.
                    if (row.IsNull("ExchangeRate"))
                    {
                        ValidationMessage message = new UltraGridCellValidationMessage(
                            Convert.ToInt32(row["ID"]), "ExchangeRate", Association);
                        message.Summary = string.Format(ErrorMessage, row["ID"]);
                        message.HasError = true;
                        messageHolder.Add(message);
                    }
                    if (row.IsNull("CurrencySum"))
                    {
                        ValidationMessage message = new UltraGridCellValidationMessage(
                            Convert.ToInt32(row["ID"]), "CurrencySum", Association);
                        message.Summary = string.Format(ErrorMessage, row["ID"]);
                        message.HasError = true;
                        messageHolder.Add(message);
                    }
                }
                else
                {
                    // With no currency both fields must be empty; a filled ExchangeRate or
                    // CurrencySum is reported on its own cell.
                    if (!row.IsNull("ExchangeRate"))
                    {
                        ValidationMessage message = new UltraGridCellValidationMessage(
                            Convert.ToInt32(row["ID"]), "ExchangeRate", Association);
                        message.Summary = string.Format(ErrorMessage, row["ID"]);
                        message.HasError = true;
                        messageHolder.Add(message);
                    }
                    if (!row.IsNull("CurrencySum"))
                    {
                        ValidationMessage message = new UltraGridCellValidationMessage(
                            Convert.ToInt32(row["ID"]), "CurrencySum", Association);
                        message.Summary = string.Format(ErrorMessage, row["ID"]);
                        message.HasError = true;
                        messageHolder.Add(message);
                    }
                }
            }
            return messageHolder;
        }
    }

    /// <summary>
    /// Проверка, что номера платежей Payment по возрастанию StartDate идут подряд, начиная с 1.
    /// </summary>
    public class DetailCurrentNumberValidator : AbstractDetailValidator
    {
        /// <summary>
        /// Проверка строк детальных данных.
        /// </summary>
        /// <param name="detailTable">Детальные данные.</param>
        /// <returns>Сообщения об ошибках.</returns>
        public override IValidatorMessageHolder Validate(DataTable detailTable)
        {
            ValidationMessages messageHolder = new ValidationMessages();
            
            // An empty filter selects every row; the sort string orders them by StartDate
            // ascending, which is the order the Payment numbers are expected to follow.
            DataRow[] rows = detailTable.Select(string.Empty, "StartDate asc");
            // i is the number the current row should carry, starting at 1 for the earliest
            // StartDate.
            int i = 1;
            foreach (DataRow row in rows)
            {
                if (Convert.ToInt32(row["Payment"]) != i)
                {
                    ValidationMessage message = new UltraGridCellValidationMessage(
                        Convert.ToInt32(row["ID"]), "Payment", Association);
                    message.Summary = string.Format(ErrorMessage, row["ID"]);
                    message.HasError = true;
                    messageHolder.Add(message);
                }
                // i advances for every row, matched or not, so one wrong number does not shift
                // what later rows must carry. Example: Payment values 1, 3, 3 in date order flag
                // only the second row, which should be 2; the third row matches 3.
                i++;
            }
            return messageHolder;
        }
    }

    /// <summary>
    /// Проверка, что сумма фактических платежей по плановому платежу не меньше плановой суммы.
    /// </summary>
    public class MasterDetailDetailSumValidator : AbstractMasterDetailDetailValidator
    {
       /// <summary>
        /// Проверка строк детальных данных.
        /// </summary>
        /// <param name="masterRow">Строка главной таблицы.</param>
        /// <param name="detailTable">Детальные данные.</param>
        /// <param name="boundDetailTable">Данные связанной таблицы.</param>
        /// <returns>Сообщения об ошибках.</returns>
        public override IValidatorMessageHolder Validate(DataRow masterRow, 
            DataTable detailTable, 
            DataTable boundDetailTable)
        {
            // Each bound row is a planned payment; its facts are the detail rows whose PlanPayment
            // equals its Payment.
            ValidationMessages messageHolder = new ValidationMessages();

            foreach (DataRow row in boundDetailTable.Rows)
            {
                // The filter is built as text from the Payment value, so it compares it as an
                // expression literal against the PlanPayment column.
                DataRow[] rows = detailTable.Select(string.Format("PlanPayment = {0}", row["Payment"]));
                // A planned payment with no facts yet is not reported by this check.
                if (rows != null && rows.Length > 0)
                {
                    decimal totalSum = decimal.Zero;
                    decimal currentSum = Convert.ToDecimal(row["Sum"]);
                    List<int> ids = new List<int>();

                    foreach (DataRow detailRow in rows)
                    {
                        totalSum += Convert.ToDecimal(detailRow["Sum"]);
                        ids.Add(Convert.ToInt32(detailRow["ID"]));
                    }

                    // Only a shortfall is reported; paying more than planned passes. Example:
                    // planned Sum 1000, facts 300 (ID 7) and 500 (ID 9) total 800, so both Sum
                    // cells are marked in one message.
                    if (totalSum < currentSum)
                    {
                        ValidationMessage message = new UltraGridColumnCellsValidationMessage(
                            ids, 
                            "Sum", 
                            Association);
                        // The IDs are turned into strings for string.Join, giving a summary list
                        // such as "7, 9" in place of {0}.
                        string[] list = new string[ids.Count];
                        for (int i = 0; i < ids.Count; i++)
                        {
                            list[i] = ids[i].ToString();
                        }
                        message.Summary = string.Format(ErrorMessage, string.Join(", ", list));
                        message.HasError = true;
                        messageHolder.Add(message);                        
                    }
                }
            }

            return messageHolder;
        }
    }

    /// <summary>
    /// Проверка, что общая сумма в детальной и связанной таблицах равна.
    /// </summary>
    public class MasterDetailDetailTotalSumValidator : AbstractMasterDetailDetailValidator
    {
       /// <summary>
        /// Проверка строк детальных данных.
        /// </summary>
        /// <param name="masterRow">Строка главной таблицы.</param>
        /// <param name="detailTable">Детальные данные.</param>
        /// <param name="boundDetailTable">Данные связанной таблицы.</param>
        /// <returns>Сообщения об ошибках.</returns>
        public override IValidatorMessageHolder Validate(DataRow masterRow, 
            DataTable detailTable, 
            DataTable boundDetailTable)
        {
            // This check returns the single message itself, or null when the totals agree, rather
            // than a holder.
            ValidationMessage message = null;
            decimal view = decimal.Zero;
            decimal original = decimal.Zero;

            foreach (DataRow row in boundDetailTable.Rows)
            {
                original += Convert.ToDecimal(row["Sum"]);
            }

            foreach (DataRow row in detailTable.Rows)
            {
                view += Convert.ToDecimal(row["Sum"]);
            }

            // The totals are compared only when both tables have rows, so an empty side never
            // triggers the message. Example: bound sums 500 + 500 = 1000 against detail sums 600 +
            // 300 = 900 differ, so the whole Sum column is marked.
            if (detailTable.Rows.Count > 0 && boundDetailTable.Rows.Count > 0 && view != original)
            {
                // The message targets the Sum column, not single rows, since the mismatch belongs
                // to no particular row.
                message = new UltraGridColumnValidationMessage("Sum", Association);
                message.Summary = ErrorMessage;
                message.HasError = true;
            }

            return message;
        }
    }

    /// <summary>
    /// Проверка, что FactDate попадает в диапазон StartDate - EndDate/LateDate.
    /// </summary>
    public class MasterDetailDetailDateValidator : AbstractMasterDetailDetailValidator
    {
       /// <summary>
        /// Проверка строк детальных данных.
        /// </summary>
        /// <param name="masterRow">Строка главной таблицы.</param>
        /// <param name="detailTable">Детальные данные.</param>
        /// <param name="boundDetailTable">Данные связанной таблицы.</param>
        /// <returns>Сообщения об ошибках.</returns>
        public override IValidatorMessageHolder Validate(DataRow masterRow,
            DataTable detailTable,
            DataTable boundDetailTable)
        {
            ValidationMessages messageHolder = new ValidationMessages();

            foreach (DataRow row in boundDetailTable.Rows)
            {
                DataRow[] detailRows = detailTable.Select(
                    string.Format("PlanPayment = {0}", row["Payment"]));
                // Planned payments with no matching facts are skipped.
                if (detailRows != null && detailRows.Length > 0)
                {
                    DateTime startDate = Convert.ToDateTime(row["StartDate"]);
                    string columnName = "EndDate";
                    // Bound tables without an EndDate column use LateDate as the upper bound; the
                    // choice is made from the table's columns, so it is the same for every row.
                    if (!boundDetailTable.Columns.Contains(columnName))
                    {
                        columnName = "LateDate";
                    }
                    DateTime endDate = Convert.ToDateTime(row[columnName]);

                    foreach (DataRow detail in detailRows)
                    {
                        DateTime date = Convert.ToDateTime(detail["FactDate"]);

                        // Both bounds are inclusive: a FactDate equal to StartDate or to the end
                        // date passes, while one a day outside either bound is reported on that
                        // fact row's FactDate cell.
                        if (date < startDate || date > endDate)
                        {
                            ValidationMessage message = new UltraGridCellValidationMessage(
                                Convert.ToInt32(detail["ID"]), "FactDate", Association);
                            message.Summary = string.Format(ErrorMessage, detail["ID"]);
                            message.HasError = true;
                            messageHolder.Add(message);
                        }
                    }
                }
            }

            return messageHolder;
        }
    }
}
