/*
 * Lets configuration choose the concrete check for each of four validation shapes. Every wrapper
 * builds its inner validator once in the constructor through the inherited Create, then forwards
 * Validate arguments unchanged and returns the inner result as is. The wrappers keep no other
 * state, so their behaviour is wholly that of the configured class.
 */
using System.Data;
using System.Xml;
using Garvefen.FM.ServerLibrary.Validations;

namespace Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.Validations
{
    /// <summary>Проверка мастер-таблицы, класс которой назван в элементе конфигурации.</summary>
    public class MasterValidator : AbstractMasterValidator
    {
        /// <summary>
        /// Set only in the constructor; every Validate call reuses the same instance.
        /// </summary>
        private readonly AbstractMasterValidator validator;

        public MasterValidator(XmlNode configuration)
        {
            validator = Create<AbstractMasterValidator>(configuration);
        }

        public override IValidatorMessageHolder Validate(DataRow masterRow, string masterKey)
        {
            return validator.Validate(masterRow, masterKey);
        }
    }

    /// <summary>Проверка мастер-деталь, класс которой назван в элементе конфигурации.</summary>
    public class MasterDetailValidator : AbstractMasterDetailValidator
    {
        /// <summary>
        /// Created from the configuration node given at construction and used for every
        /// master-detail check.
        /// </summary>
        private readonly AbstractMasterDetailValidator validator;

        public MasterDetailValidator(XmlNode configuration)
        {
            validator = Create<AbstractMasterDetailValidator>(configuration);
        }

        public override IValidatorMessageHolder Validate(DataRow masterRow, DataTable detailTable)
        {
            return validator.Validate(masterRow, detailTable);
        }
    }

    /// <summary>Проверка двух деталей, класс которой назван в элементе конфигурации.</summary>
    public class MasterDetailDetailValdator : AbstractMasterDetailDetailValidator
    {
        private readonly AbstractMasterDetailDetailValidator validator;

        public MasterDetailDetailValdator(XmlNode configuration)
        {
            validator = Create<AbstractMasterDetailDetailValidator>(configuration);
        }

        /// <summary>
        /// Both detail tables are passed on in the order received, so the configured class sees the
        /// first and second detail exactly as the caller gave them.
        /// </summary>
        public override IValidatorMessageHolder Validate(DataRow masterRow, DataTable detailTable, DataTable secondDetailTable)
        {
            return validator.Validate(masterRow, detailTable, secondDetailTable);
        }
    }

    /// <summary>Проверка детали, класс которой назван в элементе конфигурации.</summary>
    public class DetailValidator : AbstractDetailValidator
    {
        private readonly AbstractDetailValidator validator;

        public DetailValidator(XmlNode configuration)
        {
            validator = Create<AbstractDetailValidator>(configuration);
        }

        /// <summary>
        /// Only the detail table is checked; no master row takes part.
        /// </summary>
        public override IValidatorMessageHolder Validate(DataTable detailTable)
        {
            return validator.Validate(detailTable);
        }
    }
}
