using System.Collections.Generic;
using Garvefen.FM.Common.Validations.Messages;

namespace Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.Validations.Message
{
    /// <summary>
    /// Сообщение проверки о данных грида: объект (ассоциация) и колонки, записи с ошибкой.
    /// </summary>
    public class UltraGridValidationMessage : ValidationMessage
    {
        /// <summary>Ключ объекта или ассоциации, чьи записи названы в сообщении.</summary>
        public string Association { get; protected set; }

        /// <summary>ID записей с ошибкой (пусто - вся колонка).</summary>
        public List<int> RowIDs { get; protected set; }

        /// <summary>Колонки с ошибкой.</summary>
        public List<string> Columns { get; protected set; }
    }

    /// <summary>Ошибка в ячейке записи.</summary>
    public class UltraGridCellValidationMessage : UltraGridValidationMessage
    {
        public UltraGridCellValidationMessage(int rowID, string column, string association)
            : this(rowID, column, association, null)
        {
        }

        /// <param name="secondAssociation">Деталь, с записями которой сравнивалась запись.</param>
        public UltraGridCellValidationMessage(int rowID, string column, string association, string secondAssociation)
        {
            RowIDs = new List<int> { rowID };
            Columns = new List<string> { column };
            Association = association;
        }
    }

    /// <summary>Ошибка в нескольких ячейках записи.</summary>
    public class UltraGridRowCellsValidationMessage : UltraGridValidationMessage
    {
        public UltraGridRowCellsValidationMessage(int rowID, List<string> columns, string association)
        {
            RowIDs = new List<int> { rowID };
            Columns = columns;
            Association = association;
        }
    }

    /// <summary>Ошибка в колонке в целом (например, в ее итоге).</summary>
    public class UltraGridColumnValidationMessage : UltraGridValidationMessage
    {
        public UltraGridColumnValidationMessage(string column, string association)
        {
            RowIDs = new List<int>();
            Columns = new List<string> { column };
            Association = association;
        }
    }

    /// <summary>Ошибка в ячейках колонки нескольких записей.</summary>
    public class UltraGridColumnCellsValidationMessage : UltraGridValidationMessage
    {
        public UltraGridColumnCellsValidationMessage(List<int> rowIDs, string column, string association)
        {
            RowIDs = rowIDs;
            Columns = new List<string> { column };
            Association = association;
        }
    }
}
