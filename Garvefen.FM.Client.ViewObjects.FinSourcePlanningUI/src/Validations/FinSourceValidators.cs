namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Validations
{
    using System.Xml;

    using Garvefen.FM.ServerLibrary.Validations;
    using Garvefen.FM.Common.Validations.Messages;
    using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.Validations;

    /// <summary>
    /// Класс, реализующий проверку данных мастер-формы
    /// </summary>
    public class FinSourceMasterValidator : MasterValidator
    {
        /// <summary>
        /// Конструктор класса FinSourceMasterValidator
        /// </summary>
        /// <param name="configuration">Конфигурационный файл</param>
        public FinSourceMasterValidator(XmlNode configuration)
            : base(configuration)
        { }
    }

    /// <summary>
    /// Класс, реализующий проверку данных деталей мастер-формы
    /// </summary>
    public class FinSourceMasterDetailValidator : MasterDetailValidator
    {
        /// <summary>
        /// Конструктор класса FinSourceMasterDetailValidator
        /// </summary>
        /// <param name="configuration">Конфигурационный файл</param>
        public FinSourceMasterDetailValidator(XmlNode configuration)
            : base(configuration)
        { }
    }

    /// <summary>
    /// Класс, реализующий проверку данных дочерних деталей мастер-формы
    /// </summary>
    public class FinSourceMasterDetailDetailValdator : MasterDetailDetailValdator
    {
        /// <summary>
        /// Конструктор класса FinSourceMasterDetailDetailValdator
        /// </summary>
        /// <param name="configuration">Конфигурационный файл</param>
        public FinSourceMasterDetailDetailValdator(XmlNode configuration)
            : base(configuration)
        { }
    }

    /// <summary>
    /// Класс, реализующий проверку данных детальной таблицы
    /// </summary>
    public class FinSourceDetailValidator : DetailValidator
    {
        /// <summary>
        /// Конструктор класса FinSourceDetailValidator
        /// </summary>
        /// <param name="configuration">Конфигурационный файл</param>
        public FinSourceDetailValidator(XmlNode configuration)
            : base(configuration)
        { }
    }
}
