namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    /// <summary>
    /// Описание таблиц вида договоров: мастер-таблица, журнал ставок, обеспечение, детали
    /// (ключи ассоциаций) с колонками дат начала и окончания, колонка ссылки деталей на договор.
    /// </summary>
    internal abstract class CreditDataObject
    {
        protected abstract string[] GetDetailKeys();

        protected abstract string[] GetStartDates();

        protected abstract string[] GetEndDates();

        protected abstract string GetContractDesc();

        public abstract string GetParentRefName();

        protected abstract string GetCollateralKey();

        protected abstract string GetMainTableKey();

        protected abstract string GetJournalKey();
    }
}
