using System.Data;
using Garvefen.FM.ServerLibrary.Validations;

namespace Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.Validations
{
    /// <summary>Проверка записи мастер-таблицы; masterKey - ключ ее объекта.</summary>
    public abstract class AbstractMasterValidator : AbstractValidator
    {
        public abstract IValidatorMessageHolder Validate(DataRow masterRow, string masterKey);
    }

    /// <summary>Проверка записи мастер-таблицы вместе с записями ее детали.</summary>
    public abstract class AbstractMasterDetailValidator : AbstractValidator
    {
        public abstract IValidatorMessageHolder Validate(DataRow masterRow, DataTable detailTable);
    }

    /// <summary>Проверка записей детали по записям второй детали той же записи мастер-таблицы.</summary>
    public abstract class AbstractMasterDetailDetailValidator : AbstractValidator
    {
        public abstract IValidatorMessageHolder Validate(DataRow masterRow, DataTable detailTable, DataTable secondDetailTable);
    }

    /// <summary>Проверка записей детали.</summary>
    public abstract class AbstractDetailValidator : AbstractValidator
    {
        public abstract IValidatorMessageHolder Validate(DataTable detailTable);
    }
}
