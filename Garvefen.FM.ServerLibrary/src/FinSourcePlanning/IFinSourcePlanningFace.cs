namespace Garvefen.FM.ServerLibrary.FinSourcePlanning
{
    /// <summary>
    /// Службы модуля "Источники финансирования" на сервере.
    /// </summary>
    public interface IFinSourcePlanningFace
    {
        /// <summary>
        /// Базовый год планирования.
        /// </summary>
        int BaseYear { get; }

        /// <summary>
        /// Виден ли текущему пользователю раздел интерфейса модуля ("Capitals", "CreditIncomes",
        /// "ReferenceBooks", ...).
        /// </summary>
        bool CheckUIModuleVisible(string moduleName);

        /// <summary>
        /// Служба кредитов полученных (имя с кириллической "С", как его пишет клиент).
        /// </summary>
        IFinSourceBaseService СreditIncomeService { get; }

        /// <summary>
        /// Служба кредитов предоставленных (имя с кириллической "С").
        /// </summary>
        IFinSourceBaseService СreditIssuedService { get; }

        /// <summary>
        /// Служба индикаторов проекта бюджета (БККУ).
        /// </summary>
        IIndicatorsService BKKUIndicators { get; }

        /// <summary>
        /// ID записи классификатора clsKey, к которой относятся записи объекта entityKey кредита
        /// (гарантии) данного вида, валюты, типа территории и кода программы в источнике sourceID;
        /// -1, если соответствие не задано.
        /// </summary>
        int GetCreditClassifierRef(string entityKey, string clsKey, int sourceID, int refOKV, CreditsTypes creditsType, int refTerrType, string programCode);
        /// <summary>
        /// Служба гарантий предоставленных.
        /// </summary>
        IFinSourceBaseService GuarantIssuedService { get; }

        /// <summary>
        /// Служба гарантий полученных.
        /// </summary>
        IFinSourceBaseService GuarantIncomeService { get; }

        /// <summary>
        /// ID записи классификатора clsKey, к которой относятся записи объекта entityKey гарантии
        /// (регрессной или нет) в источнике sourceID; -1, если соответствие не задано.
        /// </summary>
        int GetGuaranteeClassifierRef(string entityKey, string clsKey, bool regress, int sourceID);

        /// <summary>
        /// Служба ценных бумаг.
        /// </summary>
        IFinSourceBaseService CapitalService { get; }

        /// <summary>
        /// ID записи классификатора clsKey, к которой относятся записи объекта entityKey ценной
        /// бумаги данной валюты в источнике sourceID; -1, если соответствие не задано.
        /// </summary>
        int GetCapitalClassifierRef(string entityKey, string clsKey, int sourceID, int refOKV);
    }
}
