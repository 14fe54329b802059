using System;
using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.BaseCls;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.DataCls
{
    /// <summary>
    /// Объект просмотра классификатора данных: записи классификатора по его ключу.
    /// </summary>
    public class DataClsUI : BaseClsUI
    {
        public DataClsUI(IClassifier classifier)
            : base(classifier, classifier.ObjectKey)
        {
        }

        public DataClsUI(IEntity entity)
            : base(entity, entity.ObjectKey)
        {
        }

        public DataClsUI(IEntity entity, string key)
            : base(entity, key)
        {
        }

        /// <summary>
        /// Номер классификатора в списке объектов модуля
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Дополнительное условие отбора записей, начинается с " and "
        /// </summary>
        public string AdditionalFilter { get; set; }

        /// <summary>
        /// Есть ли у классификатора выбор источника данных
        /// </summary>
        public virtual bool HasDataSources()
        {
            return true;
        }

        /// <summary>
        /// Условие отбора: все записи классификатора и условия наследника (AddFilter)
        /// </summary>
        protected override void LoadData(object sender, EventArgs e)
        {
            dataQuery = "ID is not null";
            AddFilter();
            base.LoadData(sender, e);
        }

        /// <summary>
        /// Дописывает к условию отбора dataQuery свои условия, каждое с " and "
        /// </summary>
        protected virtual void AddFilter()
        {
        }

        /// <summary>
        /// Закладки детализаций объекта; у классификаторов без детализаций они скрыты
        /// </summary>
        protected void SetDetailVisible(IEntity entity)
        {
            vo.utcDetails.Visible = vo.utcDetails.Tabs.Count > 0;
        }
    }
}
