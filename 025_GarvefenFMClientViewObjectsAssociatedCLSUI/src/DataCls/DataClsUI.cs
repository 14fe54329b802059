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
    }
}
